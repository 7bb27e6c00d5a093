/*
 * Prints a two-page emergency sheet for each client who is active during a month that starts at
 * today's date. PreloadData must run first: it fixes that reference date and fills the client
 * list. PrintPage then runs once per printed page and uses CurrentPage parity to decide what to
 * draw. Odd pages show contacts, insurance, physician, pharmacy, nurse, hospital, allergies,
 * directives and emergency contacts for the current client. Even pages show that client's
 * diagnoses, medical information and symptoms, then move to the next client. The client list, the
 * reference date and the currentClient index are shared between these calls.
 */
using TELBELIA.DomainModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Sql;
using TELBELIA;
using TELBELIA.DomainModel.Cloud.Common;
using TELBELIA.Persistence.Facade;
using Services = TELBELIA.Persistence.Facade.Common.Services;

using System.Linq;
using EVNENIA.Report.Tool2;
using TELBELIA.Report;

namespace Reports {
    public class ClientListEmergencyInformation : EVNENIA.PrintReportWithFilter {
        /// <summary>
        /// Reference date captured by PreloadData; it sets the activity window and picks the client
        /// state used for diagnoses.
        /// </summary>
        private DateTime dt_;

        /// <summary>
        /// Clients that passed the month filter, in AllClients order; currentClient indexes into
        /// this list across pages.
        /// </summary>
        List<Client> clients_ = new List<Client>();
        /// <summary>
        /// Style strings are semicolon-separated key:value pairs handed to table cells; styleSimple
        /// is used for labels and the styleData variants for filled-in values.
        /// </summary>
        string styleTitle = "fontName:Arial;fontSize:12;fontStyle:bold,italic";
        string styleTitle1 = "fontName:Arial;fontSize:14;fontStyle:bold";
        string styleAddress = "fontName:Arial;fontSize:10;fontStyle:bold,italic";
        string styleSimple = "fontName:Arial;fontSize:11";
        string styleData = "fontName:Arial;fontSize:12;fontStyle:bold,italic";
        string styleDataSmall = "fontName:Arial;fontSize:10;fontStyle:bold,italic";
        /// <summary>
        /// Top coordinate used by Rec.
        /// </summary>
        float y = 0;
        Pen pen = new Pen(Brushes.Black, .01f);
        float dy = .1f;
        /// <summary>
        /// Index of the client being printed; it is reset on page 1 and advanced only after an even
        /// page.
        /// </summary>
        int currentClient = 0;

        public ClientListEmergencyInformation() : base("Client Emergency Information") { }

        /// <summary>
        /// Rebuilds the client list against today's date each time data is preloaded, so a reprint
        /// reflects the current day.
        /// </summary>
        public override bool PreloadData(IDbConnection conn) {
            dt_ = DateTime.Today;
            FilterByMonth(Client.AllClients());
            return true;
        }
        /// <summary>
        /// Keeps clients active anywhere in the window from dt_ to one month later minus a day; for
        /// a reference day of the 15th, the window ends on the 14th of the next month. The list is
        /// cleared first so repeated preloads don't duplicate clients.
        /// </summary>
        private void FilterByMonth(BaseObject<Client>.List_t clients) {
            clients_.Clear();
            clients.ForEach(c => {
                if(c.IsActive(dt_, dt_.AddMonths(1).AddDays(-1))) {
                    clients_.Add(c);
                }

            });

        }

        /// <summary>
        /// Rectangle offset x from the page's left edge, with its top at y and the full page
        /// height; the single-argument overload uses the full page width.
        /// </summary>
        private RectangleF Rec(float x, float width) { return new RectangleF(PageBounds.Left + x, y, width, PageBounds.Height); }
        private RectangleF Rec(float x) { return Rec(x, PageBounds.Width); }
        /// <summary>
        /// Builds a fresh layout table on every call, so nothing carries over between pages except
        /// currentClient.
        /// </summary>
        public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e) {
            Table table = new Table();
            table.Location = new PointF(PageBounds.Left, PageBounds.Top);
            table.Width = PageBounds.Width;
            table.margin = 0;
            RectangleF rect = new RectangleF();

            // Company header with two columns and four rows: the name sits in the left cell and
            // the address lines fill the right column.
            Table t = table.AddTable(0, 2, 4);
            t.Width = table.Width;
            t.Add(0, 0, Company.Current.Name.ToUpper(), styleTitle);
            t.Add(1, 0, Company.Current.Address, styleAddress);
            t.Add(1, 1, Company.Current.City + ", " + Company.Current.State + " " + Company.Current.Zip, styleAddress);
            t.Add(1, 2, "Phone: " + Company.Current.Phone, styleAddress);
            t.Add(1, 3, "Fax: " + Company.Current.Fax, styleAddress);
            // Fits the right column to each address line's content and fixes every header row at a
            // quarter unit high.
            for (int i = 0; i < t.Rows.Count; i++) {
                t.Columns[1].AdjustWidthByCell(i, e.Graphics);
                t.Rows[i].Height = .25f;
            }
            // The name cell spans all four rows so it sits beside the whole address block.
            t.GetCell(0, 0).RowSpan = 4;
            Client cl;
            ClientState cs;
            // Starting over at page 1 makes a second print run begin again with the first client.
            if (CurrentPage == 1) currentClient = 0;
            // With no clients, or none left, neither branch runs: nothing is printed and
            // HasMorePages stays as the caller left it.
            if (currentClient < clients_.Count) {
                cl = clients_[currentClient];
                // The state for the reference date is only read on the even page, for ICD codes
                // and the service-plan window.
                cs = cl.GetState(dt_);
                // Odd pages are the first sheet of a client. Page 1 shows client 0's front, page 2
                // its back, and page 3 shows client 1's front because page 2 advanced the index.
                if (CurrentPage %2 ==1) {

                    table.Add(0, "CLIENT EMERGENCY INFORMATION", styleTitle1);
                    table.Add(0, " ", "");
                    table.Add(0, " ", "");
                    Table tab;

                    // AddObjectRow takes alternating value/style entries and puts each pair in its
                    // own column; the trailing blank pair adds a filler column.
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                            "CLIENT'S NAME:", styleSimple, cl.FullName, styleData, " ", ""
                        }, e.Graphics);
                    // A blank row with a bottom border draws a separator line under the name.
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "" }, e.Graphics);
                    tab.bottomBorderWidth = .01f;

                    var aa = Services.ClientAddressService.GetReal(cl);
                    var phones = Services.ClientAddressService.GetPhones(cl);

                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "CLIENT'S ADDRESS:", styleSimple, aa.Address, styleData, " ", "", "Room#", styleSimple, aa.Room, styleData
                            }, e.Graphics);

                    // Every column except index 2, the blank spacer after the address, is fitted
                    // to its content.
                    for (int i = 0; i < tab.Columns.Count; i++)
                        if (i != 2)
                            tab.Columns[i].AdjustWidthByCell(0, e.Graphics);
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "CITY:", styleSimple, aa.City, styleData, " ", "", "STATE:", styleSimple,
                                aa.State, styleData, "  ZIP:", styleSimple, aa.Zip, styleData, " ", "", "COUNTY:",
                                styleSimple, aa.CountyName, styleData, " ", ""
                            }, e.Graphics);
                    
                    // Columns run CITY, city, blank, STATE, state, ZIP, zip, blank, COUNTY,
                    // county, blank. Indices 2, 6 and 9 are left unfitted.
                    for (int i = 0; i < tab.Columns.Count; i++)
                        if (i != 2 && i != 6 && i != 9)
                            tab.Columns[i].AdjustWidthByCell(0, e.Graphics);

                    // A null phone number becomes an empty string; the phones object itself is
                    // dereferenced directly.
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "PHONE#:", styleSimple, phones.Phone1 == null ? "" : phones.Phone1, styleData,
                                " ", "",phones.Phone2 == null ? "" : phones.Phone2, styleData, " ", "",
                            }, e.Graphics);

                    String medicaid = cl.Medicaid;
                    var ci = Services.ClientInsuranceService.Get(cl);


                    // Ten values are laid into a 5-column by 2-row grid. Entry i goes to column i
                    // % 5 and row i / 5, so i = 6 (the Medicaid value) lands at column 1, row 1.
                    string[] rowData = new string[] {
                        "DATE OF BIRTH:",DTime.ToMMddyyyy(cl.getDate("DBirth"),"/"), " ",
                        "SSN:", cl.SSNReport,
                        "MEDICAID #",
                        medicaid,
                        " ",
                        "MEDICARE #",
                        ci?.Medicare ?? ""
                    };

                    tab = table.AddTable(0, 5, 2);
                    tab.Width = table.Width;
                    for (int i = 0; i < rowData.Length; i++) {

                        int column = i % tab.Columns.Count;
                        int row = i / tab.Columns.Count;

                        // The styleData entries are i = 1, 4, 6 and 9, which are the DOB, SSN,
                        // Medicaid and Medicare values. For i = 0, (i - 1) % 5 is -1 in C#, so the
                        // first label stays styleSimple.
                        tab.Add(column, row, rowData[i], (i - 1) % tab.Columns.Count == 0 || column == 4 || column == 7 ? styleData : styleSimple);
                        tab.Columns[column].AdjustWidthByCell(row, e.Graphics);
                    }

                    // Column 2 holds the blank entries at i = 2 and i = 7; it is set to a fixed
                    // 1.0 width as a gap after fitting.
                    tab.Columns[2].Width = 1.0f;

                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "" }, e.Graphics);
                    tab.bottomBorderWidth = .01f;

                    // A null doctor yields empty name and address through ?. and ??; the UPIN
                    // comes from the client's own field, not from the doctor object.
                    Doctor doctor = Services.DoctorService.Get(cl);
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "PHYSICIAN'S  NAME:", styleSimple, doctor?.Name ?? "", styleData,
                                " ", "", "UPIN #", styleSimple, cl.getString("Doctor.Upin"), styleData,
                                " ", ""
                            }, e.Graphics);
                    // Columns 2 and 5 are the blank spacers and are left unfitted.
                    for (int i = 0; i < tab.Columns.Count; i++)
                        if (i != 2 && i != 5)
                            tab.Columns[i].AdjustWidthByCell(0, e.Graphics);
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "ADDRESS:", styleSimple, doctor?.Address ?? "", styleData, " ", ""
                            }, e.Graphics);
                    tab.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    tab.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    // When doctor is null, each null operand concatenates as empty, so the phone
                    // and fax cells show a single space.
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "PHONE:", styleSimple, doctor?.Phone + " " + doctor?.PhoneExt, styleData, " ", "", "FAX:", styleSimple,
                                doctor?.Fax + " " + doctor?.FaxExt , styleData, " ", ""
                            }, e.Graphics);
                    for (int i = 0; i < tab.Columns.Count; i++)
                        if (i != 2 && i != 5)
                            tab.Columns[i].AdjustWidthByCell(0, e.Graphics);
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { " ", "" }, e.Graphics);
                    tab.bottomBorderWidth = .01f;

                    // The pharmacy is handled like the physician; missing values collapse to empty
                    // text or a single space.
                    Pharmacy pharmacy = Services.PharmacyService.Get(cl);
                    string pharmacy_name = pharmacy?.Name ?? "";
                    string pharmacy_phone = pharmacy?.Phone + " " + pharmacy?.PhoneExt;
                    string pharmacy_fax = pharmacy?.Fax + " " + pharmacy?.FaxExt;

                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "PHARMACY'S NAME:", styleSimple, pharmacy_name, styleData, " ", ""
                            }, e.Graphics);
                    tab.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    tab.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "PHONE:", styleSimple, pharmacy_phone, styleData, " ", "", "FAX:", styleSimple,
                                pharmacy_fax, styleData, " ", ""
                            }, e.Graphics);
                    for (int i = 0; i < tab.Columns.Count; i++)
                        if (i != 2 && i != 5)
                            tab.Columns[i].AdjustWidthByCell(0, e.Graphics);

                    // Joins the names for nurse slots 1 and 2, then trims leading and trailing
                    // commas and spaces so a missing slot leaves no stray separator. For example,
                    // "" + ", " + "B" becomes "B", and two empty names become "".
                    string rnName = Services.NurseService.GetName(cl, 1) + ", " + Services.NurseService.GetName(cl, 2);
                    rnName = rnName.Trim(new char[] { ' ', ',' });
                    // Hospital slots 1 and 2 are joined and trimmed the same way.
                    string Hospital = Services.HospitalService.GetName(cl, 1) + ", " + Services.HospitalService.GetName(cl, 2);
                    Hospital = Hospital.Trim(new char[] { ',', ' ' });

                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "SUPERVISING RN'S NAME:", styleSimple, rnName, styleData, " ", ""
                            }, e.Graphics);
                    tab.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    tab.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "HOSPITAL PREFERENCE:", styleSimple, Hospital, styleData, " ", ""
                            }, e.Graphics);
                    tab.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    tab.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    table.Add(0, " ", "");
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "ALLERGIES:", styleSimple, Services.AllergyService.Get(cl), styleData, " ", ""
                            }, e.Graphics);
                    tab.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    tab.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    table.Add(0, " ", "");
                    // The boolean entries are passed as cell values next to the Yes and No labels;
                    // when ci is null, both comparisons are false.
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "ADVANCE DIRECTIVES:     ", styleSimple, "     ", "", ci?.AdvanceDirectives == LookupYesNo.Yes, styleSimple, "  Yes    ", styleSimple, ci?.AdvanceDirectives == LookupYesNo.No, styleSimple,
                                "  No    ", styleSimple, " ", "", "LIVING WILL:       ", styleSimple, "     ", "", ci?.LivingWill == LookupYesNo.Yes, styleSimple, "  Yes   ", styleSimple, ci?.LivingWill == LookupYesNo.No,
                                styleSimple, "  No   ", styleSimple, " ", ""
                            }, e.Graphics);
                    // Columns run label, gap, yes-flag, Yes, no-flag, No, blank, then the same
                    // seven for LIVING WILL. Only the blank fillers at 6 and 13 are left unfitted.
                    for (int i = 0; i < tab.Columns.Count; i++)
                        if (i != 6 && i != 13)
                            tab.Columns[i].AdjustWidthByCell(0, e.Graphics);

                    table.Add(0, " ", "");
                    table.Add(0, " ", "");
                    table.Add(0, "CLIENT EMERGENCY CONTACTS", styleTitle1);
                    table.Add(0, " ", "");

                    // A missing contact is replaced by an empty ClientContact so the property
                    // reads below do not dereference null.
                    ClientContact contact1 = Services.ClientContactService.Get(cl, 1) ?? new ClientContact();
                    ClientContact contact2 = Services.ClientContactService.Get(cl, 2) ?? new ClientContact();

                    // Label/value pairs, two per table row, for six rows: name, home phone and
                    // address for contact 1, then the same three for contact 2.
                    string[] td = new string[] {
                                    "NAME:", contact1.Name, "PHONE# (H)", contact1.HomePhone,
                                    "ADDRESS:", contact1.FullAddress,
                                    "NAME:", contact2.Name, "PHONE# (H)", contact2.HomePhone,
                                    "ADDRESS:", contact2.FullAddress
                                };
                    tab = table.AddTable(0, 4, 6);
                    tab.Width = table.Width;
                    // i % 3 selects the row kind. Name rows add a relationship, phone rows add a
                    // work phone, and address rows span the value across three columns. The i == 0
                    // and i == 1 tests pick contact 1 only in the first three rows.
                    for (int i = 0; i < 6; i++) {
                        tab.Add(0, i, td[i * 2], styleSimple);
                        tab.Add(1, i, td[i * 2 + 1], styleData);
                        switch (i % 3) {
                            case 0:
                                tab.Add(2, i, "RELATIONSHIP:", styleSimple);
                                tab.Add(3, i, i == 0 ? contact1.Relation : contact2.Relation, styleData);
                                break;
                            case 1:
                                tab.Add(2, i, "(W)", styleSimple);
                                tab.Add(3, i, i == 1 ? contact1.WorkPhone : contact2.WorkPhone, styleData);
                                break;
                            case 2:
                                tab.GetCell(1, i).ColSpan = 3;
                                break;
                        }
                        tab.Columns[0].AdjustWidthByCell(i, e.Graphics);
                        tab.Columns[2].AdjustWidthByCell(i, e.Graphics);
                        tab.Columns[3].AdjustWidthByCell(i, e.Graphics);
                    }

                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "INFORMATION UPDATES/REVIEWS:", string.Concat(styleData, ";align:center")
                            }, e.Graphics);

                    // After printing the front sheet, HasMorePages is set without advancing
                    // currentClient, so the next page prints the back of the same client.
                    table.Print(e.Graphics, ref rect);
                    e.HasMorePages = true;
                }
                else if (CurrentPage % 2 == 0) {
                    Table tab;
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "CLIENT'S NAME:", styleSimple, cl.FullName, styleData, " ", ""
                            }, e.Graphics);
                    table.Add(0, "CLIENT'S DIAGNOSES", styleTitle1);
                    table.Add(0, " ", "");
                    table.Add(0, " ", "");

                    string medicaid_ = cl.Medicaid;
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] {
                                "CLIENT'S NAME:", styleSimple, cl.FullName, styleDataSmall, "MEDICAID:", styleSimple, medicaid_, styleData
                            }, e.Graphics);
                    table.Add(0, " ", "");
                    table.Add(0, " ", "");
                    
                    // ICD codes are taken for the client's state as of that state's start date.
                    // Descriptions are uppercased, " \n" becomes a space and any other newline is
                    // dropped, so "Foo \nbar" becomes "FOO BAR" and each code stays on one line of
                    // the joined text.
                    List<KeyValuePair<string, string>> icds = cl.ICDCodes(cs, cs.From.Date);
                    if (icds.Any()) {
                        string text = string.Join("\n", icds.Select(c => String.Format("{0} - {1}", c.Key, c.Value.ToUpper().Replace(" \n", " ").Replace("\n", ""))));
                        tab = table.AddObjectRow(0, table.Rows.Count, new object[] { text, styleData }, e.Graphics);
                        tab.Width = table.Width;
                        tab.Columns[0].Width = tab.Width;
                        // If the cell holds a Text element, it gets a fixed 4-unit row and font
                        // adjustment capped at size 12.
                        Text txt = tab.GetCell(0, 0).Element as Text;
                        if (txt != null) {
                            txt.AdjustFont = true;
                            txt.MaxAdjustFontSize = 12;
                            tab.Rows[0].Height = 4f;
                        }
                    }

                    // Takes the first service plan that overlaps the state's period. The plan must
                    // start on or before the state's end and end on or after its start. An
                    // open-ended state uses today plus one month as its end.
                    ServicePlan ccp = null;
                    foreach (ServicePlan c in cl.GetServicePlans(false)) {
                        if (c.Date.Date <= (cs.Until?.Date ?? DateTime.Today.AddMonths(1)) && c.DateTo.Date >= cs.From.Date) {
                            ccp = c;
                            break;
                        }
                    }
                    // With no matching plan, both the medical information and the symptoms print
                    // as empty text.
                    string smi = ccp?.getString("smi") ?? "";
                    string sympt = ccp?.getString("symp") ?? "";
                    
                    table.Add(0, " ", "");
                    table.Add(0, " ", "");
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { "SPECIFIC MEDICAL INFORMATION:", styleTitle1 }, e.Graphics);
                    table.Add(0, " ", "");
                    // The free-text block spans the full width, its row is fitted to the text
                    // height, and a bottom border is drawn under it.
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { smi, styleSimple }, e.Graphics);
                    tab.Width = table.Width;
                    tab.Columns[0].Width = table.Width;
                    tab.Rows[0].AdjustHeightByCell(0, e.Graphics);
                    tab.GetCell(0, 0).bottomBorderWidth = .01f;
                    table.Add(0, " ", "");
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { "SYMPTOMS from SOURCE/CCSP assessment:", styleTitle1 }, e.Graphics);
                    table.Add(0, " ", "");
                    tab = table.AddObjectRow(0, table.Rows.Count, new object[] { sympt, styleSimple }, e.Graphics);
                    tab.Width = table.Width;
                    tab.Columns[0].Width = table.Width;
                    tab.Rows[0].AdjustHeightByCell(0, e.Graphics);
                    tab.GetCell(0, 0).bottomBorderWidth = .01f;

                    table.Print(e.Graphics, ref rect);

                    // The footer is a separate table. Its top is set to the page height minus its
                    // two row heights so it sits at the foot of the page, independent of the main
                    // table.
                    Table tab2 = new Table();
                    tab2.Width = PageBounds.Width;
                    tab2.margin = 0;
                    tab2.AddObjectRow(0, tab2.Rows.Count, new object[] {
                                "INFORMATION UPDATES/REVIEWS:", string.Concat(styleData, ";align:center")
                            }, e.Graphics);
                    tab2.AddObjectRow(0, tab2.Rows.Count, new object[] {
                                "_______________", styleData, "_______________", styleData, "_______________", styleData, "_______________", styleData
                            }, e.Graphics);
                    tab2.Location = new PointF(PageBounds.Left, PageBounds.Height - tab2.Rows[0].Height - tab2.Rows[1].Height);

                    tab2.Print(e.Graphics, ref rect);
                    // The index advances only if another client remains. With three clients, page
                    // 6 has currentClient 2 and 3 - 2 is not greater than 1, so HasMorePages stays
                    // unset and the job ends.
                    if (clients_.Count - currentClient > 1) {
                        currentClient++;
                        e.HasMorePages = true;
                    }
                }
            }
        }
    }
}
