/*
 * Prints a landscape weekly schedule grid for active clients on the filter date, optionally
 * limited to one group. PreloadData fixes dt_ and fills clients_. PrintPage draws the company
 * header, a title row with the date and page number, a column header row, one row per client and a
 * legend row. Each client row shows program and level, start date, days per week, each weekday's
 * plan and the Sunday and Saturday codes. The number of client rows is worked out from the space
 * left below the header, and currentClient advances by that count at the end of each page.
 */
using System;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using EVNENIA;
using EVNENIA.Report;
using EVNENIA.Report.Tool2;

using Sql;
using TELBELIA.DomainModel.Billing;
using TELBELIADataLib;


namespace Reports {
    public class ClientsSchedule : PrintReportWithFilter
    {
        private DateTime dt_;

        public override bool PreloadData(System.Data.IDbConnection conn)
        {
            dt_ = DateFilter.GetDate;

            var group = GroupFilter.Selected;
            // A missing group selection is treated as id 0, which means no group filter.
            uint group_id = group == null? 0 : group.Id;

            bool ok = Client.LoadActiveClients(dt_, clients_);
            if (group_id != 0)
            {
                // The loaded list is copied first because clients_ is cleared and refilled from
                // the copy.
                var all_clients = clients_.ToList();
                clients_.Clear();
                // filter
                foreach (var c in all_clients)
                {
                    if(c.GroupId == group_id) clients_.Add(c);
                }
                
                // A group with at least one member reports success even if the load returned
                // false; an empty group keeps the load result.
                if(clients_.Count > 0) ok = true;
            }
            return ok;
        }

        // info
        private Client.List_t clients_ = new Client.List_t();
        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style = "fontFamily:Arial;fontSize:10";
        private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";        
        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentClient = 0;
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;
            
        public ClientsSchedule():base("Client's Schedule")
        {
            Landscape = true;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            float totalHeight = PageBounds.Top;
            // The plain company header is drawn first; totalHeight comes back advanced past it and
            // is used to place the report table.
            PrintPlainHeader(e, ref totalHeight, Company.Current.Info, null);
            
            Table report = new Table();
            report.Location = new PointF(PageBounds.Left, totalHeight + 0.1f);          
            report.Width = PageBounds.Width;
            report.margin = 0;            
                       
            //
            // Print body
            //           
            RectangleF size = new RectangleF();

            report.AddObjectRow(0, report.Rows.Count,
                                       new object[] { 
                    "Client's Week Schedule",   styleBold,                    
                    DTime.ToMMddyyyy(dt_, "/"),  styleBold,
                    "Page "+CurrentPage,   style
                                       },
            e.Graphics);  // row.height = 0.2f
            report.Print(e.Graphics, ref size);
            totalHeight += size.Height + size.Location.Y;

            // The space left for the grid is 90% of the page height less the measured height of
            // the title row.
            float totalHeightLeft = PageBounds.Height*9/10 - size.Height;

            // Print headers
            if (CurrentPage == 1) currentClient = 0;

            float rowH0 = 2 * rowHeight;
            float rowH1 = rowHeight;
            // This is the room left after the double-height header row and two more single rows,
            // counted in single-row steps. With 7.0 left, (7.0 - 0.4 - 0.4) / 0.2 = 31 clients.
            int rowNumber = (int) ((totalHeightLeft - rowH0 - rowH1*2) / rowH1);
            // Clamped to the clients not yet printed, so the last page gets only the remainder and
            // the loop below never reads past the list.
            if (rowNumber > clients_.Count - currentClient) rowNumber = clients_.Count - currentClient;

            // Columns run from 0 to 12: name, program and level, schedule start, days per week,
            // Sunday to Saturday, then the Sunday and Saturday codes.
            Table main = report.AddTable(0, 12, rowNumber);
            main.Width = report.Width;           
            main.Add(0, 0, "Client's Name", styleBold);
            main.Add(1, 0, "Program/\nLevel", styleBold);
            main.Add(2, 0, "Schedule\nstart at", styleBold);
            main.Add(3, 0, "Days/\nweek", styleBold);
            main.Add(4, 0, "Sun", styleBold);
            main.Add(5, 0, "Mon", styleBold);
            main.Add(6, 0, "Tue", styleBold);
            main.Add(7, 0, "Wed", styleBold);
            main.Add(8, 0, "Thu", styleBold);
            main.Add(9, 0, "Fri", styleBold);
            main.Add(10, 0, "Sat", styleBold);
            main.Add(11, 0, "Sundays", styleBold);
            main.Add(12, 0, "Saturdays", styleBold);
            // The header row is twice the normal height to fit the two-line titles.
            main.Rows[0].Height = rowH0;
            for (int i = 0; i < main.Columns.Count; i++)
            {
                main.GetCell(i, 0).outerBorderWidth = 0.01f;
                main.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            // Print clients
            for (int i = 0; i < rowNumber; i++)
            {
                Client client = clients_[currentClient+i];
                main.Add(0, i+1, client.FullName, style + ";align:center");
                ClientState state = client.GetState(dt_);
                DTime start_date_ = client.GetScheduleFromDate(state);
                // program/level
                main.Add(1, i+1, state.ProgramName + " " + state.LevelName, style + ";align:center");
                main.Add(2, i+1, DTime.ToMMddyyyy(start_date_, "/"), style + ";align:center");
                // number of week days
                // A client with no schedule gets an empty one: blank codes and "-" on every day.
                DayCareWeekSchedule schedule = state.Schedule ?? new DayCareWeekSchedule();
                string s1 = "";
                if (schedule != null)
                {
                    // Days per week shows DaysMin, adding "-DaysMax" only when DaysMax differs and
                    // is not zero. A minimum of 3 and maximum of 5 gives "3-5"; both equal to 3
                    // gives "3".
                    if(schedule.DaysMin != 0) s1 += schedule.DaysMin;
                    if(schedule.DaysMax != schedule.DaysMin && schedule.DaysMax != 0) s1 += "-"+schedule.DaysMax;
                }
                main.Add(3, i+1, s1, style + ";align:center");
                // Sundays
                string sS = "";
                // One letter is added per Sunday flag that is set, in this fixed order, so
                // UseSunday with OneSunday gives "A1".
                if (schedule.UseSunday) sS += "A";
                if (schedule.LastSunday) sS += "L";
                if (schedule.BirthdaySunday) sS += "B";
                if (schedule.OneSunday) sS += "1";
                if (schedule.TwoSunday) sS += "2";
                if (schedule.ThreeSunday) sS += "3";
                // Saturdays
                string sS2 = "";
                // Saturday is cast to the SaturdayUse enum; a value matching none of the four
                // cases leaves the cell empty.
                switch ((DayCareWeekSchedule.SaturdayUse)schedule.Saturday)
                {
                    case DayCareWeekSchedule.SaturdayUse.All: sS2 += "A"; break;
                    case DayCareWeekSchedule.SaturdayUse.One: sS2 += "1"; break;
                    case DayCareWeekSchedule.SaturdayUse.Two: sS2 += "2"; break;
                    case DayCareWeekSchedule.SaturdayUse.Three: sS2 += "3"; break;
                }
                
                // Week plan
                float rowH = rowH1;
                // j runs over the seven days, 0 for Sunday and 6 for Saturday, filling columns 4
                // to 10.
                for (int j = 0; j <= 6; j++)
                {
                    // The day's WeekPlan and PSS codes are joined and trimmed. More than one
                    // character left turns the cell red, a single code or nothing on a weekend day
                    // turns it pink, and an empty result prints as "-".
                    string s = schedule.WeekPlan(j) + schedule.PSS(j);
                    s = s.Trim();
                    string style1 = style + ";align:center";
                    if(s.Length>1) style1 += ";cellBackColor:red";
                    else if(j == 0 || j==6) style1 += ";cellBackColor:pink";
                    main.Add(4+j, i+1, s=="" ? "-" : s, style1);
                }
                // free columns
                main.Add(11, i+1, sS, styleBold);
                main.Add(12, i+1, sS2, styleBold);

                main.Rows[i+1].Height = rowH;
                for (int j = 0; j < main.Columns.Count; j++)
                {
                    main.GetCell(j, i+1).outerBorderWidth = 0.01f;
                    // Each column is adjusted against the cells of the new row as the row is
                    // added.
                    main.Columns[j].AdjustWidthByCell(i+1, e.Graphics);
                }
            }

            // Legend
            main.Add(0, main.Rows.Count, Versions.Current.ScheduleLegend(), style);
            // The legend row spans every column and is three rows tall.
            main.GetCell(0, main.Rows.Count-1).ColSpan = main.Columns.Count;
            main.Rows[main.Rows.Count - 1].Height = 3*rowH1;
           
            // Print all
            report.Print(e.Graphics, ref size);
                     
            // currentClient moves forward only here, by this page's row count, and another page is
            // requested only while clients remain past this page.
            if (clients_.Count - currentClient > rowNumber)
            {
                currentClient += rowNumber;
                e.HasMorePages = true;
            }
        }        
    }
}
