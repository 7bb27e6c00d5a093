/*
 * Prints a one-page consent-to-photograph form for each client picked in the clients filter.
 * PreloadData copies the selection into clients_. Each PrintPage call draws the company header,
 * then builds one Table and prints it. The table holds spacer rows, a title, a sentence with the
 * client's name on an underlined blank, two numbered Yes/No items and a signature grid. The field
 * currentClient carries the position from one page to the next: page 1 resets it, and each page
 * moves it on by one and asks for another page while clients remain.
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
    public class ConsentPhotograph : EVNENIA.PrintReportWithFilter
    {
                                                      //--------------------------------------------------------------------------
        public ConsentPhotograph()
            : base("CONSENT TO PHOTOGRAPH")
        {
        }
        //------------------------------------------------------------------------------
        public override bool PreloadData(IDbConnection conn)
        {
            // PrintPage reads clients_ only by index, so this must run before the first page is
            // drawn.
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        //------------------------------------------------------------------------------
        public override void PrintPage(PrintPageEventArgs e)
        {
            // PrintPlainHeader moves y down past the header, so the form table below starts 0.1
            // under the end of the header.
            float y = PageBounds.Top;

            PrintPlainHeader(e, ref y, Company.Current.Info);

            Table report = new Table() { Location = new PointF(PageBounds.Left + 0.5f, y + 0.1f), Width = PageBounds.Width * 0.9f, margin = 0 };

            RectangleF lastRect = new RectangleF();

            // Resetting on page 1 makes a second print or preview start again from the first
            // client instead of continuing past the end of the list.
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }

            // One client per page; the same count drives the page advance at the end.
            int numLines = 1;

            // With an empty selection only the header is drawn and no further page is requested.
            if (currentClient < clients_.Count)
            {
                Client client = clients_[currentClient];
                // Blank rows with an empty style only add vertical space above the title.
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");

                report.AddObjectRow(0, report.Rows.Count,
                                 new object[] { "CONSENT TO PHOTOGRAPH",
                                 "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);

                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");

                // The object array alternates text and style, so this row has four cells: "I,",
                // the client's name, the rest of the phrase and an empty cell. Column 0 is fitted
                // to "I,", and the name cell gets a thin bottom border so it reads as a filled-in
                // blank.
                Table row = report.AddObjectRow(0, report.Rows.Count,
                           new object[] { "I,", styleBold,
                           client.FullName, styleTitle + ";align:center",
                           " ,   a current Client ", style, "", "" }, e.Graphics);
                row.Columns[0].AdjustWidthByCell(0, e.Graphics);
                row.GetCell(1, 0).bottomBorderWidth = 0.01f;

                report.Add(0, report.Rows.Count, " ", "");

                row = report.AddObjectRow(0, report.Rows.Count,
                                          new object[] { "of Greenfield Adult Care, LLC hereby authorize the Greenfield Adult Care, LLC staff or other designated person(s) to take:", style }, e.Graphics);
                // The single cell is given the full report width before its height is measured, so
                // the long sentence wraps over as many lines as it needs.
                row.Columns[0].Width = report.Width;
                row.Rows[0].AdjustHeightByCell(0, e.Graphics);

                report.Add(0, report.Rows.Count, " ", "");
                // A four-column grid holds a 0.5 indent, the item numbers "1." and "2.", the item
                // texts and the Yes/No boxes. The items sit on rows 0 and 2, and row 1 is a 0.2
                // spacer.
                row = report.AddTable(0, 4, 3);
                row.Width = report.Width;
                row.Columns[0].Width = 0.5f;
                row.Add(1, 0, "1.", style);
                row.Add(1, 2, "2.", style);
                row.Columns[1].AdjustWidthByCell(2, e.Graphics);
                row.Add(2, 0, "Photographs of me for identification purposes", style);
                row.Add(2, 2, "Photographs of appropriate parts of my body in order to provide supporting documentation of my medical condition", style);
                row.Add(3, 0, "Yes   (   )     No   (   )", style);
                row.Add(3, 2, "Yes   (   )     No   (   )", style);
                row.Columns[3].AdjustWidthByCell(0, e.Graphics);
                // The text column takes what the indent, number and Yes/No columns leave, less
                // another 0.5. For example, a width of 7 with other columns of 0.5, 0.2 and 1.6
                // leaves 4.2.
                row.Columns[2].Width = row.Width - row.Columns[0].Width - row.Columns[1].Width - row.Columns[3].Width - 0.5f;
                row.Rows[1].Height = 0.2f;

                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                row = report.AddObjectRow(0, report.Rows.Count,
                                         new object[] { "I understand that any photographs taken will be placed in and remain part of my medical record.", style }, e.Graphics);
                row.Columns[0].Width = report.Width;
                row.Rows[0].AdjustHeightByCell(0, e.Graphics);
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");
                report.Add(0, report.Rows.Count, " ", "");

                // In this signature grid, columns 0, 2 and 4 hold underlined fields with their
                // labels on the row below. Columns 1 and 3 are gaps a twentieth of the width wide.
                // Rows 0–1 are the client, rows 2–3 the first nurse and rows 4–5 the second nurse,
                // each nurse with a date line.
                row = report.AddTable(0, report.Rows.Count, 5, 4);
                row.Width = report.Width;
                row.Columns[1].Width = report.Width / 20;
                row.Columns[3].Width = report.Width / 20;
                row.Add(0, 0, client.FullName, styleData);
                row.GetCell(0, 0).bottomBorderWidth = 0.01f;
                row.Add(0, 1, "Client’s name:", styleBold);
                row.Add(2, 0, " ", styleData);
                row.GetCell(2, 0).bottomBorderWidth = 0.01f;
                row.Add(2, 1, "Client’s signature:", styleBold);
                row.Add(4, 0, " ", styleData);
                row.GetCell(4, 0).bottomBorderWidth = 0.01f;
                row.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                // Column 4 is fitted to its longest label, the representative's signature text in
                // row 1.
                row.Columns[4].AdjustWidthByCell(1, e.Graphics);

                // Nurse names come from the client's "Nurse" and "Nurse1" ids and are printed on
                // the blanks above their labels.
                string nurseName = Nurse.FindName(client.getUInt("Nurse"));
                row.Add(0, 2, nurseName, styleData);
                row.GetCell(0, 2).bottomBorderWidth = 0.01f;
                row.Add(0, 3, "Nurse’s name:", styleBold);
                row.Add(2, 2, " ", styleData);
                row.GetCell(2, 2).bottomBorderWidth = 0.01f;
                row.Add(2, 3, "Nurse’s signature:", styleBold);
                row.Add(4, 2, " ", styleData);
                row.GetCell(4, 2).bottomBorderWidth = 0.01f;
                row.Add(4, 3, "Date:", styleBold);

                nurseName = Nurse.FindName(client.getUInt("Nurse1"));
                row.Add(0, 4, nurseName, styleData);
                row.GetCell(0, 4).bottomBorderWidth = 0.01f;
                row.Add(0, 5, "Nurse’s name:", styleBold);
                row.Add(2, 4, " ", styleData);
                row.GetCell(2, 4).bottomBorderWidth = 0.01f;
                row.Add(2, 5, "Nurse’s signature:", styleBold);
                row.Add(4, 4, " ", styleData);
                row.GetCell(4, 4).bottomBorderWidth = 0.01f;
                row.Add(4, 5, "Date:", styleBold);
                report.Print(e.Graphics, ref lastRect);
            }

            // Another page is requested only while a client remains after the current one. With 3
            // clients, the pages print indexes 0, 1 and 2; at index 2, 3 − 2 = 1 is not above 1,
            // so printing stops.
            if (clients_.Count - currentClient > numLines)
            {
                currentClient += numLines;
                e.HasMorePages = true;
            }
        }

        private List<Client> clients_ = new List<Client>();
        private string styleTitle = "fontFamily:Arial;fontSize:13;fontStyle:bold";
        private string style = "fontFamily:Arial;fontSize:11";
        private string styleSmall = "fontFamily:Arial;fontSize:9;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:11;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:10;fontStyle:bold;align:right";
        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentClient = 0;
    }
}
