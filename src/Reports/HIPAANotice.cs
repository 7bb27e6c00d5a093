/*
 * Prints a two-page privacy notice for each client chosen in the clients filter. Odd pages carry
 * the company header and the general notice text from Page1, which is the same for every client.
 * Even pages carry the rights list, complaint text and the signature grid from Page2 for the
 * current client. PreloadData fills clients_, and PrintPage, called once per page, uses the parity
 * of the page number to pick the half and currentClient as the cursor between calls. The cursor
 * only advances after an even page, so both halves of a notice belong to the same client.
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
    public class HIPAANotice : PrintReportWithFilter
    {
        /// <summary>
        /// Clients to print in filter order; replaced by PreloadData before printing.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        private string styleData = "fontSize:11";
        private string styleBold = "fontSize:11;fontStyle:bold";
        private string styleT = "fontSize:12;fontStyle:bold";

        private string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        private string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        private string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        private string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";

        private Pen pen = new Pen(Brushes.Black, 0.01f);

        public HIPAANotice() : base("HIPAA NOTICE")
        {
        }
        /// <summary>
        /// Copies the filter selection only; conn is not used and the result is always true.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        /// <summary>
        /// Adds the first half of the notice to main without a client, since none of its text
        /// depends on one; the blank rows serve as vertical spacing between sections.
        /// </summary>
        public void Page1(PrintPageEventArgs e, EVNENIA.Report.Tool2.Table main)
        {
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.AddObjectRow(0, main.Rows.Count, new object[] { "HIPAA NOTICE OF PRIVACY INFORMATION PRACTICES\n(FACT SHEET)", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
            main.Add(0, " ", "");
            main.Add(0, "This Notice describes how medical information about you may be used and disclosed and how you can get access to this information.", styleData);
            main.Add(0, " ", "");
            main.Add(0, "Who will follow this Notice:", styleBold);
            main.Add(0, " ", "");
            // Each bullet is a row whose first cell is empty and fixed at 0.2 wide, which indents
            // the dash and tab that start the text.
            EVNENIA.Report.Tool2.Table t = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "-\tAny health care professional authorized to enter information into your medical record.", styleData }, e.Graphics);
            t.Columns[0].Width = 0.2f;
            t = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "-\tAny member of a volunteer group we allow to help you while you are in the Center.", styleData }, e.Graphics);
            t.Columns[0].Width = 0.2f;
            t = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "-\tAll employees, staff and Center personnel.", styleData }, e.Graphics);
            t.Columns[0].Width = 0.2f;
            main.Add(0, " ", "");
            main.Add(0, "The Riverbend Adult Care Group, LLC is required by law to:", styleBold);
            main.Add(0, " ", "");
            t = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "-\tMake sure that medical information that identifies you is kept private.", styleData }, e.Graphics);
            t.Columns[0].Width = 0.2f;
            t = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "-\tGive you information of our legal duties and privacy practices wit respect to medical information.", styleData }, e.Graphics);
            t.Columns[0].Width = 0.2f;
            t = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "-\tFollow the terms of the Notice.", styleData }, e.Graphics);
            t.Columns[0].Width = 0.2f;
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.Add(0, "How may we use and disclose medical information about you:", styleBold);
            main.Add(0, " ", "");
            main.Add(0, " ", "");

            main.Add(0, "For treatment:", styleBold);
            main.Add(0, "We may use medical information about you to provide you with medical treatment or services, disclosing medical information about you to doctors, nurses, technicians, medical students, or the Center personnel who are involved in taking care of you at the Center.", styleData);
            main.Add(0, "For payment:", styleBold);
            main.Add(0, "We may use medical information about you so payment may be collected from you, an insurance company or third party.", styleData);
            main.Add(0, "For health care operations:", styleBold);
            main.Add(0, "We may use medical information about you for Center operations. For example, we may use medical information to review our treatment and services and to evaluate the performance of our staff in caring you.", styleData);
            main.Add(0, "Health related benefits and services:", styleBold);
            main.Add(0, "We may use medical information to tell you about health-related benefits or services that may be of interest to you.", styleData);
            main.Add(0, "Fundraising activities:", styleBold);
            main.Add(0, "We may use medical information about you to contact you in effort to raise money for the Center and its operations.", styleData);
            main.Add(0, "Center newsletter:", styleBold);
            main.Add(0, "We may include certain limited information about you in the Center newsletter while you are at the Center.", styleData);
        }
        /// <summary>
        /// Adds the second half: the remaining disclosure rules, the rights list, complaints, and a
        /// signature grid filled with the client's name and the names of the nurses stored on the
        /// client.
        /// </summary>
        public void Page2(PrintPageEventArgs e, EVNENIA.Report.Tool2.Table main, Client c)
        {
            main.Add(0, "Individuals involved in your care or payment for your care:", styleBold);
            main.Add(0, "We may release medical information about you to friends or family members who involved in your medical care or help pay for your care.", styleData);
            main.Add(0, "Research:", styleBold);
            main.Add(0, "Under certain circumstances, we may use and disclose medical information about you for research purposes. We will always ask for your specific permission if the researcher will have access to your name, address, or other information that reveals who you are.", styleData);
            main.Add(0, "As required by law:", styleBold);
            main.Add(0, "We will disclose medical information about you when required to do so be federal, state, or local law.", styleData);
            main.Add(0, "To avert a serious threat to health or safety:", styleBold);
            main.Add(0, "We may use and disclose medical information about you when necessary to prevent a serious threat to your health and safety or the health and safety of the public or another person.", styleData);
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.Add(0, "Your rights regarding medical information about you:", styleT);
            main.Add(0, " ", "");
            // Rights list table: column 0 is an empty 0.2 indent, column 1 holds the dash and
            // column 2 the bullet text.
            EVNENIA.Report.Tool2.Table t = main.AddTable(0, 3, 5);
            t.Width = main.Width;
            string[] bullets = new string[]{
                "You have the right to inspect and copy medical information that may be use to make decisions about your care.",
                "If you feel that medical information we have about you is incorrect or incomplete, you may ask us to amend the information.",
                "You have the right to request an “accounting of disclosures”. This is a list of the disclosures we made of medical information about you.",
                "Right to request a restriction or limitation on the medical information we use or disclose about you for treatment, payment or health care operations.",
                "Right to request confidential communications.",
            };
            // Row i gets a dash in column 1 and the i-th bullet in column 2; column 0 stays empty
            // as the indent.
            for (int i = 0; i < bullets.Length; i++)
            {
                t.Add(1, i, "- ", styleData);
                t.Add(2, i, bullets[i], styleData);
            }
            t.Columns[0].Width = 0.2f;
            t.Columns[1].AdjustWidthByCell(0, e.Graphics); ;
            // Column 2 takes whatever width is left, for example 7.5 minus the 0.2 indent and a
            // 0.15 dash column leaves 7.15 for the text.
            t.Columns[2].Width = t.Width - t.Columns[0].Width - t.Columns[1].Width;
            main.Add(0, " ", "");
            main.Add(0, " ", "");

            main.Add(0, "Complaints:", styleT);
            main.Add(0, " ", "");

            main.Add(0, "If you believe your privacy rights have violated, you may file a complaint with the Center or with the Secretary of the Department of Health and Human Services.", styleData);
            // Plain text and a bold phrase share one row, so only the contact details print bold.
            main.AddObjectRow(0, main.Rows.Count, new object[] { "To file a complaint with the Center, contact", styleData, "Jane Sample at (555)010-0100.", styleBold }, e.Graphics, true);
            main.Add(0, " ", "");
            main.Add(0, " ", "");
            main.Add(0, "Other uses of medical information:", styleT);
            main.Add(0, " ", "");
            main.Add(0, "Other uses and disclosures of medical information not covered by this Notice or the laws that apply to us will be made only with your written permission.", styleData);
            main.Add(0, " ", "");
            main.Add(0, "This form has been fully explained to me and I certify that I understand its contents. ", styleT);
            main.Add(0, " ", "");
            // Signature grid: columns 0, 2 and 4 hold underlined fill-in cells, each with its
            // label in the next row. Rows 0 and 1 serve the client and representative, and rows 2
            // to 5 the two nurses, whose names come from the client's Nurse and Nurse1 ids.
            t = main.AddTable(0, main.Rows.Count, 5, 6);
            t.Width = main.Width;

            t.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
            t.GetCell(0, 0).bottomBorderWidth = 0.01f;
            t.Add(0, 1, "Client’s name:", styleBold);
            t.Add(2, 0, " ", styleData);
            t.GetCell(2, 0).bottomBorderWidth = 0.01f;
            t.Add(2, 1, "Client’s signature:", styleBold);
            t.Add(4, 0, " ", styleData);
            t.GetCell(4, 0).bottomBorderWidth = 0.01f;
            t.Add(4, 1, "Authorized Representative’s signature:", styleBold);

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

            // Widths follow content: column 0 is fitted to the client name and the first nurse
            // name, column 2 to the Nurse’s signature label in row 3, and column 4 to the
            // representative label in row 1; columns 1 and 3 are not sized here.
            t.Columns[0].AdjustWidthByCell(0, e.Graphics);
            t.Columns[0].AdjustWidthByCell(2, e.Graphics);
            t.Columns[2].AdjustWidthByCell(3, e.Graphics);
            t.Columns[4].AdjustWidthByCell(1, e.Graphics);
        }
        /// <summary>
        /// Index of the client whose notice is in progress; kept across PrintPage calls because
        /// each call prints one page.
        /// </summary>
        int currentClient = 0;
        public override void PrintPage(PrintPageEventArgs e)
        {
            float headerBottom = PageBounds.Top;
            // Only the first page of each notice gets the company header; on even pages
            // headerBottom stays at the page top, so the text starts 0.1 below it.
            if ( CurrentPage % 2 == 1 )
                PrintPlainHeader(e, ref headerBottom, Company.Current.Info);
            EVNENIA.Report.Tool2.Table main = new EVNENIA.Report.Tool2.Table();
            main.Location = new PointF(PageBounds.Left, headerBottom + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0;
            RectangleF recVert = new RectangleF();
            // A run starting at page 1 resets the cursor to the first client.
            if (CurrentPage == 1) currentClient = 0;
            int cpp = 1;

            {
                if (currentClient < clients_.Count)
                {
                    Client c = clients_[currentClient];
                    // Odd page numbers print Page1 and even ones Page2; this relies on pages
                    // counting from 1 and each notice taking exactly two pages.
                    if (CurrentPage % 2 == 1 )
                    {
                        Page1(e, main);
                    }
                    else
                    {
                        Page2(e, main,c);
                    }
                    main.Print(e.Graphics, ref recVert);
                }
                // After an odd page another page is always requested so the second half follows.
                // With two clients: page 1 prints half one for client 0; page 2 prints half two,
                // and 2 - 0 > 1 moves to client 1; page 3 prints half one; page 4 prints half two,
                // and 2 - 1 = 1 ends the job. An empty list gives a header-only page 1 and a blank
                // page 2.
                if (CurrentPage % 2 == 1)
                    e.HasMorePages = true;
                else
                {
                    // On an even page, advances only if at least one client remains after the
                    // current one; otherwise HasMorePages is not set and printing stops.
                    if (clients_.Count - currentClient > cpp)
                    {
                        e.HasMorePages = true;
                        if ( CurrentPage % 2 == 0 )
                            currentClient += cpp;
                    }
                }
            }
        }
    }
}
