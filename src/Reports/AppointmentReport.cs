/*
 * Prints a landscape table of active clients with two columns of visit dates from about the last
 * three months. PreloadData runs first. It loads the clients active at the month chosen in the
 * filter, then fills two maps from client id to date strings in MM/dd/yyyy form. One map comes
 * from client_visits rows with shift 'A', the other from sv_visits rows with a non-null datepcp.
 * PrintPage is then called once per page: it resumes from currentRecord, adds rows until about
 * nine tenths of the page height is used, and asks for another page while clients remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using System.Drawing;
using Sql;
using TELBELIA;
using System.Data;

namespace Reports
{
    public class AppointmentReport : EVNENIA.PrintReportWithFilter
    {
        /// <summary>
        /// Month picked in the month filter; it ends the range in the title and is the base of the
        /// three-month lookback in both queries.
        /// </summary>
        DateTime dt_ = new DateTime();
        Client.List_t clients_ = new Client.List_t();
        /// <summary>
        /// Client id to formatted client_visits dates; rows arrive newest first per client, so each
        /// list runs from the latest date back.
        /// </summary>
        Dictionary<uint, List<string>> allvisits = new Dictionary<uint, List<string>>();
        /// <summary>
        /// Client id to formatted sv_visits dates, ascending per client as the query sorts them.
        /// </summary>
        Dictionary<uint, List<string>> svvisits = new Dictionary<uint, List<string>>();
        List<List<String>> records = new List<List<String>>();
        
        string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        string style = "fontFamily:Arial;fontSize:10";
        string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        Pen pen = new Pen(Brushes.Black, 0.01f);
        /// <summary>
        /// Index into clients_ of the next client to print; it carries over from one PrintPage call
        /// to the next and is reset on page one.
        /// </summary>
        int currentRecord = 0;
        float rowHeight = 0.2f;
        float sepWidth = 0.3f;

        public AppointmentReport()
            : base("Doctor appoinments report")
        {
            Landscape = true;
        }

        public override bool PreloadData(IDbConnection conn)
        {
            // Both maps are cleared so that running the report again does not append to dates from
            // the earlier run.
            allvisits.Clear();
            svvisits.Clear();
            dt_ = MonthFilter.GetDate;
            // result carries success through the three loads; once one load fails, the later
            // queries are skipped and false is returned.
            bool result = Client.LoadActiveClients(dt_, clients_);

            // The range runs from three months before the filter date up to today, e.g. a filter
            // date on the 15th of month M gives a lower bound on the 15th of month M-3.
            string where = "select client, date from client_visits where shift='A' and date >={0} and date <={1} order by client asc,date  desc";
            where = String.Format(where, SqlMacros.SqlValue(dt_.AddMonths(-3)), SqlMacros.SqlValue(DateTime.Now.Date));
            DBObject.List_t list = new DBObject.List_t();
            result = result? BaseObject<DBObject>.LoadList(SqlMacros.QueryCommand(where, conn, null), list):false;
            if (result)
            {
                foreach (DBObject desc in list)
                {
                    // A list is created the first time a client id appears; later rows for the
                    // same id append to it.
                    if (!allvisits.ContainsKey(desc.getUInt("client")))
                        allvisits[desc.getUInt("client")] = new List<string>();
                    allvisits[desc.getUInt("client")].Add(DTime.ToMMddyyyy(desc.getDate("date"), "/"));
                }
                
            }
            where = "select distinct client,datepcp as date  from sv_visits where not (datepcp is null) and datepcp >= {0}  order by client,date ";
            where = string.Format(where, SqlMacros.SqlValue(dt_.AddMonths(-3)), SqlMacros.SqlValue(DateTime.Now.Date));
            // list is reused for the sv_visits query, so it is emptied first; that query uses the
            // same three-months-back lower bound, and distinct drops repeated dates for a client.
            list.Clear();
            result = result ? BaseObject<DBObject>.LoadList(SqlMacros.QueryCommand(where, conn, null), list) : result;
            if (result)
            {
                foreach (DBObject desc in list)
                {
                    if (!svvisits.ContainsKey(desc.getUInt("client")))
                        svvisits[desc.getUInt("client")] = new List<string>();
                    svvisits[desc.getUInt("client")].Add(DTime.ToMMddyyyy(desc.getDate("date"), "/"));
                }
                
            }
            
            return result;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // Page one resets the cursor, so printing again or previewing again starts from the
            // first client.
            if (CurrentPage == 1)
            {
                currentRecord = 0;
            }
            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(PageBounds.Left, PageBounds.Top);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            // The title spans from three months before the filter month to the filter month, e.g.
            // a May filter gives February to May, each with its year; DTime.Months is indexed from
            // zero, hence Month - 1.
            DateTime pdt = dt_.AddMonths(-3);
            string dtstr = pdt.Year.ToString() + ", " + DTime.Months[pdt.Month - 1];
            dtstr = dtstr + " - ";
            dtstr = dtstr + dt_.Year.ToString()  + ", " + DTime.Months[dt_.Month - 1];
            table.Add(0, "Doctor Appointments Report for " + dtstr, styleTitle);
            // Height budget for rows; rows are added while it stays positive, so the row that
            // takes it to zero or below is still printed.
            float h = PageBounds.Height * 9 / 10;
            int recordFirst = currentRecord;
            // Four-column table nested below the title row; the height of its header row is taken
            // off the budget.
            EVNENIA.Report.Tool2.Table mtable = table.AddTable(0, table.Rows.Count, 4, 1);
            mtable.Width = table.Width;
            mtable.Add(0, 0, "Lastname", style);
            mtable.Add(1, 0, "Firstname", style);
            mtable.Add(2, 0, "by MIF/CCNF", style);
            mtable.Add(3, 0, "by SV", style);
            mtable.Rows[0].Height = rowHeight;
            h -= rowHeight;
            mtable.outerBorderWidth = 0.01f;
            mtable.innerBorderWidth = 0.01f;
            mtable.Columns[2].Width = 3.5f; 
            mtable.Columns[3].Width = 3.5f; 
            currentRecord = recordFirst;
            while(h > 0 && currentRecord < clients_.Count)
            {
                Client client = clients_[currentRecord];
                // A client with no visits gets an empty list, which prints as an empty cell.
                List<string> row1 = allvisits.ContainsKey(client.Id) ? allvisits[client.Id] : new List<string>();
                List<string> row2 = svvisits.ContainsKey(client.Id) ? svvisits[client.Id] : new List<string>();
                string strvisits = string.Join(", ", row1.ToArray());
                string strvisits2 = string.Join(", ", row2.ToArray());
                int r = mtable.Rows.Count;
                mtable.Add(0, r, client.LastName, style);
                mtable.Add(1, r, client.FirstMidName, style);
                mtable.Add(2, r, strvisits, style);
                mtable.Add(3, r, strvisits2, style);
                // The row grows to fit the wrapped date lists in either date column, and that
                // grown height is what is charged to the budget.
                mtable.Rows[r].AdjustHeightByCell(2, e.Graphics);
                mtable.Rows[r].AdjustHeightByCell(3, e.Graphics);
                h -= mtable.Rows[r].Height;
                currentRecord++;
            }

            table.Print(e.Graphics, ref rect);
            // HasMorePages is set only while clients remain, so printing stops after the page that
            // holds the last client.
            if (currentRecord < clients_.Count)
            {
                e.HasMorePages = true;
            }
        }
    }
}
