/*
 * Prints a participant consent form for each client selected in the clients filter, one client per
 * page, using one of two text versions fixed when the report is constructed. PrintPage draws the
 * company header, places a Table below it and lets PrintVersion1 or PrintVersion2 append that
 * version's title and paragraphs. It then appends a client and nurse signature grid and prints the
 * table. currentClient drives pagination: it is reset on page 1 and advanced by one per page while
 * clients remain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using EVNENIA.Report.Tool2;
namespace Reports
{
    public class ParticipantConsentForm : EVNENIA.PrintReportWithFilter
    {
        private List<Client> clients_ = new List<Client>();
        /// <summary>
        /// Chooses the text block. Values other than 1 and 2 match no case in PrintPage's switch,
        /// so such a report prints only the header and the signature grid.
        /// </summary>
        private int version_ = 1;

        private string styleData = "fontSize:10;";
        private string styleBold = "fontSize:9;fontStyle:bold";
        private Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black,0.01f);
        private int currentClient = 0;
        /// <summary>
        /// The version number also goes into the report title passed to the base class.
        /// </summary>
        public ParticipantConsentForm(int version) : base("Participant Consent Form (version " + version + ")")
        {
            version_ = version;
        }
        
        /// <summary>
        /// Copies the filter selection; the connection is unused and the result is always true.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        /// <summary>
        /// Appends the version 1 rows to main: spacer rows, the centred title and three
        /// privacy-practice paragraphs. Each Add passes main.Rows.Count as the row index, so every
        /// call appends a new row below the previous one. e is used only for its Graphics, to
        /// measure the title row.
        /// </summary>
        public void PrintVersion1(Table main, System.Drawing.Printing.PrintPageEventArgs e)
        {
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);

            main.AddObjectRow(0, main.Rows.Count, new object[] { 
                    "PARTICIPANT CONSENT FORM",
                    "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"}, e.Graphics);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, "   Our Notice of Privacy Practices provides information about how we may use and disclose protected health information about you. You have the right to review our Notice before signing this consent. As provided in our notice, the terms of our Notice may change. If we change our Notice, you may obtain a revised copy by asking the Administrator for one.",
                styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, "    You have the right to request that we restrict how protected health information about you is used or disclosed for treatment, payment or health care operations. We are not required to agree to this restrictions, but if we do so, we are bound by our agreement.",
                styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, "    By signing this form, you consent to our use and disclosure of protected health information about you for treatment, payment and health care operations. You have the right to revoke this consent, in writing, except where we have already made disclosures in reliance on your prior consent.",
                styleData);
            // Trailing blank rows separate the text from the signature grid that PrintPage appends
            // next.
            main.Add(0, main.Rows.Count, " ", "");
            main.Add(0, main.Rows.Count, " ", "");
        }

        /// <summary>
        /// Appends the version 2 rows: the title, an introduction that starts with the company
        /// name, three numbered rules and the acknowledgement sentence. The company name is filled
        /// in at run time in the introduction and in rules 2 and 3.
        /// </summary>
        public void PrintVersion2(Table main, System.Drawing.Printing.PrintPageEventArgs e)
        {
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);

            main.AddObjectRow(0, main.Rows.Count, new object[] { 
                    "PARTICIPANT CONSENT FORM",
                    "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"}, e.Graphics);
            main.Add(0, main.Rows.Count, " ", styleData);
            string text = Company.Current.Name + " provides health and social services to cognitively aware adults who may have physical limitations or suffer from depression. EVNENIA services are being provided in a safe and comfortable environment. EVNENIA program offers activities, field trips, nursing services, care management services, and personal care. All types of activities are designed and approved by the ADHC management specifically for the Clients to be stimulating and improve or maintain the Clients’ functional abilities. ";
            main.Add(0, main.Rows.Count, text, styleData);
            main.Add(0, main.Rows.Count, " ", styleData);
            

            
            string text2 = "During the EVNENIA hours Clients are not allowed to receive any other services, such as doctor’s appointments, PT, ST, OT, PSS or HDM. However, the ADHC can provide Therapy Services prescribed by the PCP and indicated in the Comprehensive Care Plan. All Therapy Services should be performed by or under the supervision of the appropriate therapist licensed to practice in the State of Georgia. Therapy Services are coordinated by the RN and a copy of the therapist’s evaluation, reevaluations and progress notes are retained in the Client’s chart.";
            // Each numbered rule is a three-cell row built from text/style pairs: a blank indent
            // cell, the number and the rule text. The indent column is 0.3 wide and the text
            // column main.Width − 0.5. If the row spans main's width, the number column gets the
            // remaining 0.2; for a width of 7.5 the text column is 7.0.
            Table t1 = main.AddObjectRow(0, main.Rows.Count, new object[] {" ","-","1.", styleData, text2,styleData }, e.Graphics);
            t1.Columns[0].Width = 0.3f;
            t1.Columns[2].Width = main.Width - 0.5f;
            main.Add(0, main.Rows.Count, " ", styleData);
            // The company name fills both {0} and {1}, so it appears twice in this rule.
            string text3 = string.Format("“{0}” is liable for the Clients only during the EVNENIA hours. If the Client receives any mentioned above services before or after EVNENIA services “{1}” is not responsible for the Client.", Company.Current.Name, Company.Current.Name);
            t1 = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "-", "2.", styleData, text3, styleData }, e.Graphics);
            t1.Columns[0].Width = 0.3f;
            t1.Columns[2].Width = main.Width - 0.5f;

            main.Add(0, main.Rows.Count, " ", styleData);
            // text4 is a format string; the next line fills its {0} with the company name.
            string text4 = "The Clients are not allowed to leave the premises without an approval of the ADHC management and proper check-out procedure. “{0}” shall not be liable for loss or damage or injury of the Client if he/she vacates the Center during EVNENIA hours without an approval.";
            text4 = string.Format(text4, Company.Current.Name);
            t1 = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "-", "3.", styleData, text4, styleData }, e.Graphics);
            t1.Columns[0].Width = 0.3f;
            t1.Columns[2].Width = main.Width - 0.5f;
            main.Add(0, main.Rows.Count, " ", "");
            main.Add(0, main.Rows.Count, "This form has been fully explained to me and I certify that I understand its contents.", 
                styleData);
            main.Add(0, main.Rows.Count, " ", "");
        }

        /// <summary>
        /// The header is drawn directly by PrintPlainHeader, which moves top down by ref so the
        /// table starts 0.1 below it. It is drawn on every call, even when no client is left to
        /// print.
        /// </summary>
        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            float top = PageBounds.Top;
            PrintPlainHeader(e, ref top, Company.Current.Info);
            Table page = new Table();
            page.Location = new PointF(PageBounds.Left, top + 0.1f);
            page.Width = PageBounds.Width;
            page.margin = 0;

            RectangleF bounds = new RectangleF();

            // Page numbering restarts with each print run, so resetting here makes a repeated run
            // from the same instance begin again at the first client.
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }
            int clientPerPage = 1;
            if (currentClient < clients_.Count)
            {
                Client client = clients_[currentClient];

                // The version text is appended first, and the signature grid follows below it.
                switch (version_)
                {
                    case 1:
                        PrintVersion1(page, e);
                        break;
                    case 2:
                        PrintVersion2(page, e);
                        break;
                }


                // Signature grid: columns 0, 2 and 4 hold underlined fields with their captions in
                // the row below, and columns 1 and 3 are gaps of one fifteenth of the page width.
                // Rows 0–1 are the client, rows 2–3 the first nurse and rows 4–5 the second nurse.
                Table clientInfo = page.AddTable(0, page.Rows.Count, 5, 4);
                clientInfo.Width = page.Width;
                clientInfo.Columns[1].Width = page.Width / 15.0f;
                clientInfo.Columns[3].Width = page.Width / 15.0f;
                // Names use styleData with bold appended, while the blank signature cells keep
                // plain styleData.
                clientInfo.Add(0, 0, client.FullName, styleData + ";fontStyle:bold");
                clientInfo.GetCell(0, 0).bottomBorderWidth = 0.01f;
                clientInfo.Add(0, 1, "Client’s name:", styleBold);
                clientInfo.Add(2, 0, " ", styleData);
                clientInfo.GetCell(2, 0).bottomBorderWidth = 0.01f;
                clientInfo.Add(2, 1, "Client’s signature:", styleBold);
                clientInfo.Add(4, 0, " ", styleData);
                clientInfo.GetCell(4, 0).bottomBorderWidth = 0.01f;
                clientInfo.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                // Column 4 is sized to its caption in row 1, "Authorized Representative’s
                // signature:".
                clientInfo.Columns[4].AdjustWidthByCell(1, e.Graphics);
                // Nurse names come from the client's "Nurse" and "Nurse1" id fields.
                string name = Nurse.FindName(client.getUInt("Nurse"));
                clientInfo.Add(0, 2, name, styleData + ";fontStyle:bold");
                clientInfo.GetCell(0, 2).bottomBorderWidth = 0.01f;
                clientInfo.Add(0, 3, "Nurse’s name:", styleBold);
                clientInfo.Add(2, 2, " ", styleData);
                clientInfo.GetCell(2, 2).bottomBorderWidth = 0.01f;
                clientInfo.Add(2, 3, "Nurse’s signature:", styleBold);
                clientInfo.Add(4, 2, " ", styleData);
                clientInfo.GetCell(4, 2).bottomBorderWidth = 0.01f;
                clientInfo.Add(4, 3, "Date:", styleBold);
                name = Nurse.FindName(client.getUInt("Nurse1"));
                clientInfo.Add(0, 4, name, styleData + ";fontStyle:bold");
                clientInfo.GetCell(0, 4).bottomBorderWidth = 0.01f;
                clientInfo.Add(0, 5, "Nurse’s name:", styleBold);
                clientInfo.Add(2, 4, " ", styleData);
                clientInfo.GetCell(2, 4).bottomBorderWidth = 0.01f;
                clientInfo.Add(2, 5, "Nurse’s signature:", styleBold);
                clientInfo.Add(4, 4, " ", styleData);
                clientInfo.GetCell(4, 4).bottomBorderWidth = 0.01f;
                clientInfo.Add(4, 5, "Date:", styleBold);
                // The header was drawn already; this call draws the whole table built above.
                page.Print(e.Graphics, ref bounds);
            }

            // More pages are requested while over one client remains from the current index. With
            // 2 clients, page 1 prints index 0 and moves to 1; page 2 prints index 1 and stops,
            // because 2 − 1 = 1 is not above clientPerPage.
            if (clients_.Count - currentClient > clientPerPage)
            {
                currentClient += clientPerPage;
                e.HasMorePages = true;
            }
        }   
    }
}
