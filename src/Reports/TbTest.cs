/*
 * Prints one request form for TB test results per client chosen in the clients filter. PreloadData
 * takes the selection into clients_. Each PrintPage call builds a table with the company header,
 * the client's name and Medicaid number on underlined blanks, and a rules paragraph. It adds blank
 * skin-test and chest X-ray lines and doctor name, signature and date lines, then prints the
 * table. The anydoctor flag is set by the constructor. It adds " (Any Doctor)" to the title and
 * leaves the doctor's name blank under generic labels, instead of printing the client's primary
 * care doctor. currentClient carries the position from page to page, one client per page.
 */
using Common;
using EVNENIA.Report.Tool;
using EVNENIA.Report.Tool2;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;

namespace Reports
{
    //--------------------------------------------------------------------------
    public class TbTest : EVNENIA.PrintReportWithFilter
    {
                                                      //--------------------------------------------------------------------------
        public TbTest(bool anydoctor = false)
            : base("Request for the Result of TB Tests" + ((anydoctor) ? " (Any Doctor)" : ""))
        {
            // PrintPage reads this flag to choose the labels and whether the doctor's name is
            // filled in.
            anydoctor_ = anydoctor;
        }
        //------------------------------------------------------------------------------
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        //------------------------------------------------------------------------------
        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = PageBounds.Top;

            // The table starts 0.5 in from the left edge and 0.1 below the top, at 80% of the page
            // width. PlainHeader puts the company header into this same table, so header and form
            // come out of the single Print call.
            Table etc = new Table() { Location = new PointF(PageBounds.Left + 0.5f, y + 0.1f), Width = PageBounds.Width * 0.8f, margin = 0 };

            RectangleF lastRect = new RectangleF();

            PlainHeader(etc, Company.Current.Info);
            // Resetting on page 1 makes a reprint or preview begin again at the first client.
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }

            int numLines = 1;

            // With an empty selection only the header is printed and no further page is requested.
            if (currentClient < clients_.Count)
            {
                Client client = clients_[currentClient];
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");

                etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "REQUEST FOR THE RESULT OF TB TESTS", styleBold + ";align:center" }, e.Graphics);
                etc.Add(0, etc.Rows.Count, " ", "");

                // This row has three cells: the label, the client's name and a blank. Columns 0
                // and 1 are fitted to their text, and both the name cell and the trailing cell are
                // underlined so the line runs on to the edge.
                Table row = etc.AddObjectRow(0, etc.Rows.Count,
                                            new object[] { "Client’s name: ", styleBold, client.FullName, styleData,
                                            " ", "" }, e.Graphics);
                row.Columns[0].AdjustWidthByCell(0, e.Graphics);
                row.Columns[1].AdjustWidthByCell(0, e.Graphics);
                row.GetCell(1, 0).bottomBorderWidth = 0.01f;
                row.GetCell(2, 0).bottomBorderWidth = 0.01f;
                etc.Add(0, etc.Rows.Count, " ", "");

                // The Medicaid row uses the same layout, but only the number cell is underlined.
                row = etc.AddObjectRow(0, etc.Rows.Count,
                                            new object[] { "Medicaid # ", styleBold, client.Medicaid, styleData,
                                            " ", "" }, e.Graphics);
                row.Columns[0].AdjustWidthByCell(0, e.Graphics);
                row.Columns[1].AdjustWidthByCell(0, e.Graphics);
                row.GetCell(1, 0).bottomBorderWidth = 0.01f;
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");

                // The cell gets the full width before its height is measured so the paragraph
                // wraps; the two trailing line breaks leave space below it.
                row = etc.AddObjectRow(0, etc.Rows.Count,
                                       new object[] { "According to the “Rules of Department of Human Resources for Adult Day Centers” Greenfield Adult Care, LLC shall obtain evidence that the Client of EVNENIA center is free of active Tuberculosis based upon the results of a negative tuberculin skin test or chest X-ray.\n\n", style }, e.Graphics);
                row.Columns[0].Width = etc.Width;
                row.Rows[0].AdjustHeightByCell(0, e.Graphics);
                etc.Add(0, etc.Rows.Count, " ", "");

                etc.AddObjectRow(0, etc.Rows.Count,
                                       new object[] { "Tests given:", styleBold }, e.Graphics);

                // Each test type gets two rows of date and result blanks. The second row has a
                // space-padded first cell so its blanks line up under the first.
                etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "_____ Skin test", style,
                                 "Date ____________", style,
                                 "Result ____________", style }, e.Graphics);
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "               ", style,
                                 "Date ____________", style,
                                 "Result ____________", style }, e.Graphics);
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "_____ Chest X-Ray", style,
                                 "Date ____________", style,
                                 "Result ____________", style }, e.Graphics);
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "               ", style,
                                 "Date ____________", style,
                                 "Result ____________", style }, e.Graphics);
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");
                etc.Add(0, etc.Rows.Count, " ", "");

                // The primary care doctor is looked up in both modes but used only when anydoctor_
                // is false; pcp?.Name yields null when no doctor is found.
                Doctor pcp = Doctor.GetByClient(client);
                if( anydoctor_)
                {
                    row = etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "Doctor’s name: ", styleBold, "", styleData,
                                 "", "" }, e.Graphics);
                }
                else
                { 
                    row = etc.AddObjectRow(0, etc.Rows.Count,
                                 new object[] { "Client’s PCP’s name: ", styleBold, pcp?.Name, styleData,
                                 "", "" }, e.Graphics);
                }
                // Column 0 is fitted to the label and column 2 set to 1, so the underlined column
                // 1 forms the line to write on. The signature and date rows below repeat this
                // pattern.
                row.Columns[0].AdjustWidthByCell(0, e.Graphics);
                row.Columns[2].Width = 1;
                row.GetCell(1, 0).bottomBorderWidth = 0.01f;
                etc.Add(0, etc.Rows.Count, " ", "");

                if( anydoctor_)
                {
                    row = etc.AddObjectRow(0, etc.Rows.Count,
                                     new object[] { "Doctor’s signature: ", styleBold, " ", styleBold,
                                     " ", "" }, e.Graphics);
                }
                else
                { 
                    row = etc.AddObjectRow(0, etc.Rows.Count,
                                     new object[] { "Client’s PCP’s signature: ", styleBold, " ", styleBold,
                                     " ", "" }, e.Graphics);
                }
                row.Columns[0].AdjustWidthByCell(0, e.Graphics);
                row.Columns[2].Width = 1;
                row.GetCell(1, 0).bottomBorderWidth = 0.01f;
                etc.Add(0, etc.Rows.Count, " ", "");

                row = etc.AddObjectRow(0, etc.Rows.Count,
                                     new object[] { "Date", styleBold, " ", styleBold,
                                     "", "" }, e.Graphics);
                row.Columns[0].AdjustWidthByCell(0, e.Graphics);
                row.Columns[2].Width = 1;
                row.GetCell(1, 0).bottomBorderWidth = 0.01f;

                etc.Print(e.Graphics, ref lastRect);
            }

            // One client per page: the index moves on and another page is requested only while a
            // client remains after the current one.
            if (clients_.Count - currentClient > numLines)
            {
                currentClient += numLines;
                e.HasMorePages = true;
            }
        }

        private List<Client> clients_ = new List<Client>();
        private bool anydoctor_ = false;
        private string styleBold = "fontFamily:Times New Roman;fontSize:14;fontStyle:bold";
        private string style = "fontFamily:Times New Roman;fontSize:14";
        private string styleData = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentClient = 0;
    }
}
