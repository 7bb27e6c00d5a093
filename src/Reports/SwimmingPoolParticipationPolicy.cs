/*
 * Prints one swimming pool participation policy page per client chosen in the clients filter, as
 * of the date chosen in the date filter. The constructor's pcp flag adds a suffix to the report
 * title and a PCP signature block to the grid. PreloadData captures the clients and the date.
 * PrintPage, called once per page, uses currentClient as the cursor between calls, reads the
 * client's state at that date to mark the CCSP or SOURCE blank, and prints the form under the
 * company header.
 */
using EVNENIA;
using TELBELIA.DomainModel;
using TELBELIA.DomainModel.Billing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace Reports
{
    public class SwimmingPoolParticipationPolicy : PrintReportWithFilter
    {
        /// <summary>
        /// Date from the date filter; it selects which state of the client decides the program
        /// marks.
        /// </summary>
        DateTime dt_;
        List<Client> clients_ = new List<Client>();
        /// <summary>
        /// When true, a PCP name and signature block is placed in the grid before the nurse blocks,
        /// and the title gets a PCP suffix.
        /// </summary>
        bool pcp_ = false;
        private string styleData = "fontSize:11";
        private string styleBold = "fontSize:10;fontStyle:bold";
        private string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        private string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        private string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        private string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";

        private Pen pen = new Pen(Brushes.Black, 0.01f);

        public SwimmingPoolParticipationPolicy(bool pcp) : base("SWIMMING POOL PARTICIPATION POLICY" + (pcp ? " with PCP " : ""))
        {
            pcp_ = pcp;
        }
        /// <summary>
        /// Reads both filters once before printing; conn is not used and the result is always true.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            dt_ = DateFilter.GetDate;
            return true;
        }

        /// <summary>
        /// Index of the client for the current page, kept across PrintPage calls; cpp below gives
        /// one client per page.
        /// </summary>
        int currentClient = 0;
        public override void PrintPage(PrintPageEventArgs e)
        {
            float headerBottom = PageBounds.Top;
            PrintPlainHeader(e, ref headerBottom, Company.Current.Info);
            EVNENIA.Report.Tool2.Table main = new EVNENIA.Report.Tool2.Table();
            main.Location = new PointF(PageBounds.Left, headerBottom + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0;
            RectangleF recVert = new RectangleF();
            // A run starting at page 1 begins again at the first client. With three clients, pages
            // print indexes 0, 1 and 2, and the check 3 - 2 > 1 fails after the third page, ending
            // the job.
            if (CurrentPage == 1) currentClient = 0;
            int cpp = 1;

            {
                // An empty client list leaves a header-only page and requests no more pages.
                if (currentClient < clients_.Count)
                {
                    Client c = clients_[currentClient];
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    main.AddObjectRow(0, main.Rows.Count, new object[] { "SWIMMING POOL PARTICIPATION POLICY", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
                    main.Add(0, " ", styleData);
                    main.Add(0, " ", styleData);
                    // Row built from text/style pairs; bottom borders on cells 1 and 2 form the
                    // fill-in line, and column 0 is fitted to its label.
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

                    ClientState state = c.GetState(dt_);
                    // Marks the first blank on the CCSP line only for a CCSP program, and the
                    // SOURCE blank only for SOURCE. A missing state or program leaves both
                    // blank. The unmarked strings differ in length (11 and 10 underscores).
                    string tb = state != null && state.Program != null && state.Program.ProviderType == MedicaidProviderType.CCSP ? "_____V_____" : "___________";
                    string ss = state != null && state.Program != null && state.Program.ProviderType == MedicaidProviderType.SOURCE ? "_____V_____" : "__________";
                    // The sentence, the CCSP mark, the word SOURCE and its mark share one row as
                    // text/style pairs, so the marks print in the bold style.
                    t = main.AddObjectRow(0, main.Rows.Count, new object[] { " I have applied for EVNENIA services through the CCSP", styleData, tb, styleBold, "SOURCE", styleData, ss, styleBold }, e.Graphics, true);
                    // The cost-share sentence inserts Company.Current.Name and leaves the amount
                    // as a blank to fill in by hand.
                    main.Add(0, "program. I am aware that I am responsible for the cost of services under the program and agree to pay $   ____________   each month to " + Company.Current.Name + ", which is my cost share for Medicaid services.", styleData);
                    main.Add(0, " I am also informed that all Clients of Riverbend Adult Care Group, LLC have the right to participate in the swimming pool activity program voluntarily under the following conditions:", styleData);
                    main.Add(0, "1. Since Medicaid does not cover swimming pool activity program, each participating\nClient agrees to pay yearly membership fee which will be determined by the swimming pool facility administration. In case Client fails to pay yearly membership fee, Riverbend Adult Care Group, LLC has the right to terminate Client’s participation in the swimming pool activity program without prior notice.", styleData);
                    main.Add(0, "2. Eligible Clients may receive membership with discount as determined by the swimming pool facility administration.", styleData);
                    main.Add(0, "3. All participating Clients have to obtain written permission from their PCP for exercise program in the swimming pool.", styleData);
                    main.Add(0, " ", "");

                    main.Add(0, "I am informed that any conduct (violence, noise, force, coercion, sexual misconduct, threats, intimidation, unsafe conduct regarding children, fear, resistance, insult) intentionally or unintentionally causing disruption or preventing other members’ ability to enjoy their membership or pool staff’s and/or volunteer’s ability to conduct class or their job duties, is not acceptable behavior and may result in the termination of my membership.", styleData);
                    main.Add(0, " ", "");
                    main.Add(0, "By signing this form, I agree that I have read this entire form and understand my responsibilities for participation in the swimming pool activity program.", styleData);

                    main.Add(0, " ", "");
                    main.Add(0, " ", "");
                    // Signature grid: columns 0, 2 and 4 hold underlined fill-in cells with labels
                    // one row below, and columns 1 and 3 are gaps of one fifteenth of the width
                    // each.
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
                    t.Columns[4].AdjustWidthByCell(1, e.Graphics);
                    // Row cursor for the blocks after the client rows; each block takes a value
                    // row and a label row. With pcp, the PCP uses rows 2 and 3 and the nurses use
                    // 4 to 7; without it, the nurses use rows 2 to 5.
                    int rr = 2;
                    Doctor dd;
                    if (pcp_)
                    {
                        // Doctor found for the client; the ?. passes null as the name instead of
                        // throwing when no doctor is returned.
                        dd = Doctor.GetByClient(c);
                        t.Add(0, rr, dd?.Name, styleData + ";fontStyle:bold");
                        t.GetCell(0, rr).bottomBorderWidth = 0.01f;
                        t.Add(0, rr + 1, "PCP’s name:", styleBold);
                        t.Add(2, rr, " ", styleData);
                        t.GetCell(2, rr).bottomBorderWidth = 0.01f;
                        t.Add(2, rr + 1, "PCP’s signature:", styleBold);
                        t.Add(4, rr, " ", styleData);
                        t.GetCell(4, rr).bottomBorderWidth = 0.01f;
                        t.Add(4, rr + 1, "Date:", styleBold);
                        rr = rr + 2;
                    }
                    // Nurse names come from the client's Nurse and Nurse1 ids through
                    // Nurse.FindName.
                    string n = Nurse.FindName(c.getUInt("Nurse"));
                    t.Add(0, rr, n, styleData + ";fontStyle:bold");
                    t.GetCell(0, rr).bottomBorderWidth = 0.01f;
                    t.Add(0, rr + 1, "Nurse’s name:", styleBold);
                    t.Add(2, rr, " ", styleData);
                    t.GetCell(2, rr).bottomBorderWidth = 0.01f;
                    t.Add(2, rr + 1, "Nurse’s signature:", styleBold);
                    t.Add(4, rr, " ", styleData);
                    t.GetCell(4, rr).bottomBorderWidth = 0.01f;
                    t.Add(4, rr + 1, "Date:", styleBold);
                    rr = rr + 2;
                    n = Nurse.FindName(c.getUInt("Nurse1"));
                    t.Add(0, rr, n, styleData + ";fontStyle:bold");
                    t.GetCell(0, rr).bottomBorderWidth = 0.01f;
                    t.Add(0, rr + 1, "Nurse’s name:", styleBold);
                    t.Add(2, rr, " ", styleData);
                    t.GetCell(2, rr).bottomBorderWidth = 0.01f;
                    t.Add(2, rr + 1, "Nurse’s signature:", styleBold);
                    t.Add(4, rr, " ", styleData);
                    t.GetCell(4, rr).bottomBorderWidth = 0.01f;
                    t.Add(4, rr + 1, "Date:", styleBold);
                    main.Print(e.Graphics, ref recVert);
                }
                // Moves on only when at least one client remains after the current one; otherwise
                // HasMorePages stays unset and printing ends.
                if (clients_.Count - currentClient > cpp)
                {
                    currentClient += cpp;
                    e.HasMorePages = true;
                }

            }
        }
    }
}
