/*
 * Five client reports built from the clients active on a chosen date or month.
 * ClientsByCaseManager and ClientsByCounty group clients in PreloadData and lay out every page in
 * advance, so their PrintPage only prints the page matching CurrentPage. FullTransportReport loads
 * one calendar month in its constructor and builds its pages in Create. TransportReport and
 * ClientsForDrivers lay out each page while printing; currentClient carries the next client index
 * between calls and is reset on page 1. ClientsForDrivers also gathers rows in records_, which
 * Export writes to an Excel worksheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Common;
using Common.Template;
using DataModel;
using Persistence;
using Sql;

namespace Reports
{
    /// <summary>
    /// PreloadData builds one page per case manager, with a title row naming the manager and the
    /// date and then one row per client. PrintPage replays those pages in order.
    /// </summary>
    public class ClientsByCaseManager : EVNENIA.PrintReportWithFilter
    {
        DateTime dt_;
        /// <summary>
        /// PreloadData replaces this document on every run, so pages from an earlier run do not
        /// carry over. The copy made in the constructor gives PrintPage an empty document before
        /// any load.
        /// </summary>
        Common.Report.Tool3.CustomDocument pdoc_;
        List<Client> clients_ = new List<Client>();

        uint cmanager_ = 0;
        string cmtext = "";
        BaseObject<DataModel.DictItem>.List_t cmlist = new BaseObject<DataModel.DictItem>.List_t();

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public ClientsByCaseManager()
            : base("Clients by case manager")
        {
            pdoc_ = new Common.Report.Tool3.CustomDocument(Name);
        }

        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();

            dt_ = DateFilter.GetDate;

            BaseObject<Client>.List_t clist = new BaseObject<Client>.List_t();
            // res is returned as it is, and the pages below are still built from whatever clist
            // holds.
            bool res = Client.LoadActiveClients(dt_, clist);

            pdoc_ = new Common.Report.Tool3.CustomDocument(Name);

            Dictionary<CaseManager, BaseObject<Client>.List_t> byCaseManager = new 
                Dictionary<CaseManager, BaseObject<Client>.List_t>();

            foreach (var c in clist)
            {
                // Clients with no case manager appear on no page.
                if (c.CaseManager == null) continue;
                // Clients are grouped with the CaseManager object as the key, and each group keeps
                // the order in which LoadActiveClients returned its clients.
                if (!byCaseManager.ContainsKey(c.CaseManager)) byCaseManager[c.CaseManager] = new BaseObject<Client>.List_t();
                byCaseManager[c.CaseManager].Add(c);
            }

            var titleStyle = new Common.Report.Tool3.Style(styleBold);
            var regularStyle = new Common.Report.Tool3.Style(style);

            foreach (CaseManager cm in byCaseManager.Keys)
            {
                var p = pdoc_.AddPage();
                p.Table.Append(new object[] { "Clients for Case Manager: " + cm.Name + " on " + 
                    DTime.ToMMddyyyy(dt_, "/"), titleStyle});
                
                foreach (var c in byCaseManager[cm])
                {
                    p.Table.Append(new object[] { c.FullName, regularStyle });
                }
            }

            return res;
        }

        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            // CurrentPage counts from 1 while Pages is indexed from 0; when there are no pages,
            // nothing is printed.
            if (CurrentPage-1 < pdoc_.Pages.Count)
            {
                // The page is given the printer's current page bounds before it lays itself out
                // and prints.
                pdoc_.Pages[CurrentPage - 1].Bounds = new RectangleF(PageBounds.Location, new SizeF(PageBounds.Width, PageBounds.Height));
                pdoc_.Pages[CurrentPage - 1].PrintPage(e.Graphics).Print(e.Graphics);
                // More pages are requested only while a later page exists. With 3 pages, for
                // example, CurrentPage 1 and 2 ask for more and CurrentPage 3 ends the job.
                if (CurrentPage -1 < pdoc_.Pages.Count - 1)
                {
                    e.HasMorePages = true;
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as ClientsByCaseManager, but groups clients by county name, numbers
    /// the rows and splits a large county across several pages.
    /// </summary>
    public class ClientsByCounty : EVNENIA.PrintReportWithFilter
    {
        DateTime dt_;
        Common.Report.Tool3.Document pdoc_;
        BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();

        BaseObject<DataModel.DictItem>.List_t cmlist = new BaseObject<DataModel.DictItem>.List_t();

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public ClientsByCounty()
            : base("Clients by county")
        {
            pdoc_ = new Common.Report.Tool3.CustomDocument(Name);
        }

        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();

            dt_ = DateFilter.GetDate;

            BaseObject<Client>.List_t clist = new BaseObject<Client>.List_t();
            bool res = Client.LoadActiveClients(dt_, clist);

            pdoc_ = new Common.Report.Tool3.CustomDocument(Name);

            Dictionary<string, BaseObject<Client>.List_t> byCounty = new
                Dictionary<string, BaseObject<Client>.List_t>();

            foreach (var c in clist)
            {
                // Clients with an empty county name are left out.
                if (c.CountyName.Length == 0) continue;
                if (!byCounty.ContainsKey(c.CountyName)) byCounty[c.CountyName] = new BaseObject<Client>.List_t();
                byCounty[c.CountyName].Add(c);
            }

            var titleStyle = new Common.Report.Tool3.Style(styleBold);
            var regularStyle = new Common.Report.Tool3.Style(style);

            foreach (string cm in byCounty.Keys)
            {
                var p = pdoc_.AddPage();
                p.Table.AddColumns(1);
                // Column 0, set to 0.5 wide, holds the running number, and the name goes in the
                // column after it.
                p.Table.Columns[0].Width = 0.5f;

                // num counts this county's clients and keeps counting across its continuation
                // pages.
                int num = 0;
                p.Table.Append(new object[] { "Clients in County: " + cm, titleStyle, 2 });

                foreach (var c in byCounty[cm])
                {
                    // The check runs before each client is added. After every 50 clients, a "...>"
                    // row closes the page and the next client starts a new page, which has no
                    // title row. For example, 120 clients print as 1 to 50, 51 to 100 and 101 to
                    // 120 on three pages.
                    if (num % 50 == 0 && num > 1)
                    {
                        p.Table.Append(new object[] { "...>" });

                        p = pdoc_.AddPage();
                        p.Table.AddColumns(1);
                        p.Table.Columns[0].Width = 0.5f;
                    }

                    p.Table.Append(new object[] { (++num).ToString(), regularStyle, 
                        c.FullName, regularStyle});
                }
            }

            return res;
        }

        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Prints the prebuilt page for CurrentPage in the same way as ClientsByCaseManager.
            if (CurrentPage - 1 < pdoc_.Pages.Count)
            {
                pdoc_.Pages[CurrentPage - 1].Bounds = new RectangleF(PageBounds.Location, new SizeF(PageBounds.Width, PageBounds.Height));
                pdoc_.Pages[CurrentPage - 1].PrintPage(e.Graphics).Print(e.Graphics);
                if (CurrentPage - 1 < pdoc_.Pages.Count - 1)
                {
                    e.HasMorePages = true;
                }
            }
        }
    }

    /// <summary>
    /// A landscape document for one calendar month. The constructor loads clients with
    /// LoadActiveClients over the month's span, and Create lays them out with schedule, address,
    /// phone and transport.
    /// </summary>
    public class FullTransportReport : Common.Report.Tool3.Document
    {
        public override string Name
        {
            get
            {
                return "Full transport report";
            }
        }
        DateTime from_;
        DateTime to_;

        BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();

        Common.Report.Tool3.Style style = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:10");

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;
        int onpage = 20;

        public FullTransportReport(DateTime month)
        {
            // Moves back to day 1 of the given month and keeps its time of day; to_ is the month's
            // last day. For example, 17 March gives 1 March to 31 March.
            from_ = month.AddDays(1 - month.Day);
            to_ = from_.AddMonths(1).AddDays(-1);

            Client.LoadActiveClients(from_, to_, clients_);
            Landscape = true;
        }

        public override void Create()
        {
            // The first pass sets p, because i starts at 0 and 0 % onpage is 0.
            Common.Report.Tool3.Page p = null;
            int i = 0;
            foreach (Client c in clients_)
            {
                // onpage clients a page, under the month and the column titles.
                if (i++ % onpage == 0)
                {
                    p = AddPage();
                    // The title row gives the report name and the month's span, and the header row
                    // after it names the six columns that each client row fills.
                    p.Table.Append(new object[] { Name + " " + DTime.ToMMddyyyy(from_, "/") + " - " + DTime.ToMMddyyyy(to_, "/"), style.Bold, 6 });
                    p.Table.Append(new object[] { "Client", style.Bold, "Days", style.Bold, "Times", style.Bold, "Address", style.Bold, "Phone", style.Bold, "Transport", style.Bold });
                }
                // The state at the start of the month, or at its end for a client enrolled during it.
                ClientState cs = c.GetState(from_) ?? c.GetState(to_);
                // If there is a state on neither date, the days and times columns are left empty.
                DayCareWeekSchedule sch = cs == null ? null : cs.Schedule;
                p.Table.Append(new object[] { c.FullName, style, sch == null ? "" : sch.DaysPerWeek, style,
                    sch == null ? "" : sch.TimesPerDay(cs), style,
                    c.getString("Address") + ", " + c.getString("City") + " " + c.getString("State") + " " + c.getString("Zip"), style,
                    c.getString("Phone1"), style, c.TransportName, style });
            }
        }
    }

    /// <summary>
    /// Prints two rows per client active on dt_: the attendance weekdays with the client's address
    /// and the company's address, then the same with the two addresses swapped. Pages are laid out
    /// while printing and resume from currentClient.
    /// </summary>
    public class TransportReport : EVNENIA.PrintReportWithFilter
    {
        DateTime dt_;
        /// <summary>
        /// Keeps the given clients that are active on day. The chained constructor sets the title,
        /// and the field initializers have already run before this body.
        /// </summary>
        public TransportReport(BaseObject<Client>.List_t clients, DateTime day)
            : this()
        {
            dt_ = day;
            Client.FilterActive(clients, clients_, dt_);
        }
        BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();

        string style = "fontFamily:Arial;fontSize:10";

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);
        int currentClient = 0;
        float sepWidth = 0.3f;

        public TransportReport()
            : base("Transport Report")
        {
        }

        public override bool PreloadData(IDbConnection conn)
        {
            // Replaces dt_ with the filter date and returns what LoadActiveClients returns for
            // that date.
            dt_ = DateFilter.GetDate;
            return Client.LoadActiveClients(dt_, clients_);
        }

        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (CurrentPage == 1)
            {
                // Page 1 starts from the first client, so printing again restarts the list.
                currentClient = 0;
            }

            EVNENIA.Report.Tool2.Table t = new EVNENIA.Report.Tool2.Table();
            t.Location = new PointF(PageBounds.Left, PageBounds.Top);
            t.Width = PageBounds.Width;
            t.margin = 0;
            RectangleF re = new RectangleF();

            // Clients are added while their rows, each as tall as its longest address, take less
            // than 90% of the page height.
            float used = 0;
            int start = currentClient;
            string[] dayname = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
            // The height check runs before each client is added, so the last client's rows can go
            // past the 90% mark. A client that is skipped still moves currentClient on.
            for (currentClient = start; used < PageBounds.Height * 9.0f / 10.0f && currentClient < clients_.Count; ++currentClient)
            {
                Client c = clients_[currentClient];
                ClientState cs = c.GetState(dt_);
                // A client with no state on dt_ prints nothing.
                if (cs == null) continue;
                // A client with no schedule gets an empty one, so no attendance days.
                DayCareWeekSchedule dcsh = cs.Schedule ?? new DayCareWeekSchedule();
                string days = "";
                for (int d = 0; d < 7; ++d)
                {
                    // Only the plan codes "1", "2" and "3" count as attendance days. For example,
                    // "1" at d = 1 and "3" at d = 3, with other codes elsewhere, gives "Mon, Wed".
                    switch (dcsh.WeekPlan(d))
                    {
                        case "1":
                        case "2":
                        case "3":
                            break;
                        default:
                            continue;
                    }
                    if (days.Length > 0) days += ", ";
                    days += dayname[d];
                }

                string phones = c.getString("Phone1");
                string phone2 = c.getString("Phone2");
                // dcphone is built from the current company's address fields.
                string dcphone = Company.Current.Address + ", " + Company.Current.City + " " + Company.Current.State + " " + Company.Current.Zip;
                string address = c.getString("Address") + ", " + c.getString("City") + " " + c.getString("State") + " " + c.getString("Zip");
                var t1 = t.AddObjectRow(0, t.Rows.Count, new object[] {
                    c.FullName, style, 
                    days, style, address, style, 
                    dcphone, style}, e.Graphics);
                t1.outerBorderWidth = 0.01f;
                t1.innerBorderWidth = 0.01f;
                // The second row repeats the name and days with the company's and the client's
                // addresses swapped.
                t1 = t.AddObjectRow(0, t.Rows.Count, new object[] {
                    c.FullName, style, 
                    days, style, dcphone, style, 
                    address, style}, e.Graphics);
                t1.outerBorderWidth = 0.01f;
                t1.innerBorderWidth = 0.01f;
                // Only the two rows just added are resized and added to used.
                for (int r = t.Rows.Count - 2; r < t.Rows.Count; ++r)
                {
                    t.Rows[r].AdjustHeightByCell(0, e.Graphics);
                    used += t.Rows[r].Height;
                }
            }
            t.outerBorderWidth = 0.01f;
            t.innerBorderWidth = 0.01f;
            t.Print(e.Graphics, ref re);

            // currentClient now points at the first client not shown, so any clients left continue
            // on the next page.
            if (currentClient < clients_.Count)
            {
                e.HasMorePages = true;
            }
        }
    }

    /// <summary>
    /// Lists active clients, either all of them or, when all is false, only those with a visit on
    /// dt_ in a known shift. The list is both printed and, through Export, written to an Excel
    /// sheet whose rows are grouped by address.
    /// </summary>
    public class ClientsForDrivers : EVNENIA.PrintReportWithFilter
    {
        DateTime dt_;

        public override bool IsExternalExport()
        {
            return true;
        }
        BaseObject<Client>.List_t clients_ = new BaseObject<Client>.List_t();
        List<List<string>> records_ = new List<List<string>>();

        bool all_ = false;

        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);
        int currentClient = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        /// <summary>
        /// all sets the title and decides whether the visit and shift filter applies.
        /// </summary>
        public ClientsForDrivers(bool all)
            : base(all?"Clients by addresses":"Clients for drivers")
        {
            all_ = all;
            ExternalExport = true;
            Landscape = true;
        }

        public override bool PreloadData(IDbConnection conn)
        {
            clients_.Clear();

            dt_ = DateFilter.GetDate;

            string outsql = "";
            BaseObject<Client>.List_t cl = new BaseObject<Client>.List_t();
            // The query returns clients ordered by address, room, city and zip.
            BaseObject<Client>.LoadList(SqlMacros.QueryCommand("select * from clients order by address,room,city,zip", conn), cl);
            Client.LoadOperations(conn, null, cl.ToArray(), out outsql, false);
            Client.FilterActive(cl, clients_, dt_);

            BaseObject<Visit>.List_t visits = new BaseObject<Visit>.List_t();
            // Loads the visits on dt_ only; vd indexes them by client id and then by date.
            Visit.LoadList(dt_, dt_, conn, null, visits);

            Visit.ClientDict vd = new Visit.ClientDict();
            Visit.ConvertToClientDict(visits, vd);

            records_.Clear();

            String addr = "";
            int num = 0;
            // These are the shifts from Versions.Current.AllShifts(). When all_ is false, a visit
            // in any other shift drops its client.
            List<string> allshifts = new List<string>(Versions.Current.AllShifts());
            // The printed pages list the same clients as the spreadsheet.
            if (!all_) clients_.RemoveAll(c => !vd.ContainsKey(c.Id) || !allshifts.Contains(vd[c.Id][dt_].Shift));

            foreach (Client c in clients_)
            {
                if (!all_)
                {
                    if (!vd.ContainsKey(c.Id))
                    {
                        continue;
                    }
                    if (!allshifts.Contains(vd[c.Id][dt_].Shift))
                    {
                        continue;
                    }
                }

                List<string> row = new List<string>();

                // Consecutive clients whose r_address matches, once leading and trailing dots are
                // trimmed, form one group. When the address changes, an empty row is written
                // first, except before the first record. For example, "1 Elm St.", "1 Elm St" and
                // "2 Elm St" give two client rows, then a blank row, then one client row.
                String newaddr = c.getString("r_address").Trim(new char[] { '.' });
                if (newaddr != addr)
                {
                    addr = newaddr;
                    if (records_.Count > 0)
                    {
                        records_.Add(row);
                        row = new List<string>();
                    }
                }
                // The field order matches Export's headers from column B: last name, first and
                // middle name, address, city, phone, then the shift, or a single space when all_
                // is set.
                row.Add(c.LastName);
                row.Add(c.FirstMidName);
                row.Add(c.getString("r_address"));
                row.Add(c.getString("r_city"));
                row.Add(c.getString("Phone1"));
                row.Add(all_?" ":vd[c.Id][dt_].Shift);
                records_.Add(row);
            }

            return true;
        }

        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            float y = PageBounds.Top;

            EVNENIA.Report.Tool2.Table t = new EVNENIA.Report.Tool2.Table();
            t.Location = new PointF(PageBounds.Left, y + 0.1f);
            t.Width = PageBounds.Width;
            t.margin = 0;
            RectangleF re = new RectangleF();

            // Printing the still-empty table fills re, whose bottom is where the height for client
            // rows is measured from.
            t.Print(e.Graphics, ref re);
            y = re.Bottom;

            float height = PageBounds.Height - y;
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }

            float rowHeight = 0.2f;
            // Each client row takes two rowHeights and one rowHeight is held back, as in
            // ClientsByDoctor; the count is capped at the clients left.
            int maxOnPage = (int)((height - rowHeight) / rowHeight / 2);
            if (maxOnPage > clients_.Count - currentClient) maxOnPage = clients_.Count - currentClient;

            EVNENIA.Report.Tool2.Table t1 = t.AddTable(0, 6, maxOnPage);
            t1.Width = t.Width;

            string[] cols = { "", "Client's Name", "Phone", "Address", "City", "State" };

            for (int i = 0; i < cols.Length; ++i) t1.Add(i, 0, cols[i], styleBold);
            t1.Rows[0].Height = 2 * rowHeight;

            for (int i = 0; i < t1.Columns.Count; ++i)
            {
                t1.GetCell(i, 0).outerBorderWidth = 0.01f;
                if (i == 1) continue;
                t1.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < maxOnPage; ++i)
            {
                Client c = clients_[currentClient + i];
                t1.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                string name = c.FullName;
                if (name.Length > 26) name = name.Replace(", ", "\n");
                t1.Add(1, i + 1, name, styleTitle + ";align:center");
                // The two phones are joined and separators are trimmed from both ends, so a
                // missing Phone2 leaves only Phone1; for example, "555-1234" and "" give
                // "555-1234". Two phones are then stacked on separate lines.
                string ph = (c.getString("Phone1") + ", " + c.getString("Phone2")).Trim(new char[] { ',', ' ', '-', '(', ')' });
                ph = ph.Replace(", ", "\n");
                t1.Add(2, i + 1, ph, style + ";align:center");

                string addr = c.getString("r_address");
                int pos;
                // Breaks the address after the first comma at or past its middle. For example, "12
                // Oak St, Apt 4" (16 characters, searched from index 8) finds the comma at 9 and
                // prints "12 Oak St," above " Apt 4". An address with no such comma stays on one
                // line.
                if ((pos = addr.IndexOf(',', addr.Length/2)) > 0) addr = addr.Substring(0, pos + 1).Trim() + "\n" + addr.Substring(pos + 1);
                t1.Add(3, i + 1, addr, style + ";align:center");
                t1.Add(4, i + 1, c.getString("r_city"), style + ";align:center");
                t1.Add(5, i + 1, c.getString("r_state"), style + ";align:center");

                t1.Rows[i + 1].Height = rowHeight * 2;
                for (int j = 0; j < t1.Columns.Count; ++j)
                {
                    t1.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if (j == 1) continue;
                    t1.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
            }
            t.Print(e.Graphics, ref re);

            // If clients remain, the index moves past this page's clients and another page is
            // requested.
            if (clients_.Count - currentClient > maxOnPage)
            {
                currentClient += maxOnPage;
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// Writes records_ as the last PreloadData left it, so it has to run after PreloadData.
        /// Excel is shown to the user and the workbook is left open; nothing here saves or closes
        /// it.
        /// </summary>
        public override void Export()
        {
            Microsoft.Office.Interop.Excel.Application a = null;
            Microsoft.Office.Interop.Excel.Workbook w = null;
            Microsoft.Office.Interop.Excel.Worksheet s = null;
            Microsoft.Office.Interop.Excel.Range r = null;

            a = new Microsoft.Office.Interop.Excel.Application();
            a.Visible = true;

            w = a.Workbooks.Add();
            s = (Microsoft.Office.Interop.Excel.Worksheet)w.ActiveSheet;

            s.get_Range("A1", "K1").Font.Bold = true;
            // Columns A to K are set to text format before any value is written, so Excel keeps
            // the values as typed instead of converting them.
            s.get_Range("A1", "K1").EntireColumn.NumberFormat = "@";
            s.Cells[1, 1] = "";
            s.Cells[1, 2] = "Last Name";
            s.Cells[1, 3] = "First Name";
            s.Cells[1, 4] = "Address";
            s.Cells[1, 5] = "City";
            s.Cells[1, 6] = "Phone";
            // The headers start at column B to line up with the record fields, and column A stays
            // empty.
            s.Cells[1, 7] = all_ ? "" : "Shift";
            s.Cells[1, 8] = "";

            for (int i = 0; i < records_.Count; ++i)
                for (int j = 0; j < records_[i].Count; ++j)
                {
                    // Record i goes to sheet row i + 2, below the header, and field j goes to
                    // column j + 2. Each value is padded with a space on both sides, and blank
                    // separator records leave their sheet row empty.
                    s.Cells[i + 2, j + 2] = " " + records_[i][j] + " ";
                }

            // Column widths are fitted after all values are in place.
            s.get_Range("A1", "K1").EntireColumn.AutoFit();
        }
    }
}
