/*
 * Prints a one-page service agreement per selected client, in English or, when built with the
 * Russian flag, in Russian. PreloadData captures the selected clients and the date from the
 * report's filters, and the print framework then calls PrintPage once per page, which hands off to
 * OnRussian for the Russian form. Both page methods share currentClient as a cursor: it is reset
 * on page 1, picks the client for the page, and is advanced together with HasMorePages while
 * clients remain. Each page is built as a nested table of label and value rows plus a signature
 * grid, then drawn by one Print call at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data;

using TELBELIA;
using CMN;
using Report = EVNENIA.Report.Report;

using Reports;

namespace Reports
{
    public class ServiceAgreement : EVNENIA.PrintReportWithFilter
    {
        /// <summary>
        /// Filled by PreloadData and indexed by currentClient, one client per page.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        /// <summary>
        /// Date used to look up each client's state, and through it the schedule shown on the
        /// agreement.
        /// </summary>
        private DateTime dt_;
        private bool russian_ = false;

        /// <summary>
        /// Defaults to the English form.
        /// </summary>
        public ServiceAgreement() : this(false) { }
        /// <summary>
        /// The flag both routes PrintPage to OnRussian and adds " (Russian)" to the report title.
        /// </summary>
        public ServiceAgreement(bool russian)
            : base("Service Agreement" + (russian ? " (Russian)" : ""))
        {
            russian_ = russian;
        }

        /// <summary>
        /// Copies the selected clients and the date from the filter controls; it always returns
        /// true.
        /// </summary>
        public override bool PreloadData(IDbConnection conn)
        {
            clients_ = ClientsFilter.SelectedItems;
            dt_ = DateFilter.GetDate;
            return true;
        }

        /// <summary>
        /// Style strings are semicolon-separated key:value pairs; several rows append
        /// ";align:center" or ";align:right" to them.
        /// </summary>
        string styleData = "fontSize:12";
        string styleBold = "fontSize:10;fontStyle:bold";
        string styleSmall = "fontSize:9;fontStyle:bold";
        string styleT12 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
        string styleT10 = "fontFamily:Times New Roman;fontSize:10;fontStyle:bold";
        string styleT18 = "fontFamily:Times New Roman;fontSize:18;fontStyle:bold";
        string styleT48 = "fontFamily:Times New Roman;fontSize:48;fontStyle:bold";
        string styleA12 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
        Pen pen = new Pen(System.Drawing.Brushes.Black, 0.01f);

        /// <summary>
        /// Index of the client printed on the current page; shared by PrintPage and OnRussian.
        /// </summary>
        private int currentClient = 0;

        /// <summary>
        /// Russian form of the agreement: same page cursor, header, day count, day list and
        /// signature grid as PrintPage, but without the Medicaid number, service times or meal
        /// list.
        /// </summary>
        private void OnRussian(PrintPageEventArgs e)
        {
            float y = PageBounds.Top;

            // Draws the company header and advances y past it, so the table below starts just
            // under it.
            PrintPlainHeader(e, ref y, Company.Current.Info, null);

            EVNENIA.Report.Tool2.Table t = new EVNENIA.Report.Tool2.Table();
            // The table spans the full page width, placed 0.1 units below the header.
            t.Location = new PointF(PageBounds.Left, y + 0.1f);
            t.Width = PageBounds.Width;
            t.margin = 0;
            RectangleF rectangle = new RectangleF();

            // Page 1 marks a fresh print run, so the cursor goes back to the first client.
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }

            // With an empty client list only the header is printed and no further page is
            // requested.
            if (currentClient < clients_.Count)
            {
                Client client = clients_[currentClient];

                // Each t.Add at t.Rows.Count appends a row at the bottom; rows holding a single
                // space act as vertical spacing.
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, " ", "");

                t.AddObjectRow(0, t.Rows.Count, new object[] { "ДОГОВОР НА ОБСЛУЖИВАНИЕ", styleT12 + ";align:center", }, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                // AddObjectRow builds a nested one-row table from alternating text and style
                // entries; here cell 0 is the label and cell 1 the client name, which gets the
                // underline.
                EVNENIA.Report.Tool2.Table t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "ИМЯ КЛИЕНТА:", styleT12, client.FullName, styleA12}, e.Graphics);
                t2.GetCell(1, 0).bottomBorderWidth = 0.01f;
                // Shrinks the label column to its text so the value follows right after it.
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                t.Add(0, t.Rows.Count, "Вы являетесь клиентом агентства, которое осуществляет Adult Day Health Services на базе \""+Company.Current.Name+"\"", styleData);
                t.Add(0, t.Rows.Count, " ", styleData);
                t2 = t.AddObjectRow(0, t.Rows.Count, new object[] { "Оплата услуг производится из фондов    ", styleData, "Medicaid", styleBold }, e.Graphics);
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);

                // The client's state on dt_ supplies the weekly schedule; with no state or no
                // schedule, the day count and day list stay empty but their rows are still
                // printed.
                ClientState cs = client.GetState(dt_);
                DayCareWeekSchedule schedule = cs == null ? null : cs.Schedule;

                string days = "";
                string daysPerWeek = "";
                string[] dnames = { "Воскресенье", "Понедельник", "Вторник", "Среда", "Четверг", "Пятница", "Суббота" };
                if (schedule != null)
                {
                    // Day count text: min 3 and max 5 give "3 - 5"; min and max both 3 give "3";
                    // min 0 and max 4 first give " - 4", which the Trim turns into "4"; both 0
                    // give an empty string.
                    days = (schedule.DaysMin > 0 ? schedule.DaysMin.ToString() : "");
                    if (schedule.DaysMax > 0 && (schedule.DaysMax != schedule.DaysMin)) days += " - " + schedule.DaysMax.ToString();
                    days = days.Trim('-', ' ');
                    List<string> daysList = new List<string>();
                    // wd runs 0 to 6 and indexes dnames, so schedule day 0 is printed under the
                    // first name in that array; every day whose plan is not blank is listed.
                    for (int wd = 0; wd < 7; wd++)
                    {
                        if (schedule.WeekPlan(wd).Trim().Length > 0)
                        {
                            daysList.Add(dnames[wd]);
                        }
                    }
                    daysPerWeek = string.Join(" ", daysList.ToArray());
                }
                // Cells: 0 the lead-in text, 1 the day count, 2 the trailing phrase, 3 a blank.
                // Cells 1 and 3 are underlined, column 1 is fixed at 0.5 wide and column 2 is
                // fitted to its text.
                t2 = t.AddObjectRow(0, t.Rows.Count, new object[] { "Вы будете обслуживаться ", "", days, styleBold + ";align:right", " раз(а) в неделю", "", " ", "", }, e.Graphics);
                t2.GetCell(1, 0).bottomBorderWidth = 0.01f;
                t2.GetCell(3, 0).bottomBorderWidth = 0.01f;
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);

                t2.Columns[1].Width = 0.5f;
                t2.Columns[2].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                // The list of scheduled day names, underlined on its own row.
                t2 = t.AddObjectRow(0, t.Rows.Count, new object[] { daysPerWeek, styleBold }, e.Graphics);
                t2.GetCell(0, 0).bottomBorderWidth = 0.01f;
                t.Add(0, t.Rows.Count, " ", styleData);

                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "в соответствии с назначением, полученным из CCSP или SOURSE и по заранее составленному и согласованному с Вами расписанием. Любое самовольное изменение расписания обслуживания запрещено, т.к. может привести к обману Medicaid.", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "Одним из важнейших условий является строгое соблюдение клиентом правил поведения в Центре и в других культурных учреждениях, участвующих в обслуживании, в соответствии с «Правами и Обязанностями» клиентов Центра.", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "Нарушение этого соглашения может стать причиной немедленного прекращения сервисов, а клиент понесет финансовую ответственность за убытки, причиненные агентству и Medicaid.", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "Клиент может отказаться от обслуживания в любое время.", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "В случае появления у Вас вопросов, пожеланий, предложений по обслуживанию или", styleData);
                // The company phone number sits in its own bold cell after the fitted lead-in
                // text.
                t2 = t.AddObjectRow(0, t.Rows.Count, new object[] { "жалоб звоните по телефону: ", styleData, Company.Current.Phone, styleBold }, e.Graphics);
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", "");

                // Signature grid: columns 0, 2 and 4 hold entries, and the narrow columns 1 and 3,
                // a fifteenth of the width each, separate them. Rows come in pairs, an underlined
                // value row above its caption row: client, then the nurse stored under "Nurse",
                // then the one under "Nurse1".
                t2 = t.AddTable(0, t.Rows.Count, 5, 4);
                t2.Width = t.Width;
                t2.Columns[1].Width = t.Width / 15;
                t2.Columns[3].Width = t.Width / 15;
                t2.Add(0, 0, client.FullName, styleBold);
                t2.GetCell(0,0).bottomBorderWidth = 0.01f;
                t2.Add(0, 1, "Client’s name:", styleT10);
                t2.Add(2, 0, " ", styleData);
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.Add(2, 1, "Client’s signature:", styleT10);
                t2.Add(4, 0, " ", styleData);
                t2.GetCell(4, 0).bottomBorderWidth = 0.01f;
                t2.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                // Column 4 is fitted to its row-1 caption, the longest label in that column.
                t2.Columns[4].AdjustWidthByCell(1, e.Graphics);
                // Looks up a display name from the id held in the client's "Nurse" field.
                string nurseName = Nurse.FindName(client.getUInt("Nurse"));
                t2.Add(0, 2, nurseName, styleBold);
                t2.GetCell(0, 2).bottomBorderWidth = 0.01f;
                t2.Add(0, 3, "Nurse’s name:", styleT10);
                t2.Add(2, 2, " ", styleData);
                t2.GetCell(2, 2).bottomBorderWidth = 0.01f;
                t2.Add(2, 3, "Nurse’s signature:", styleT10);
                t2.Add(4, 2, " ", styleData);
                t2.GetCell(4, 2).bottomBorderWidth = 0.01f;
                t2.Add(4, 3, "Date:", styleT10);
                nurseName = Nurse.FindName(client.getUInt("Nurse1"));
                t2.Add(0, 4, nurseName, styleBold);
                t2.GetCell(0, 4).bottomBorderWidth = 0.01f;
                t2.Add(0, 5, "Nurse’s name:", styleT10);
                t2.Add(2, 4, " ", styleData);
                t2.GetCell(2, 4).bottomBorderWidth = 0.01f;
                t2.Add(2, 5, "Nurse’s signature:", styleT10);
                t2.Add(4, 4, " ", styleData);
                t2.GetCell(4, 4).bottomBorderWidth = 0.01f;
                t2.Add(4, 5, "Date:", styleT10);
                // Nothing is drawn until this call; every row above only builds the layout.
                t.Print(e.Graphics, ref rectangle);

            }
            // Advances only while another client follows. With 3 clients: page 1 prints index 0
            // and moves to 1, page 2 prints 1 and moves to 2, page 3 prints 2 and stops because 3
            // - 2 is not greater than 1.
            if (clients_.Count - currentClient > 1)
            {
                currentClient++;
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// Called once per printed page; renders one client's agreement and sets HasMorePages when
        /// another client remains.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            // The Russian form has its own layout, so control returns right after it.
            if (russian_)
            {
                OnRussian(e);
                return;
            }
            float y = PageBounds.Top;

            PrintPlainHeader(e, ref y, Company.Current.Info, null);

            EVNENIA.Report.Tool2.Table t = new EVNENIA.Report.Tool2.Table();
            t.Location = new PointF(PageBounds.Left, y + 0.1f);
            t.Width = PageBounds.Width;
            t.margin = 0;
            RectangleF rectangle = new RectangleF();

            // Same reset as in OnRussian: a new run starts again from the first client.
            if (CurrentPage == 1)
            {
                currentClient = 0;
            }

            EVNENIA.Report.Tool2.Table t2 = null;
            if (currentClient < clients_.Count)
            {
                Client client = clients_[currentClient];

                t.Add(0, " ", "");
                t.Add(0, " ", "");

                t.AddObjectRow(0, t.Rows.Count, new object[] { "SERVICE AGREEMENT", styleT12 + ";align:center", }, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                // Three cells: label, a blank spacer and the name; the spacer and the name are
                // underlined, so the line starts right after the label.
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "CLIENT'S NAME:", styleT12, " ", "", client.FullName, styleA12}, e.Graphics);
                t2.GetCell(1, 0).bottomBorderWidth = 0.01f;
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                // After the label is fitted, the spacer takes the rest of 2.0 units, so the value
                // starts at the same offset on the name row and the Medicaid row whatever the
                // label widths.
                t2.Columns[1].Width = (float)2.0 - t2.Columns[0].Width;
                t.Add(0, t.Rows.Count, " ", styleData);
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "MEDICAID #", styleT12, " ", "", client.Medicaid, styleA12}, e.Graphics);
                t2.GetCell(1, 0).bottomBorderWidth = 0.01f;
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                t2.Columns[1].Width = (float)2.0-t2.Columns[0].Width;
                t.Add(0, t.Rows.Count, " ", styleData);
                // The service description is a fixed text, centred in the second cell.
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "Description of Services to Client:", styleData, "Adult Day Health Services", styleData + ";align:center"}, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);

                ClientState cs = client.GetState(dt_);
                DayCareWeekSchedule schedule = cs == null ? null : cs.Schedule;

                string days = "";
                string daysStr = "";
                string timesStr = "";
                string[] dnames = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
                bool breakfast = false;
                bool supper = false;
                // These meals are always listed; breakfast and supper are added further down only
                // if some scheduled shift provides them.
                List<string> nutrition = new List<string>(); nutrition.Add("lunch,PM snack");
               
                if (schedule != null)
                {
                    // SOF is built from the client, the state and the current time; its Shifts
                    // entries, keyed by the one-character plan code, supply the times and meal
                    // flags.
                    SOF sof = SOF.Create(client, cs, DateTime.Now);
                    days = (schedule.DaysMin > 0 ? schedule.DaysMin.ToString() : "");
                    if (schedule.DaysMax > 0 && (schedule.DaysMax != schedule.DaysMin)) days += " - " + schedule.DaysMax.ToString();
                    days = days.Trim('-', ' ');
                    List<string> dws = new List<string>();
                    List<string> pdws = new List<string>();
                    for (int wd = 0; wd < 7; wd++)
                    {
                        if (schedule.WeekPlan(wd).Trim().Length > 0)
                        {
                            dws.Add(dnames[wd]);
                        }
                        // Only a plan that trims to exactly one character is used as a shift code;
                        // longer plans still list the day above but add no time entry or meal
                        // flags.
                        if (schedule.WeekPlan(wd).Trim().Length == 1)
                        {
                            string pn = schedule.WeekPlan(wd).Trim();
                            if (sof.Shifts[pn].Breakfast) breakfast = true;
                            if (sof.Shifts[pn].Supper) supper = true;
                            // Each entry is the three-letter start of the day name with the
                            // shift's appointment and return values in parentheses.
                            pdws.Add(dnames[wd].Substring(0, 3) + "(" + sof.Shifts[pn].Apointment + "-" + sof.Shifts[pn].Return + ")");
                        }
                    }
                    daysStr = string.Join(" ", dws.ToArray());
                    // The first three entries form the first line, joined by "; ", and any further
                    // entries go on a second line. With five scheduled days the result is three
                    // entries, a line break, then two.
                    timesStr = string.Join("; ", pdws.Count >= 3 ? pdws.GetRange(0, 3).ToArray() : pdws.ToArray());
                    if (pdws.Count > 3)
                    {
                        timesStr += "\n" + string.Join("; ", pdws.GetRange(3, pdws.Count - 3).ToArray());
                    }
                }
                // Cells: 0 the label, 1 a blank, 2 the right-aligned day count, 3 the " Days X
                // Week" text, 4 a blank. Cells 2 and 3 are underlined and columns 0, 2 and 3 are
                // fitted to their text.
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { 
                        "Frequency and duration of services to be rendered:", "", " ", "", days, styleBold + ";align:right", " Days X Week",  "",  " ",  ""
                    }, e.Graphics);
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.GetCell(3, 0).bottomBorderWidth = 0.01f;
                t2.Columns[0].AdjustWidthByCell(0,e.Graphics);
                t2.Columns[2].AdjustWidthByCell(0, e.Graphics);
                t2.Columns[3].AdjustWidthByCell(0, e.Graphics);

                t.Add(0, t.Rows.Count, " ", styleData);
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "Days for Services: ", "", daysStr, styleT12}, e.Graphics);
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                // The times text from above, in the small style, with its cell underlined.
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "Time for Services: ", styleData, timesStr, styleSmall }, e.Graphics);
                t2.GetCell(1, 0).bottomBorderWidth = 0.01f;
                t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                // Cell 2 holds the centred value; it is underlined and its column fitted, while
                // the blanks in cells 1 and 3 pad it.
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "Billing Mechanism:", styleData, " ", "", "Medicaid",styleData + ";align:center"," ", "" }, e.Graphics);
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.Columns[2].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                t2 = t.AddObjectRow(0, t.Rows.Count,
                    new object[] { "Charges for EVNENIA Services:", styleData, " ", "", "Monthly", styleData + ";align:center", " ", "" }, e.Graphics);
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.Columns[2].AdjustWidthByCell(0, e.Graphics);
                t.Add(0, t.Rows.Count, " ", styleData);
                t.Add(0, t.Rows.Count, "I received instructions, educational materials, copies of consents and verbally demonstrated understanding of Client’s Rights and responsibilities:     Yes   (   )          No   (   )", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "I understand that I have the right to cancel any services at any time and will only be charged for services rendered.", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                // Example: with both flags set the list reads "breakfast,lunch,PM snack,supper";
                // with neither it stays "lunch,PM snack".
                if (breakfast) nutrition.Insert(0, "breakfast");
                if (supper) nutrition.Add("supper");
                string snuts = string.Join(",", nutrition.ToArray());
                t.Add(0, t.Rows.Count, "During the EVNENIA hours I am receiving nutrition meals according to my diet (" + snuts + ")", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "EVNENIA center will be closed for the major legal holidays: New Year’s Day, Memorial Day, July 4th, Labor Day, Thanksgiving Day, Christmas Day, Yom Kippur.", styleData);
                t.Add(0, t.Rows.Count, " ", "");
                t.Add(0, t.Rows.Count, "Client will be discharged to community when services are no longer needed, per Client’s or Caregiver’s request or Client’s CM’s order. In case of D/C Client will receive written “Discharge Notice” from Lakeview Care Services, Inc. within 30 days after D/C date.", styleData);
                t.Add(0, t.Rows.Count, " ", "");

                // Same signature grid as the Russian form: underlined value rows over captions for
                // the client and the two nurses.
                t2 = t.AddTable(0, t.Rows.Count, 5, 4);
                t2.Width = t.Width;
                t2.Columns[1].Width = t.Width / 15;
                t2.Columns[3].Width = t.Width / 15;
                t2.Add(0, 0, client.FullName, styleBold);
                t2.GetCell(0,0).bottomBorderWidth = 0.01f;
                t2.Add(0, 1, "Client’s name:", styleT10);
                t2.Add(2, 0, " ", styleData);
                t2.GetCell(2, 0).bottomBorderWidth = 0.01f;
                t2.Add(2, 1, "Client’s signature:", styleT10);
                t2.Add(4, 0, " ", styleData);
                t2.GetCell(4, 0).bottomBorderWidth = 0.01f;
                t2.Add(4, 1, "Authorized Representative’s signature:", styleBold);
                t2.Columns[4].AdjustWidthByCell(1, e.Graphics);
                string nurseName = Nurse.FindName(client.getUInt("Nurse"));
                t2.Add(0, 2, nurseName, styleBold); 
                t2.GetCell(0, 2).bottomBorderWidth = 0.01f;
                t2.Add(0, 3, "Nurse’s name:", styleT10);
                t2.Add(2, 2, " ", styleData);
                t2.GetCell(2, 2).bottomBorderWidth = 0.01f;
                t2.Add(2, 3, "Nurse’s signature:", styleT10);
                t2.Add(4, 2, " ", styleData);
                t2.GetCell(4, 2).bottomBorderWidth = 0.01f;
                t2.Add(4, 3, "Date:", styleT10);
                nurseName = Nurse.FindName(client.getUInt("Nurse1"));
                t2.Add(0, 4, nurseName, styleBold);
                t2.GetCell(0, 4).bottomBorderWidth = 0.01f;
                t2.Add(0, 5, "Nurse’s name:", styleT10);
                t2.Add(2, 4, " ", styleData);
                t2.GetCell(2, 4).bottomBorderWidth = 0.01f;
                t2.Add(2, 5, "Nurse’s signature:", styleT10);
                t2.Add(4, 4, " ", styleData);
                t2.GetCell(4, 4).bottomBorderWidth = 0.01f;
                t2.Add(4, 5, "Date:", styleT10);
                // Draws the whole agreement in one call, after all rows and the grid are built.
                t.Print(e.Graphics, ref rectangle);

            }
            // Same page-advance rule as in OnRussian.
            if (clients_.Count - currentClient > 1)
            {
                currentClient++;
                e.HasMorePages = true;
            }
        }
    }
}
