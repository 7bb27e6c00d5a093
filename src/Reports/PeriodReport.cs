/*
 * Prints a weekly report over a seven-day window. The first page carries a summary table of
 * operation and visit counts. That page also builds a list of individual operations, which are
 * then printed as rows across as many pages as needed. PreloadData sets the week and loads its
 * clients and visits. PrintPage is called once per page, and the operations field carries the
 * remaining rows from one call to the next.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using EVNENIA.Report.Tool2;
using System;
using System.Linq;
using Gartadex;
using Sql;
using Common;
using Billing;
using EVNENIA;


namespace Reports
{
  public class PeriodReport : PrintReportWithFilter
  {
    DateTime from_;
    DateTime to_;

    public override bool PreloadData(IDbConnection conn)
    {
      from_ = DateFilter.GetDate;
      // The week runs from the filter date through six days later, both ends inclusive, so seven
      // days in all.
      to_ = from_.AddDays(6);

      return Visit.LoadVisits(conn, from_, to_, clients_, visits_);
    }
    BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();
    Visit.ClientDict visits_ = new Visit.ClientDict();
    string styleTitle = "fontSize:12;fontStyle:bold;align:center";
    string style = "fontSize:9";
    string styleBold = "fontSize:8;fontStyle:bold";
    string styleData = "fontSize:9;fontStyle:bold";
    string styleCheck = "fontSize:8;fontStyle:bold;align:right";
    Pen pen = new Pen(Brushes.Black, 0.01f);
    /// <summary>
    /// Rows still to be printed, one per operation, each holding the six strings built by
    /// AddOperation. Page 1 fills the list, and every later page removes the rows it printed.
    /// </summary>
    List<List<string>> operations = new List<List<string>>();

    public PeriodReport()
      : base("Weekly Visits Report")
    {
    }

    /// <summary>
    /// Appends one listing row: last name, first/middle name, birth date, operation name, the
    /// program name of the state on the operation date (empty if there is no state), and the
    /// operation date.
    /// </summary>
    void AddOperation(Operation o, Client c)
    {
      List<string> p = new List<string>();
      p.Add(c.LastName);
      p.Add(c.FirstMidName);
      p.Add(DTime.ToMMddyyyy(c.@get("DBirth") as DTime, "/"));
      p.Add(o.OperName);
      ClientState sc = c.GetState(o.Date);
      string program = "";
      if (sc != null)
      {
        program += sc.ProgramName;
      }
      p.Add(program);
      p.Add(DTime.ToMMddyyyy(o.Date, "/"));
      operations.Add(p);
    }

    public override void PrintPage(PrintPageEventArgs e)
    {
      float Y = PageBounds.Top;
      PrintPlainHeader(e, ref Y, Company.Current.Info);

      Table tab = new Table();
      tab.Location = new PointF(PageBounds.Left, Y + 0.1f);
      tab.Width = PageBounds.Width;
      tab.margin = 0;
      RectangleF bounds = new RectangleF();

      // Space left for the listing. It starts at 80% of the page height, and page 1 subtracts what
      // the summary used.
      float os = PageBounds.Height * 0.8f;

      if (CurrentPage == 1)
      {
        // Clearing here makes a new print run start from an empty list instead of appending to
        // rows left over from an earlier run.
        operations.Clear();
        Table t = tab.AddTable(0, 2, 3);
        t.Width = tab.Width;
        t.Add(1, 0, "\n\n\n\n\n\n\nWEEKLY REPORT", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center");
        t.Add(0, 1, "From:", "fontFamily:Arial;fontSize:11;fontStyle:bold");
        t.Add(1, 1, Company.Current.Name, "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center");
        t.Add(1, 2, String.Format("Week of {0}-{1}", DTime.ToMMddyyyy(from_, "/"), DTime.ToMMddyyyy(to_, "/")), "fontFamily:Arial;fontSize:11;fontStyle:bold;align:center");
        t.Columns[0].AdjustWidthByCell(1, e.Graphics);
        t.Columns[0].Width *= 2;

        t = tab.AddTable(0, 3, 10);

        for (int j = 1; j <= 9; j++)
        {
          t.Add(0, j, " " + j.ToString() + " ", styleBold);
          t.Columns[0].AdjustWidthByCell(j, e.Graphics);
          t.GetCell(0, j).outerBorderWidth = 0.01f;
        }

        string[] names = new string[] { 
         /*0*/ " Enrolled  in  EVNENIA  services and / or  transferred  TO ",
         /*1*/ "D/C  from  EVNENIA  services  and / or  transferred  FROM",
         /*2*/ "Transferred  FROM  ",
         /*3*/ "Transferred  TO  ",
         /*4*/ "Refused  EVNENIA  services before enrollment",
         /*5*/ "Acute-care cases",
         /*6*/ "Death",
         /*7*/ "Total  number of clients on  EVNENIA  services",
         /*8*/ " Total number of visits per week "
      };
        for (int j = 1; j <= 9; j++)
        {
          t.Add(1, j, "    " + names[j - 1] + "    ", styleBold);
          t.Columns[1].AdjustWidthByCell(j, e.Graphics);
          t.GetCell(1, j).outerBorderWidth = 0.01f;
        }


        // Nine counters, where all_list[r] feeds label row r+1. Indexes 2 and 3 stay at zero.
        List<uint> all_list = new List<uint>();
        for (int j = 1; j <= 9; j++)
        {
          all_list.Add(0);
        }
        int visit_total = 0;

        foreach (Client cl in clients_)
        {
          bool is_client_visited = false;

          if (visits_.ContainsKey(cl.Id))
            foreach (Visit v in visits_[cl.Id].Values)
              if (v.Status == Visit.Statuses.Visited || v.Shift == "V")
              {
                // A client counts for row 8 once they have any Visited or voluntary visit in the
                // week, whatever their state on that day.
                is_client_visited = true;
                ClientState cs = cl.GetState(v.Date);
                if (cs != null && cs.IsActive)
                {
                  // Row 9 counts only non-voluntary Visited entries made while the client's state
                  // was active.
                  if (v.Shift != "V")
                    all_list[8]++;
                }
              }
          if (is_client_visited)
            all_list[7]++;


          // Only the five listed operation types are counted and listed. Any other type falls
          // through the switch without effect.
          foreach (Operation o in cl.Operations)
            if (o.Date >= from_ && o.Date <= to_)
            {
              switch (o.Oper)
              {
                case Operation.Type.Enrolled:
                  all_list[0]++;
                  AddOperation(o, cl);
                  break;
                case Operation.Type.Discharged:
                  all_list[1]++;
                  AddOperation(o, cl);
                  break;
                case Operation.Type.Refused:
                  all_list[4]++;
                  AddOperation(o, cl);
                  break;
                case Operation.Type.AcuteCare:
                  all_list[5]++;
                  AddOperation(o, cl);
                  break;
                case Operation.Type.Death:
                  all_list[6]++;
                  AddOperation(o, cl);
                  break;
              }
            }
        }

        t.Add(2, 0, "        ", style);
        t.Columns[2].AdjustWidthByCell(0, e.Graphics);
        for (int i = 1; i <= 9; i++)
        {
          t.Add(2, i, all_list[i - 1].ToString(), styleBold + ";align:center");
          t.GetCell(2, i).outerBorderWidth = 0.01f;
          t.Columns[2].AdjustWidthByCell(i, e.Graphics);
        }

        tab.Print(e.Graphics, ref bounds);

        // After the summary prints, the listing starts below it on the same page in a fresh outer
        // table.
        os -= bounds.Location.Y + bounds.Height;
        Y = bounds.Bottom;
        tab = new Table();
        tab.Location = new PointF(PageBounds.Left, Y + 0.1f);
        tab.Width = PageBounds.Width;
        tab.margin = 0;
      }

      float row_height = 0.2f;
      // Rows that fit at 0.2 each. With os at 8, up to 40 rows print, and the count is capped at
      // the rows left.
      int on_page = (int)(os / row_height);
      if (on_page > operations.Count)
        on_page = operations.Count;

      // There are 12 columns: each of the six fields takes an even-numbered column, followed by a
      // blank spacer column.
      Table o_table = tab.AddTable(0, 12, on_page);
      o_table.Width = tab.Width;
      for (int i = 0; i < on_page; i++)
      {
        for (int j = 0; j < operations[i].Count; j++)
        {
          o_table.Add(j * 2, i, operations[i][j], styleBold);
          o_table.Add(j * 2 + 1, i, " ", style);
          o_table.Columns[0+j*2].AdjustWidthByCell(i, e.Graphics);
        }
        o_table.Rows[i].Height = row_height;
      }
      tab.Print(e.Graphics, ref bounds);

      // Printed rows are dropped so the next PrintPage call starts with the first unprinted
      // operation. The last page leaves HasMorePages unset, which ends the job.
      if (operations.Count > on_page)
      {
        operations.RemoveRange(0, on_page);
        e.HasMorePages = true;
      }
    }
  }
}
