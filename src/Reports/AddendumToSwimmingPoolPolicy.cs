/*
 * Prints one page per client chosen in the clients filter: a participation addendum with the
 * client's name and Medicaid number, the policy text, and a signature grid for the client, an
 * authorized representative and two nurses. PreloadData copies the selected clients into clients_
 * before printing. PrintPage is then called once per page and uses currentClient as the cursor
 * shared between calls. Each call draws the company header, builds one layout table below it,
 * prints it, and sets HasMorePages while clients remain.
 */
using EVNENIA;
using TELBELIA.DomainModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace Reports
{
    public class AddendumToSwimmingPoolPolicy : PrintReportWithFilter
    {
        /// <summary>
        /// Clients to print, in filter order; PreloadData replaces the list, and until then it is
        /// empty, so PrintPage would print no client.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        private string styleData = "fontSize:12";
        private string styleBold = "fontSize:11;fontStyle:bold";
        private string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        private string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        private string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        private string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";

        private Pen pen = new Pen(Brushes.Black, 0.01f);

        public AddendumToSwimmingPoolPolicy() : base("ADDENDUM TO SWIMMING POOL PARTICIPATION POLICY")
        {
        }
        /// <summary>
        /// Only captures the filter selection; conn is not read and the result is always true.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        /// <summary>
        /// Index of the client for the page being printed; it lives on the instance because each
        /// PrintPage call prints one page and must pick up where the previous call stopped.
        /// </summary>
        int currentClient = 0;
        public override void PrintPage(PrintPageEventArgs e)
        {
            // PrintPlainHeader moves headerBottom down past the header it draws, and the table is
            // placed 0.1 below that point.
            float headerBottom = PageBounds.Top;
            PrintPlainHeader(e, ref headerBottom, Company.Current.Info);
            EVNENIA.Report.Tool2.Table main = new EVNENIA.Report.Tool2.Table();
            main.Location = new PointF(PageBounds.Left, headerBottom + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0;
            RectangleF recVert = new RectangleF();
            // A run that starts at page 1 resets the cursor, so a second print or preview begins
            // again at the first client instead of where the last run ended.
            if (CurrentPage == 1) currentClient = 0;
            // Clients per page. With three clients, page 1 prints index 0 and 3 - 0 > 1 moves to
            // 1; page 2 prints 1 and 3 - 1 > 1 moves to 2; page 3 prints 2, and 3 - 2 = 1 ends the
            // job.
            int cpp = 1;

            {
                // With an empty client list the page holds only the header, and no further page is
                // requested.
                if (currentClient < clients_.Count)
                {
                    Client c = clients_[currentClient];
                    // Blank rows push the title down from the header.
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);

                    main.AddObjectRow(0, main.Rows.Count, new object[] { "ADDENDUM TO SWIMMING POOL PARTICIPATION POLICY", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    // Row built from text/style pairs; cells 1 and 2 get bottom borders so the
                    // name sits on a fill-in line, and column 0 is fitted to its label.
                    EVNENIA.Report.Tool2.Table t = main.AddObjectRow(0, main.Rows.Count, new object[] { "CLIENT'S NAME:", styleT12, c.FullName, styleA12, " ", "" }, e.Graphics);
                    t.GetCell(1, 0).bottomBorderWidth = 0.01f;
                    t.GetCell(2, 0).bottomBorderWidth = 0.01f;
                    t.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    t = main.AddObjectRow(0, main.Rows.Count, new object[] { "MEDICAID #:", styleT12, c.Medicaid, styleA12, " ", "" }, e.Graphics);
                    t.GetCell(1, 0).bottomBorderWidth = 0.01f;
                    t.GetCell(2, 0).bottomBorderWidth = 0.01f;
                    t.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    main.Add(0, "I understand that the written permission that has been obtained from my PCP for exercise program in the swimming pool only relates for swimming pool participation.", styleData);
                    // The sentence is split into five text/style pieces so HOT TUB and GYM print
                    // bold inline; each column is then fitted to its piece so the pieces run
                    // together like one line.
                    t = main.AddObjectRow(0, main.Rows.Count,
                        new object[] { "I am informed that taking",
                    styleData,"HOT TUB",styleBold ," or using ",styleData,"GYM",styleBold,
                    " equipment for exercise are strictly prohibited",styleData}, e.Graphics);

                    t.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    t.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    t.Columns[2].AdjustWidthByCell(0, e.Graphics);
                    t.Columns[3].AdjustWidthByCell(0, e.Graphics);
                    t.Columns[4].AdjustWidthByCell(0, e.Graphics);
                    // Fixes the row to the height of one line of styleData text, measured with the
                    // letter I, so the split sentence takes a single line.
                    t.Rows[0].Height = EVNENIA.Report.Tool1.EVNENIAReportTool1.GetSize(e, "I", styleData).Height;
                    main.Add(0, "during Adult Day Care hours unless recommended by Client’s PCP.", styleData);

                    main.Add(0, "Any violation of this rule will be subject for 1 month suspension from the pool activity program without prior notice.", styleData);
                    main.Add(0, main.Rows.Count, " ", styleData);
                    main.Add(0, "By signing this form, I agree that I have read this entire form and understand my responsibilities for implementing this policy in the swimming pool activity program.", styleData);

                    main.Add(0, " ", "");
                    main.Add(0, " ", "");
                    // Signature grid: columns 0, 2 and 4 hold underlined fill-in cells with their
                    // label in the row below, and columns 1 and 3 are gaps of one fifteenth of the
                    // width each, for example 0.5 on a 7.5 wide table.
                    t = main.AddTable(0, main.Rows.Count, 5, 4);
                    t.Width = main.Width;
                    t.Columns[1].Width = main.Width / 15;
                    t.Columns[3].Width = main.Width / 15;
                    t.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
                    t.GetCell(0, 0).bottomBorderWidth = 0.01f;
                    t.Add(0, 1, "Client’s name:", styleBold);
                    t.Add(2, 0, " ", styleData);
                    t.GetCell(2, 0).bottomBorderWidth = 0.01f;
                    t.Add(2, 1, "Client’s signature:", styleBold);
                    t.Add(4, 0, " ", styleData);
                    t.GetCell(4, 0).bottomBorderWidth = 0.01f;
                    t.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                    // Column 4 is fitted to its row 1 label, the longest label in that column.
                    t.Columns[4].AdjustWidthByCell(1, e.Graphics);

                    // Names for the two nurse blocks come from the client's Nurse and Nurse1 ids
                    // through Nurse.FindName.
                    string n = Nurse.FindName(c.getUInt("Nurse"));
                    t.Add(0, 2, n, styleData + ";fontStyle:bold");
                    t.GetCell(0, 2).bottomBorderWidth = 0.01f;
                    t.Add(0, 3, "Nurse’s name:", styleBold);
                    t.Add(2, 2, " ", styleData);
                    t.GetCell(2, 2).bottomBorderWidth = 0.01f;
                    t.Add(2, 3, "Nurse’s signature:", styleBold);
                    t.Add(4, 2, " ", styleData);
                    t.GetCell(4, 2).bottomBorderWidth = 0.01f;
                    t.Add(4, 3, "Date:", styleBold);
                    n = Nurse.FindName(c.getUInt("Nurse1"));
                    t.Add(0, 4, n, styleData + ";fontStyle:bold");
                    t.GetCell(0, 4).bottomBorderWidth = 0.01f;
                    t.Add(0, 5, "Nurse’s name:", styleBold);
                    t.Add(2, 4, " ", styleData);
                    t.GetCell(2, 4).bottomBorderWidth = 0.01f;
                    t.Add(2, 5, "Nurse’s signature:", styleBold);
                    t.Add(4, 4, " ", styleData);
                    t.GetCell(4, 4).bottomBorderWidth = 0.01f;
                    t.Add(4, 5, "Date:", styleBold);

                    // Column 0 is fitted first to the client name in row 0 and then to the first
                    // nurse's name in row 2.
                    t.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    t.Columns[0].AdjustWidthByCell(2, e.Graphics);
                    main.Print(e.Graphics, ref recVert);
                }

                // Moves to the next client only when at least one more remains after the current
                // one; otherwise HasMorePages is left unset and the job ends.
                if (clients_.Count - currentClient > cpp)
                {
                    currentClient += cpp;
                    e.HasMorePages = true;
                }
            }
        }
    }
}
