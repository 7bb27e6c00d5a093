/*
 * Builds a landscape monthly attendance sheet listing each kept client's weekly schedule beside a
 * grid of the month's days, with cancelled visits shaded. Either constructor filters the given
 * visits by shift, activity and program, keeps only clients left with at least one visit, and
 * sorts them by first name. PrintPage is called once per page. On page 1 it resets the state
 * carried between pages and computes day and week totals. Each page then fits as many client rows
 * as its height allows and advances currentClient, asking for another page until every client is
 * printed.
 */
using System;
using System.Linq;
using System.Drawing.Printing;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using TELBELIA.DomainModel.Common;

using EVNENIA.Report.Tool2;
using EVNENIA.Report;
using Utils;
using Sql;

namespace Reports
{
    public class AttendanceSoutheastrans : EVNENIA.PrintReportWithFilter
    {
        /// <summary>
        /// Holds only clients with at least one kept visit, sorted by first name at the end of each
        /// constructor; currentClient indexes into it across pages.
        /// </summary>
        List<EVNENIAClientInfo> clientList_ = new List<EVNENIAClientInfo>();
        Dictionary<int, EVNENIAClientInfo> cdict = new Dictionary<int, EVNENIAClientInfo>();
        List<Visit> visitList_ = new List<Visit>();

        /// <summary>
        /// month_ and year_ define the report month; startDate_ is its first day, and every date in
        /// PrintPage is derived from it.
        /// </summary>
        int month_ = 0;
        int year_ = 0;
        private Billing.MedicaidProvider pf = null;
        uint level1Sum = 0;
        uint level2Sum = 0;
        private DateTime startDate_ = new DateTime();
        string styleTitle = "fontFamily:Arial;fontSize:14;align:center";
        string styleTitleBold = "fontFamily:Arial;fontSize:8;align:center;fontStyle:bold;";

        string style = "fontFamily:Arial;fontSize:8;align:center;vertical-align:middle";
        string styleLeft = "fontFamily:Arial;fontSize:8;align:left";
        string styleSmall = "fontFamily:Arial;fontSize:6;align:center";
        string styleSmaller = "fontFamily:Arial;fontSize:7;align:center";
        string styleBold = "fontFamily:Arial;fontSize:8;fontStyle:bold;align:center";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        System.Drawing.Pen pen = new System.Drawing.Pen(Brushes.Black, 0.01f);
        /// <summary>
        /// Number of clients already printed. PrintPage resets it on page 1 and advances it once
        /// per row, so pages must be printed in order.
        /// </summary>
        int currentClient = 0;
        /// <summary>
        /// Height of one client row; the same value decides how many rows fit on a page.
        /// </summary>
        float rowHeight = 0.5f;
        float sepWidth = 0.3f;
        int TotalCount = 0;
        /// <summary>
        /// Keyed by day of month 1..31 from the visit statistics and refilled on page 1.
        /// </summary>
        Dictionary<int, uint> DayCounts = new Dictionary<int, uint>();
        int AbsentCount = 0;
        /// <summary>
        /// Keyed 0, 1, 2... in the order weeks first appear, parallel to weeks, which holds the
        /// Sunday starting each week.
        /// </summary>
        Dictionary<int, uint> WeekCounts = new Dictionary<int, uint>();
        List<DateTime> weeks = new List<DateTime>();

        public AttendanceSoutheastrans(Billing.MedicaidProvider p, int year, int month, List<EVNENIAClientInfo> clients, List<Visit> visits)
            : base("")
        {
            pf = p;
            month_ = month;
            year_ = year;

            startDate_ = new DateTime(year_, month_, 1);

            // Each client's visits are filtered one by one, and a client whose kept list ends up
            // empty is left out of the report.
            foreach (EVNENIAClientInfo c in clients)
            {
                List<Visit> cvisits = visits.Where(x => x.ClientId == c.ClientId).ToList();
                if (!cvisits.Any()) continue;

                List<Visit> addVisits = new List<Visit>();
                foreach (Visit v in cvisits)
                {
                    if (v.Shift == "V")
                        continue;

                    bool isActive = c.IsActive(v.Date);
                    var p2 = c.ProgramOn(v.Date);
                    var mp = p2 == null ? null : Billing.MedicaidProvider.FindByDBId((uint)p2.ProgramId.Value);
                    // Shifts "B" and "D" count as additional and are kept even on dates when the
                    // client is not active.
                    bool isAdditional = (v.Shift == "B" || v.Shift == "D");

                    // With a provider whose DBId is nonzero, a visit is dropped when the client
                    // has a program that day whose provider differs from p. A null p or a DBId of
                    // 0 keeps visits of any program, and a day with no program passes this check.
                    if (
                        p != null && p.DBId != 0 &&
                        p2 != null && p != mp
                        )
                        continue;
                    if (!isAdditional && !isActive)
                        continue;

                    addVisits.Add(v);
                }
                if (addVisits.Any())
                {
                    visitList_.AddRange(addVisits);
                    clientList_.Add(c);
                }

                // Set for each client that has any visit at all, whether or not any of those
                // visits survive the filter.
                Landscape = true;
            }

            clientList_ = clientList_.OrderBy(x => x.FirstName).ToList();
        }

        /// <summary>
        /// Applies the same filtering as the provider constructor, except that the program check
        /// tests the day's provider DBId against programIds; a null or empty list keeps every
        /// program.
        /// </summary>
        public AttendanceSoutheastrans(int year, int month, List<EVNENIAClientInfo> clients, List<Visit> visits, List<uint> programIds)
            : base("")
        {
            month_ = month;
            year_ = year;

            startDate_ = new DateTime(year_, month_, 1);

            foreach (EVNENIAClientInfo c in clients)
            {
                List<Visit> cvisits = visits.Where(x => x.ClientId == c.ClientId).ToList();
                if (!cvisits.Any()) continue;

                List<Visit> addVisits = new List<Visit>();
                foreach (Visit v in cvisits)
                {
                    if (v.Shift == "V")
                        continue;

                    bool isActive = c.IsActive(v.Date);
                    var p2 = c.ProgramOn(v.Date);
                    var mp = p2 == null ? null : Billing.MedicaidProvider.FindByDBId((uint)p2.ProgramId.Value);
                    // mpid is 0 when no provider matches the program, so such a visit is dropped
                    // unless programIds contains 0.
                    uint mpid = mp == null ? 0 : mp.DBId;
                    bool isAdditional = (v.Shift == "B" || v.Shift == "D");

                    if (
                        programIds != null && programIds.Any() &&
                        p2 != null && !programIds.Contains(mpid)
                        )
                        continue;
                    if (!isAdditional && !isActive)
                        continue;

                    addVisits.Add(v);
                }
                if (addVisits.Any())
                {
                    visitList_.AddRange(addVisits);
                    clientList_.Add(c);
                }

                Landscape = true;
            }

            clientList_ = clientList_.OrderBy(x => x.FirstName).ToList();
        }

        /// <summary>
        /// Adds the heading row for the client grid under main's existing rows. Columns 0-12 get
        /// fixed labels and widths; PrintPage later sets column 13 to the day grid's width so that
        /// heading spans the grid.
        /// </summary>
        Table PrintHeader(System.Drawing.Graphics g, Table main)
        {
            Table sub1 = main.AddTable(0, main.Rows.Count, 37, 1);
            sub1.Width = main.Width;

            sub1.Add(0, 0, "Facility Name", styleBold);
            sub1.Add(1, 0, "Member Name", styleBold);
            sub1.Add(2, 0, "Member Id", styleBold);
            sub1.Add(3, 0, "M", styleBold);
            sub1.Add(4, 0, "T", styleBold);
            sub1.Add(5, 0, "W", styleBold);
            sub1.Add(6, 0, "Th", styleBold);
            sub1.Add(7, 0, "F", styleBold);
            sub1.Add(8, 0, "S", styleBold);
            sub1.Add(9, 0, "Su", styleBold);
            sub1.Add(10, 0, "Appt Time", styleBold);
            sub1.Add(11, 0, "Active Y/N", styleBold);
            sub1.Add(12, 0, "If 'N' Last Appt Date", styleBold);

            sub1.Add(13, 0, "Days of Month (please circle the days the member DID NOT attend their scheduled appointment)", styleBold);

            sub1.Columns[0].Width = 0.8f;
            sub1.Columns[1].Width = 1.0f;
            sub1.Columns[2].Width = 0.6f;
            sub1.Columns[3].Width = 0.2f;
            sub1.Columns[4].Width = 0.2f;
            sub1.Columns[5].Width = 0.2f;
            sub1.Columns[6].Width = 0.2f;
            sub1.Columns[7].Width = 0.2f;
            sub1.Columns[8].Width = 0.2f;
            sub1.Columns[9].Width = 0.25f;
            sub1.Columns[10].Width = 0.6f;
            sub1.Columns[11].Width = 0.5f;
            sub1.Columns[12].Width = 0.6f;

            sub1.outerBorderWidth = 0.01f;
            sub1.Rows[0].Height = 0.5f;
            return sub1;
        }

        /// <summary>
        /// Returns the date of a day number in the report month, e.g. day 15 gives the fifteenth. A
        /// number past the month's end rolls into the next month.
        /// </summary>
        DateTime DayDate(int day)
        {
            return new DateTime(year_, month_, 1).AddDays(day - 1);
        }

        Boolean IsWeekEnd(int day)
        {
            DayOfWeek dw = DayDate(day).DayOfWeek;
            return (dw == DayOfWeek.Saturday || dw == DayOfWeek.Sunday);
        }

        /// <summary>
        /// Builds a 33-column by 4-row strip under main: columns 0 and 32 hold blanks and columns
        /// 1-31 hold the day numbers, each column sized to its number's text.
        /// </summary>
        Table PrintFooter(System.Drawing.Graphics g, Table main)
        {
            Table sub1 = main.AddTable(0, main.Rows.Count, 33, 4);
            sub1.Width = main.Width;

            sub1.Add(0, 0, " ", style);
            sub1.Add(0, 1, " ", style);
            sub1.Add(0, 2, " ", style);
            sub1.Add(0, 3, " ", style);

            for (int i = 1; i <= 31; i++)
            {
                sub1.Add(i, 0, i.ToString(), style + ";align:center");
                sub1.Columns[i].AdjustWidthByCell(0, g);
            }

            sub1.Add(32, 0, "", style);
            sub1.Add(32, 1, " ", style);
            sub1.Add(32, 3, " ", style);


            foreach (Table.Row row in sub1.Rows)
                row.AdjustHeightByCell(0, g);

            return sub1;
        }

        /// <summary>
        /// Lays out every cancel reason as code and name pairs, five per row, then adds blank rows
        /// and sizes each row by its column 1 text.
        /// </summary>
        Table PrintLegend(Graphics g, Table main)
        {
            Table t = main.AddTable(0, main.Rows.Count, 19, 1);
            t.Width = main.Width;

            int i = 0, j = 0;
            // Each reason takes four columns (spacer, code, name, spacer). After the fourth, i
            // lands on 3, 7, 11, 15 or 19; the spacer at 19 grows the 19 columns to 20, so 19
            // equals Columns.Count - 1 and starts a new row.
            foreach (CancelReason cr in CancelReason.Items)
            {
                t.Add(i, j, " ", style);
                i++;
                t.Add(i, j, cr.Code, styleBold);
                t.Columns[i].AdjustWidthByCell(j, g);
                i++;
                t.Add(i, j, cr.Name, styleBold);
                t.Columns[i].AdjustWidthByCell(j, g);
                i++;
                t.Add(i, j, " ", style);
                if (i == t.Columns.Count - 1)
                {
                    i = 0; j++;
                }
                else
                    i++;
            }

            // Each call passes the current row count, so the two calls append two separate blank
            // rows.
            t.Add(1, t.Rows.Count, " ", style);
            t.Add(1, t.Rows.Count, " ", style);

            foreach (Table.Row row in t.Rows)
            {
                row.AdjustHeightByCell(1, g);
            }

            return t;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;

            // Page 1 resets all state carried between pages, so printing the document again starts
            // from the first client.
            if (CurrentPage == 1)
            {
                currentClient = 0;
                level1Sum = 0;
                level2Sum = 0;

                TotalCount = 0;
                AbsentCount = 0;
                DayCounts = new Dictionary<int, uint>();
                weeks = new List<DateTime>();
                WeekCounts = new Dictionary<int, uint>();

                DateTime startDate = startDate_;
                DateTime endDate = startDate_.AddMonths(1).AddDays(-1);
                // Totals cover the whole month, from startDate_ to its last day, e.g. 3/1 to 3/31.
                Visit.Statistic stat = Visit.Statistic.Calculate(startDate, endDate, visitList_);

                for (int i = 1; i < 32; i++)
                {
                    DateTime dt = startDate_.AddDays(i - 1);
                    // A date whose month number is above month_ is skipped; e.g. for April, i = 31
                    // gives 1 May and is skipped.
                    if (dt.Month > month_) continue;

                    DayCounts[i] = (uint)stat.DaySum[dt];

                    // startWeek is the Sunday on or before dt, since DayOfWeek counts Sunday as 0.
                    // A Wednesday steps back 3 days, possibly into the previous month, and that
                    // week's sum is read only once.
                    DateTime startWeek = dt.AddDays(-(int)dt.DayOfWeek);
                    if (!weeks.Contains(startWeek))
                    {
                        int sum = stat.WeekSum[startWeek];
                        WeekCounts[WeekCounts.Count] = (uint)sum;
                        weeks.Add(startWeek);
                    }
                }
            }

            // main stacks a title block t, holding the two-line title sub0 and the heading row
            // sub1, above sub2, which holds this page's client rows.
            Table main = new Table();
            main.Location = new PointF(PageBounds.Left, PageBounds.Top);
            main.Width = PageBounds.Width;
            main.margin = 0;
            RectangleF bounds = new RectangleF();

            Table t = main.AddTable(0, main.Rows.Count, 1, 1);
            Table sub0 = t.AddTable(0, t.Rows.Count, 1, 2);
            sub0.Width = t.Width;
            sub0.Add(0, 0, "Standing Order Attendance Verification", styleTitle);
            sub0.Add(0, 1, "Date Range Between " + startDate_.ToShortDateString() + " And " + startDate_.AddMonths(1).AddDays(-1).ToShortDateString(), styleTitleBold);

            Table sub1 = PrintHeader(g, t);
            foreach (Table.Row row in t.Rows)
                row.AdjustHeightByCell(0, g);

            Table sub2 = main.AddTable(0, main.Rows.Count, 5, 1);
            sub2.Width = main.Width;

            // Client rows may fill 90% of the page height, less the height of the title and
            // heading rows.
            float h = PageBounds.Height * 0.9f;
            foreach (Table.Row row in t.Rows)
            {
                h -= (row.Height );
            }

            int dim = DateTime.DaysInMonth(year_, month_);
            float r = 0;
            int numClient = currentClient;
            // Rows are counted while the used height is still below h, so the last row can run
            // past h; e.g. h = 6.2 with 0.5 rows gives 13 rows totalling 6.5.
            while (r < h && numClient < clientList_.Count)
            {
                numClient++;
                r += rowHeight;
            }

            int numRows = numClient - currentClient;
            // With no clients left to print, only the title and heading are printed.
            if (numRows > 0)
            {
                // sub3 holds the client details; sub4, to its right in sub2, holds the day grid
                // with one column per day of the month.
                Table sub3 = sub2.AddTable(0, 0, 13, numRows);
                Table sub4 = sub2.AddTable(14, 0, dim, numRows);
                sub4.outerBorderWidth = 0.01f;
                sub4.innerBorderWidth = 0.01f;

                for (int i = 0; i < numRows; ++i)
                {
                    currentClient++;
                    EVNENIAClientInfo client = clientList_[currentClient - 1];
                    // The schedule in force on the first of the month decides the weekday marks;
                    // without one, seven spaces leave every mark blank.
                    EVNENIAClientSchedule schedule = client.ScheduleOn(startDate_);

                    string wp = "       ";
                    if (schedule != null) wp = schedule.WeekPlan;

                    // Client fields start at column 1, one to the right of the matching header
                    // column; column 0 stays empty but its width is still counted in sub3.Width.
                    sub3.Add(1, i, "SUNRISE CARE CENTER", style);
                    sub3.Add(2, i, client.FullNameFirst.ToUpper(), styleLeft);
                    sub3.Add(3, i, client.TransportationMemberId, style);
                    // WeekPlan is read as seven flags, with Sunday at index 0 and Monday through
                    // Saturday at 1-6; a "1" prints the day's letter. The Sunday flag goes last to
                    // match the heading order.
                    sub3.Add(4, i, ((wp.Substring(1, 1) == "1") ? "M" : ""), style);
                    sub3.Add(5, i, ((wp.Substring(2, 1) == "1") ? "T" : ""), style);
                    sub3.Add(6, i, ((wp.Substring(3, 1) == "1") ? "W" : ""), style);
                    sub3.Add(7, i, ((wp.Substring(4, 1) == "1") ? "Th" : ""), style);
                    sub3.Add(8, i, ((wp.Substring(5, 1) == "1") ? "F" : ""), style);
                    sub3.Add(9, i, ((wp.Substring(6, 1) == "1") ? "S" : ""), style);
                    sub3.Add(10, i, ((wp.Substring(0, 1) == "1") ? "Su" : ""), style);
                    // The appointment time is fixed, and the Active and last-appointment cells
                    // stay blank to be filled in by hand.
                    sub3.Add(11, i, "10:00 AM", style);
                    sub3.Add(12, i, "", style);
                    sub3.Add(13, i, "", style);

                    sub3.Columns[1].Width = 0.8f;
                    sub3.Columns[2].Width = 1.0f;
                    sub3.Columns[3].Width = 0.6f;
                    sub3.Columns[4].Width = 0.2f;
                    sub3.Columns[5].Width = 0.2f;
                    sub3.Columns[6].Width = 0.2f;
                    sub3.Columns[7].Width = 0.2f;
                    sub3.Columns[8].Width = 0.2f;
                    sub3.Columns[9].Width = 0.2f;
                    sub3.Columns[10].Width = 0.25f;
                    sub3.Columns[11].Width = 0.6f;
                    sub3.Columns[12].Width = 0.5f;
                    sub3.Columns[13].Width = 0.6f;
                    sub3.Rows[i].Height = rowHeight;
                    // sub3.Width is recomputed from columns 0-13 for every row, because sub4's
                    // width is derived from it.
                    sub3.Width = sub3.Columns[0].Width;
                    for (int c = 1; c <= 13; c++)
                        sub3.Width += sub3.Columns[c].Width;

                    sub3.outerBorderWidth = 0.01f;
                    sub3.innerBorderWidth = 0.01f;

                    System.Diagnostics.Debug.Print(client.FullNameFirst);
                    DateTime startDate = new DateTime(year_, month_, 1);
                    List<Visit> cvisits = visitList_.Where(x => x.ClientId == client.ClientId).ToList();

                    for (int j = 1; j <= dim; j++)
                    {
                        DateTime dt = startDate.AddDays(j - 1);
                        // The day's visit is the first one whose Date equals that day exactly. A
                        // cancelled one shades the day number gray; days with no visit or another
                        // status stay plain.
                        Visit cv = cvisits.FirstOrDefault(x => x.Date == dt);
                        string s = styleSmall;
                        if (cv != null)
                            if (cv.Status == Visit.Statuses.Cancelled)
                                s = styleSmall + ";cellBackColor:lightgray";
                        // Day j goes in column j + 1, leaving sub4's columns 0 and 1 empty.
                        sub4.Add(j + 1, i, j.ToString(), s);
                        sub4.Rows[i].Height = rowHeight;
                        sub4.Columns[j + 1].AdjustWidthByCell(i, g);
                    }
                    // The facility cell in the first row spans all of this page's rows.
                    sub3.GetCell(1, 0).RowSpan = numRows;
                    // The day grid takes whatever width sub3 leaves, and header column 13 gets the
                    // same width so its heading lines up with the grid.
                    sub4.Width = sub2.Width - sub3.Width;
                    sub1.Columns[13].Width = sub4.Width;

                    {
                        for (int j = 0; j < 14; j++)
                        {
                            sub1.GetCell(j, 0).rightBorderWidth = 0.01f;
                        }
                    }

                    sub0.Width = sub3.Width + sub4.Width;
                }

                // Once all rows exist, the width left after columns 0 and 1 is shared evenly
                // across the days, replacing the text-based widths set above. E.g. a width of 4.0
                // with 0.1 and 0.1 for those two columns, over 30 days, gives 0.127 per day.
                float m = (sub4.Width - sub4.Columns[0].Width - sub4.Columns[1].Width) / dim;
                for (int j = 1; j <= dim; j++)
                {
                    sub4.Columns[j + 1].Width = m;
                }
            }

            {
                for (int i = 0; i < sub2.Columns.Count; i++)
                    sub2.Columns[i].AdjustWidthByCell(0, g);
            }

            main.Print(g, ref bounds);
            // Another page is requested while clients remain; the next call continues from
            // currentClient.
            if (currentClient < clientList_.Count)
            {
                e.HasMorePages = true;
            }
        }
    }
}
