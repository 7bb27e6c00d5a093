/*
 * Lays out one portrait page from data handed in by the caller: company contact lines, a table of
 * client counts by level with the staffing figures derived from them, and a numbered employee
 * list. The constructor only stores the level dictionary, date and employee list. Create reads
 * them and does all the layout, so the dictionary must hold keys 1 and 2 by then.
 */
using System;
using System.Collections.Generic;
using TELBELIA.DomainModel.Common;

namespace Reports
{
    /// <summary>
    /// Single-page daily report: client counts per EVNENIA care level, staff needed, the staff ratio,
    /// and the list of employees on duty.
    /// </summary>
    public class RatioReport : Common.Report.Tool3.Document
    {
        public override string Name { get { return "ratio report"; } }

        DateTime dt_;
        /// <summary>
        /// bl is keyed by level and must contain 1 and 2, which Create reads with the indexer, so a
        /// missing key throws; elist supplies both the employee table and the divisor of the ratio.
        /// </summary>
        public RatioReport(Dictionary<UInt32, List<EVNENIAClientInfo>> bl, DateTime dt, CMN.DBItem<EVNENIA.DailyEmployee>.List_t elist)
            : base()
        {
            this.Landscape = false;
            // Only the date part is kept for the heading.
            dt_ = dt.Date;
            bylevel = bl;
            employees_ = elist;
        }

        private CMN.DBItem<EVNENIA.DailyEmployee>.List_t employees_ = new CMN.DBItem<EVNENIA.DailyEmployee>.List_t();
        Dictionary<UInt32, List<EVNENIAClientInfo>> bylevel = new Dictionary<UInt32, List<EVNENIAClientInfo>>();
        
        Common.Report.Tool3.Style styleTitle = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
        Common.Report.Tool3.Style style = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:10");
        Common.Report.Tool3.Style styleSmall = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:8;align:center");
        Common.Report.Tool3.Style styleBold = (new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:9;fontStyle:bold"));
        Common.Report.Tool3.Style styleData = (new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:10;fontStyle:bold"));
        Common.Report.Tool3.Style styleCheck = new Common.Report.Tool3.Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");

        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black, 0.01f);

        public override void Create()
        {
            Common.Report.Tool3.Page p = base.AddPage();

            p.Table.Append(new object[]{Company.Current.Name, style.Center});
            p.Table.Append(new object[]{Company.Current.Address + ", " + Company.Current.City + ", " + 
                Company.Current.State + " " + Company.Current.Zip, style.Center});
            p.Table.Append(new object[]{"Phone: " + Company.Current.Phone + "; Fax:" + Company.Current.Fax, style.Center});
            // Blank lines that separate the address block from the title.
            p.Table.Append(new object[]{"\n\n"});
            p.Table.Append(new object[]{"EVNENIA SERVICES DAILY REPORT", styleTitle.Center});
            p.Table.Append(new object[]{DTime.ToMMddyyyy(dt_, "/"), styleTitle.Resize(-2).Center});
            Common.Report.Tool3.Table t = p.Table.AppendTable();
            t.Append(new object[]{"Number of Clients on ADHS", style.Center,
                "EVNENIA LOC 1", style.Center, "EVNENIA LOC 2", style.Center, "Number of Employee needed", style.Center});
            // t.Add takes column, then row: row 0 is the header appended above and row 1 holds the
            // values. Column 0 is the total of level-1 and level-2 clients.
            t.Add(0, 1, (bylevel[1].Count + bylevel[2].Count).ToString(), style.Center);
            t.Add(1, 1, bylevel[1].Count.ToString(), style.Center);
            // The level-2 cell shows the count first, then one client name per line.
            List<string> aa = new List<string>();aa.Add(bylevel[2].Count.ToString());
            foreach(EVNENIAClientInfo c in bylevel[2])
            {
                aa.Add(c.FullName);
            }
            t.Add(2, 1, string.Join("\n", aa.ToArray()), style.Center);
            // Level-2 clients count double and each employee covers 8 weighted units, rounded up.
            // Example: 10 at level 1 and 7 at level 2 give 24 units and 3 employees; 11 and 7 give
            // 25 units and 4.
            int employeesneeded = bylevel[1].Count + bylevel[2].Count * 2;
            employeesneeded = employeesneeded % 8 == 0 ? employeesneeded / 8 : employeesneeded / 8 + 1;
            // Weighted units per employee on duty. With an empty employee list the double division
            // gives Infinity, or NaN when there are no clients either, rather than throwing.
            double ratio = (double)(bylevel[1].Count + bylevel[2].Count * 2) / employees_.Count;
            t.Add(3, 1, employeesneeded.ToString() + "\nRatio: 1 : " + Math.Round(ratio, 2), style.Center);
            t.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.fillerow, 0, 1, 2);
            // Borders are set after every cell exists, so each one is outlined.
            foreach (Common.Report.Tool3.Item i in t.GetItems(false))
            {
                i.CellStyle.outerBorderWidth_ = 0.01f;
            }

            p.Table.Append(new object[] { "\n"});
            p.Table.Append(new object[] { "List of the '"+Company.Current.Name+"' Employees:", styleTitle.Center });
            t = p.Table.AppendTable();
            t.Append(new object[] { "", "Name", "Title", "Comments" });
            t.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.fillerow, 0, 1, 2);
            // Running row number for the employee list, starting at 1.
            int ee = 0;
            foreach (EVNENIA.DailyEmployee e in employees_)
            {
                ee++;
                t.Append(new object[] { ee.ToString(), e.FullName, e.Title, style.Center, "" }); 
            }
            // Same border pass for the employee table, again after all rows are in.
            foreach (Common.Report.Tool3.Item i in t.GetItems(false))
            {
                i.CellStyle.outerBorderWidth_ = 0.01f;
            }
        }
    }
}
