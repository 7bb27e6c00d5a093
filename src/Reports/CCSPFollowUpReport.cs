/*
 * Builds a printable list of active clients in a CCSP program whose level date or CCSP follow-up
 * is missing or overdue as of the filter date. PreloadData must run first: it fixes dt_ and fills
 * clients_, which PrintPage then reads. PrintPage is called once per page and draws a header row
 * and as many client rows as fit. It keeps currentClient between calls so each page resumes where
 * the last one stopped, and it sets HasMorePages while clients remain.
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
    public class CCSPFollowUpReport : PrintReportWithFilter
    {
        private DateTime dt_;
        // info
        private List<Client> clients_ = new List<Client>();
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
            
        public CCSPFollowUpReport():base("CCSP Service Order Report")
        {           
        }
      
        public override bool PreloadData(System.Data.IDbConnection conn)
        {            
            // The filter date is read once here and reused by PrintPage, so the pink highlighting
            // is judged against the same date that chose the clients.
            dt_ = DateFilter.GetDate;
            clients_.Clear();

            Client.List_t clients = new Client.List_t();
            // ok only reports whether the load succeeded; it is returned unchanged even if no
            // client passes the CCSP checks below.
            bool ok = Client.LoadActiveClients(dt_, clients);

            foreach (Client client in clients)
            {
                ClientState state = client.GetState(dt_);

                // CCSP
                if (state != null && state.Program != null && state.Program.ProviderType == MedicaidProviderType.CCSP)
                {
                    DTime lastLevelDate = client.GetLastLevelDate;
                    DTime lastFollowUp  = client.GetLastCCSPFollowUp;

                    // A client qualifies when either check fails: no level date or one more than
                    // 11 months old, or no follow-up or one more than 3 months old. Example: a
                    // follow-up 4 months before dt_ plus 3 months lands a month before dt_, so the
                    // client is listed.
                    if (lastLevelDate == null || lastLevelDate.Date.AddMonths(11) < dt_ ||
                        lastFollowUp == null || lastFollowUp.Date.AddMonths(3) < dt_)
                    {
                        clients_.Add(client);
                    }
                    // ** CCSP
                }
            }
            
            return ok;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // currentClient survives between print runs, so page 1 rewinds it; otherwise a reprint
            // would start after the last client.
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
            // The header row is rebuilt on every page, so each page repeats the column titles.
            Table head = report.AddObjectRow(0, report.Rows.Count,
                                                       new object[] { 
                    "Client's name",    styleBold,                    
                    "Service Order",           styleBold, 
                    "Level Updated", styleBold                    
                },
            e.Graphics);
            head.Rows[0].Height = rowHeight;
            head.outerBorderWidth = 0.01f;
            head.innerBorderWidth = 0.01f;
            
            //
            // Print body
            //           
            int rowNumber = (int)((PageBounds.Height * 9 / 10) / rowHeight);

            int j = currentClient;
            currentClient = j;

            // Stops after rowNumber clients or at the end of the list, leaving currentClient at
            // the first client not yet printed.
            for (; currentClient < j + rowNumber && currentClient < clients_.Count; currentClient++)                        
            {
                Client client =  clients_[currentClient];
    
                string sfollowUp = style;
                string slevelUpdated = style;

                DTime followUp = client.GetLastCCSPFollowUp;
                DTime levelUpdated = client.GetLastLevelDate;

                // These are the same tests as PreloadData, applied per cell, so the pink cells
                // show which rule put the client on the list.
                if (followUp == null || followUp.Date.AddMonths(3) < dt_)
                {
                    sfollowUp += ";cellBackColor:pink";
                }
                if (levelUpdated == null || levelUpdated.Date.AddMonths(11) < dt_)
                {
                    slevelUpdated += ";cellBackColor:pink";
                }
                   

                Table row = report.AddObjectRow(0, report.Rows.Count,
                                       new object[] { 
                    client.FullName, style,
                    DTime.ToMMddyyyy(followUp, "/"), sfollowUp, 
                    DTime.ToMMddyyyy(levelUpdated, "/"), slevelUpdated                    
                                       }, e.Graphics);
                row.Rows[0].Height = rowHeight;
                row.outerBorderWidth = 0.01f;
                row.innerBorderWidth = 0.01f;                
            }                        
            report.outerBorderWidth = 0.01f;
            report.innerBorderWidth = 0.01f;

            report.Print(e.Graphics, ref size);

            // Clients remain, so the print system calls PrintPage again and the next page starts
            // at currentClient.
            if (currentClient < clients_.Count)
            {
                e.HasMorePages = true;
            }
        }        
    }
}
