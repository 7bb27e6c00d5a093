/*
 * Builds three printable consent forms on a shared report base, one form per client: a personnel
 * code of ethics (in English or Russian), a complaints and grievance procedure notice, and an
 * advance directive checklist. Each report copies the clients picked in the filter during
 * PreloadData. PrintPage is then called once per page and lays out one client's form as a nested
 * Table below the plain company header. Each report keeps an index into the client list across
 * PrintPage calls, resets it on page 1 and raises HasMorePages until the last client is printed.
 * All three end with the same signature grid naming the client and the two nurses recorded on that
 * client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using EVNENIA.Report.Tool2;
using DBMapper;
using DBMapper.Mapping;
using TELBELIA;
using TELBELIA.Report;
using EVNENIA;
using TELBELIA.Report.Filter2;

namespace Reports
{
    /// <summary>
    /// Prints the code of ethics for each selected client, one client per page; the constructor's
    /// flag chooses the Russian rules over the English ones.
    /// </summary>
    public class PersonnelCodeOfethics : PrintReportWithFilter
    {
        /// <summary>
        /// Date taken from the date filter in PreloadData.
        /// </summary>
        DateTime dt_;
        /// <summary>
        /// Clients to print, replaced by the filter's selection in PreloadData; PrintPage indexes
        /// it with currentClient.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        /// <summary>
        /// When true, PrintPage fills the body through OnRussian instead of writing the English
        /// text itself.
        /// </summary>
        bool rus_ = false;

        /// <summary>
        /// Style strings are semicolon-separated key:value pairs handed to table cells; styleData
        /// and styleBold also serve as bases that other settings are appended to, as in styleData +
        /// ";fontStyle:bold".
        /// </summary>
        string styleData = "fontSize:12";
        string styleBold = "fontSize:11;fontStyle:bold";
        string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        Pen pen = new Pen(Brushes.Black, .01f);
        /// <summary>
        /// Index of the client whose form the next PrintPage call draws; it persists between calls
        /// to carry the pagination state.
        /// </summary>
        int currentClient = 0;

        /// <summary>
        /// The Russian flag also adds a suffix to the report title passed to the base class.
        /// </summary>
        public PersonnelCodeOfethics(bool rus) : base("PERSONNEL CODE OF ETHICS" + (rus ? "(Russian)" : ""))
        {
            rus_ = rus;
        }

        /// <summary>
        /// Takes the selections from the filters without querying the connection, and always
        /// reports success.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            dt_ = DateFilter.GetDate;
            return true;
        }

        /// <summary>
        /// Appends the Russian title and numbered rules to main; PrintPage adds its own leading
        /// blank rows before this call and the spacing and signature grid after it.
        /// </summary>
        public void OnRussian(PrintPageEventArgs e, Client c, Table main)
        {
            main.AddObjectRow(0, main.Rows.Count, new object[] { "ЭТИЧЕСКИЙ КОДЕКС СОТРУДНИКА", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);

            // Two blank rows separate the title from the rules.
            main.Add(0, main.Rows.Count, " ", styleData);
            main.Add(0, main.Rows.Count, " ", styleData);

            var rules = new string[] {
                "Нельзя пользоваться машиной клиентов в личных целях.",
                "Нельзя употреблять пищу и напитки клиентов.",
                "Нельзя пользоваться телефоном клиентов для личных звонков.",
                "Нельзя дискутировать с клиентами на политические, религиозные и свои персональные проблемы.",
                "Нельзя принимать подарки или деньги от клиентов или их родственников.",
                "Нельзя брать в долг деньги или вещи у клиентов или их родственников.",
                "Нельзя продавать сувениры, продукты питания и другие вещи клиентам.",
                "Нельзя осуществлять покупки для клиентов без их требования.",
                "Нельзя приводить в Центр своих детей, друзей или родственников.",
                "Нельзя курить в помещениях Центра, даже имея на это разрешение клиентов или их родственников.",
                "Нельзя приходить в Центр под алкогольным или медикаментозным воздействием.",
                "Нельзя отдыхать и спать в Центре."
                };
            // Each rule is numbered from 1 and followed by a blank row, so the twelve rules
            // produce twelve numbered rows and twelve spacers.
            for (int i = 0; i < rules.Length; i++)
            {
                main.Add(0, (i + 1).ToString() + ". " + rules[i], styleData);
                main.Add(0, " ", styleData);
            }
        }

        /// <summary>
        /// Draws one client's form per call. The header is printed first and y moves below it, so
        /// the form table starts 0.1 under the header.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            var y = PageBounds.Top;
            PrintPlainHeader(e, ref y, Company.Current.Info, null);

            var main = new Table();
            main.Location = new PointF(PageBounds.Left, y + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0.0f;
            var b = new RectangleF();
            // Page 1 marks a fresh print run, so the index restarts even if an earlier run left it
            // at the end of the list.
            if (CurrentPage == 1) currentClient = 0;

            // Number of clients used per page; the continuation test at the end advances the index
            // by this amount.
            int pageClients = 1;
            // With an empty selection only the header is printed and no further pages are
            // requested.
            if (currentClient < clients_.Count)
            {
                Client c = clients_[currentClient];

                // Four blank rows push the title down from the header.
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);

                if (rus_)
                    OnRussian(e, c, main);
                else
                {
                    main.AddObjectRow(0, main.Rows.Count, new object[] { "PERSONNEL CODE OF ETHICS", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);

                    main.Add(0, main.Rows.Count, " ", styleData);
                    main.Add(0, main.Rows.Count, " ", styleData);
                    main.Add(0, main.Rows.Count, " ", styleData);
                    main.Add(0, main.Rows.Count, " ", styleData);

                    // The company name comes from Company.Current at print time.
                    main.Add(0, main.Rows.Count, "Any employee of " + Company.Current.Name + " should not:", styleBold);
                    main.Add(0, main.Rows.Count, " ", styleData);

                    var rules = new string[] {
                        "Use the Client’s car for personal reasons.",
                        "Consume Client’s food or beverages.",
                        "Use the Client’s telephone for personal calls.",
                        "Discuss political or religious beliefs or personal problems with the Client.",
                        "Accept gifts or financial gratuities (tips) from the Client, their relatives or representative.",
                        "Lend money or other items to or from the Client’s, their relatives or representative.",
                        "Distribute gifts, groceries or any other items to the Clients.",
                        "Purchase any items for the Clients without their request and in accordance to the Client’s care plan.",
                        "Bring personal visitors, such as children, friends, relatives to the Adult Day Health Center.",
                        "Smoke in the EVNENIA Center with or without permission of the Client."
                    };
                    // Numbered the same way as the Russian list: ten rules give rows "1." through
                    // "10.", each followed by a blank row.
                    for (int i = 0; i < rules.Length; i++)
                    {
                        main.Add(0, (i + 1).ToString() + ". " + rules[i], styleData);
                        main.Add(0, " ", styleData);
                    }
                }

                main.Add(0, " ", styleData);
                main.Add(0, " ", styleData);

                // Signature grid: columns 0, 2 and 4 hold underlined entry fields and columns 1
                // and 3 are spacers; rows 0, 2 and 4 are the lines and rows 1, 3 and 5 carry the
                // captions beneath them.
                var signsTable = main.AddTable(0, main.Rows.Count, 5, 4);
                signsTable.Width = main.Width;
                // Each spacer column takes a fifteenth of the page width; a width of 7.5 gives 0.5
                // per spacer.
                signsTable.Columns[1].Width = main.Width / 15.0f;
                signsTable.Columns[3].Width = main.Width / 15.0f;

                // The client's name is pre-filled in bold above an underline; the signature rows
                // below it stay blank for handwriting.
                signsTable.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 0).bottomBorderWidth = .01f;
                signsTable.Add(0, 1, "Client’s name:", styleBold);
                // A blank cell is placed first and its bottom border is then set, leaving an empty
                // line to sign on.
                signsTable.Add(2, 0, " ", styleData);
                signsTable.GetCell(2, 0).bottomBorderWidth = .01f;
                signsTable.Add(2, 1, "Client’s signature:", styleBold);
                signsTable.Add(4, 0, " ", styleData);
                signsTable.GetCell(4, 0).bottomBorderWidth = .01f;
                signsTable.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                signsTable.Columns[4].AdjustWidthByCell(1, e.Graphics);

                // The nurse stored under the client's "Nurse" field fills column 2; the same
                // layout repeats for "Nurse1" in column 4.
                var nur = Nurse.FindName(c.getUInt("Nurse"));
                signsTable.Add(0, 2, nur, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 2).bottomBorderWidth = .01f;
                signsTable.Add(0, 3, "Nurse’s name:", styleBold);
                signsTable.Add(2, 2, " ", styleData);
                signsTable.GetCell(2, 2).bottomBorderWidth = .01f;
                signsTable.Add(2, 3, "Nurse’s signature:", styleBold);
                signsTable.Add(4, 2, " ", styleData);
                signsTable.GetCell(4, 2).bottomBorderWidth = .01f;
                signsTable.Add(4, 3, "Date:", styleBold);

                nur = Nurse.FindName(c.getUInt("Nurse1"));
                signsTable.Add(0, 4, nur, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 4).bottomBorderWidth = .01f;
                signsTable.Add(0, 5, "Nurse’s name:", styleBold);
                signsTable.Add(2, 4, " ", styleData);
                signsTable.GetCell(2, 4).bottomBorderWidth = .01f;
                signsTable.Add(2, 5, "Nurse’s signature:", styleBold);
                signsTable.Add(4, 4, " ", styleData);
                signsTable.GetCell(4, 4).bottomBorderWidth = .01f;
                signsTable.Add(4, 5, "Date:", styleBold);

                // Column 0 is fitted to the client's name and the blank signature cell once all
                // content is in place.
                signsTable.Columns[0].AdjustWidthByCell(0, e.Graphics);
                signsTable.Columns[0].AdjustWidthByCell(2, e.Graphics);

                // Renders the whole nested table, signature grid included, onto the page graphics.
                main.Print(e.Graphics, ref b);
            }
            // Requests another page only while clients remain after the current one. With 3
            // clients: page 1 prints index 0 and 3-0>1, so the index becomes 1; page 2 prints
            // index 1 and 3-1>1, so it becomes 2; page 3 prints index 2, 3-2 is not >1, and
            // printing stops.
            if (clients_.Count - currentClient > pageClients)
            {
                currentClient += pageClients;
                e.HasMorePages = true;
            }
        }
    }

    /// <summary>
    /// Prints one complaints and grievance procedure notice per selected client, using the same
    /// pagination and signature grid as the code of ethics.
    /// </summary>
    public class InvestigationOfComplaints : PrintReportWithFilter
    {
        DateTime dt_;
        List<Client> clients_ = new List<Client>();

        string styleData = "fontSize:11";
        string styleBold = "fontSize:10;fontStyle:bold";
        string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        string styleT12i = "fontFamily:Times New Roman;fontSize:12;fontStyle:italic";
        string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        Pen pen = new Pen(Brushes.Black, .01f);
        int currentClient = 0;

        public InvestigationOfComplaints() : base("INVESTIGATION OF COMPLAINTS")
        {
        }

        /// <summary>
        /// Reads only the client selection; this report does not set a date.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        /// <summary>
        /// Follows the same page flow as the code-of-ethics report: header, one client's notice,
        /// then the continuation test.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            var y = PageBounds.Top;
            PrintPlainHeader(e, ref y, Company.Current.Info, null);

            var main = new Table();
            main.Location = new PointF(PageBounds.Left, y + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0.0f;
            var b = new RectangleF();
            if (CurrentPage == 1) currentClient = 0;

            int pageClients = 1;
            if (currentClient < clients_.Count)
            {
                Client c = clients_[currentClient];

                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);

                main.AddObjectRow(0, main.Rows.Count, new object[] { "INVESTIGATION OF COMPLAINTS AND GRIEVANCE\nPROCEDURE POLICY", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
            
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                // The "\n" breaks inside the text are passed into the cell as written.
                main.Add(0, "As a Consumer receiving services from " + Company.Current.Name + ", client may register\n a complaint or grievance against " + Company.Current.Name + " or staff to the\n", styleData);
                // AddObjectRow takes alternating text and style entries and returns the row as a
                // Table; here the bold title and the following text become two cells, and column 0
                // is then fitted to the title.
                Table urls = main.AddObjectRow(0, main.Rows.Count, new object[] { "ADMINISTRATOR", styleBold, " of " + Company.Current.Name + " and may submit it to:", styleData }, e.Graphics);
                urls.Columns[0].AdjustWidthByCell(0, e.Graphics);
                // Three text/style pairs: a blank, the named contact in bold and centred, and
                // another blank. The outer columns get 0.7 each and the middle cell is underlined,
                // so the name sits on a line between two margins.
                urls = main.AddObjectRow(0, main.Rows.Count, new object[] { " ", "", "Mary Hollis", styleBold + ";align:center", " ", "" }, e.Graphics);
                urls.Columns[0].Width = .7f;
                urls.Columns[2].Width = .7f;
                urls.GetCell(1, 0).bottomBorderWidth = .01f;

                // Company block taken from Company.Current: the upper-cased name in bold, then the
                // address, city line, phone and fax in italic, all centred.
                main.Add(0, Company.Current.Name.ToUpper(), styleT12 + ";align:center");
                main.Add(0, Company.Current.Address, styleT12i + ";align:center");
                main.Add(0, Company.Current.City + ", " + Company.Current.State + " " + Company.Current.Zip, styleT12i + ";align:center");
                main.Add(0, "Phone: " + Company.Current.Phone, styleT12i + ";align:center");
                main.Add(0, "Fax: " + Company.Current.Fax, styleT12i + ";align:center");

                main.Add(0, main.Rows.Count, " ", styleData);

                main.Add(0, "Any complaint or grievance registered with the Administrator of " + Company.Current.Name + " will be responded within 24 hours and the person placing said complaints or grievance will be informed in writing as to solution of said complaint/grievance within 5 (five) working days.", styleData);

                main.Add(0, main.Rows.Count, " ", styleData);

                main.Add(0, "Every attempt will be made to arrive at solution that will benefit the client. If, after this action, the client is not satisfied, the client can choose to use the option of placing his/her complaint with the\n", styleData);
                // Same pattern as the administrator row: the bold agency name in column 0, fitted
                // to its text, followed by plain text.
                urls = main.AddObjectRow(0, main.Rows.Count, new object[] { "Georgia Department of Human Resources", styleBold, "without reprisal or disruption of service ", styleData}, e.Graphics);
                urls.Columns[0].AdjustWidthByCell(0, e.Graphics);
                main.Add(0, "and may submit it to:", styleData);

                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);

                // Fixed agency contact block, centred in the same bold-then-italic styles as the
                // company block.
                main.Add(0, "Division of Aging and Community Services", styleT12 + ";align:center");
                main.Add(0, "2 Peachtree Street, N.W.", styleT12i + ";align:center");
                main.Add(0, "Suite 9.398", styleT12i + ";align:center");
                main.Add(0, "Atlanta, GA 30303-3142", styleT12i + ";align:center");
                main.Add(0, "Phone: (404)657-5258", styleT12i + ";align:center");
                main.Add(0, "Fax: (404)657-5285", styleT12i + ";align:center");

                main.Add(0, main.Rows.Count, " ", styleData);
                
                main.Add(0, main.Rows.Count, " ", styleData);

                // Same signature grid as the code-of-ethics report, except that column 0 is not
                // fitted to its content afterwards.
                var signsTable = main.AddTable(0, main.Rows.Count, 5, 4);
                signsTable.Width = main.Width;
                signsTable.Columns[1].Width = main.Width / 15.0f;
                signsTable.Columns[3].Width = main.Width / 15.0f;

                signsTable.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 0).bottomBorderWidth = .01f;
                signsTable.Add(0, 1, "Client’s name:", styleBold);
                signsTable.Add(2, 0, " ", styleData);
                signsTable.GetCell(2, 0).bottomBorderWidth = .01f;
                signsTable.Add(2, 1, "Client’s signature:", styleBold);
                signsTable.Add(4, 0, " ", styleData);
                signsTable.GetCell(4, 0).bottomBorderWidth = .01f;
                signsTable.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                signsTable.Columns[4].AdjustWidthByCell(1, e.Graphics);

                var nur = Nurse.FindName(c.getUInt("Nurse"));
                signsTable.Add(0, 2, nur, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 2).bottomBorderWidth = .01f;
                signsTable.Add(0, 3, "Nurse’s name:", styleBold);
                signsTable.Add(2, 2, " ", styleData);
                signsTable.GetCell(2, 2).bottomBorderWidth = .01f;
                signsTable.Add(2, 3, "Nurse’s signature:", styleBold);
                signsTable.Add(4, 2, " ", styleData);
                signsTable.GetCell(4, 2).bottomBorderWidth = .01f;
                signsTable.Add(4, 3, "Date:", styleBold);
                
                nur = Nurse.FindName(c.getUInt("Nurse1"));
                signsTable.Add(0, 4, nur, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 4).bottomBorderWidth = .01f;
                signsTable.Add(0, 5, "Nurse’s name:", styleBold);
                signsTable.Add(2, 4, " ", styleData);
                signsTable.GetCell(2, 4).bottomBorderWidth = .01f;
                signsTable.Add(2, 5, "Nurse’s signature:", styleBold);
                signsTable.Add(4, 4, " ", styleData);
                signsTable.GetCell(4, 4).bottomBorderWidth = .01f;
                signsTable.Add(4, 5, "Date:", styleBold);

                // Renders the table for this client.
                main.Print(e.Graphics, ref b);
            }
            // Same continuation test: a new page is requested only while clients remain beyond the
            // current index.
            if (clients_.Count - currentClient > pageClients)
            {
                currentClient += pageClients;
                e.HasMorePages = true;
            }
        }
    }

    /// <summary>
    /// Prints one advance directive checklist per selected client: initialled statements, a
    /// check-one choice and the shared signature grid.
    /// </summary>
    public class AdvanceDirectiveChecklist : PrintReportWithFilter
    {
        DateTime dt_;
        List<Client> clients_ = new List<Client>();

        string styleData = "fontSize:11";
        string styleBold = "fontSize:10;fontStyle:bold";
        string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        string styleT12i = "fontFamily:Times New Roman;fontSize:12;fontStyle:italic";
        string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        Pen pen = new Pen(Brushes.Black, .01f);
        int currentClient = 0;

        public AdvanceDirectiveChecklist() : base("ADVANCE DIRECTIVE CHECKLIST")
        {
        }

        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            return true;
        }

        /// <summary>
        /// Same page flow as the other two reports.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            var y = PageBounds.Top;
            PrintPlainHeader(e, ref y, Company.Current.Info, null);

            var main = new Table();
            main.Location = new PointF(PageBounds.Left, y + 0.1f);
            main.Width = PageBounds.Width;
            main.margin = 0.0f;
            var b = new RectangleF();
            if (CurrentPage == 1) currentClient = 0;

            int pageClients = 1;
            if (currentClient < clients_.Count)
            {
                Client c = clients_[currentClient];

                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);

                main.AddObjectRow(0, main.Rows.Count, new object[] { "ADVANCE DIRECTIVE CHECKLIST", "fontFamily:Arial;fontSize:14;fontStyle:bold;align:center" }, e.Graphics);
            
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, "Please read the following three statements. After reading the statements, please write your initials at", styleData);
                // A line in mixed styles where only "each" is bold, built from text/style pairs.
                main.AddObjectRow(0, main.Rows.Count, new object[] { "the end of", styleData, "each", styleBold, "statement.", styleData}, e.Graphics, true);
                
                main.Add(0, main.Rows.Count, " ", styleData);

                // A grid of 4 columns by 6 rows. Column 0 is a narrow indent and column 1 holds the
                // number. Statements sit in column 2 of even rows 0, 2 and 4; each odd row below,
                // 0.4 high, holds the initials line in column 2 and its caption in column 3.
                var check = main.AddTable(0, 4, 6);
                check.Width = main.Width;
                check.Columns[0].Width = .2f;
                check.Add(1, 0, "1.", styleData);
                check.Add(1, 2, "2.", styleData);
                check.Add(1, 4, "3.", styleData);
                // Column 1 is fitted to its cell 4, the "3." label, which makes it wide enough for
                // every number.
                check.Columns[1].AdjustWidthByCell(4, e.Graphics);
                check.Add(2, 0, "I have been given written materials on my rights to accept or refuse medical treatment and/or services and on my rights to formulate Advance Directives.", styleData);
                check.Add(2, 1, "_______________", styleData);
                check.Add(3, 1, "Client’s initials", styleBold);
                // The statement spans columns 2 and 3, so it uses the full remaining width above
                // its initials line and caption.
                check.GetCell(2, 0).ColSpan = 2;
                // Column 2 is fitted to the underscore line in row 1, so it is exactly as wide as
                // the initials field.
                check.Columns[2].AdjustWidthByCell(1, e.Graphics);
                // Column 3 takes the remaining width; for a table width of 7.5 with columns 0 to 2
                // at 0.2, 0.3 and 1.2, column 3 gets 5.8.
                check.Columns[3].Width = check.Width - check.Columns[0].Width - check.Columns[1].Width - check.Columns[2].Width;
                check.Rows[1].Height = .4f;

                check.Add(2, 2, "I understand that I am not required to have an Advance Directives in order to receive services or medical treatment from " + Company.Current.Name, styleData);
                check.Add(2, 3, "_______________", styleData);
                check.Add(3, 3, "Client’s initials", styleBold);
                check.GetCell(2, 2).ColSpan = 2;
                check.Rows[3].Height = .4f;

                check.Add(2, 4, "I desire that the terms of any Advance Directive that I execute will be followed by " + Company.Current.Name, styleData);
                check.Add(2, 5, "_______________", styleData);
                check.Add(3, 5, "Client’s initials", styleBold);
                check.GetCell(2, 4).ColSpan = 2;
                check.Rows[5].Height = .4f;

                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);

                // Text/style pairs build one row of cells; the last pair is a blank filler.
                Table r = main.AddObjectRow(0, main.Rows.Count, new object[] { "Please read the following statements.", styleData, "After reading the statements,", styleData, "please check", styleData, "one", styleBold, "of the following", styleData, " ", "" }, e.Graphics);
                // Every column except the last is fitted to its text, so the pieces read as one
                // sentence.
                for (int ir = 0; ir < r.Columns.Count - 1; ir++) r.Columns[ir].AdjustWidthByCell(0, e.Graphics);
                main.Add(0, " statements.", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                // The numbered options and their blanks for a check mark are plain text lines, not
                // table cells.
                main.Add(0, "1.   ________   I have executed an Advance Directive and will provide a copy to the CCSP/SOURCE provider agency providing services. I understand that the staff of Riverside Elder Care Group will not be able to follow the terms of my Advance Directive until I provide a copy of it to the staff.", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, "2.   ________   I have not executed an Advance Directive and do not wish to discuss Advance Directives at this time.", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);
                main.Add(0, "3.   ________   I have not executed an Advance Directive but would like to obtain additional information about Advance Directives.", styleData);
                main.Add(0, main.Rows.Count, " ", styleData);

                // Same signature grid layout as the complaints notice.
                var signsTable = main.AddTable(0, main.Rows.Count, 5, 4);
                signsTable.Width = main.Width;
                signsTable.Columns[1].Width = main.Width / 15.0f;
                signsTable.Columns[3].Width = main.Width / 15.0f;

                signsTable.Add(0, 0, c.FullName, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 0).bottomBorderWidth = .01f;
                signsTable.Add(0, 1, "Client’s name:", styleBold);
                signsTable.Add(2, 0, " ", styleData);
                signsTable.GetCell(2, 0).bottomBorderWidth = .01f;
                signsTable.Add(2, 1, "Client’s signature:", styleBold);
                signsTable.Add(4, 0, " ", styleData);
                signsTable.GetCell(4, 0).bottomBorderWidth = .01f;
                signsTable.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                signsTable.Columns[4].AdjustWidthByCell(1, e.Graphics);

                var nur = Nurse.FindName(c.getUInt("Nurse"));
                signsTable.Add(0, 2, nur, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 2).bottomBorderWidth = .01f;
                signsTable.Add(0, 3, "Nurse’s name:", styleBold);
                signsTable.Add(2, 2, " ", styleData);
                signsTable.GetCell(2, 2).bottomBorderWidth = .01f;
                signsTable.Add(2, 3, "Nurse’s signature:", styleBold);
                signsTable.Add(4, 2, " ", styleData);
                signsTable.GetCell(4, 2).bottomBorderWidth = .01f;
                signsTable.Add(4, 3, "Date:", styleBold);
                nur = Nurse.FindName(c.getUInt("Nurse1"));
                signsTable.Add(0, 4, nur, styleData + ";fontStyle:bold");
                signsTable.GetCell(0, 4).bottomBorderWidth = .01f;
                signsTable.Add(0, 5, "Nurse’s name:", styleBold);
                signsTable.Add(2, 4, " ", styleData);
                signsTable.GetCell(2, 4).bottomBorderWidth = .01f;
                signsTable.Add(2, 5, "Nurse’s signature:", styleBold);
                signsTable.Add(4, 4, " ", styleData);
                signsTable.GetCell(4, 4).bottomBorderWidth = .01f;
                signsTable.Add(4, 5, "Date:", styleBold);

                // Renders the checklist for this client.
                main.Print(e.Graphics, ref b);
            }
            // Same continuation test as the other two reports.
            if (clients_.Count - currentClient > pageClients)
            {
                currentClient += pageClients;
                e.HasMorePages = true;
            }
        }
    }
}
