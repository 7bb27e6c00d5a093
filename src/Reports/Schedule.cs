/*
 * Prints one page per selected client showing the client's name, case manager contact details, the
 * emergency and center phone numbers, and the weekly attendance schedule that applies on the
 * report date. PreloadData fills the client list and the date from the filters. Each PrintPage
 * call then builds one nested Table for the client at currentClient and prints it. At the end of
 * the call it advances currentClient and sets HasMorePages while clients remain. The client index
 * is kept between calls and is reset on page 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using EVNENIA.Report;
using EVNENIA.Report.Tool1;
using EVNENIA.Report.Tool2;
using TELBELIA;
using TELBELIA.DomainModel;

namespace Reports
{
  /// <summary>
  /// Print Schedule
  /// </summary>
  public class Schedule : EVNENIA.PrintReportWithFilter
  {
    /// <summary>
    /// Clients are printed in list order, one per page. currentClient indexes into this list across
    /// PrintPage calls.
    /// </summary>
    List<Client> clients_ = new List<Client>();
    DateTime dt_ = DateTime.Now;
    string styleBold = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
    string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
    string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
    string styleData = "fontFamily:Arial;fontSize:12;fontStyle:bold";

    Pen pen = new Pen(Brushes.Black, 0.01f);
    float dy = 0.2f;

    int currentClient = 0;

    public Schedule() : base("Schedule") { }
    public Schedule(Client c, DateTime dt)
      : base("")
    {
      clients_.Add(c);
      dt_ = dt;
    }
    /// <summary>
    /// Replaces both the client list and the report date with the filter selections, so anything
    /// the two-argument constructor stored is overwritten whenever this runs.
    /// </summary>
    public override bool PreloadData(IDbConnection conn)
    {
      clients_ = ClientsFilter.SelectedItems;
      dt_ = DateFilter.GetDate;
      return true;
    }
    public override void PrintPage(PrintPageEventArgs e)
    {

      Table t = new Table();
      t.Location = new PointF(this.PageBounds.Left, this.PageBounds.Top + 0.1f);
      t.Width = this.PageBounds.Width;
      t.margin = 0f;
      RectangleF printArea = new RectangleF();

      PlainHeader(t, Company.Current.Info, null);

      // Restarting at the first client on page 1 makes a second print run of the same object start
      // from the beginning rather than from the last index.
      if (CurrentPage == 1) { currentClient = 0; }

      t.Add(0, " ", "");
      t.Add(0, " ", "");
      t.Add(0, " ", "");

      int stepOfClients = 1;
      if (currentClient < clients_.Count)
      {
        Client cc = clients_[currentClient];

        Table block = t.AddTable(0, 2, 4);
        block.Width = t.Width;

        string[] elements1 = new string[] { "CLIENT'S NAME:", "CM'S NAME:", "CM'S PHONE NUMBER:", "CM'S FAX NUMBER:" };

        CaseManager cm = cc.CaseManager;
        // A client without a case manager gets blank name, phone and fax fields instead of
        // failing.
        string cm_name = (cm == null) ? "" : cm.getString("Name");
        string cm_phone = (cm == null) ? "" : cm.getString("Phone");
        string cm_fax = (cm == null) ? "" : cm.getString("Fax");

        string[] elements2 = new string[] { 
          cc.FullName, 
          cm_name, 
          cm_phone, 
          cm_fax };
        for (int i = 0; i < elements1.Length; i++) {
          block.Add(0, i, elements1[i], styleBold);
          block.Add(1, i, elements2[i], styleData);
          block.GetCell(1, i).bottomBorderWidth = 0.01f;
          block.Columns[0].AdjustWidthByCell(i, e.Graphics);
          block.Rows[i].Height = 0.3f;
        }

        t.Add(0, " ", "");
        t.Add(0, " ", "");
        // The cap heights of a 48pt and an 18pt "A" are measured so the small label can be lined
        // up against the large number that spans two rows.
        float capHeight48 = EVNENIAReportTool1.GetSize(e, "A", styleT48).Height;
        float capHeight18 = EVNENIAReportTool1.GetSize(e, "A", styleT18).Height;

        block = t.AddTable(0, 2, 2);
        block.Width = t.Width;
        block.Add(1, 0, "911", styleT48 + ";align:right");
        block.GetCell(1, 0).RowSpan = 2;
        block.Add(0, 0, " ", "");
        // The spacer row pushes the 18pt label down by half the height difference. For example,
        // with heights 0.75 and 0.3 the spacer is 0.225, which roughly centres the label beside
        // the large phone number.
        block.Rows[0].Height = (capHeight48 - capHeight18) / 2f;

        block.Add(0, 1, "EMERGENCY PHONE#:", styleT18);
        block.Columns[1].AdjustWidthByCell(0, e.Graphics);


        block = t.AddTable(0, 2, 2);
        block.Width = t.Width;
        block.Add(1, 0, Company.Current.Phone, styleT48 + ";align:right");
        block.GetCell(1, 0).RowSpan = 2;
        block.Add(0, 0, " ", "");
        block.Rows[0].Height = (capHeight48 - capHeight18) / 2f;

        block.Add(0, 1, "EVNENIA CENTER PHONE#:", styleT18);
        block.Columns[0].AdjustWidthByCell(1, e.Graphics);
        block.Columns[1].AdjustWidthByCell(0, e.Graphics);


        block = t.AddObjectRow(0, t.Rows.Count, new object[] { " ", "" }, e.Graphics);
        block.Rows[0].Height = 0.5f;

        block = t.AddObjectRow(0, t.Rows.Count, new object[] { "SCHEDULE:", styleT18 + ";align:center" }, e.Graphics);

        block = t.AddTable(0, 4, 13);
        block.Width = t.Width;

        // The client state in effect on dt_ drives the visit count, days and time fields. With no
        // state, those fields stay blank.
        ClientState cs = cc.GetState(dt_);

        DayCareWeekSchedule sc = (cs == null) ? null : cs.Schedule;
        
        string Visits = "";
        // Examples: DaysMin 2 and DaysMax 3 give "2 - 3". DaysMin 0 and DaysMax 3 give " - 3",
        // which the Trim turns into "3". Equal values such as 3 and 3 give "3". Zeros for both
        // give an empty string.
        if (sc != null) {
          if (sc.DaysMin != 0) Visits += sc.DaysMin.ToString();
          if (sc.DaysMax > 0 && sc.DaysMax > sc.DaysMin) Visits += " - " + sc.DaysMax.ToString();
          Visits = Visits.Trim(new char[] { '-', ' ' });
        } 

        block.Add(0, 0, "NUMBER OF VISITS PER WEEK", styleBold);
        block.Add(1, 0, " ", "");
        block.Add(2, 0, Visits, styleT18 + ";align:center");
        block.GetCell(2, 0).bottomBorderWidth = 0.01f;
        block.Add(3, 0, "x Week", styleT18);

        block.Add(0, 1, " ", "");
        block.GetCell(0,1).ColSpan = 4;

        // Index i is passed to both WeekPlan(i) and weekday[i], so plan index 0 prints as Sunday.
        // Rows 2 to 8 of the grid hold the seven days.
        string[] weekday = new string[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        for (int i = 0; i < 7; i++)
        {
          block.Add(0, i + 2, (i == 0) ? "DAYS OF VISITS:" : "", styleBold);
          block.Add(1, i + 2, " ", "");
          block.Add(2, i + 2, (sc == null)?" ":sc.WeekPlan(i).Trim(), styleT18 + ";align:center");

          block.GetCell(2, i + 2).bottomBorderWidth = 0.01f;
          block.Add(3, i + 2, weekday[i], styleT18);
        }

        block.Add(0, 9, " ", "");
        block.Rows[9].Height = 0.4f;

        block.Add(0, 10, "TIME OF VISIT:", styleBold);

        // With no client state, text stays empty and the underlined cell is printed blank.
        string text = "";
        if (cs != null && cs.IsPartDay) text = "Part day";
        if (cs != null && !cs.IsPartDay) text = "Full day";
        block.Add(2, 10, text, styleT18 + ";align:center");
        block.GetCell(2, 10).bottomBorderWidth = 0.01f;

        block.Add(0, 11, " ", "");
        block.GetCell(0, 11).ColSpan = 4;

        block.Add(0, 12, "ADMISSION DAY:", styleBold);
        DTime dtAdmission = cc.GetAdmissionDate(cs);
        block.Add(2, 12, DTime.ToMMddyyyy(dtAdmission, "/"), styleT18 + ";align:center");
        block.GetCell(2, 12).bottomBorderWidth = 0.01f;

        // Column 0 is widened to fit the longest label across all 13 rows of the grid.
        for (int i = 0; i < block.Rows.Count; i++)
        {
          block.Columns[0].AdjustWidthByCell(i, e.Graphics);
        }

        t.Print(e.Graphics, ref printArea);
      }


      // Example with 3 clients: after index 0 and index 1 the difference exceeds 1, so the index
      // advances and another page follows. At index 2 the difference is 1, so printing stops. With
      // an empty list only the header is printed.
      if ((clients_.Count - currentClient) > stepOfClients)
      {
        currentClient += stepOfClients;
        e.HasMorePages = true;
      }
    }//public override void PrintPage(PrintPageEventArgs e)
  }//public class Schedule : EVNENIA.PrintReportWithFilter
}
