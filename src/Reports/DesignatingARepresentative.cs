/*
 * Prints a "designating a representative" form for each client chosen in the clients filter, one
 * page per client. PreloadData copies the filter selection into clients_. PrintPage, called once
 * per page, draws the company header and builds the form as one table: an authorization section
 * with blank lines for the representative's details and the matters covered, a signature block,
 * then a "choose not to designate" section with its own identical signature block. currentClient
 * carries the position between calls and is reset on page 1. Client and nurse names are filled in;
 * everything else is left as underlined blanks for handwriting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using Binder;
using EVNENIA;
using EVNENIA.Report.Tool2;
namespace Reports
{
    /// <summary>
    /// Печать формы назначения представителя клиента
    /// </summary>
    public class DesignatingARepresentative : PrintReportWithFilter
    {
        /// <summary>
        /// Clients printed in filter order, one per page.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        string styleData = "fontSize:11",
            styleBold = "fontSize:10;fontStyle:bold",
            styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold",
            styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold",
            styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold",
            styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        Pen pen = new Pen(Brushes.Black, 0.01F);
        /// <summary>
        /// Index into clients_ of the client for the current page; kept between PrintPage calls.
        /// </summary>
        int currentClient = 0;
        public DesignatingARepresentative() : base("DESIGNATING A REPRESENTATIVE")
        {
        }
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }
        /// <summary>
        /// Each call lays out the whole form into a fresh table and prints it, then decides whether
        /// another page follows.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = PageBounds.Top;
            // The header is printed on every page; y moves below it so the form starts there.
            PrintPlainHeader(e, ref y, Company.Current.Info);
            Table table = new Table();
            table.Location = new PointF(PageBounds.Left, y+0.1F);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            if (CurrentPage == 1)
            {
                // A new print run restarts from the first client.
                currentClient = 0;
            }
            // Clients printed per page.
            int record = 1;
            if (currentClient < clients_.Count)
            {
                Client Cl = clients_[currentClient];
                table.Add(0, table.Rows.Count, " ", styleData);
                table.Add(0, table.Rows.Count, " ", styleData);
                table.AddObjectRow(0, table.Rows.Count, 
                    new object[] { "DESIGNATING A REPRESENTATIVE", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"},e.Graphics);
                table.Add(0, table.Rows.Count, " ", styleData);
                table.Add(0, table.Rows.Count, " ", styleData);
                // Sentence row opening the authorization: columns 0 and 2 are fitted to their
                // words. The blank column 1 is underlined as the line for the client's name.
                Table tr = table.AddObjectRow(0, table.Rows.Count, 
                    new object[] { "I, ", styleData, " ","","autorize", styleBold},e.Graphics);
                tr.Columns[0].AdjustWidthByCell(0, e.Graphics);
                tr.Columns[2].AdjustWidthByCell(0, e.Graphics);
                tr.GetCell(1, 0).bottomBorderWidth = 0.01F;
                // Caption row under that line; a 0.3 blank indent in column 0 shifts "Client's
                // name" toward the underlined space.
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] {" ","","Client's name", styleData}, e.Graphics);
                tr.Columns[0].Width = 0.3F;
                // Column 0 here is an underlined blank taking 60% of the row width. It is the line
                // on which the representative's name is written before "as my representative".
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "", "as my representative", styleData }, e.Graphics);
                tr.Columns[0].Width = tr.Width*0.6F;
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                // Captions under the following lines use a 0.1 blank indent. The single-cell rows
                // between them are full-width underlined blanks for the address and telephone
                // number.
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "", "Representative's name", styleData }, e.Graphics);
                tr.Columns[0].Width = 0.1F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", styleData }, e.Graphics);
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "", "Representative's address", styleData }, e.Graphics);
                tr.Columns[0].Width = 0.1F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", styleData }, e.Graphics);
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "", "Representative's telephone number", styleData }, e.Graphics);
                tr.Columns[0].Width = 0.1F;
                table.Add(0, " ", "");
                table.Add(0, "To act on my direction in matters of", styleBold + ";align:center");
                // Each matter row begins with a 0.8-wide underlined blank, a space for marking
                // whether that matter applies.
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", styleData, "Health and Well-Being", styleData }, e.Graphics);
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr.Columns[0].Width = 0.8F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", styleData, "Access to any records pertaining to me or my care", styleData }, e.Graphics);
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr.Columns[0].Width = 0.8F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", styleData, "Receiving information and notices pertaining to my care and condition", styleData }, e.Graphics);
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr.Columns[0].Width = 0.8F;
                table.Add(0, " ", "");
                // Signature grid puts data in columns 0, 2 and 4, with columns 1 and 3 as narrow
                // gaps of one fifteenth of the width. Rows come in pairs, an underlined value row
                // followed by its caption row. Rows 0-1 are for the client, 2-3 for the nurse in
                // the client's "Nurse" field and 4-5 for the one in "Nurse1".
                tr = table.AddTable(0, table.Rows.Count, 5, 4);
                tr.Width = table.Width;
                tr.Columns[1].Width = table.Width / 15;
                tr.Columns[3].Width = table.Width / 15;
                // The client name is pre-printed; the signature cells stay blank.
                tr.Add(0, 0, Cl.FullName,styleData+";fontStyle:bold");
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr.Add(0, 1, "Client’s name:",styleBold);
                tr.Add(2, 0, " ", styleData);
                tr.GetCell(2, 0).bottomBorderWidth = 0.01F;
                tr.Add(2, 1, "Client’s signature:", styleBold);
                tr.Add(4, 0, " ", styleData);
                tr.GetCell(4, 0).bottomBorderWidth = 0.01F;
                tr.Add(4, 1, "Authorized Representative’s signature:",styleBold);
                // Column 4 is fitted to its caption row, whose label is the representative's
                // signature caption.
                tr.Columns[4].AdjustWidthByCell(1, e.Graphics);

                // Nurse name is looked up from the client's "Nurse" id; the signature and date
                // cells beside it are left blank.
                string Nur = Nurse.FindName(Cl.getUInt("Nurse"));
                tr.Add(0, 2, Nur, styleData + ";fontStyle:bold");
                tr.GetCell(0, 2).bottomBorderWidth = 0.01F;
                tr.Add(0, 3, "Nurse’s name:", styleBold);
                tr.Add(2, 2, " ", styleData);
                tr.GetCell(2, 2).bottomBorderWidth = 0.01F;
                tr.Add(2, 3, "Nurse’s signature:", styleBold);
                tr.Add(4, 2, " ", styleData);
                tr.GetCell(4, 2).bottomBorderWidth = 0.01F;
                tr.Add(4, 3, "Date:", styleBold);

                // Same layout for the nurse in the client's "Nurse1" field.
                Nur = Nurse.FindName(Cl.getUInt("Nurse1"));
                tr.Add(0, 4, Nur, styleData + ";fontStyle:bold");
                tr.GetCell(0, 4).bottomBorderWidth = 0.01F;
                tr.Add(0, 5, "Nurse’s name:", styleBold);
                tr.Add(2, 4, " ", styleData);
                tr.GetCell(2, 4).bottomBorderWidth = 0.01F;
                tr.Add(2, 5, "Nurse’s signature:", styleBold);
                tr.Add(4, 4, " ", styleData);
                tr.GetCell(4, 4).bottomBorderWidth = 0.01F;
                tr.Add(4, 5, "Date:", styleBold);
                // Six line breaks separate the two alternative statements on the page.
                table.Add(0, "\n\n\n\n\n\n", "");
                // Alternative statement declining to designate a representative, laid out like the
                // authorization row with the underlined blank in column 1.
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { "I, ", styleData, " ", "", "choose not", styleBold}, e.Graphics);
                tr.Columns[0].AdjustWidthByCell(0, e.Graphics);
                tr.Columns[2].AdjustWidthByCell(0, e.Graphics);
                tr.GetCell(1, 0).bottomBorderWidth = 0.01F;
                tr = table.AddObjectRow(0, table.Rows.Count, new object[] { "to designate", styleBold, "a representative at this time", styleData},e.Graphics,true);
                table.Add(0, "\n", "");
                // Repeats the signature grid from the first section, filled the same way, so
                // either section can be signed.
                tr = table.AddTable(0, table.Rows.Count, 5, 4);
                tr.Width = table.Width;
                tr.Columns[1].Width = table.Width / 15;
                tr.Columns[3].Width = table.Width / 15;
                tr.Add(0, 0, Cl.FullName,styleData+";fontStyle:bold");
                tr.GetCell(0, 0).bottomBorderWidth = 0.01F;
                tr.Add(0, 1, "Client’s name:",styleBold);
                tr.Add(2, 0, " ", styleData);
                tr.GetCell(2, 0).bottomBorderWidth = 0.01F;
                tr.Add(2, 1, "Client’s signature:", styleBold);
                tr.Add(4, 0, " ", styleData);
                tr.GetCell(4, 0).bottomBorderWidth = 0.01F;
                tr.Add(4, 1, "Authorized Representative’s signature:",styleBold);
                tr.Columns[4].AdjustWidthByCell(1, e.Graphics);

                Nur = Nurse.FindName(Cl.getUInt("Nurse"));
                tr.Add(0, 2, Nur, styleData + ";fontStyle:bold");
                tr.GetCell(0, 2).bottomBorderWidth = 0.01F;
                tr.Add(0, 3, "Nurse’s name:", styleBold);
                tr.Add(2, 2, " ", styleData);
                tr.GetCell(2, 2).bottomBorderWidth = 0.01F;
                tr.Add(2, 3, "Nurse’s signature:", styleBold);
                tr.Add(4, 2, " ", styleData);
                tr.GetCell(4, 2).bottomBorderWidth = 0.01F;
                tr.Add(4, 3, "Date:", styleBold);

                Nur = Nurse.FindName(Cl.getUInt("Nurse1"));
                tr.Add(0, 4, Nur, styleData + ";fontStyle:bold");
                tr.GetCell(0, 4).bottomBorderWidth = 0.01F;
                tr.Add(0, 5, "Nurse’s name:", styleBold);
                tr.Add(2, 4, " ", styleData);
                tr.GetCell(2, 4).bottomBorderWidth = 0.01F;
                tr.Add(2, 5, "Nurse’s signature:", styleBold);
                tr.Add(4, 4, " ", styleData);
                tr.GetCell(4, 4).bottomBorderWidth = 0.01F;
                tr.Add(4, 5, "Date:", styleBold);
                

                // Prints the assembled form starting at the table's location.
                table.Print(e.Graphics, ref rect);
            }
            // Another page follows only if more than one client remains counting the current one.
            // With 3 clients, page 1 moves to index 1 (3-0>1), page 2 moves to index 2 (3-1>1),
            // and page 3 stops (3-2=1). With no clients the single page holds only the header.
            if (clients_.Count - currentClient > record)
            {
                currentClient += record;
                e.HasMorePages = true;
            }
        }
    }
}
