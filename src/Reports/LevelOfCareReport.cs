/*
 * Lists active clients whose most recent level change under a CCDP program is more than 11 months
 * before the filter date. PreloadData scans each client's operations and keeps the qualifying
 * clients in clients_. It stores each one's latest CCDP level date in dates_, keyed by client id.
 * PrintPage reads both and prints a name and date row per client, paging with currentClient.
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
using TELBELIA.DomainModel;
using TELBELIA.DomainModel.Billing;
using TELBELIADataLib;


namespace Reports
{
    public class LevelOfCareReport : PrintReportWithFilter
    {
        private DateTime dt_;
        // info
        private List<Client> clients_ = new List<Client>();
        /// <summary>
        /// Filled only by PreloadData and read by PrintPage for each listed client, so every client
        /// in clients_ has an entry.
        /// </summary>
        private Dictionary<uint, DTime> dates_ = new Dictionary<uint, DTime>();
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
            
        public LevelOfCareReport()
            : base("Client's Member Version Report")
        {           
        }
      
        public override bool PreloadData(System.Data.IDbConnection conn)
        {            
            // Both collections are cleared so a second preload does not keep results from an
            // earlier run.
            dates_.Clear();
            dt_ = DateFilter.GetDate;
            clients_.Clear();

            Client.List_t clients = new Client.List_t();
            bool ok = Client.LoadActiveClients(dt_, clients);

            foreach (Client client in clients)
            {
                DTime lastLevelDate = null;
                bool state2orHigher = false;
                
                // Only ChangeLevel operations whose program resolves to a CCDP provider count; an
                // unknown program or another provider type is skipped.
                foreach (Operation o in client.Operations)
                {
                    if (o.Oper == Operation.Type.ChangeLevel)
                    {
                        Billing.MedicaidProvider program = Billing.MedicaidProvider.FindByDBId(o.ProgramId);

                        if (program == null || program.ProviderType != MedicaidProviderType.CCDP) continue;
                    
                        state2orHigher = true;
                        
                        // Keeps the latest such date, whatever order the operations come in.
                        if (lastLevelDate == null || lastLevelDate.Date < o.Date)
                        {
                            lastLevelDate = new DTime(o.Date);
                        }
                    }

                }//foreach

                // lastLevelDate is set whenever state2orHigher is, so a listed client always has a
                // date, and a client with no CCDP level change is never listed. Example: a last
                // change 12 months before dt_ plus 11 months is a month before dt_, so the client
                // is listed.
                if (lastLevelDate == null || lastLevelDate.Date.AddMonths(11) < dt_)
                {
                    if (state2orHigher) // State for ccdp is 2 or higher
                    {
                        clients_.Add(client);
                        // Indexing by id overwrites any earlier entry for the same id.
                        dates_[client.Id] = lastLevelDate;
                    }
                }
                // ** CCDP
                
            }
            return ok;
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
            // Print header
            //           
            RectangleF size = new RectangleF();
            // The header row is repeated at the top of every page.
            Table head = report.AddObjectRow(0, report.Rows.Count,
                new object[] { 
                    "Client's name", styleBold, 
                    "Level Updated", styleBold
                }, e.Graphics);
            head.Rows[0].Height = rowHeight;
            head.outerBorderWidth = 0.01f;
            head.innerBorderWidth = 0.01f;
            
            //
            // Print body
            //           
            int rowNumber = (int)((PageBounds.Height * 9 / 10) / rowHeight);

            int j = currentClient;
            currentClient = j;

            for (; currentClient < j + rowNumber && currentClient < clients_.Count; currentClient++)                        
            {
                Client client =  clients_[currentClient];
    
                string sLevelUpdated = style;

                // The date comes from dates_ rather than the client, so it is the same CCDP level
                // date that PreloadData tested.
                DTime levelUpdated = dates_[client.Id];

                // This is the same 11-month test as PreloadData with the same dt_, so the dates of
                // listed clients are marked pink.
                if (levelUpdated == null || levelUpdated.Date.AddMonths(11) < dt_)
                {
                    sLevelUpdated += ";cellBackColor:pink";
                }
                   
                Table row = report.AddObjectRow(0, report.Rows.Count,
                                       new object[] 
                                       { 
                                           client.FullName,             style,                    
                                           DTime.ToMMddyyyy(levelUpdated, "/"), sLevelUpdated                    
                                       }, e.Graphics);
                row.Rows[0].Height = rowHeight;
                row.outerBorderWidth = 0.01f;
                row.innerBorderWidth = 0.01f;                
            }                        
            report.outerBorderWidth = 0.01f;
            report.innerBorderWidth = 0.01f;

            report.Print(e.Graphics, ref size);

            // Requests another page while clients remain; currentClient already points at the
            // first one left.
            if (currentClient < clients_.Count)
            {
                e.HasMorePages = true;
            }
        }        
    }
}
