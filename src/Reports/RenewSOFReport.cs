/*
 * Lists active clients whose SOF date is missing or more than three months old. Each row shows a
 * running number, last and first name, SOF date, the weekly schedule by day and a blank comments
 * column. PreloadData runs MonthFilter over all clients to fill clients_. PrintPage draws a dated
 * heading, works out how many rows fit below it and fills that many rows starting at
 * currentClient. It then moves the index on and requests more pages while clients remain.
 */
using Common;
using Data;
using EVNENIA.Report.Tool2;
using DBSql;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using EVNENIA.Report.Tool;
using System.Drawing;
using System.Linq;
using Sql;
using System.Data;

namespace Reports
{
    //--------------------------------------------------------------------------
    public class RenewSOFReport : EVNENIA.PrintReportWithFilter
    {
        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style = "fontFamily:Arial;fontSize:10";
        private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentClient = 0;
        private List<Client> clients_ = new List<Client>();
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;
        //----------------------------------------------------------------
        public RenewSOFReport()
            : base("Renew SOF Information")
        {
        }
        //---------------------------------------------------------------
        private void MonthFilter( Client.List_t clients)
        {
            // The list is rebuilt from scratch, so loading twice does not duplicate clients.
            clients_.Clear();
            DateTime dt = DateTime.Now.Date;
            foreach (Client client in clients)
            {
                // A client is kept when there is no SOF date, or it falls before today less three
                // months, and the client is active on today's date. An SOF exactly three months
                // old is left out; one a day older is listed.
                DTime dsof = client.get("DSOF") as DTime;
                if (dsof == null || (dsof != null && dsof.Date < dt.AddMonths(-3)))
                {
                    if (client.IsActive(dt, dt))
                    {
                        clients_.Add(client);
                    }
                }
            }
        }
        //--------------------------------------------------------------------------
        public override bool PreloadData(IDbConnection conn)
        {
            MonthFilter(Client.AllClients());
            return true;
        }
        //----------------------------------------------------------------------------
        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            float y = PageBounds.Top;

            Table report = new Table() { Location = new PointF(PageBounds.Left, y + 0.1f), Width = PageBounds.Width, margin = 0 };

            RectangleF lastRect = new RectangleF();

            DateTime now = DateTime.Now.Date;
            report.AddObjectRow(0, report.Rows.Count,
                               new object[] { "Renew SOF Information", styleBold, DTime.ToMMddyyyy(now, "/"), styleBold }, e.Graphics);

            // The first Print draws the heading and returns its rectangle in lastRect, whose
            // height sets how much room is left for the table.
            report.Print(e.Graphics, ref lastRect);

            y += lastRect.Height + lastRect.Location.Y;
            float maxTableHeight = PageBounds.Height * 0.9f - lastRect.Height;
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }
            float rh = 0.2f;
            // One row height is held back for the header row. A page height of 10 and a heading
            // height of 0.3 give 8.7, and (8.7 − 0.2) / 0.2 = 42.5, so 42 client rows. The count
            // is then capped by the clients not yet printed.
            int numLines = (int)((maxTableHeight - rh) / rh);
            if (numLines > (clients_.Count - currentClient)) numLines = (clients_.Count - currentClient);

            // Column 0 holds the running number, 1–2 the names, 3 the SOF date, 4–10 Sunday to
            // Saturday and 11 the comments.
            Table table = report.AddTable(0, 5, numLines);
            table.Width = report.Width;
            table.Add(0, 0, "", styleBold);
            table.Add(1, 0, "Last Name", styleBold);
            table.Add(2, 0, "First Name", styleBold);
            table.Add(3, 0, "SOF date", styleBold);
            string[] days = "Su Mo Tu We Th Fr Sa".Split(new char[] { ' ' });
            for (int i = 1; i <= 7; ++i)
            {
                table.Add(3 + i, 0, days[i - 1], styleBold);
            }
            table.Add(11, 0, "Comments", styleBold);

            table.Rows[0].Height = rh;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                table.GetCell(i, 0).outerBorderWidth = 0.01f;
                // Every column except the last, Comments, is widened to fit the header and then
                // each data row in turn.
                if (i < table.Columns.Count - 1) table.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }

            for (int j = 0; j < numLines; j++)
            {
                Client client = clients_[currentClient + j];
                // The number counts from currentClient, so numbering continues across pages.
                table.Add(0, j + 1, (currentClient + j + 1).ToString(), style + ";align:center");
                table.Add(1, j + 1, client.LastName, style + ";align:center");
                table.Add(2, j + 1, client.FirstMidName, style + ";align:center");
                table.Add(3, j + 1, DTime.ToMMddyyyy(client.get("DSOF") as DTime, "/"), style + ";align:center");
                table.Add(11, j + 1, "", style + ";align:center");
               
                // Schedule cells stay blank when the client has no state for today. WeekPlan index
                // 0 lines up with "Su" in the days array, and the Sunday and Saturday cells are
                // shaded pink.
                ClientState cs = client.GetState(DateTime.Now.Date);
                DayCareWeekSchedule dcs = cs == null ? null : cs.Schedule;
                for (int i = 1; i <= 7; ++i)
                {
                    string css = style;
                    if (i == 1 | i == 7)
                    {
                        css += ";cellBackColor:pink";
                    }

                    table.Add(3 + i, j + 1, (dcs == null) ? "" : dcs.WeekPlan(i - 1), css);
                }

                table.Rows[j + 1].Height = rh;
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    table.GetCell(i, j + 1).outerBorderWidth = 0.01f;
                    if (i < table.Columns.Count - 1) table.Columns[i].AdjustWidthByCell(j + 1, e.Graphics);
                }
            }



            // The report table is printed again, now with the client table added under the heading
            // row.
            report.Print(e.Graphics, ref lastRect);

            // The index moves on only when clients remain past this page, so the final page ends
            // the print job.
            if (clients_.Count - currentClient > numLines)
            {
                currentClient += numLines;
                e.HasMorePages = true;
            }
        }

    }
}
