/*
 * Prints a landscape two-column list of every active client on the filter date, with the ICD codes
 * from that client's state on that date. PreloadData loads the clients into clients_ and fixes
 * dt_. PrintPage pages through them, keeping its position in currentClient across calls and
 * starting over on page 1.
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
using TELBELIA.DomainModel.Billing;
using TELBELIADataLib;

namespace Reports
{    
    public class ClientsDiagnosisList : PrintReportWithFilter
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

        public ClientsDiagnosisList():base("Client's diagnosis")
        {            
            Landscape = true;
        }

        public override bool PreloadData(System.Data.IDbConnection conn)
        {            
            dt_ = DateFilter.GetDate;
            // The load result is returned as is; all active clients are listed, with no further
            // filtering.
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
            // Row budget from 90% of the page height at 0.2 per row; a height of 7.5 gives 6.75 /
            // 0.2 = 33 clients per page.
            int rowNumber = (int)((PageBounds.Height * 9 / 10) / rowHeight);

            int j = currentClient;
            Table main = report.AddTable(0, 2, 1);
            main.Width = report.Width;
            currentClient = j;
            
            for (; currentClient < j + rowNumber && currentClient < clients_.Count; currentClient++)                        
            {
                Client client = clients_[currentClient];

                List<string> codes = new List<string>();

                // Only the keys of ICDCodes are printed, joined with "; ": codes A and B show as
                // "A; B", and a client with none gets an empty cell.
                foreach (var kv in client.ICDCodes(client.GetState(dt_), dt_)) codes.Add(kv.Key);

                int row = main.Rows.Count;

                main.Add(0, row, client.FullName, style);
                main.Add(1, row, String.Join("; ", codes.ToArray()), style);

                main.GetCell(0,row).outerBorderWidth = 0.01f;
                main.GetCell(1,row).outerBorderWidth = 0.01f;
                
                // Column 0 is adjusted to each name cell as it is added, so it reflects the names
                // on this page.
                main.Columns[0].AdjustWidthByCell(row, e.Graphics);
            }//for                        
            // Once all names are measured, column 1 gets whatever width is left for the codes.
            main.Columns[1].Width = main.Width - main.Columns[0].Width;
            // Row heights are adjusted only after both column widths are final.
            main.AdjustRows(e.Graphics);

            main.outerBorderWidth = 0.01f;
            main.innerBorderWidth = 0.01f;

            report.Print(e.Graphics, ref size);

            // Sets HasMorePages so the next call continues from currentClient.
            if (currentClient < clients_.Count)
            {
                e.HasMorePages = true;
            }
        }        
    }
}
