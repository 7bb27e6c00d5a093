/*
 * Lists clients whose birthday falls in a chosen month, one numbered row per client across as many
 * landscape pages as needed. PreloadData reads the month from MonthFilter and rebuilds clients_
 * from Client.AllClients. Each kept client is active during that month and has a birthday in it,
 * with RealBirthday preferred over DBirth. Rows follow either the source order or ascending day of
 * month, as the constructor chose. PrintPage prints a heading and then as many rows as fit. It
 * keeps its place in currentClient between pages and sets HasMorePages until every client has
 * printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using EVNENIA;
using EVNENIA.Report;
using EVNENIA.Report.Tool2;

using Sql;
using Common;



namespace Reports
{
	public class ClientsBirthdays : PrintReportWithFilter
	{
		// INPUT
		DateTime            dt_;
		List<Client>        clients_ = new List<Client>();
        /// <summary>
        /// Chosen in the constructor; it sets both the report title and whether MonthBirthdayFilter
        /// orders by day.
        /// </summary>
        bool                DateSort = false;
		
		public ClientsBirthdays(bool dsort) : base(dsort ? "Client birthdays (sort by date)" : "Client birthdays (sort by name)") 
		{
            DateSort = dsort;
			base.Landscape = true;
		}

        /// <summary>
        /// The active window runs from dt_ to one month later minus a day; e.g. dt_ March 1 gives
        /// March 1 through March 31. Without DateSort, matches keep the order the input list has.
        /// </summary>
        private void MonthBirthdayFilter(List<Client> clients)
        {
            clients_.Clear();
            
            Dictionary<int, List<Client>> bydates = new Dictionary<int, List<Client>>();
            List<int> dates = new List<int>();
            foreach (Client c in clients)
            {
                DTime birthday = c.get("DBirth") as DTime;
                DTime realbd = c.getDate("RealBirthday");
                if (realbd != null) birthday = realbd;
                if (birthday != null && birthday.Date.Month == dt_.Month && c.IsActive(dt_, dt_.AddMonths(1).AddDays(-1)))
                {
                    if (DateSort)
                    {        
                        // Clients are grouped by day of month, and dates records each distinct day
                        // once so the groups can be emitted in order.
                        if(!bydates.ContainsKey(birthday.Date.Day)) bydates[birthday.Date.Day] = new List<Client>();
                        bydates[birthday.Date.Day].Add(c);
                        if (!dates.Contains(birthday.Date.Day)) dates.Add(birthday.Date.Day);
                    }
                    else
                    {
                        clients_.Add(c);                        
                    }
                }           
            }

            if (DateSort)
            {
                // Days are sorted ascending, and clients sharing a day keep their encounter order.
                // For example, days 15, 3, 15 give day 3 first, then both day-15 clients.
                dates.Sort();
                foreach (int d in dates)
                {
                    if (bydates.ContainsKey(d))
                        foreach (Client c in bydates[d])
                            clients_.Add(c);
                }
            }
             
        }
        #region Formats
        string styleTitle   = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style        = "fontFamily:Arial;fontSize:10";
        string styleSmall   = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold    = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData    = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck   = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        Pen pen = new System.Drawing.Pen(Brushes.Black, 0.01f);
        /// <summary>
        /// Index in clients_ of the first client on the page being printed; it persists between
        /// PrintPage calls.
        /// </summary>
        int currentClient = 0;
        
        float rowHeight = 0.20f;
        float sepWidth = 0.3f;
        #endregion

        public override bool PreloadData(System.Data.IDbConnection conn)
        {
            // The month filter's date sets both the birthday month and the start of the activity
            // window.
            dt_ = MonthFilter.GetDate;
            MonthBirthdayFilter(Client.AllClients());           
            return true;
        }

		public override void PrintPage(PrintPageEventArgs e)
		{
            float top = base.PageBounds.Top;
            #region Head
            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(base.PageBounds.Left, top+0.10f);
            table.Width = base.PageBounds.Width; table.margin = 0;
            RectangleF size = new RectangleF();

            // The heading row shows the month name, looked up in DTime.Months at index Month - 1,
            // and the year.
            table.AddObjectRow(0, table.Rows.Count, new object[]{"Client's Birthday", styleBold,
                                                                    DTime.Months[dt_.Month - 1], styleBold, 
                                                                    dt_.Year.ToString(), styleBold}, e.Graphics);
            table.Print(e.Graphics, ref size);
            #endregion

            top += (size.Height + size.Location.Y);
            // 90% of the page height minus the heading's height is available for the client table.
            float height = PageBounds.Height * 0.9f - size.Height;
            // Restarting at the first client on page 1 makes a fresh print or preview begin from
            // the top of the list.
            if (CurrentPage == 1) { this.currentClient = 0; }
            
            
            
            float rowHeight = 0.2f;
            // One row height is reserved for the column headings, and the count truncates. E.g.
            // height 6.45 gives (6.45 - 0.2) / 0.2 = 31.25, so 31 rows, then capped at the clients
            // still unprinted.
            int numberRows = (int)((height - rowHeight) / rowHeight);
            if (numberRows > clients_.Count - currentClient) numberRows = clients_.Count - currentClient;

            
            // Row 0 holds the 11 column headings; clients fill rows 1 through numberRows.
            EVNENIA.Report.Tool2.Table tableClients = table.AddTable(0, 11, numberRows);
            tableClients.Width = table.Width;
            tableClients.Add(0, 0, "", styleBold);
            tableClients.Add(1, 0, "Last Name", styleBold);
            tableClients.Add(2, 0, "First Name", styleBold);
            tableClients.Add(3, 0, "DOB", styleBold);
            tableClients.Add(4, 0, "Age", styleBold);
            tableClients.Add(5, 0, "Phone", styleBold);
            tableClients.Add(6, 0, "Address", styleBold);
            tableClients.Add(7, 0, "Room", styleBold);
            tableClients.Add(8, 0, "City", styleBold);
            tableClients.Add(9, 0, "State", styleBold);
            tableClients.Add(10, 0, "ZIP", styleBold);
            tableClients.Rows[0].Height = rowHeight;            
            for (int i = 0; i < tableClients.Columns.Count; i++)
            {
                tableClients.GetCell(i, 0).outerBorderWidth = 0.01f;
                tableClients.Columns[i].AdjustWidthByCell(0, e.Graphics);}

            for (int i = 0; i < numberRows; i++)
            {
                Client client = clients_[currentClient + i];
                DTime birthday = client.getDate("RealBirthday");
                if (birthday == null) birthday = client.getDate("DBirth");
                // Numbering continues across pages because it adds currentClient.
                tableClients.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                tableClients.Add(1, i + 1, client.LastName, style + ";align:center");
                tableClients.Add(2, i + 1, client.FirstMidName, style + ";align:center");
                tableClients.Add(3, i + 1, DTime.ToMMddyyyy(birthday, "/"), style + ";align:center");
                // Age is computed on the last day of the month window, so a client turning a year
                // older that month already shows the new age.
                tableClients.Add(4, i + 1, client.AgeOn(dt_.AddMonths(1).AddDays(-1)).ToString(), style + ";align:center");
                // Commas and spaces are trimmed only at the ends. A missing Phone2 leaves just
                // Phone1, and two blank phones give an empty cell.
                tableClients.Add(5, i + 1, (client.getString("Phone1") + ", " 
                                            + client.getString("Phone2")).Trim(new char[]{',',' '}), style + ";align:center");
                tableClients.Add(6, i + 1, client.getString("r_address"), style + ";align:center");
                tableClients.Add(7, i + 1, client.getString("r_room"), style + ";align:center");
                tableClients.Add(8, i + 1, client.getString("r_city"), style + ";align:center");
                tableClients.Add(9, i + 1, client.getString("r_state"), style + ";align:center");
                tableClients.Add(10, i + 1, client.getString("r_zip"), style + ";align:center");
                tableClients.Rows[i + 1].Height = rowHeight;                
                for (int j = 0; j < tableClients.Columns.Count; j++)
                {
                    tableClients.GetCell(j, i+1).outerBorderWidth = 0.01f;
                    tableClients.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
            }

            table.Print(e.Graphics, ref size);

            // When more clients remain than were printed, the index advances and another page is
            // requested. With no matching clients, only the headings print.
            if (clients_.Count - currentClient > numberRows)
            {
                currentClient += numberRows;
                e.HasMorePages = true;
            }
		}
	}
}
