/*
 * Builds two monthly reports from client and visit lists. AttendanceReport filters visits in its
 * constructor, then prints one row per client with a cell per day. Its paging runs across
 * PrintPage calls, which share the position and running totals through fields. The footer with
 * daily, weekly and grand totals is drawn only on the page that prints the last client.
 * VisitStatReport counts visited and cancelled visits per date and per cancellation code in its
 * constructor. Its Create method lays those counts out as one table page followed by a
 * cancel-reason legend.
 */
using System;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Data.SqlClient;
using Common.Report.Tool3;
using System.Collections.Generic;
using System.Drawing.Printing;

using TELBELIA.DomainModel.Common;
using Billing;

namespace Reports {
#region AttendanceReport
    /// <summary>
    /// Holds the filtered clients and visits of one month and prints them as an attendance grid,
    /// possibly over several pages.
    /// </summary>
    public class AttendanceReport : EVNENIA.PrintReportWithFilter {
        //------------------------------------------------------------------------------------------
        List<EVNENIAClientInfo> clientList_ = new List<EVNENIAClientInfo>();
        Dictionary<int, EVNENIAClientInfo> cdict = new Dictionary<int, EVNENIAClientInfo>();
        /// <summary>
        /// Filtered visits of all listed clients together; each printed row picks its own visits by
        /// ClientId.
        /// </summary>
        List<Visit> visitList_ = new List<Visit>();
        /// <summary>
        /// Report month (1-12); DayDate and the title depend on it, and the title indexes
        /// DTime.Months with month_ - 1.
        /// </summary>
        int month_ = 0;
        int year_ = 0;
        /// <summary>
        /// Provider passed to the first constructor; its name goes into the title, and with the
        /// second constructor it stays null, which leaves that title cell blank.
        /// </summary>
        Billing.MedicaidProvider pf = null;
        /// <summary>
        /// Visited days per level as returned by EVNENIALevelOn, summed over printed clients and
        /// reset on page one.
        /// </summary>
        uint level1Sum = 0;
        uint level2Sum = 0;

        /// <summary>
        /// Style strings are semicolon-separated key:value pairs; callers append pairs such as
        /// ";align:center" to them.
        /// </summary>
        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleSmaller = "fontFamily:Arial;fontSize:7;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        Pen pen = new Pen(Brushes.Black, .01f);
        /// <summary>
        /// Keeps each client's visits that pass the provider and activity tests, and lists the
        /// client only if at least one visit remains.
        /// </summary>
        public AttendanceReport(Billing.MedicaidProvider p, int year, int month, List<EVNENIAClientInfo> clients, List<Visit> visits)
            : base("")
        {
            pf = p;
            month_ = month;
            year_ = year;
            foreach (EVNENIAClientInfo c in clients)
            {
                // Visits are matched to clients by ClientId; a client with no visits at all is
                // skipped at once.
                List<Visit> vs = visits.Where(x => x.ClientId == c.ClientId).ToList();
                if (!vs.Any()) continue;

                List<Visit> clientVisits = new List<Visit>();

                foreach (Visit v in vs)
                {
                    // Visits with shift "V" are dropped before any other test.
                    if (v.Shift == "V") continue;
                    bool active = c.IsActive(v.Date);
                    EVNENIAClientOperation o = c.ProgramOn(v.Date);

                    // Provider of the program the client is on at the visit date, or null when
                    // ProgramOn finds no program.
                    Billing.MedicaidProvider prov = (o == null ? null : Billing.MedicaidProvider.FindByDBId((uint)o.ProgramId));

                    // Shifts "B" and "D" are kept on dates the client is inactive; every other
                    // shift needs an active client.
                    bool keepWhenInactive = v.Shift == "B" || v.Shift == "D";

                    // The provider test applies only when p is given with a nonzero DBId and the
                    // client has a program on that date, so a visit with no program passes it; a
                    // visit under a provider object other than p is dropped.
                    if (p != null && p.DBId != 0 && o != null && prov != p) continue;
                    if (!keepWhenInactive && !active) continue;

                    clientVisits.Add(v);
                }

                // Only clients with a surviving visit are listed, so every printed row has at
                // least one visit behind it.
                if (clientVisits.Any())
                {
                    visitList_.AddRange(clientVisits);
                    clientList_.Add(c);
                }
                Landscape = true;
            }

        }
        /// <summary>
        /// Same filtering as the first constructor, but the provider test checks DBIds against
        /// programIds; a null or empty list turns the test off, and a program whose provider is not
        /// found counts as DBId 0.
        /// </summary>
        public AttendanceReport(int year, int month, List<EVNENIAClientInfo> clients, List<Visit> visits, List<uint> programIds)
            : base("")
        {
            month_ = month;
            year_ = year;
            foreach (EVNENIAClientInfo c in clients)
            {
                List<Visit> vs = visits.Where(x => x.ClientId == c.ClientId).ToList();
                if (!vs.Any()) continue;

                List<Visit> clientVisits = new List<Visit>();

                foreach (Visit v in vs)
                {
                    if (v.Shift == "V") continue;
                    bool active = c.IsActive(v.Date);
                    EVNENIAClientOperation o = c.ProgramOn(v.Date);

                    Billing.MedicaidProvider prov = (o == null ? null : Billing.MedicaidProvider.FindByDBId((uint)o.ProgramId));
                    uint p = (prov == null ? 0 : prov.DBId);

                    bool keepWhenInactive = v.Shift == "B" || v.Shift == "D";

                    // Example: with programIds {3, 7}, a visit under a provider with DBId 4 is
                    // dropped, while a visit on a date with no program stays.
                    if (programIds != null && programIds.Any() && o != null && !programIds.Contains(p)) continue;
                    if (!keepWhenInactive && !active) continue;

                    clientVisits.Add(v);
                }

                if (clientVisits.Any())
                {
                    visitList_.AddRange(clientVisits);
                    clientList_.Add(c);
                }
                Landscape = true;
            }

        }
        /// <summary>
        /// Adds the column-heading table to the given table below its current rows. Its 37 columns
        /// are: 0 above the row numbers, 1 the name, 2-32 days 1-31, 33 a separator of sepWidth, 34
        /// Total, 35 Absent and 36 above the running total. PrintPage later resizes these columns
        /// to line up with the body.
        /// </summary>
        EVNENIA.Report.Tool2.Table PrintHeader(Graphics g, EVNENIA.Report.Tool2.Table main) {

            EVNENIA.Report.Tool2.Table table = main.AddTable(0, main.Rows.Count, 37, 1);
            table.Width = main.Width;
            table.Add(0, 0, " ", style);
            table.Add(1, 0, "Client's name", styleBold);
            table.Columns[1].AdjustWidthByCell(0, g);
            for (int i = 1; i <= 31; i++) {
                table.Add(i + 1, 0, i.ToString(), style + ";align:center");
                table.Columns[i + 1].AdjustWidthByCell(0, g);
            }
            table.Add(33, 0, "", style);
            table.Columns[33].Width = sepWidth;
            table.Add(34, 0, "Total", style);
            table.Columns[34].AdjustWidthByCell(0,g);
            table.Add(35, 0, "Absent", style);
            table.Columns[35].AdjustWidthByCell(0,g);
            table.Add(36, 0, "", style);

            foreach (EVNENIA.Report.Tool2.Table.Row r in table.Rows) r.AdjustHeightByCell(0, g);

            return table;
        }
        /// <summary>
        /// Adds day - 1 days to the 1st of the month, so day numbers past the month's end fall into
        /// the next month: day 30 of February 2023 gives March 2.
        /// </summary>
        DateTime DayDate(int day) {
            return new DateTime(year_, month_, 1).AddDays(day - 1);
        }
        /// <summary>
        /// Works on DayDate, so in a short month the day numbers past its end take the weekday of
        /// the spill-over date.
        /// </summary>
        bool IsWeekEnd(int day) {
            DayOfWeek d = DayDate(day).DayOfWeek;
            return (d == DayOfWeek.Saturday || d == DayOfWeek.Sunday);
        }
        /// <summary>
        /// Adds the footer table of 33 columns by 4 rows: column 0 under the names, columns 1-31
        /// under the days and column 32 for the totals box. Row 0 holds the day numbers; on the
        /// last page PrintPage fills row 1 with daily counts and row 2 with weekly counts.
        /// </summary>
        EVNENIA.Report.Tool2.Table PrintFooter(Graphics g, EVNENIA.Report.Tool2.Table main) {
            EVNENIA.Report.Tool2.Table table = main.AddTable(0, main.Rows.Count, 33, 4);
            table.Width = main.Width;
            table.Add(0, 0, " ", style);
            table.Add(0, 1, " ", style);
            table.Add(0, 2, " ", style);
            table.Add(0, 3, " ", style);
            for (int i = 1; i <= 31; i++) {
                table.Add(i, 0, i.ToString(), style + ";align:center");
                table.Columns[i].AdjustWidthByCell(0, g);
            }
            table.Add(32, 0, "", style);
            table.Add(32, 1, " ", style);
            table.Add(32, 3, " ", style);
            foreach (EVNENIA.Report.Tool2.Table.Row r in table.Rows) r.AdjustHeightByCell(0, g);
            return table;
        }
        /// <summary>
        /// Adds a legend listing the code and name of each CancelReason, wrapping by the rule noted
        /// in the loop, then two spacer rows under it.
        /// </summary>
        EVNENIA.Report.Tool2.Table PrintLegend(Graphics g, EVNENIA.Report.Tool2.Table main) {
            EVNENIA.Report.Tool2.Table table = main.AddTable(0, main.Rows.Count, 19, 1);
            table.Width = main.Width;
            int col = 0;int row = 0;
            foreach (CancelReason c in CancelReason.Items) {
                table.Add(col, row, " ", style);
                col++;
                table.Add(col, row, c.Code, styleBold);
                table.Columns[col].AdjustWidthByCell(row, g);
                col++;
                table.Add(col, row, c.Name, styleBold);
                table.Columns[col].AdjustWidthByCell(row, g);
                col++;
                table.Add(col, row, " ", style);
                // Each reason takes four cells (spacer, code, name, spacer). The fifth reason's
                // last spacer, at col 19, grows the 19 columns to 20, so the row wraps there.
                if (col == table.Columns.Count - 1) {
                    col = 0;
                    row++;
                }
                else col++;
            }
            // Each Add at row Rows.Count starts a new row, so these two lines append two spacer
            // rows.
            table.Add(1, table.Rows.Count, " ", style);
            table.Add(1, table.Rows.Count, " ", style);
            foreach (EVNENIA.Report.Tool2.Table.Row r in table.Rows) {
                r.AdjustHeightByCell(1, g);
            }
            return table;
        }
        /// <summary>
        /// Fixed height of each client row in page units, and the step used to decide how many rows
        /// fit on a page.
        /// </summary>
        float rowHeight = 0.2f;
        float sepWidth = .3f;
        /// <summary>
        /// Number of clients already printed, which is also the index of the next client; it
        /// carries the position from one PrintPage call to the next.
        /// </summary>
        int currentClient = 0;
        /// <summary>
        /// Running count of visited days over the clients printed so far; shown at the end of each
        /// row and as the grand total.
        /// </summary>
        int TotalCount = 0;
        /// <summary>
        /// Day of month mapped to its visit count from Visit.Statistic, filled on page one only for
        /// days of the month.
        /// </summary>
        Dictionary<int, uint> DayCounts = new Dictionary<int, uint>();
        /// <summary>
        /// Running count of cancelled days over the clients printed so far.
        /// </summary>
        int AbsentCount = 0;
        /// <summary>
        /// Weekly counts keyed by position 0, 1, 2..., in the same order as weeks.
        /// </summary>
        Dictionary<int, uint> WeekCounts = new Dictionary<int, uint>();
        /// <summary>
        /// Start dates (Sundays) of the weeks that touch the month, in order.
        /// </summary>
        List<DateTime> weeks = new List<DateTime>();
        /// <summary>
        /// Prints client rows from currentClient on and sets HasMorePages while clients remain.
        /// Page one resets every running field, so printing again starts from the first client with
        /// zero totals.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e) {
            Graphics g = e.Graphics;
            if (CurrentPage == 1) {
                currentClient = 0;
                level1Sum = 0;
                level2Sum = 0;

                TotalCount = 0;
                AbsentCount = 0;
                DayCounts = new Dictionary<int, uint>();
                weeks = new List<DateTime>();
                WeekCounts = new Dictionary<int, uint>();
                DateTime d = new DateTime(year_, month_, 1);
                // Daily and weekly totals come from Visit.Statistic over the filtered visits, not
                // from the per-row counts below.
                Visit.Statistic statistic = Visit.Statistic.Calculate(d, d.AddMonths(1).AddDays(-1), visitList_);
                for (int i = 1; i <= 31; i++) {
                    DateTime day = d.AddDays(i - 1);
                    // Stops at the first day past the month, so DayCounts only gets keys for days
                    // that exist.
                    if (day.Month > month_) break;
                    DayCounts[i] = (uint)statistic.DaySum[day];

                    // The week key is the Sunday on or before the day, because Sunday is 0 in
                    // DayOfWeek; if the 1st is a Wednesday, its key is three days earlier, in the
                    // previous month.
                    DateTime week = day.AddDays(-(int)day.DayOfWeek);
                    if (!weeks.Contains(week)) {
                        int cnt = statistic.WeekSum[week];
                        // Using the current Count as key gives indexes 0, 1, 2... matching the
                        // order in which weeks are added.
                        WeekCounts[WeekCounts.Count] = (uint)cnt;
                        weeks.Add(week);
                    }
                }
            }
            EVNENIA.Report.Tool2.Table main = new EVNENIA.Report.Tool2.Table();

            // One main table holds the title (with info and header nested in it), body, footer and
            // legend, and prints them together at the end.
            main.Location = new PointF(PageBounds.Left, PageBounds.Top);
            main.Width = PageBounds.Width;
            main.margin = 0;
            RectangleF box = new RectangleF();

            int maxRows = (int)(PageBounds.Height / rowHeight);

            EVNENIA.Report.Tool2.Table title = main.AddTable(0, main.Rows.Count, 1, 1);
            title.Width = main.Width;
            title.Add(0, title.Rows.Count, "Page "+CurrentPage.ToString() , style+";align:right");
            EVNENIA.Report.Tool2.Table info = title.AddTable(0, title.Rows.Count, 5, 2);
            info.Width = title.Width;
            info.Add(0, 0, Company.Current.Name, "fontFamily:Arial;fontSize:14;fontStyle:bold");
            info.Columns[0].AdjustWidthByCell(0, g);
            info.Add(1, 0, " ", style);
            info.Columns[1].Width = 1f;
            info.Add(2, 0, "ATTENDANCE", "fontFamily:Arial;fontSize:14;fontStyle:bold");
            info.Add(3, 0, pf!=null?pf.Name:" ", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center");
            info.Add(4, 0, DTime.Months[month_ - 1] + ", " + year_.ToString(), "fontFamily:Arial;fontSize:14;fontStyle:bold;align:right");

            // The header is nested in title, so its height is counted with title's rows below.
            EVNENIA.Report.Tool2.Table header = PrintHeader(g, title);
            foreach (EVNENIA.Report.Tool2.Table.Row r in title.Rows) r.AdjustHeightByCell(0, g);

            EVNENIA.Report.Tool2.Table body = main.AddTable(0, main.Rows.Count, 5, 1);
            body.Width = main.Width;

            EVNENIA.Report.Tool2.Table footer = PrintFooter(g, main);
            EVNENIA.Report.Tool2.Table legend = PrintLegend(g, main);

            // Client rows may use 90% of the page height minus the heights of the legend, footer
            // and title.
            float maxHeight = (PageBounds.Height * .9F);
            foreach (EVNENIA.Report.Tool2.Table.Row r in legend.Rows) maxHeight -= r.Height;
            foreach (EVNENIA.Report.Tool2.Table.Row r in footer.Rows) maxHeight -= r.Height;
            foreach (EVNENIA.Report.Tool2.Table.Row r in title.Rows) maxHeight -= r.Height;

            float usedHeight = 0;
            int currentIndex = currentClient;
            // Adds rows while the used height is below the limit, so the last row may cross it:
            // with maxHeight 0.5 and rowHeight 0.2 the loop stops at 0.6 and takes 3 rows.
            while (usedHeight < maxHeight && currentIndex < clientList_.Count) {
                ++currentIndex;
                usedHeight += rowHeight;
            }
            int rowCount = currentIndex - currentClient;

            if (rowCount > 0) {

                // The body columns hold side-by-side tables: 0 row numbers, 1 the calendar (last
                // name, first/middle name, 31 days), 2 separator, 3 visited count, 4 cancelled
                // count, 5 running total.
                EVNENIA.Report.Tool2.Table rowIndex = body.AddTable(0, 0, 1, rowCount);
                EVNENIA.Report.Tool2.Table cal = body.AddTable(1, 0, 33, rowCount);
                cal.outerBorderWidth = 0.01f;
                cal.innerBorderWidth = 0.01f;
                EVNENIA.Report.Tool2.Table separ = body.AddTable(2, 0, 1, rowCount);
                EVNENIA.Report.Tool2.Table totP = body.AddTable(4, 0, 1, rowCount);
                totP.outerBorderWidth = 0.01f;
                totP.innerBorderWidth = 0.01f;

                EVNENIA.Report.Tool2.Table sum = body.AddTable(3, 0, 1, rowCount);
                sum.outerBorderWidth = 0.01f;
                sum.innerBorderWidth = 0.01f;

                EVNENIA.Report.Tool2.Table totV = body.AddTable(5, 0, 1, rowCount);
                for (int i = 0; i < rowCount; i++) {
                    // currentClient is advanced before use, so row numbers start at 1 and the
                    // client is clientList_[currentClient - 1].
                    ++currentClient;
                    rowIndex.Add(0, i, currentClient.ToString(), style);
                    rowIndex.Columns[0].AdjustWidthByCell(i, g);
                    rowIndex.Rows[i].Height = rowHeight;
                    rowIndex.Width = rowIndex.Columns[0].Width;

                    EVNENIAClientInfo c = clientList_[currentClient - 1];
                    cal.Add(0, i, c.LastName, style);
                    cal.Columns[0].AdjustWidthByCell(i, g);
                    cal.Add(1, i, c.FirstMidName, style);
                    cal.Columns[1].AdjustWidthByCell(i, g);
                    cal.Rows[i].Height = rowHeight;

                    System.Diagnostics.Debug.Print(c.FullName);

                    DateTime d = new DateTime(year_, month_, 1);

                    List<Visit> vs = visitList_.Where(x => x.ClientId == c.ClientId).ToList();
                    int count = 0;
                    int canceled = 0;
                    for (int day = 1; day <= 31; day++) {
                        DateTime cd = d.AddDays(day - 1);
                        // A visit belongs to a day only by exact Date equality with midnight of
                        // that day; with several visits on one date only the first is used.
                        Visit v = vs.FirstOrDefault(x => x.Date == cd);
                        string shift = "";
                        if (v != null) {
                            // Cancelled and visited visits show their shift code; any other status
                            // leaves the cell blank and is counted nowhere.
                            if (v.Status == Visit.Statuses.Cancelled) {
                                canceled++;
                                AbsentCount++;
                                shift = v.Shift;
                            } else if (v.Status == Visit.Statuses.Visited) {
                                count++;
                                TotalCount++;
                                shift = v.Shift;
                                // Only levels 1 and 2 are summed; other level values add to no
                                // sum.
                                int level = c.EVNENIALevelOn(v.Date);
                                if (level == 1) level1Sum++;
                                if (level == 2) level2Sum++;
                            }
                        }
                        string s = style+ ";align:center";
                        if (IsWeekEnd(day)) s += ";cellBackColor:pink";
                        cal.Add(day + 1, i, shift, s);
                        cal.Rows[i].Height = rowHeight;
                        cal.Columns[day + 1].AdjustWidthByCell(i, g);
                    }
                    separ.Add(0, i, "", style);
                    separ.Width = sepWidth;
                    sum.Add(0, i, count.ToString(),styleBold + ";align:center");
                    sum.Columns[0].Width = header.Columns[34].Width;
                    totP.Add(0, i, canceled.ToString(), styleBold + ";align:center");
                    totP.Columns[0].Width = header.Columns[35].Width;
                    sum.Rows[i].Height = rowHeight;
                    sum.Width = sum.Columns[0].Width;
                    totP.Rows[i].Height = rowHeight;
                    totP.Width = totP.Columns[0].Width;
                    // Shows TotalCount after this client, a running total that carries on across
                    // pages.
                    totV.Add(0, i, TotalCount.ToString(), style);
                    totV.Columns[0].AdjustWidthByCell(i, g);
                    totV.Rows[i].Height = rowHeight;
                    totV.Width = totV.Columns[0].Width;
                    // The header's and footer's first columns are widened to cover the row-number
                    // and name columns, so the headings line up with the body.
                    if (header.Columns[0].Width < rowIndex.Columns[0].Width) header.Columns[0].Width = rowIndex.Columns[0].Width;
                    if (footer.Columns[0].Width < (rowIndex.Columns[0].Width + cal.Columns[0].Width + cal.Columns[1].Width)) footer.Columns[0].Width = rowIndex.Columns[0].Width + cal.Columns[0].Width + cal.Columns[1].Width;
                    if (header.Columns[1].Width < cal.Columns[0].Width + cal.Columns[1].Width) header.Columns[1].Width = cal.Columns[0].Width + cal.Columns[1].Width;

                    // The calendar gets whatever body width the other side tables leave.
                    cal.Width = body.Width - rowIndex.Width - separ.Width - sum.Width - totV.Width - totP.Width;

                }
                // The day columns of calendar, header and footer share the calendar's width beyond
                // the name columns equally: a calendar 9.0 wide with names taking 2.0 gives each
                // day 7/31, about 0.226.
                float dayWidth = (cal.Width - cal.Columns[0].Width - cal.Columns[1].Width) / 31;
                for (int ii = 1; ii <= 31; ii++) {
                    cal.Columns[ii+1].Width = dayWidth;
                    header.Columns[ii+1].Width = dayWidth;
                    footer.Columns[ii].Width = dayWidth;
                }
                header.Columns[36].Width = totV.Width;
                // The 0.55 minimum for the first/middle-name column is applied after the day
                // widths are set, so it does not change them.
                cal.Columns[1].Width = cal.Columns[1].Width < .55f ? .55f : cal.Columns[1].Width;
            }
            for (int i=0;i<body.Columns.Count; i++) {
                body.Columns[i].AdjustWidthByCell(0, g);
            }
            // Grand totals go only on the page that prints the last client; with no clients this
            // is page one, with all counts zero.
            if (currentClient == clientList_.Count) {
                for (int day = 1; day <= 31; day++) {
                    DateTime d = new DateTime(year_, month_, 1);
                    d = d.AddDays(day - 1);

                    if (d.Month > month_) break;
                    // Counts of 100 or more use the 7-point style so three digits fit in a day
                    // cell.
                    footer.Add(day, 1, DayCounts[day].ToString(), DayCounts[day] >= 100 ? styleSmaller : styleSmall);
                    footer.GetCell(day, 1).outerBorderWidth = 0.01f;

                }
                // Each week cell starts at the week's Sunday, clamped to the 1st, and spans
                // through Saturday or day 31: if the 1st is a Wednesday, the first cell starts at
                // day 1 and spans 4 columns to Saturday the 4th.
                for (int i = 0; i < weeks.Count; i++) {
                    DateTime w = weeks[i];
                    if (w < DayDate(1)) w=DayDate(1);
                    else if (w > DayDate(31)) w = DayDate(31);
                    footer.Add(w.Day, 2, WeekCounts[i].ToString(), styleSmall + ";fontStyle:bold");
                    footer.GetCell(w.Day, 2).outerBorderWidth = .01f;
                    DateTime weekend = w.AddDays(6-(int)w.DayOfWeek);
                    if (weekend > DayDate(31)) {
                        weekend = DayDate(31);
                    }
                    footer.GetCell(w.Day, 2).ColSpan = (weekend - w).Days + 1;

                }



                // The totals box sits in footer column 32, row 2, with its columns sized like the
                // header's separator, Total and Absent, so the grand totals sit under those
                // headings.
                EVNENIA.Report.Tool2.Table fEnds = footer.AddTable(32, 2, 3, 1);
                fEnds.Width = footer.Columns[32].Width;
                fEnds.Columns[0].Width = sepWidth;
                fEnds.Columns[1].Width = header.Columns[34].Width;
                fEnds.Columns[2].Width = header.Columns[35].Width;
                fEnds.Add(1, 0, TotalCount.ToString(), ((TotalCount >= 100 ? styleSmaller : styleSmall) + ";fontStyle:bold"));
                fEnds.Add(2, 0, AbsentCount.ToString(), ((AbsentCount >= 100 ? styleSmaller : styleSmall) + ";fontStyle:bold"));
                fEnds.GetCell(1, 0).outerBorderWidth = 0.01f;
                fEnds.GetCell(2, 0).outerBorderWidth = 0.01f;
                footer.margin = 0;
                // The level sums are added as an extra footer row spanning all columns, only when
                // the upper-cased machine name equals "DEVELOP".
                if (Environment.MachineName.ToUpper() == "DEVELOP") {
                    string S = "\nEVNENIA LOC 1:" + level1Sum + "\nEVNENIA LOC 2:" + level2Sum;
                    int index = footer.Rows.Count;
                    footer.Add(0, index, S, styleBold);
                    footer.GetCell(0,index).ColSpan = footer.Columns.Count;
                }
            }
            main.Print(g, ref box);

            // Any clients left make the print system call PrintPage again, resuming at
            // currentClient.
            if (currentClient < clientList_.Count) {
                e.HasMorePages = true;
            }
        }
    }
#endregion

    public class VisitStatReport : Document {
        public override string Name { get { return "Visits statistic"; } }
        int month_ = 0;
        int year_ = 0;

        /// <summary>
        /// Date, then group key, then counter: "v" for visited, "c" for cancelled and one counter
        /// for each code in cancels.
        /// </summary>
        Dictionary<DateTime, Dictionary<string, Dictionary<string, int>>> stat = new Dictionary<DateTime, Dictionary<string, Dictionary<string, int>>>();
        /// <summary>
        /// Monthly counters per group key; the constructor rebuilds this from stat at its end.
        /// </summary>
        Dictionary<string, Dictionary<string, int>> total = new Dictionary<string, Dictionary<string, int>>();

        string[] cancels = new string[] { };

        Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
        Style style = new Style("fontFamily:Arial;fontSize:10");
        Style styleSmall = new Style("fontFamily:Arial;fontSize:8;align:center");
        Style styleSmaller = new Style("fontFamily:Arial;fontSize:7;align:center");
        Style styleBold = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
        Style styleData = new Style("fontFamily:Arial;fontSize:10;fontStyle:bold");
        Style styleCheck = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");

        Pen pen = new Pen(Brushes.Black, .01f);
        /// <summary>
        /// Counts the visits of listed clients by date. Planned visits are skipped, and on inactive
        /// dates only shifts "B" and "D" are kept, as in AttendanceReport. The group key is always
        /// "Other". Visits are not limited to the month here; Create reads only dates from the
        /// first to the last day of the month.
        /// </summary>
        public VisitStatReport(int year, int month, List<EVNENIAClientInfo> clients, List<Visit> visits) {
            cancels = new string[] { "G", "H", "S", "O", "F", "A", "R", "Z", "M" };
            month_ = month;
            year_ = year;
            foreach (EVNENIAClientInfo c in clients) {
                List<Visit> vs = visits.Where(x => x.ClientId == c.ClientId).ToList();
                if (!vs.Any()) continue;
                foreach (Visit v in vs) {
                    if (v.Status == Visit.Statuses.Planned) continue;
                    bool active = c.IsActive(v.Date);
                    if (!(v.Shift == "B" || v.Shift == "D") && !active) continue;

                    string language = "Other";
                    if (!stat.ContainsKey(v.Date)) stat[v.Date] = new Dictionary<string, Dictionary<string, int>>();

                    if (!total.ContainsKey(language)) {
                        total[language] = new Dictionary<string, int>();
                        total[language]["v"] = 0;
                        total[language]["c"] = 0;
                        foreach (string s in cancels) total[language][s] = 0;
                    }
                    if (!stat[v.Date].ContainsKey(language)) {
                        stat[v.Date][language] = new Dictionary<string, int>();
                        stat[v.Date][language]["v"] = 0;
                        stat[v.Date][language]["c"] = 0;
                        foreach (string s in cancels) stat[v.Date][language][s] = 0;
                    }
                    if (v.Status == Visit.Statuses.Visited) {
                        stat[v.Date][language]["v"]++;
                        total[language]["v"]++;
                    }
                    else if (v.Status == Visit.Statuses.Cancelled) {
                        stat[v.Date][language]["c"]++;
                        total[language]["c"]++;
                        // A cancelled visit always counts in "c", and also in its own code counter
                        // when its shift is one of the codes in cancels.
                        if (cancels.Contains(v.Shift)) {
                            stat[v.Date][language][v.Shift]++;
                            total[language][v.Shift]++;
                        }
                    }
                }

            }
            // Totals are rebuilt by adding up each date's counters, so total equals the sum over
            // stat.
            total.Clear();
            foreach (DateTime d in stat.Keys) {
                foreach (string la in stat[d].Keys) {
                    if (!total.ContainsKey(la)) {
                        total[la] = new Dictionary<string, int>();
                        // A group's total starts with a zero for every counter key of the first
                        // date it appears under.
                        foreach (string k in stat[d][la].Keys) {
                            total[la][k] = 0;
                        }
                    }
                    foreach (string k in stat[d][la].Keys) {
                        total[la][k] += stat[d][la][k];
                    }
                }
            }

            Landscape = true;
        }
        /// <summary>
        /// Lays out one page: a header row of day numbers and weekday names, then for each group a
        /// summary row and one row per cancel code, and last a legend of cancel reasons.
        /// </summary>
        public override void Create() {
            DateTime firstDay = new DateTime(year_, month_, 1);
            DateTime lastDay = firstDay.AddMonths(1).AddDays(-1);
            Page p = AddPage();
            string[] langs = new string[] { "Nepali", "Vietnamis", "Other" };
            p.Table.Add(0, 0, new object[] { " "});
            int col = 1;
            for (DateTime d = firstDay; d <= lastDay; d = d.AddDays(1)) {
                p.Table.Add(col, 0, new object[] { d.Day.ToString()+ "\n" + DTime.WeekDayNames3[(int)d.DayOfWeek], style.Center.Bold.Resize(-2) });
                col++;
            }
            p.Table.SetBorder(0, Common.Report.Tool3.RectangleStyle.Border.Bottom, .01f);
            foreach (string la in langs) {
                int row = p.Table.Rows.Count;
                p.Table.Add(0, row, new object[] { la });
                col = 0;
                for (DateTime d = firstDay; d <= lastDay; d = d.AddDays(1)) {
                    col++;
                    // A missing date, group or counter reads as 0.
                    int v1 = (stat.ContainsKey(d) && stat[d].ContainsKey(la) && stat[d][la].ContainsKey("v")) ? stat[d][la]["v"] : 0;
                    int c1 = (stat.ContainsKey(d) && stat[d].ContainsKey(la) && stat[d][la].ContainsKey("c")) ? stat[d][la]["c"] : 0;
                    // A cell is blank with no visits, shows "visited\ncancelled" when there is any
                    // cancellation, and otherwise shows only the visited count.
                    if (c1 == 0 && v1 == 0) p.Table.Add(col, row, new object[] {" "});
                    else if (c1 > 0) p.Table.Add(col, row, new object[] { string.Format("{0}\n{1}", v1, c1) , style.Center });
                    else p.Table.Add(col, row, new object[] { string.Format("{0}", v1), style.Center });
                }
                int vt = (total.ContainsKey(la) && total[la].ContainsKey("v")) ? total[la]["v"] : 0;
                int ct = (total.ContainsKey(la) && total[la].ContainsKey("c")) ? total[la]["c"] : 0;
                // After the day columns, one column holds the month's visited and cancelled
                // totals.
                p.Table.Add(++col, row, new object[] { string.Format("{0}\n{1}", vt, ct), style.Center });
                // The ratio is rounded to two decimals before scaling. For example, 17 visits and
                // 3 cancellations give 0.85, shown as 85% over a total of 20; no visits give 0%.
                p.Table.Add(++col, row, new object[] { string.Format("{0}%\n{1}", vt + ct == 0 ? 0 : 100.0 * Math.Round((double)vt / (double)(vt + ct),2), ct + vt), style.Center });
                p.Table.SetBorder(row, Common.Report.Tool3.RectangleStyle.Border.Bottom, .01f);
                // Under each group, one row per code in cancels with per-day counts, blank where
                // zero, and the month total at the end.
                foreach (string ca in cancels) {
                    row = p.Table.Rows.Count;
                    p.Table.Add(0, row, new object[] { ca });
                    col = 0;
                    for (DateTime d = firstDay; d <= lastDay; d = d.AddDays(1)) {
                        col++;
                        int cc1 = (stat.ContainsKey(d) && stat[d].ContainsKey(la) && stat[d][la].ContainsKey(ca)) ? stat[d][la][ca] : 0;
                        p.Table.Add(col, row, new object[] { cc1 > 0 ? cc1.ToString() : " ", style.Center });
                    }
                    ct = (total.ContainsKey(la) && total[la].ContainsKey(ca)) ? total[la][ca] : 0;
                    p.Table.Add(++col, row, new object[] { ct.ToString(), style.Center });

                    p.Table.SetBorder(row, Common.Report.Tool3.RectangleStyle.Border.Bottom, .01f);
                }

            }
            p.Table.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.ToWidest);
            int colL = 0;
            int row1 = p.Table.Rows.Count;
            // Legend entries go to columns 0, 7, 14, 21 and 28 of a row, each code followed by its
            // name; after the fifth entry colL resets to 0 and a new row starts.
            foreach (CancelReason r in CancelReason.Items) {
                p.Table.Add(colL*7, row1, new object[] { r.Code , style.Bold});
                p.Table.Add(colL*7 + 1, row1, new object[] { r.Name,7});
                if (colL > 3) {
                    colL = 0;
                    row1++;
                }
                else colL++;
            }
        }
    }
}
