/*
 * Builds a one-page landscape monthly statistics sheet that counts client events, active clients
 * and visits, split by program. PreloadData must run first: it fixes the month and the selected
 * programs and loads that month's clients and visits. PrintPage then tallies everything into ten
 * per-row dictionaries keyed by program DBId. In those dictionaries key 0 holds the all-program
 * total and key 100 holds active visits whose state has no program. The last step lays the tallies
 * out as a table with one column per selected program and a Total column.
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
  public class MonthlyReport : PrintReportWithFilter
  {
    /// <summary>
    /// First day of the reported month. It is set by PreloadData, and PrintPage reads it, so the
    /// data must be loaded before printing.
    /// </summary>
    DateTime from_;
    BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();
    Visit.ClientDict visits_ = new Visit.ClientDict();
    /// <summary>
    /// Programs chosen in the program filter. Only these get columns on the sheet, although
    /// PrintPage tallies every known program.
    /// </summary>
    List<MedicaidProvider> plist_ = null;
    string styleTitle = "fontSize:12;fontStyle:bold;align:center";
    string style = "fontSize:9";
    string styleBold = "fontSize:8;fontStyle:bold";
    string styleData = "fontSize:9;fontStyle:bold";
    string styleCheck = "fontSize:8;fontStyle:bold;align:right";
    Pen pen = new Pen(Brushes.Black, 0.01f);

    public MonthlyReport()
      : base("Monthly Report")
    {
      Landscape = true;
    }

    public override bool PreloadData(IDbConnection conn)
    {
      from_ = MonthFilter.GetDate;
      // Last day of the month, inclusive. A first-of-month from_ in a 31-day month gives the 31st.
      DateTime to = from_.AddMonths(1).AddDays(-1);
      plist_ = ProgramFilter.SelectedItems;
      return Visit.LoadVisits(conn, from_, to, clients_, visits_);
    }

    public override void PrintPage(PrintPageEventArgs e)
    {
      Graphics g = e.Graphics;
      float Y = PageBounds.Top;
      PrintPlainHeader(e, g, ref Y, Company.Current.Info);

      Table tab = new Table();
      tab.Location = new PointF(PageBounds.Left, Y + 0.1f);
      tab.Width = PageBounds.Width;
      tab.margin = 0;
      RectangleF bounds = new RectangleF();
      // Title block: report name, company name and "Month, Year".
      Table t = tab.AddTable(0, 1, 3);
      t.Width = tab.Width;
      t.Add(0, 0, "\n\n\n\n\n\n\nMONTHLY REPORT", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center");
      t.Add(0, 1, Company.Current.Name, "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center");
      t.Add(0, 2, String.Format("{0}, {1}", DTime.Months[from_.Month - 1], from_.Year), "fontFamily:Arial;fontSize:11;fontStyle:bold;align:center");
      t.Columns[0].AdjustWidthByCell(1, g);
      t.Columns[0].Width *= 2;

      // Main grid. Column 0 holds the row numbers 1 to 10, column 1 the row labels, then one
      // column per selected program, then a Total column.
      t = tab.AddTable(0, 2, 11);
      t.Width = tab.Width;

      for (int j = 1; j <= 10; j++)
      {
        t.Add(0, j, " " + j.ToString() + " ", styleBold);
        t.Columns[0].AdjustWidthByCell(j, g);
        t.GetCell(0, j).outerBorderWidth = 0.01f;
      }

      t.Add(1, 0, " ", style + ";align:right");
      string[] names = new string[] { 
         /*0*/ "Enrolled  in  EVNENIA  services",
         /*1*/ "D/C  from  EVNENIA  services  after  enrollment",
         /*2*/ "Transferred  FROM  SOURCE/CCSP",
         /*3*/ "Transferred  TO  CCSP/SOURCE",
         /*4*/ "Refused  EVNENIA  services before enrollment",
         /*5*/ "Acute-care cases",
         /*6*/ "Death",
         /*7*/ "Total  number of clients on  EVNENIA  services",
         /*8*/ "Total number  of  visits   per  month",
         /*9*/ "Number  of  voluntary  visits   per  month"
      };
      for (int j = 1; j <= 10; j++)
      {
        t.Add(1, j, "    " + names[j - 1] + "    ", styleBold);
        t.GetCell(1, j).outerBorderWidth = 0.01f;
      }

      // c[r] is the tally for label row r+1 (names[r]). It is keyed by program DBId, with 0 for
      // the overall total and 100 for visits made without a program.
      List<Dictionary<uint, uint>> c = new List<Dictionary<uint, uint>>();
      // Seeding every known program with zero lets the increments below index the dictionaries
      // directly, without a key check, for any program a state can carry.
      List<MedicaidProvider> plist = MedicaidProvider.All.Values.ToList<MedicaidProvider>();
      for (int j = 1; j <= 10; j++)
      {
        c.Add(new Dictionary<uint, uint>());
        for (int k = 1; k <= plist.Count; k++)
        {
          c[j - 1][plist[k - 1].DBId] = 0;
        }
        c[j - 1][0] = 0;
        c[j - 1][100] = 0;
      }

      DateTime to = from_.AddMonths(1).AddDays(-1);
      foreach (Client cl in clients_)
      {
        List<uint> activeProgs = new List<uint>();
        if (cl.IsActive(from_, to))
        {
          // For this facility, clients in certain groups are skipped entirely from given start
          // months on. The continue also drops their visits and operations from every row.
          if (Company.Current.Facility == "telbelia" && from_ >= new DateTime(2012, 1, 1) && cl.GroupId == 4)
            continue;
          if (Company.Current.Facility == "telbelia" && from_ >= Engine.StartBosnian && cl.GroupId == 2)
            continue;

          // Each active client counts once in the total bucket, however many programs they held.
          if (!activeProgs.Contains(0))
            activeProgs.Add(0);
          ClientState cs = cl.GetState(from_) ?? cl.States.FirstOrDefault();
          // The loop walks every state from the one in force on the first day (the first state, for
          // a client enrolled during the month) through the last one starting on or before month
          // end. A client who changes program mid-month is therefore counted under each program.
          for (; cs != null && cs.From.Date <= to; cs = cl.NextState(cs))
          {
            if (cs.IsActive && cs.Program != null)
            {
              if (!activeProgs.Contains(cs.Program.DBId))
                activeProgs.Add(cs.Program.DBId);
            }
          }
        }
        // Inactive clients reach here with an empty list, so they add nothing to row 8.
        foreach (uint p in activeProgs)
          c[7][p]++;
        if (visits_.ContainsKey(cl.Id))
          foreach (Visit v in visits_[cl.Id].Values)
            if (v.Status == Visit.Statuses.Visited || v.Shift == "V")
            {
              // The visit is attributed to the program in force on the visit date, not at month
              // start, and it is ignored if that state is inactive.
              ClientState cs = cl.GetState(v.Date);
              if (cs != null && cs.IsActive)
              {
                if (v.Shift == "V")
                {
                  if (cs.Program != null)
                    c[9][cs.Program.DBId]++;
                  else
                    c[9][100]++;
                  c[9][0]++;
                }
                else
                {
                  if (cs.Program != null)
                    c[8][cs.Program.DBId]++;
                  else
                    c[8][100]++;
                  c[8][0]++;
                }
              }
            }

        // Operations dated within the month feed rows 1, 2, 5, 6 and 7. Each is attributed to the
        // program in force on its own date, and it is counted in the total even when no program
        // applies.
        foreach (Operation o in cl.Operations)
          if (o.Date >= from_ && o.Date <= to)
          {
            if (o.Oper == Operation.Type.Enrolled)
            {
              ClientState cs = cl.GetState(o.Date);
              if (cs != null && cs.Program != null)
                c[0][cs.Program.DBId]++;
              c[0][0]++;
            }
            else
            if (o.Oper == Operation.Type.Discharged)
            {
              ClientState cs = cl.GetState(o.Date);
              if (cs != null && cs.Program != null)
                c[1][cs.Program.DBId]++;
              c[1][0]++;
            }
            else
            if (o.Oper == Operation.Type.Refused)
            {
              ClientState cs = cl.GetState(o.Date);
              if (cs != null && cs.Program != null)
                c[4][cs.Program.DBId]++;
              c[4][0]++;
            }
            else
            if (o.Oper == Operation.Type.AcuteCare)
            {
              ClientState cs = cl.GetState(o.Date);
              if (cs != null && cs.Program != null)
                c[5][cs.Program.DBId]++;
              c[5][0]++;
            }
            else
            if (o.Oper == Operation.Type.Death)
            {
              ClientState cs = cl.GetState(o.Date);
              if (cs != null && cs.Program != null)
                c[6][cs.Program.DBId]++;
              c[6][0]++;
            }
          }
      }
      // Every program column gets the same width, measured from a ten-character sample string in
      // the data style.
      float headWidth = EVNENIA.Report.Tool1.EVNENIAReportTool1.GetSize(e, "SSSSSSSSSS", style).Width;
      for (int j = 1; j <= plist_.Count; j++)
      {
        t.Add(j + 1, 0, " " + plist_[j - 1].Alias + " ", style);
        t.Columns[j + 1].Width = headWidth;
      }
      // With only one program selected, the Total column would repeat it, so it is omitted.
      if (plist_.Count > 1)
      {
        t.Add(plist_.Count + 2, 0, " Total ", style);
        t.Columns[plist_.Count + 2].Width = headWidth;
      }
      for (int j = 1; j <= 10; j++)
      {
        for (int i = 1; i <= plist_.Count; i++)
          if (c[j - 1].ContainsKey(plist_[i - 1].DBId))
          {
            t.Add(i + 1, j, c[j - 1][plist_[i - 1].DBId].ToString(), styleBold + ";align:center");
            t.GetCell(i + 1, j).outerBorderWidth = 0.01f;
          }
        if (c[j - 1].ContainsKey(0) && plist_.Count > 1)
        {
          string s = c[j - 1][0].ToString();
          // A non-zero no-program count is appended in brackets. A total of 12 with 2 of them
          // unassigned prints "12(2)".
          if (c[j - 1].ContainsKey(100) && c[j - 1][100] != 0)
            s += "(" + c[j - 1][100].ToString() + ")";
          t.Add(plist_.Count + 2, j, s, styleBold + ";align:center");
          t.GetCell(plist_.Count + 2, j).outerBorderWidth = 0.01f;
        }
      }
      tab.Print(g, ref bounds);
    }
  }
}
