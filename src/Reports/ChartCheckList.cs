/*
 * Prints a two-page chart check list for each client chosen in the clients filter. PreloadData
 * copies the selection into clients_, and PrintPage, called once per physical page, alternates by
 * page number. Odd pages get the company header and Page1's numbered document grid; even pages get
 * Page2's table of update frequencies. currentClient is shared between PrintPage calls. It is
 * reset on page 1 and only advanced after an even page, so both pages of a pair describe the same
 * client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Linq;
using Binder;
using EVNENIA;
using EVNENIA.Report.Tool2;
namespace Reports
{
    /// <summary>
    /// Печать контрольного листа карты клиента
    /// </summary>
    public class ChartCheckList : PrintReportWithFilter
    {
        /// <summary>
        /// Clients printed in filter order; filled by PreloadData before printing begins.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        /// <summary>
        /// Style strings are semicolon-separated key:value pairs; callers append further pairs such
        /// as ";align:center" to a base style.
        /// </summary>
        string styleData = "fontSize:11",
            styleBold = "fontSize:11;fontStyle:bold",
            styleT = "fontSize:12;fontStyle:bold",
            styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold",
            styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold",
            styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold",
            styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        Pen pen = new Pen(Brushes.Black, 0.01F);
        /// <summary>
        /// Index into clients_ of the client whose page pair is being printed; it persists between
        /// PrintPage calls.
        /// </summary>
        int currentClient = 0;
        public ChartCheckList() : base("CHART CHECK LIST")
        {
        }
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }
        /// <summary>
        /// Builds the first page of a client's pair into main: a centred title, a name and year
        /// line, and a 14-column grid of 39 rows.
        /// </summary>
        public void Page1(PrintPageEventArgs e, Table main, Client c)
        {
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.AddObjectRow(0, main.Rows.Count, new object[] { "CHART CHECK LIST", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
            main.Add(0, " ", "");
            // Row layout is a label, the client name, a blank spacer, a label and an underscore
            // blank for writing the year; each text is followed by its style.
            Table tr = main.AddObjectRow(0, main.Rows.Count, new object[] { "CLIENT'S NAME:", styleT12, c.FullName, styleA12, " ",
                                                                            "", "YEAR:", styleT12, "________________", styleData }, e.Graphics);
            // Every column except index 2, the blank spacer, is fitted to its text, so the spacer
            // is the one column not sized to content here.
            for (int i = 0; i < tr.Columns.Count; i++)
            {
                if (i != 2)
                    tr.Columns[i].AdjustWidthByCell(0, e.Graphics);
            }
            // Cell 1 holds the client name; its bottom border underlines it.
            tr.GetCell(1, 0).bottomBorderWidth = 0.01F;
            main.Add(0, " ", "");
            // Column 0 holds the row number and column 1 the document title. Columns 2 to 13 are
            // twelve empty check boxes headed 1 to 12. The 39 rows match the 39 entries of s.
            Table table = main.AddTable(0, 14, 39);
            table.Width = main.Width;
            // s[0] is the grid's header caption, and entries 1 to 38 become numbered rows. Page2
            // cites those numbers: 24 is Medication Profile and 38 is Client’s Picture. Inserting
            // or reordering entries here shifts the references in Page2's data1.
            string[] s = {  "Initial and Subsequent Documentation",
                            "Level of Care & Placement Instrument",
                            "Comprehensive Care Plan",
                            "Client Information ",
                            "Client Emergency Information",
                            "Admission to Services",
                            "Chart Check List",
                            "Schedule",
                            "Consent to Treatment ",
                            "Participant Consent Form",
                            "Authorization for Release of Information",
                            "Client’s Bill of Rights and Responsibilities",
                            "Service Agreement",
                            "Service Agreement (Russian Version)",
                            "Cost Share Collection Policy",
                            "Code of Ethics",
                            "Code of Ethics (Russian Version)",
                            "Consent to Photograph",
                            "Investigation of Complains and Grievance",
                            "Advanced Medical Directives Checklist",
                            "Designating a Representative",
                            "Swimming Pool Participation Policy",
                            "Addendum to Swimming Pool Participation Policy",
                            "HIPPA notice",
                            "Medication Profile",
                            "Client Care Plan",
                            "CCNF / MIF",
                            "Transportation Standing Order",
                            "Activity Participation Record",
                            "Activity Progress Note",
                            "Member Service Record Form",
                            "Clinical Progress Note",
                            "Supervisory Visit",
                            "Care path",
                            "Member version",
                            "Medicaid Eligibility Form",
                            "Initial Documents from CCSP / SOURCE ",
                            "Miscellaneous Documents ",
                            "Client’s Picture",
                            };
            for (int i = 0; i < s.Length; i++)
            {
                // Data rows put the number "i." centred in column 0 and the title in column 1.
                // Each check column gets a blank so the cell exists for its border.
                if (i > 0)
                {
                    table.Add(0, i, i.ToString() + ".", styleBold + ";align:center");
                    table.Add(1, i, s[i], styleData);
                    for (int k = 2; k < table.Columns.Count; k++)
                    {
                        table.Add(k, i, " ", "");
                    }
                    // Column 0 is fitted only on numbered rows because the header row leaves it
                    // blank.
                    table.Columns[0].AdjustWidthByCell(i, e.Graphics);
                }
                else
                {
                    // Header row has a blank corner and the bold caption. Check columns are
                    // numbered k-1, so column 2 is headed 1 and column 13 is headed 12.
                    table.Add(0, i, " ", styleBold);
                    table.Add(1, i, s[i], styleBold);
                    for (int k = 2; k < table.Columns.Count; k++)
                    {
                        table.Add(k, i, (k - 1).ToString(), styleBold + ";align:center");
                    }
                }
                // Column 1 is refitted against every row, header included.
                table.Columns[1].AdjustWidthByCell(i, e.Graphics);
                for (int k = 0; k < table.Columns.Count; k++)
                {
                    // A full border on every cell draws the grid lines.
                    table.GetCell(k, i).outerBorderWidth = 0.01F;
                }
                // Fixed row height keeps all 39 rows the same size regardless of content.
                table.Rows[i].Height = 0.2F;
            }
        }
        /// <summary>
        /// Builds the second page: a heading and a three-column table of item number, document
        /// title and how often that document must be updated.
        /// </summary>
        public void Page2(PrintPageEventArgs e, Table main, Client c)
        {

            main.Add(0, "Frequency of Required Updates", styleBold + ";align:center");
            main.Add(0, " ", "");
            // Flat triples of number, title and frequency. The numbers refer to the row numbers
            // printed by Page1. The length must stay a multiple of three because rows are read in
            // steps of three.
            string[] data1 = new string[] {
            "1","Level of Care & Placement Instrument","Yearly",
             "2","Comprehensive Care Plan","Every 120 Days",
             "3","Client Information","Yearly",
             "4","Client Emergency Information","Yearly",
             "6","Chart Check List","Yearly",
             "7","Schedule","As needed",
             "10","Authorization for Release of Information","Yearly",
             "24","Medication Profile","Yearly",
             "25","Client Care Plan","Monthly",
             "27","Transportation Standing Order","Yearly",
             "28","Activity Participation Record","Monthly",
             "29","Activity Progress Note","Monthly",
             "30","Member Service Record Form","Monthly",
             "31","Clinical Progress Note","Monthly",
             "32","Supervisory Visit","Monthly",
             "33","Care path","Yearly",
             "34","Member version","Yearly",
             "38","Client’s Picture","Every 4 Years"
            };

            Table table;
            // 54 strings give 18 rows.
            table = main.AddTable(0, 3, data1.Length / 3);
            table.Width = main.Width;
            for (int i = 0; i < data1.Length / 3; i++)
            {
                table.Add(0, i, data1[i * 3], styleBold);
                table.Columns[0].AdjustWidthByCell(i, e.Graphics);
                table.Add(1, i, data1[i * 3 + 1], styleData);
                table.Add(2, i, data1[i * 3 + 2], styleBold + ";align:right");
                table.GetCell(0, i).outerBorderWidth = 0.01F;
                table.GetCell(1, i).outerBorderWidth = 0.01F;
                table.GetCell(2, i).outerBorderWidth = 0.01F;
            }
            // The title column is given half the table width.
            table.Columns[1].Width = table.Width / 2;
        }
        /// <summary>
        /// Prints one physical page, with the page number's parity picking the half of the pair.
        /// Page 1 is Page1 for the first client and page 2 is Page2 for it. Page 3 is Page1 for the
        /// next client, and so on.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            float y = PageBounds.Top;
            if ((CurrentPage % 2) == 1)
            {
                // Company header only on the first page of each pair. y is passed by reference so
                // the table placed at y + 0.1 starts below the header.
                PrintPlainHeader(e, ref y, Company.Current.Info);
            }
            Table table = new Table();
            table.Location = new PointF(PageBounds.Left, y + 0.1F);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();
            if (CurrentPage == 1)
            {
                // A new print run starts from the first client again, since currentClient survives
                // from any earlier run.
                currentClient = 0;
            }
            // Clients advanced per page pair.
            int record = 1;
            if (currentClient < clients_.Count)
            {
                Client c = clients_[currentClient];
                if ((CurrentPage % 2) == 1)
                    Page1(e, table, c);
                else
                    Page2(e, table, c);
                table.Print(e.Graphics, ref rect);
            }
            // After an odd page another page is always requested so the pair is completed, even
            // when clients_ is empty and the even page prints nothing. After an even page, more
            // pages follow only if clients remain. With 2 clients, page 2 sees 2-0>1 and moves to
            // client 1; page 4 sees 2-1>1 as false and stops.
            if ((CurrentPage % 2) == 1)
            {
                e.HasMorePages = true;
            }
            else if (clients_.Count - currentClient > record)
            {
                e.HasMorePages = true;
                currentClient += record;
            }
        }
    }
}
