/*
 * Prints a landscape list of active clients whose chest X-ray date is missing, or whose two-year
 * validity ends within three months after the filter date. PreloadData loads all active clients.
 * PrintPage rebuilds the filtered list on every call, then prints a title and one page of name and
 * date rows from it, keeping its place in currentClient between pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing.Printing;
using EVNENIA;
using EVNENIA.Report;
using EVNENIA.Report.Tool2;

using Sql;
using TELBELIADataLib;

namespace Reports
{   
    public class ClientsXRAYList : PrintReportWithFilter
    {
        private DateTime dt_;        
        private Client.List_t clients_ = new Client.List_t();
        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style = "fontFamily:Arial;fontSize:10";
        private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentClient = 0;
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;

        public ClientsXRAYList()
            : base("Client's X-RAY")
        {
            Landscape = true;
        }

        public override bool PreloadData(System.Data.IDbConnection conn)
        {
            dt_ = DateFilter.GetDate;
            return Client.LoadActiveClients(dt_, clients_);
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // Filter
            int j = currentClient; // Save to be restored after the filter accepted
            List<Client> clients = new List<Client>();
            currentClient = j;

            // The filter runs over the whole loaded list on each page, so the filtered list and
            // its order stay the same across pages as long as clients_ and dt_ do not change.
            for (int k = 0; k < clients_.Count; k++)
            {
                Client client = clients_[k];
                DateTime? x_ray_ = (client.getDate("xray") ?? new DTime(DateTime.MinValue)).Date;
                // An empty date is read as DateTime.MinValue.
                DateTime y = x_ray_.Value;
                // Expiration is two years after the X-ray date. An X-ray taken 23 months before
                // dt_ expires a month after dt_, inside the three-month window, so the client is
                // listed; one taken 25 months before has already expired and is not.
                DateTime x = y.AddYears(2);

                // Add if
                // - x_ray is emty
                // - or expiration falls within three months from dt_

                if (
                    y == DateTime.MinValue ||
                    x <= dt_.AddMonths(3) && x >= dt_
                    )
                    clients.Add(client);
                   
            }

            //
            // Print header
            //
            if (CurrentPage == 1)
                currentClient = 0;  // Start of report              

            Table report = new Table();
            report.Location = new PointF(PageBounds.Left, PageBounds.Top);
            report.Width = PageBounds.Width;
            report.margin = 0;

            // The title row is added again on every page.
            report.Add(0, "Chest X_RAY", styleTitle);

            //
            // Print body
            //           
            RectangleF size = new RectangleF();
            // Rows per page: a page height of 7.5 gives 6.75 / 0.2 = 33 clients.
            int rowNumber = (int)((PageBounds.Height * 9 / 10) / rowHeight);

            j = currentClient;
            Table main = report.AddTable(0, 2, 0);
            main.Width = report.Width;
            currentClient = j;
            
            for (; currentClient < j + rowNumber && currentClient < clients.Count; currentClient++)                        
            {
                Client client = clients[currentClient];

                DateTime? x_ray_ = (client.getDate("xray") ?? new DTime(DateTime.MinValue)).Date;

                // A missing X-ray prints an empty cell; any other date prints with
                // DateTime.ToString, which includes the time part.
                String date = (x_ray_??DateTime.MinValue) == DateTime.MinValue ? 
                    "" : x_ray_?.ToString();
               
                int row = main.Rows.Count;

                main.Add(0, row, client.FullName, style);
                main.Add(1, row, date, style);

                main.GetCell(0,row).outerBorderWidth = 0.01f;
                main.GetCell(1,row).outerBorderWidth = 0.01f;
                
                main.Columns[0].AdjustWidthByCell(row, e.Graphics);
            }//for                        
            // Column 1 takes the width left after the name column has been fitted to this page's
            // names.
            main.Columns[1].Width = main.Width - main.Columns[0].Width;
            main.AdjustRows(e.Graphics);

            main.outerBorderWidth = 0.01f;
            main.innerBorderWidth = 0.01f;

            report.Print(e.Graphics, ref size);

            // More filtered clients remain, so another page follows.
            if (currentClient < clients.Count)
            {
                e.HasMorePages = true;
            }
        }        
    }
}
