/*
 * Prints a consent-to-treatment form for each client chosen in the clients filter, one client per
 * page. PreloadData copies the selection into clients_. Each PrintPage call builds one Table for
 * the client at currentClient: header, title, consent paragraphs, payor line and signature grid.
 * It then prints the table and, while clients remain, advances currentClient and sets
 * HasMorePages. Paragraphs that open with a bold lead-in go through PrintBoldBeginText, which also
 * puts the current company's name in place of the %Company% placeholder. currentClient is the only
 * state carried from one page call to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using EVNENIA.Report.Tool2;
namespace Reports
{
    public class ConsentTreatmentReport : EVNENIA.PrintReportWithFilter
    {
        /// <summary>
        /// Clients to print, one per page, in selection order; PreloadData replaces this initial
        /// empty list.
        /// </summary>
        private List<Client> clients_ = new List<Client>();
        private string styleTitle = "fontSize:12;fontStyle:bold;align:center";
        private string style = "fontSize:9";
        private string styleBold = "fontSize:9;fontStyle:bold";
        private string styleData = "fontSize:10;fontStyle:bold";
        private string styleCheck = "fontSize:9;fontStyle:bold;align:right";
        private Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black,0.01f);
        /// <summary>
        /// Index into clients_ of the client the next PrintPage call prints.
        /// </summary>
        private int currentClient = 0;
        public ConsentTreatmentReport() : base("Consent Treatment ")
        {
        }
        
        /// <summary>
        /// Takes the clients selected in the filter; the connection is not used and the result is
        /// always true.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        /// <summary>
        /// Builds and prints one page for clients_[currentClient]. The table, header included, is
        /// printed only inside the client branch, so when the index is past the end of the list
        /// this method draws nothing.
        /// </summary>
        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            float top = PageBounds.Top;
            Table page = new Table();
            page.Location = new PointF(PageBounds.Left, top + 0.1f);
            page.Width = PageBounds.Width;
            page.margin = 0;

            RectangleF bounds = new RectangleF();
            // The company header is added into the page table itself, so page.Print prints it with
            // the rest of the page.
            PlainHeader(page, Company.Current.Info);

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
                
                // Blank rows put space between the header and the title.
                page.Add(0, " ", styleData);
                page.Add(0, " ", styleData);
                page.Add(0, " ", styleData);
                page.Add(0, " ", styleData);
                // AddObjectRow takes text/style pairs; here a single pair holds the centred title,
                // and its \n characters force three lines.
                page.AddObjectRow(0, page.Rows.Count, new object[] { 
                    "CONSENT TO TREATMENT, EMERGENCY TREATMENT,\nRELEASE OF INFORMATION AND\nSTATEMENT TO PERMIT PAYMENT FOR EVNENIA SERVICES.",
                    "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"}, e.Graphics);
                page.Add(0, " ", styleData);
                page.Add(0, " ", styleData);
                page.Add(0, " ", styleData);
                //Text
                PrintBoldBeginText(
                    "I",
                    ", knowing that I am suffering from condition requiring EVNENIA Services encompassing routine medical and personal care services as may be ordered by my attending physician or by any other physician responsible for my medical care. I consent to treatment by authorized employees of %Company% and by those members of its Professional Staff who are assigned to my care." +
                    "\n\n",
                    page, e.Graphics);
                PrintBoldBeginText(
                    "I",
                    " authorize %Company% to obtain emergency medical treatment that might be required for me while %Company% staff is rendering services. In authorizing such treatment I agree to pay all costs related to the medical care, including the cost associated with emergency transportation. I understand that in case of emergency the person I designed as “Emergency Contacts” will be notified immediately." +
                    "\n\n"
                    , page, e.Graphics);
                PrintBoldBeginText(
                    "I",
                    " hereby authorize %Company% the release of any medical records concerning my illness and/or treatment from hospitals, physicians, and other medical agencies or institutions." +
                    "\n\n"
                    , page, e.Graphics);

                PrintBoldBeginText(
                    "I DO  _______   DO NOT   ______",
                    "  authorize %Company% the release of information, including, if applicable, to specific laboratory test of HIV Infection (Human Immunodeficiency Virus, the causative agent of AIDS) or the diagnosis of Acquired Immune Deficiency Syndrome (AIDS) or AIDS related conditions, all medical records or other information regarding my treatment, hospitalization, including psychosocial or psychiatric impairment, drug abuse and/or alcoholism or sickle cell anemia."
            + "\n\n"
                    , page, e.Graphics);
                
                Table clientInfo = page.AddTable(0, page.Rows.Count, 4, 2);
                clientInfo.Width = page.Width;
                clientInfo.Add(0, 0, "The payor source is   ", style);
                clientInfo.Add(2, 0, "   and the policy # is   ", style);
                // The client's program is taken as of today's date, with the time part dropped.
                ClientState state = client.GetState(DateTime.Now.Date);
                // The Medicaid number is used only when there is a current state with a program
                // whose provider type is not Private; every other case gives an empty string.
                string medicaid = state != null && state.Program != null && 
                    state.Program.ProviderType != TELBELIA.DomainModel.Billing.MedicaidProviderType.Private ? client.Medicaid : "";
                // An empty number prints PRIVATE, so a non-private client whose Medicaid field is
                // empty is also labelled PRIVATE.
                clientInfo.Add(1, 0,(medicaid == "" ? "PRIVATE" : "Medicaid"), styleTitle + ";align:center");
                clientInfo.Add(3, 0, medicaid, styleTitle + ";align:center");
                // Bottom borders underline the filled-in values like blanks on a paper form.
                clientInfo.GetCell(1, 0).bottomBorderWidth = 0.01f;
                clientInfo.GetCell(3, 0).bottomBorderWidth = 0.01f;
                // Columns 0 and 2 are sized to fit their labels in row 0.
                clientInfo.Columns[0].AdjustWidthByCell(0, e.Graphics);
                clientInfo.Columns[2].AdjustWidthByCell(0, e.Graphics);
                clientInfo.Add(0, 1, "I certify that the information given by me in applying for payment is correct.\n\n", style);
                // The certification sentence in row 1 spans all four columns.
                clientInfo.GetCell(0, 1).ColSpan = 4;
                PrintBoldBeginText(
                    "I",
                    " hereby authorize %Company% the release of all records required to act on this request and hereby request that payment of authorized medical benefits to be made on my behalf to %Company% I further agree to promptly pay %Company% any unpaid balance not covered by my insurance company or the third party payor. In the event that medical benefits are paid to myself for services rendered by %Company%, I agree to promptly forward all monies received to %Company%" +
            "\n\n"
                    , page, e.Graphics);
                // With an empty lead-in the whole paragraph is regular text, yet it is still split
                // into a first line and a remainder by PrintBoldBeginText.
                PrintBoldBeginText(
                    "",
                    "This consent form expires on   ________________________   (If no date is stated, this consent form will expire five years from date of signature). Client may revoke this consent at any time by giving %Company% written notification." +
            "\n\n\n"
                    , page, e.Graphics);

                page.AddObjectRow(0, page.Rows.Count, new object[] { "This form has been fully explained to me and I certify that I understand its contents.\n\n\n", styleData }, e.Graphics);

                // Signature grid: columns 0, 2 and 4 hold underlined fields with their captions in
                // the row below, and columns 1 and 3 are gaps of one fifteenth of the page width
                // each. Rows 0–1 are the client, rows 2–3 the first nurse and rows 4–5 the second
                // nurse.
                clientInfo = page.AddTable(0, page.Rows.Count, 5, 4);
                clientInfo.Width = page.Width;
                clientInfo.Columns[1].Width = page.Width / 15.0f;
                clientInfo.Columns[3].Width = page.Width / 15.0f;
                clientInfo.Add(0, 0, client.FullName, styleData);
                clientInfo.GetCell(0, 0).bottomBorderWidth = 0.01f;
                clientInfo.Add(0, 1, "Client’s name:", styleBold);
                // Blank cells with a bottom border act as the signature lines.
                clientInfo.Add(2, 0, " ", styleData);
                clientInfo.GetCell(2, 0).bottomBorderWidth = 0.01f;
                clientInfo.Add(2, 1, "Client’s signature:", styleBold);
                clientInfo.Add(4, 0, " ", styleData);
                clientInfo.GetCell(4, 0).bottomBorderWidth = 0.01f;
                clientInfo.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                // Column 4 is sized to its caption in row 1, "Authorized Representative’s
                // signature:".
                clientInfo.Columns[4].AdjustWidthByCell(1, e.Graphics);
                // Nurse names are looked up from the client's "Nurse" and "Nurse1" id fields.
                string name = Nurse.FindName(client.getUInt("Nurse"));
                clientInfo.Add(0, 2, name, styleData);
                clientInfo.GetCell(0, 2).bottomBorderWidth = 0.01f;
                clientInfo.Add(0, 3, "Nurse’s name:", styleBold);
                clientInfo.Add(2, 2, " ", styleData);
                clientInfo.GetCell(2, 2).bottomBorderWidth = 0.01f;
                clientInfo.Add(2, 3, "Nurse’s signature:", styleBold);
                clientInfo.Add(4, 2, " ", styleData);
                clientInfo.GetCell(4, 2).bottomBorderWidth = 0.01f;
                clientInfo.Add(4, 3, "Date:", styleBold);
                name = Nurse.FindName(client.getUInt("Nurse1"));
                clientInfo.Add(0, 4, name, styleData);
                clientInfo.GetCell(0, 4).bottomBorderWidth = 0.01f;
                clientInfo.Add(0, 5, "Nurse’s name:", styleBold);
                clientInfo.Add(2, 4, " ", styleData);
                clientInfo.GetCell(2, 4).bottomBorderWidth = 0.01f;
                clientInfo.Add(2, 5, "Nurse’s signature:", styleBold);
                clientInfo.Add(4, 4, " ", styleData);
                clientInfo.GetCell(4, 4).bottomBorderWidth = 0.01f;
                clientInfo.Add(4, 5, "Date:", styleBold);
                // Nothing is drawn until this call; every row above only builds the table.
                page.Print(e.Graphics, ref bounds);
            }

            // Another page is requested while more than one client remains from the current index.
            // With 3 clients, page 1 prints index 0 and moves to 1, and page 2 prints 1 and moves
            // to 2. Page 3 prints 2 and stops, because 3 − 2 = 1 is not above clientPerPage.
            if (clients_.Count - currentClient > clientPerPage)
            {
                currentClient += clientPerPage;
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// Lays out a paragraph whose bold opening words share the first line with regular text. It
        /// measures begin in bold on one line and gives the rest of the table width to the regular
        /// text, which is cut with Trim at that width. The first row shows begin beside l.Value,
        /// and a second full-width row shows the string Trim returned, with its leading spaces
        /// removed. Only last has %Company% replaced.
        /// </summary>
        private void PrintBoldBeginText(string begin, string last, Table main, Graphics g)
        {
            last = last.Replace("%Company%", Company.Current.Name);
            SizeF beginSize = Text.OneLineSize(g, begin, styleBold);
            float leftWidth = beginSize.Width;
            // rightWidth is the width left on the first line once the bold lead-in is placed.
            float rightWidth = main.Width - leftWidth;

            Text l = new Text(last, style);
            string first = l.Trim(rightWidth, g).TrimStart(new char[] { ' ' });


            Table t = main.AddObjectRow(0, main.Rows.Count, new object[] { begin, styleBold, l.Value, style }, g);
            // The cells are sized to their texts, so they keep no margin.
            t.margin = 0;
            t.Columns[0].Width = leftWidth;
            t.Columns[1].Width = rightWidth;
            // Fixing the first row at the one-line height of begin keeps that row to a single
            // line.
            t.Rows[0].Height = beginSize.Height;

            // The rest of the text runs across the full width below, and AdjustHeightByCell grows
            // its row to fit.
            t = main.AddObjectRow(0, main.Rows.Count, new object[] { first, style }, g);
            t.Columns[0].Width = main.Width;
            t.Rows[0].AdjustHeightByCell(0, g);
        }
    }
}
