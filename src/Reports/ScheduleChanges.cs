/*
 * Prints one page per selected client listing the history of that client's weekly schedule. The
 * page shows the name, a blank underlined field for the first visit, and a numbered table with one
 * row for each change of week plan. Rows are built from the client's states in iteration order.
 * When the report is built in interval mode, states before the filter date are left out. The table
 * is padded with blank numbered rows to a fixed minimum length. Paging works like the plain
 * schedule report, one client per PrintPage call.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVNENIA.Report;
using EVNENIA.Report.Tool1;
using EVNENIA.Report.Tool2;
using TELBELIA;
using TELBELIA.DomainModel;

namespace Reports
{
  /// <summary>
  /// All scheduled changes for client
  /// </summary>
  public class ScheduleChanges: EVNENIA.PrintReportWithFilter
  {
    List<Client> clients_ = new List<Client>();

    /// <summary>
    /// interval_ is set only through the bool constructor. When true, PreloadData fills from_ with
    /// the filter date. A null from_ means every state is considered.
    /// </summary>
    bool interval_ = false;
    DTime from_ = null;

    Pen pen = new Pen(Brushes.Black, 0.01f);
    float dy = 0.2f;
    int currentClient = 0;
    int currentRecord = 0;

    string styleTitle = "fontFamily:Arial;fontSize:14;";
    string styleSimple = "fontFamily:Arial;fontSize:12";
    string styleData = "fontFamily:Arial;fontSize:12;fontStyle:bold";

    public ScheduleChanges(bool it) : base((it)?"Schedule Changes (From Date)":"Schedule Changes") {
      interval_ = it;
    }
    public ScheduleChanges(Client c)
      : base("")
    {
      clients_.Add(c);
    }
    public override bool PreloadData(IDbConnection conn)
    {
      clients_ = ClientsFilter.SelectedItems;

      if (interval_)
      {
        from_ = new DTime(DateFilter.GetDate);
      }
      return true;
    } 
    public override void PrintPage(PrintPageEventArgs e)
    {
      float top = this.PageBounds.Top;
      float heightRow = 0.25f;
      // Page 1 restarts at the first client so a new print run does not continue from a stale
      // index.
      if (CurrentPage == 1) { currentClient = 0; }
      int stepOfClients = 1;
      if (currentClient < clients_.Count)
      {
        Client c = clients_[currentClient];

        Table t = new Table();
        t.Location = new PointF(this.PageBounds.Left, top + 0.1f);
        t.Width = this.PageBounds.Width;
        t.margin = 0f;
        RectangleF printArea = new RectangleF();

        t.Add(0, " ", "");
        t.Add(0, " ", "");
        t.Add(0, " ", "");
        t.Add(0, " ", "");
        t.Add(0, " ", "");
        t.Add(0, " ", "");

        t.Add(0, "Schedule changes", styleTitle + ";align:center");
        t.Add(0, " ", "");
        t.Add(0, " ", "");

        // The client name sits in a single-cell table at 80% of the page width, with an underlined
        // empty table below it.
        Table itogT = t.AddTable(0, 1, 1);
        itogT.Width = t.Width * 0.8f;
        itogT.Add(0, 0, c.FullName, styleData);

        itogT = t.AddTable(0, 1, 1);
        itogT.Width = t.Width;
        itogT.Add(0, 0, " ", "");
        itogT.Width = t.Width * 0.8f;
        itogT.bottomBorderWidth = 0.01f;

        t.Add(0, " ", "");

        // The second cell is left as spaces with a bottom border, giving a blank line to fill in
        // by hand.
        itogT = t.AddTable(0, 2, 1);
        itogT.Width = t.Width * 0.8f;

        itogT.Add(0, 0, "First visit to ADHC was on", styleSimple);
        itogT.Add(1, 0, "      ", styleSimple);
        itogT.Columns[0].AdjustWidthByCell(0, e.Graphics);
        itogT.GetCell(1, 0).bottomBorderWidth = 0.01f;

        t.Add(0, " ", "");
        t.Add(0, " ", "");

        //Все отличные
        List<List<string>> values = new List<List<string>>();

        // Header row. Column 3 has a blank header, and its cell is skipped later because the
        // "Frequency" header is spanned across columns 2 and 3.
        values.Add(new List<string>(new string[]{
          "", "Date", "Frequency", " ", 
          "Sun","Mon", "Tue", "Wed","Thu", "Fri", "Sat"}));

        // currentWeekPlan holds the last plan that produced a row. A state whose plan IsEqual to
        // it adds nothing, so consecutive identical plans collapse into one row dated at the first
        // such state. l numbers the rows from 1.
        DayCareWeekSchedule currentWeekPlan = null;
        int l = 0;

        foreach (ClientState cs in c.States)
        {
          DayCareWeekSchedule sc = cs.Schedule;
          //дат не совпадает
          if (from_ != null && cs.From.Date < from_.Date) continue;
          if (sc != null && (!sc.IsEqual(currentWeekPlan)))
          {
            l++;
            List<string> row = new List<string>(); 
            row.Add(l.ToString());

            string Visits = "";
            // Same rule as the schedule page. For example, DaysMin 0 and DaysMax 3 produce " - 3",
            // which the Trim reduces to "3".
            if (sc.DaysMin != 0) Visits += sc.DaysMin.ToString();
            if (sc.DaysMax > 0 && sc.DaysMax > sc.DaysMin) Visits += " - " + sc.DaysMax.ToString();
            Visits = Visits.Trim(new char[] { '-', ' ' });

            currentWeekPlan = sc;
            row.AddRange(new string[] { 
              DTime.ToMMddyyyy(cs.From, "/"), 
              Visits, 
              " x Week", 
              sc.WeekPlan(0), 
              sc.WeekPlan(1), 
              sc.WeekPlan(2),
              sc.WeekPlan(3),
              sc.WeekPlan(4),
              sc.WeekPlan(5),
              sc.WeekPlan(6)
            });
            values.Add(row);
          }
        }
        // Pads to the header plus 20 rows. For example, 3 changes leave values at 4 entries, so 17
        // blank rows numbered 4 to 20 are added, each keeping " x Week". With 20 or more changes
        // no padding is added and the table simply grows.
        while (values.Count < 21)
        {
          l++;
          List<string> row = new List<string>(); 
          row.Add(l.ToString());
          row.AddRange(new string[] { " ", " ", " x Week", " ", " ", " ", " ", " ", " ", " " });
          values.Add(row);
        }

        itogT = t.AddTable(0, 11, values.Count);
        itogT.Width = t.Width;
        itogT.outerBorderWidth = 0.01f;
        for (int i = 0; i < values.Count;i++ )
        {
          for (int j = 0; j < itogT.Columns.Count; j++) {
            // Header cell (3,0) is left empty because cell (2,0) is made to span it after the
            // loop.
            if (i == 0 && j == 3) continue;
            string s1 = styleSimple;
            if (i == 0) {
              s1 += ";align:center";
            } else if (i > 0 && j != 3 && j != 0)
            {
              // Data cells use bold data font. Date and frequency are right-aligned, the day
              // columns are centred, and the number column and " x Week" column keep the plain
              // style.
              s1 = styleData;
              if (j == 1) s1 += ";fontStyle:bold;align:right";
              else if (j == 2) s1 += ";align:right";
              else if (j > 3) s1 += ";align:center";
            }
            itogT.Add(j, i, values[i][j], s1);
            // Data cells in the frequency and " x Week" columns get only an underline, so they
            // read as a fill-in line. Every other cell is boxed.
            if (i > 0 && (j == 2 || j == 3)) {
              itogT.GetCell(j, i).bottomBorderWidth = 0.01f;
            } else {
              itogT.GetCell(j, i).outerBorderWidth = 0.01f;
            }
            // Only the first four columns are fitted to their content, row by row.
            if (j == 1 || j == 3 || j == 0 || j == 2) { itogT.Columns[j].AdjustWidthByCell(i, e.Graphics); }
          }
          itogT.Rows[i].Height = heightRow;
        }
        itogT.GetCell(2, 0).ColSpan = 2;

        t.Print(e.Graphics, ref printArea);

      }
      // Advances to the next client and requests another page while more than one client remains
      // from the current index, the same as in Schedule.
      if ((clients_.Count - currentClient) > stepOfClients)
      {
        currentClient += stepOfClients;
        e.HasMorePages = true;
      }
      
    } //public override void PrintPage(PrintPageEventArgs e)
  }//public class ScheduleChanges : EVNENIA.PrintReportWithFilter
}
