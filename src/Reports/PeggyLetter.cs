/*
 * Prints one letter per page for every client, with the company header, a line for the client's
 * name and Medicaid number, and fixed text. PreloadData loads all clients, not only active ones,
 * and always reports success. PrintPage prints the client at currentClient and moves on by one
 * while clients remain. PrintBoldBeginText lays out a paragraph as a bold lead-in followed by
 * plain text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing.Printing;
using Sql;
using EVNENIA;
using EVNENIA.Report;
using EVNENIA.Report.Tool2;

using TELBELIADataLib;

namespace Reports
{   
    //Letter_for_MIF_Authorization_.doc
    public class PeggyLetter : PrintReportWithFilter
    {        
        private DateTime dt_;
        // info
        private List<Client> clients_ = new List<Client>();        

        private string style = "fontSize:12";
        private string styleBold = "fontSize:12;fontStyle:bold";
        private string styleData = "fontSize:12;fontStyle:bold";

        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentClient = 0;

        public PeggyLetter()
            : base("Casey Letter")
        {           
        }
        public override bool PreloadData(System.Data.IDbConnection conn)
        {
            clients_.Clear();
            dt_ = DateFilter.GetDate;
            // No filter is applied; every client returned by Client.AllClients gets a letter.
            clients_.AddRange(Client.AllClients());            
            return true;
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            //
            // Print header
            //
            float totalHeight = PageBounds.Top;

            Table report = new Table();
            report.Location = new PointF(PageBounds.Left, totalHeight + 0.1f);
            report.Width = PageBounds.Width;
            report.margin = 0;

            // The company header is added as rows of the report table, so it prints only together
            // with the letter below.
            PlainHeader(report, Company.Current.Info, null);            

            //
            // Print body
            //           
            RectangleF size = new RectangleF();

            if (CurrentPage == 1) currentClient = 0;
            // One client per page.
            int rowNumber = 1;

            // With no client left nothing is printed, not even the header added above, because
            // report.Print runs only inside this branch.
            if (currentClient < clients_.Count)
            {
                Client client = clients_[currentClient];

                // Rows holding a single space act as vertical spacing.
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, "From: Jordan Avery, Director", style);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                // The array is read as text and style pairs, giving seven cells: the label, the
                // name, two spacers, the Medicaid label, the Medicaid number and a spacer.
                Table inner = report.AddObjectRow(0, report.Rows.Count,
                    new object[] { "Client’s name: ", style,
                        client.FullName, styleBold,
                        " ", "-", " ", "-", 
                        "Medicaid # ", style,
                        client.Medicaid, styleBold,
                        " ", "-" }, e.Graphics);
                // Columns are fitted to their contents before the underlines are set.
                inner.AdjustAllColumns(0, e.Graphics);
                // Cells 1 and 5 are the client's name and Medicaid number, underlined as filled-in
                // fields.
                inner.GetCell(1, 0).bottomBorderWidth = 0.01f;
                inner.GetCell(5, 0).bottomBorderWidth = 0.01f;

                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);

                report.Add(0, "MIF’s dates were sent to UniHealth SOURCE on 08/12/2009. ", style);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, " ", styleData);
                report.Add(0, "Jordan Avery", style);
                report.Add(0, " ", styleData);
                report.Add(0, "08/12/2009", style);

                report.Print(e.Graphics, ref size);                
            }//if
            // Moves on one client and asks for another page while more than one client remains
            // from the current one.
            if (clients_.Count - currentClient > rowNumber)
            {
                currentClient += rowNumber;
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// Writes a paragraph as two rows. The first puts the bold lead-in beside text.Value at the
        /// measured widths. The second is a full-width row holding the string returned by Trim,
        /// with leading spaces removed and its height fitted to the cell. %Company% in the text is
        /// first replaced with the current company name.
        /// </summary>
        private void PrintBoldBeginText(string begin, string last, Table main, Graphics g)
        {
            last = last.Replace("%Company%", Company.Current.Name);

            SizeF beginSize = Text.OneLineSize(g, begin, styleBold);
            float beginWidth = beginSize.Width;
            // The plain text gets the width left after the bold lead-in.
            float lastWidth = main.Width - beginWidth;

            Text text = new Text(last, style);
            string lastl = text.Trim(lastWidth, g).TrimStart(new char[] { ' ' });

            Table t = main.AddObjectRow(0, main.Rows.Count,
                        new object[] { 
                                        begin, styleBold, 
                                        text.Value, style },
                        g);
            t.Columns[0].Width = beginWidth;
            t.Columns[1].Width = lastWidth;
            t.Rows[0].Height = beginSize.Height;

            t = main.AddObjectRow(0, main.Rows.Count,
                                    new object[] { lastl, style }, 
                                    g);
            t.Columns[0].Width = main.Width;
            t.Rows[0].AdjustHeightByCell(0, g);
        }
    }
}
