/*
 * Lists the clients of one location who are active on a chosen date, two printed lines per client,
 * across landscape pages. PreloadData reads the date and location filters and loads that
 * location's clients and their operations from the database. It keeps only those active on the
 * date. PrintPage prints a heading with the page number and then as many double-height rows as
 * fit. It wraps long names, two phones and long addresses onto second lines, and uses
 * currentClient and HasMorePages to continue on the next page.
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
    public class ClientsByLocation : PrintReportWithFilter
    {
        // INPUT
        DateTime dt_;
        List<Client> clients_ = new List<Client>();

        /// <summary>
        /// Id and name of the selected location; they are 0 and empty when nothing is selected.
        /// </summary>
        uint location_ = 0;
        string locText = "";

        List<DataModel.DictItem> locations = new List<DataModel.DictItem>();

        public ClientsByLocation()
            : base("Clients by location")
        {
            base.Landscape = true;
        }
        
        #region Formats
        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        Pen pen = new System.Drawing.Pen(Brushes.Black, 0.01f);
        int currentClient = 0;

        float rowHeight = 0.20f;
        float sepWidth = 0.3f;
        #endregion

        public override bool PreloadData(System.Data.IDbConnection conn)
        {
            // clients_ is rebuilt on every preload so a rerun does not append duplicates.
            clients_.Clear();
            this.dt_ = DateFilter.GetDate;
            this.location_ = LocationFilter.Selected == null ? 0 : LocationFilter.Selected.Id;
            this.locText = LocationFilter.Selected == null ? "" : LocationFilter.Selected.Name;
            List<Client> clients = new List<Client>();
            string err = "";
            // Selects clients whose location column equals the selected id.
            bool res = Client.LoadList(Sql.SqlMacros.QueryCommand("select * from clients where location="+location_.ToString(), conn),
                                       clients);
            // Each step runs only if the previous one succeeded, and a failure is returned as
            // false.
            if (res) res = Client.LoadOperations(conn, null, clients.ToArray(), ref err);
            if (res)
            {
                Client.FilterActive(clients, clients_, dt_);
            }
            return res;
        }

		public override void PrintPage(PrintPageEventArgs e)
		{
            float top = base.PageBounds.Top;
            #region Head
            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(base.PageBounds.Left, top + 0.10f);
            table.Width = base.PageBounds.Width; table.margin = 0;
            RectangleF size = new RectangleF();

            table.AddObjectRow(0, table.Rows.Count, new object[]{"Clients for Location: " + locText + " on " +  DTime.ToMMddyyyy(dt_, "/"), 
                                                                    styleBold,
                                                                    "page " + CurrentPage.ToString(), style}, e.Graphics);
            table.Print(e.Graphics, ref size);
            #endregion

            // The client table's space starts below the heading and runs to the bottom of the
            // page.
            top = size.Bottom;
            float height = PageBounds.Height - top;
            // Restarting at the first client on page 1 makes a fresh print or preview begin from
            // the top of the list.
            if (CurrentPage == 1) { this.currentClient = 0; }

            float rowHeight = 0.2f;
            // Each client row is two row heights tall, hence the division by 2. E.g. height 6.9
            // gives (6.9 - 0.2) / 0.2 / 2 = 16.75, so 16 rows, capped at the clients remaining.
            int numberRows = (int)((height - rowHeight) / rowHeight / 2);
            if (numberRows > clients_.Count - currentClient) numberRows = clients_.Count - currentClient;


            EVNENIA.Report.Tool2.Table tableClients = table.AddTable(0, 8, numberRows);
            tableClients.Width = table.Width;
            tableClients.Add(0, 0, "", styleBold);
            tableClients.Add(1, 0, "Client's Name", styleBold);
            tableClients.Add(2, 0, "Phone", styleBold);
            tableClients.Add(3, 0, "Address", styleBold);
            tableClients.Add(4, 0, "Room", styleBold);
            tableClients.Add(5, 0, "City", styleBold);
            tableClients.Add(6, 0, "State", styleBold);
            tableClients.Add(7, 0, "ZIP", styleBold);
            tableClients.Rows[0].Height = rowHeight * 2;
            for (int i = 0; i < tableClients.Columns.Count; i++)
            {
                tableClients.GetCell(i, 0).outerBorderWidth = 0.01f;
                // Column 1, the names, is never fitted to its text; every other column is.
                if (i != 1) tableClients.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int i = 0; i < numberRows; i++)
            {
                Client client = clients_[currentClient + i];
                tableClients.Add(0, i + 1, (currentClient + i + 1).ToString(), style + ";align:center");
                string name = client.FullName;
                // Names over 26 characters break at each ", " onto a new line inside the
                // double-height row.
                if (name.Length > 26) name = name.Replace(", ", "\n");
                tableClients.Add(1, i + 1, name, styleTitle + ";align:center");
                // The trim removes commas, spaces, dashes and parentheses only at the two ends.
                // The remaining ", " then becomes a line break, so two phones stack.
                string phone = (client.getString("Phone1") + ", "
                                            + client.getString("Phone2")).Trim(new char[] { ',', ' ', '-', '(', ')' });
                phone = phone.Replace(", ", "\n");
                tableClients.Add(2, i + 1, phone, style + ";align:center");
                string address = client.getString("r_address");
                // The address splits at the first comma at or after its midpoint. E.g. "12 Oak St,
                // Apt 4, Town" (length 22) searches from index 11, finds 16, and yields "12 Oak
                // St, Apt 4," over " Town". With no such comma, the address stays on one line.
                int ss = address.IndexOf(',', address.Length / 2);                                
                if (ss > 0) address = address.Substring(0, ss+1).Trim() + "\n" + address.Substring(ss + 1);
                tableClients.Add(3, i + 1, address, style + ";align:center");
                tableClients.Add(4, i + 1, client.getString("r_room"), style + ";align:center");
                tableClients.Add(5, i + 1, client.getString("r_city"), style + ";align:center");
                tableClients.Add(6, i + 1, client.getString("r_state"), style + ";align:center");
                tableClients.Add(7, i + 1, client.getString("r_zip"), style + ";align:center");
                tableClients.Rows[i + 1].Height = rowHeight * 2;                
                for (int j = 0; j < tableClients.Columns.Count; j++)
                {
                    tableClients.GetCell(j, i + 1).outerBorderWidth = 0.01f;
                    if (j != 1) tableClients.Columns[j].AdjustWidthByCell(i + 1, e.Graphics);
                }
            }

            table.Print(e.Graphics, ref size);

            // When more clients remain than fitted, the index advances and another page is
            // requested.
            if (clients_.Count - currentClient > numberRows)
            {
                currentClient += numberRows;
                e.HasMorePages = true;
            }
        }
	}
}
