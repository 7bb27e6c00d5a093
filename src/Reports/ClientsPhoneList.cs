/*
 * Prints a list of active clients on the filter date with last name, first and middle name, and
 * phone numbers. PreloadData loads the clients and fixes dt_. PrintPage then draws one
 * fixed-height row per client until 90% of the page is used, keeping its place in currentClient so
 * the next page continues from there.
 */
using System;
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
    public class ClientsPhoneList : PrintReportWithFilter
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

        public ClientsPhoneList():base("Client's phones")
        {            
        }

        public override bool PreloadData(System.Data.IDbConnection conn)
        {            
            dt_ = DateFilter.GetDate;
            // The load result is passed back unchanged; every active client is printed.
            return Client.LoadActiveClients(dt_, clients_);
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            if (CurrentPage == 1)
            {
                currentClient = 0;  // Start of report              
            }

            Table report = new Table();
            report.Location = new PointF(PageBounds.Left, PageBounds.Top);
            report.Width = PageBounds.Width;
            report.margin = 0;                              
                       
            //
            // Print body
            //           
            RectangleF size = new RectangleF();
            // Rows per page: a page height of 10 gives 9 / 0.2 = 45 rows.
            int rowNumber = (int)((PageBounds.Height * 9 / 10) / rowHeight);

            int j = currentClient;
            currentClient = j;
            
            for (; currentClient < j + rowNumber && currentClient < clients_.Count; currentClient++)                        
            {
                Client client = clients_[currentClient];

                String phone1 = client.getString("Phone1");
                String phone2 = client.getString("Phone2");                
                
                // Each row is its own three-cell table appended below the previous one; the object
                // array alternates text and style.
                Table row = report.AddObjectRow(0, report.Rows.Count,
                    new object[] { 
                        client.LastName, style, 
                        client.FirstMidName, style,
                        (phone1+", "+phone2).Trim(new char[]{' ', ','}), style},
                        e.Graphics);
                row.Rows[0].Height = rowHeight;
                row.outerBorderWidth = 0.01f;
                row.innerBorderWidth = 0.01f;
            }                        
            
            report.outerBorderWidth = 0.01f;
            report.innerBorderWidth = 0.01f;

            report.Print(e.Graphics, ref size);

            // Signals another page while clients are left; currentClient already points at the
            // next one.
            if (currentClient < clients_.Count)
            {
                e.HasMorePages = true;
            }
        }        
    }
}
