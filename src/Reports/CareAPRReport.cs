/*
 * Builds a two-page landscape activity participation report for one client and one month, drawing
 * on visits, care types and care records passed to the constructor. The constructor registers PDF
 * metadata and print behavior, and builds an APRSpec that RecordsTable later asks for each cell's
 * mark or status. Create rebuilds both pages in order. Page 1 calls FillVisitedDays, which fills
 * the visitedDays and dailySignatures maps that both pages' grids and initials rows read. Care
 * types split between the pages by the TypesFirstPage ids, and page 2's note line uses the
 * NoteInitials value left by the last AppendInitials call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Drawing.Printing;
using Common.Report.Tool3;
using TELBELIA.PrintService;
using TELBELIA.Persistence;
using TELBELIA.Persistence.Facade;
using TELBELIA.Persistence.Facade.Cloud;
using TELBELIA.Persistence.Facade.Cloud.Common;
using Care;

namespace Reports {
    /// <summary>
    /// Activity Participation Report.
    /// </summary>
    public class CareAPRReport: Common.Report.Tool3.Document {

        public override string Name {
            get {
                return "APR report";
            }
        }

        APRSpec spec_ = null;
        Client client_ = null;
        APRMonthly apr_ = null;
        List<Visit> visitList_= null;

        /// <summary>
        /// Tasks used in the Client's care plan.
        /// </summary>
        Sql.BaseObject<CareType>.List_t usedTypes_ = new Sql.BaseObject<CareType>.List_t();

        /// <summary>
        /// Care Records of the Client related to the usage types.
        /// </summary>
        CareRecord.TypedDateDict_t usedRecords_ = new CareRecord.TypedDateDict_t();

        /// <summary>
        /// Set only by the constructor's dialog, which appears when apr_.Date falls on a Sunday;
        /// AppendInitials then shows the staff signer instead of the driver for that single date.
        /// </summary>
        bool printOwnInitials=false;

        /// <summary>
        /// Styles
        /// </summary>
        Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
        Style style = new Style("fontFamily:Arial;fontSize:9");
        Style styleSmall = new Style("fontFamily:Arial;fontSize:8");
        Style styleBold = new Style("fontFamily:Arial;fontSize:8;fontStyle:bold");
        Style styleData = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
        Style styleComment = new Style("fontFamily:Arial;fontSize:15;fontStyle:italic");
        Style styleCheck = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");
        /// <summary>
        /// Border pen, very narrow.
        /// </summary>
        Pen pen = new Pen(Brushes.Black, 0.01f);

        /// <summary>
        /// List of [un]visited days.
        /// The cell content is filled in the page-1 grid, as well as used for the page-2 grid.
        /// </summary>
        System.Collections.Generic.Dictionary<int,string> visitedDays = new System.Collections.Generic.Dictionary<int,string>();

        /// <summary>
        /// Staff signatures per visited day.
        /// key=The visited day. value=The user who made the latest care record, or null.
        /// </summary>
        System.Collections.Generic.Dictionary<DateTime, CMN.User> dailySignatures = new System.Collections.Generic.Dictionary<DateTime, CMN.User>();

        /// <summary>
        /// Staff initials, used to write a note in the report.
        /// </summary>
        string NoteInitials = null;

        /// <summary>
        /// Care types used at the first page.
        /// </summary>
        uint[] TypesFirstPage = new uint[] { 500, 1200, 900, 300 };


        /// <summary>
        /// Keeps the passed objects by reference, and uses the same type and record collections for
        /// the grid rows and for the APRSpec.
        /// </summary>
        public CareAPRReport(Client c, APRMonthly apr,  List<Visit> visits,
            Sql.BaseObject<CareType>.List_t usedTypes, CareRecord.TypedDateDict_t usedRecords) {

            client_ = c; apr_ = apr;
            usedTypes_ = usedTypes; usedRecords_ = usedRecords;
            // First day of the report month; the DateTime constructor throws if apr_.Month is
            // outside 1 to 12.
            DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1);
            visitList_ = visits;

            Landscape = true;

            // The duplex mode depends on the facility: the "telbelia" facility flips on the short
            // edge, and every other facility flips on the long edge.
            Duplex = Company.Current.Facility == "telbelia" ? global::System.Drawing.Printing.Duplex.Horizontal : global::System.Drawing.Printing.Duplex.Vertical;

            // PageCount of 2 matches the two AddPage calls made by Create. The title is "APR", the
            // full month name and year joined by a dash, then the client's full name.
            CreateFileRequest pdfInfo = new CreateFileRequest {
                    FormCode = "EVNENIAActivityParticipationRecord",
                    Title = string.Format("APR {0} {1}", date.ToString("MMMM-yyyy"), c.FullName),
                    EffectiveDate = date,
                    Medicaid = c.Medicaid,
                    PageCount = 2,
                    Username = CMN.User.Current.Name,
                    UserEMail = CMN.User.Current.Email,
                    DepartmentKey = Company.Current.Facility.ToUpper()
            };

            Behavior.PdfInfoList.Add(pdfInfo);
            Behavior.SetType(PrintBehaviorType.Landscape);

            // Built after usedTypes_ and usedRecords_ are set, so Marked and Status answer from
            // the same data the grid rows come from.
            spec_ = new APRSpec(client_, date, usedTypes_, usedRecords_);

            // Only apr_.Date's weekday is checked, so the question is asked at most once per
            // report.
            if(apr_.Date.DayOfWeek == DayOfWeek.Sunday) {
                if (MessageBox.Show("Would you like print your initials instead drivers?", "", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    this.printOwnInitials = true;
                }
            }
        }

        /// <summary>
        /// Find the days when the Client was visited, or not.
        /// The result is kept in the "visitedDays" variable.
        /// </summary>
        private void FillVisitedDays() {
            // Clearing matters because Create may run again and the Add below throws on a
            // duplicate day key.
            visitedDays.Clear();
            // Always makes 31 entries keyed 1 to 31, so later code can index any day. In a 30-day
            // month, day 31 becomes the first day of the next month through AddDays.
            for(int i = 1; i <= 31; i++) {
                DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1).AddDays(i - 1);
                // Only the first visit found for the client on that date counts.
                Visit v = visitList_.FirstOrDefault(x => x.ClientId == client_.Id && x.Date == date.Date);
                string code = "";
                if(v != null) {
                    // "A" needs a Visited status and a shift other than "V". A cancelled visit
                    // gives "-", and any other status or no visit leaves the cell blank.
                    if(v.Status == Visit.Statuses.Visited && v.Shift != "V") {
                        code = "A";
                        // Seeded with null so AppendInitials can read every "A" day without a
                        // missing-key error, even when no record has a user.
                        dailySignatures[date] = null;
                        // Find the last care record for the date
                        DTime lastRecordedAt = null;
                        foreach(uint typeId in usedRecords_.Keys) {
                            if(usedRecords_[typeId].ContainsKey(date)) {
                                CareRecord cr = usedRecords_[typeId][date];
                                if(cr.User != null) {  // no user for a staff member who was inactivated afterwards.
                                    // The strict comparison keeps the record met first when two
                                    // share the same DateRecord. The result is the user of the
                                    // newest record across all care types for that day.
                                    if(lastRecordedAt == null || lastRecordedAt.Value < cr.DateRecord) {
                                        dailySignatures[date] = cr.User;
                                        lastRecordedAt = new DTime(cr.DateRecord);
                                    }
                                }
                            }
                        }
                    } else if(v.Status == Visit.Statuses.Cancelled)
                        code = "-";
                }
                visitedDays.Add(i, code);
            }
        }

        /// <summary>
        /// Creates a table from the given list of task types.
        /// </summary>
        private Table RecordsTable(Page pg, Sql.BaseObject<CareType>.List_t types) {
            // Returned empty when there are no types, so AppendInitials sees zero rows and adds
            // nothing.
            Table t = pg.Table.AppendTable();
            if(types.Count == 0)
                return t;

            t.Append("A = Active/DONE   P = Passive     R = Refused    U = Unable", styleBold.Center);

            // The grid is a separate table. Add takes column then row, so column 0 holds labels
            // and columns 1 to 31 hold days.
            t = pg.Table.AppendTable();

            // Rows 0 and 1 are headers: the day numbers and the visit codes from visitedDays.
            t.Add(0, 0, " ", styleBold, Table.Column.SizePolicy.Fit);
            t.Add(0, 1, "Visits", styleBold);

            for(int i = 1; i <= 31; i++) {
                DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1).AddDays(i - 1);
                // Saturdays and Sundays get a pink background in both header rows and in every
                // task row.
                Style s = date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday ?  style.BackColor(Color.Pink) : style;
                t.Add(i, 0, i.ToString(), s.Center);
                Style sb = date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday ? styleBold.BackColor(Color.Pink) : styleBold;
                t.Add(i, 1, visitedDays[i], sb.Center);
            }

            // Task rows start right after the two header rows, at index 2.
            int rowIndex = t.Rows.Count;
            foreach(CareType type in types) {
                // Nutrition gets a "CARE TASKS" heading row that spans 33 cells, then still gets
                // its own task row because there is no continue here.
                if(type.Id == (uint)CareType.IDs.Nutrition) {
                    t.Add(0, rowIndex++, "CARE TASKS", styleBold.Center, 33);
                }
                // The Activities type shows only as a spanning heading, with no day cells.
                if(type.Id == (uint)CareType.IDs.Activities) {
                    t.Add(0, rowIndex++, type.Name, styleBold.Center, 33);
                    continue;
                }
                // Top-level types (ParentId 0) are bold and sub-types use the regular style.
                t.Add(0, rowIndex, type.Name, type.ParentId == 0 ? styleBold : style);
                for(int i = 1; i <= 31; i++) {
                    DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1).AddDays(i - 1);
                    bool marked = spec_.Marked(type, date);
                    Style sb = date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday ? styleBold.BackColor(Color.Pink) : styleBold;
                    string str = "";
                    // Cells are filled only on days coded "A". A marked type shows "A"; otherwise
                    // APRSpec's status is shown, and non-visit days stay blank.
                    if(visitedDays[i] == "A") {
                        if(marked) {
                            str = "A";
                        } else {
                            // Only for 1 digit now
                            str = spec_.Status(type, date);
                        }
                    }
                    t.Add(i, rowIndex, str, sb.Center);
                }
                rowIndex++;
            }
            return t;
        }

        /// <summary>
        /// Does several things.
        /// A) Word "Staff initials" placed at the first cell of the last row.
        /// B) Initials of a driver or of the staff member placed at each visited day column.
        /// C) Legend of the initials as a page text below the table.
        /// </summary>
        private void AppendInitials(Page pg, Table tbl) {
            // A table left empty by RecordsTable has no rows, so there is nothing to sign.
            if(tbl.Rows.Count == 0)
                return;

            // Adds a spacer row spanning 32 cells, then the heading row; rowIndex points at that
            // heading row, and the initials go into its day columns.
            tbl.Append(" ", 32);
            // Staff iinitials row - heading
            tbl.Append("Staff Initials", styleBold.Center);
            int rowIndex = tbl.Rows.Count - 1;
            // Keys separate drivers ("dr_" plus driver id) from users (user id), so each person
            // appears once in the legend.
            Dictionary<string, string> shown = new Dictionary<string, string>();

            for(int i = 1; i <= 31; i++) {
                string initials = "";
                // Only when the client is visited!
                if(visitedDays[i] == "A") {
                    DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1).AddDays(i - 1);
                    // v is never null here, because a day is coded "A" only when a visit was found
                    // for it in FillVisitedDays.
                    Visit v = visitList_.FirstOrDefault(x => x.ClientId == client_.Id && x.Date == date);
                    // ownInitialsToday, below, is true only on the one date equal to apr_.Date,
                    // and only when the user answered yes in the constructor.
                    CMN.User signer = null;

                    // Sunday only, driver, not instead.
                    bool ownInitialsToday = this.printOwnInitials && v.Date == this.apr_.Date;

                    // Only at the "telbelia" facility, on a Sunday, and for a visit that has a
                    // driver, do the driver's initials show in place of the staff signer.
                    if(v.Date.DayOfWeek == DayOfWeek.Sunday && Company.Current.Facility=="telbelia" && v.Driver > 0 && !ownInitialsToday) {
                        // It is Driver's day, print his initials instead.
                        initials = Driver.Find(v.Driver).Initials;
                        string key = "dr_" + v.Driver;
                        if(!shown.ContainsKey(key))
                            shown[key] = String.Format("{0} - {1}", initials, Driver.Find(v.Driver).Name);
                    } else {
                        // A null signer (no record with a user that day) leaves the cell blank.
                        signer = dailySignatures[date];
                        if(signer != null) {
                            initials = signer.Initials;
                            if(!shown.ContainsKey(signer.Id.ToString()))
                                shown[signer.Id.ToString()] = String.Format("{0} - {1}", signer.Initials, signer.Name);
                        }
                    }
                }
                // Only the day number is compared. The value is stored even when blank, and each
                // call overwrites it, so page 2's call supplies the note initials whenever page 2
                // has types.
                if(apr_.Date.Day == i)
                    NoteInitials = initials;

                tbl.Add(i, rowIndex, initials, styleBold.Center.Resize(-1));
            }

            if(shown.Count > 0) {
                // The legend goes on the page below the table, as entries such as "AB - name"
                // joined by commas.
                pg.Table.Append(String.Join(", ", shown.Values.ToArray()), styleSmall);
            }

        }

        private void CreatePage1() {
            Page pg = AddPage();

            // Must run before RecordsTable and AppendInitials on both pages; CreatePage2 relies on
            // these results without refilling them.
            FillVisitedDays();

            pg.Table.Append("ADULT  DAY  HEALTH\nACTIVITY  PARTICIPATION  RECORD\n\n", styleTitle);

            Table t = pg.Table.AppendTable();

            t.Append(
                "Member Name : ", styleBold,
                client_.FullName, style,
                "Month : ", styleBold,
                DTime.Months[apr_.Month - 1], style,
                "Year : ", styleBold,
                apr_.Year.ToString(), style,
                "AGE : ", styleBold,
                client_.Age.ToString(), style,
                "Precautions : _________             ", styleBold
            );
            // Fits the label columns 0, 2, 4 and 6 to their text, so the value columns take the
            // rest.
            t.SetColumnWidth(Table.Column.SizePolicy.Fit, 0, 2, 4, 6);

            Sql.BaseObject<CareType>.List_t types = new Sql.BaseObject<CareType>.List_t();

            DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1);
            // For months before November 2010 at the "telbelia" facility, only type 1200 and its
            // sub-types are listed.
            bool isOld = date < new DateTime(2010, 11, 1) && Company.Current.Facility == "telbelia";

            // When the isOld rule applies, it filters first. After that, a type is kept only if
            // its own id or its parent id is in TypesFirstPage.
            foreach(CareType type in usedTypes_) {
                if(isOld && type.Id != (uint)CareType.IDs.Activities && type.ParentId != (uint)CareType.IDs.Activities)
                    continue;
                if(!TypesFirstPage.Contains(type.Id) && !TypesFirstPage.Contains(type.ParentId))
                    continue;
                types.Add(type);
            }
            t = RecordsTable(pg, types);
            AppendInitials(pg, t);
            // Only single-column cells get a thin border; spanning headings keep their default
            // style.
            for(int row = 0; row < t.Rows.Count; row++) {
                for(int col = 0; col < t.Columns.Count; col++) {
                    Item item = t.GetItem(col, row);
                    if(item != null && item.ColSpan == 1)
                        item.CellStyle.outerBorderWidth_ = 0.01f;
                }
            }

            pg.Table.Append("Adult Day Health Services               B-1", style.Center);
        }

        private void CreatePage2() {

            Page pg = AddPage();
            // Raises the page-2 content toward the top edge.
            pg.DefaultBounds.Y = 0.2f;

            Sql.BaseObject<CareType>.List_t types = new Sql.BaseObject<CareType>.List_t();

            foreach(CareType type in usedTypes_) {
                DateTime date = new DateTime((int)apr_.Year, (int)apr_.Month, 1);
                // Same old-month restriction as page 1, checked inside the facility test instead
                // of combined into one condition.
                if(Company.Current.Facility == "telbelia") {
                    bool isOld = date < new DateTime(2010, 11, 1);
                    if(isOld && type.Id != (uint)CareType.IDs.Activities && type.ParentId != (uint)CareType.IDs.Activities)
                        continue;
                }
                // The complement of page 1's selection, so each allowed type appears on exactly
                // one page.
                if(!TypesFirstPage.Contains(type.Id) && !TypesFirstPage.Contains(type.ParentId))
                    types.Add(type);
            }
            Table t = RecordsTable(pg, types);
            AppendInitials(pg, t);
            for(int row = 0; row < t.Rows.Count; row++) {
                for(int col = 0; col < t.Columns.Count; col++) {
                    var item = t.GetItem(col, row);
                    if(item != null && item.ColSpan == 1)
                        item.CellStyle.outerBorderWidth_ = 0.01f;
                }
            }

            pg.Table.Append("\n");

            t = pg.Table.AppendTable();
            t.Append("Notable Activities/Date/Comment",
                style, "         ",
                "",
                "Member Name:", style,
                client_.LastName + ", " + client_.FirstName, styleData,
                "             ", "",
                (DTime.Months[apr_.Month - 1] + "      " + apr_.Year.ToString()), style);
            t.SetColumnWidth(Table.Column.SizePolicy.Fit, 0, 2, 4);

            // Note date comes from apr_.Date with "/" as the separator, not from the first of the
            // month.
            pg.Table.Append("\n" + DTime.ToMMddyyyy(apr_.Date, "/"), styleBold);
            t = pg.Table.AppendTable();
            // Column 0 is a narrow indent and column 1 is the wide, bordered note box.
            t.AddColumns();
            t.Columns[1].Width = 8.44f;
            t.Columns[0].Width = 0.5f;
            // The initials are added in parentheses only when non-empty; for example, "AB" gives
            // the comment followed by "  (AB)".
            t.Add(1, 0, apr_.Comment + ((NoteInitials == null || NoteInitials.Length==0) ? "" : "  (" + NoteInitials + ")"),
               styleComment.Resize(-2));
            t.GetItem(1, 0).CellStyle.outerBorderWidth_ = 0.01f;
            t.GetItem(1, 0).WidthPolicy = Item.SizePolicy.Expand;
            pg.Table.Append("\n\n\n", style);
            t = pg.Table.AppendTable();
            // The three participation values are placed as cell content in a right-aligned bold
            // style, each next to its label.
            t.Append(
                new object[] {
                "Overall Level of Participation for current month", style,
                apr_.Maintained, styleCheck,
                "Maintained", style,
                apr_.Improved, styleCheck,
                "Improved", style,
                apr_.Declined, styleCheck,
                "Declined", style,
                "",
                }
            );
            t.SetColumnWidth(Table.Column.SizePolicy.Fit, 0, 2, 4, 6);
            pg.Table.Append("Overall Staff Signatures:\n\n\n", style);

            t = pg.Table.AppendTable();
            t.DefaultColumnSizePolicy = Table.Column.SizePolicy.Fit;

            // Sign by the Nurse
            Nurse nurse = Nurse.Find(client_.getUInt("Nurse"));
            // With no nurse found, the name is printed as a fill-in line and the signature is
            // hidden. With a nurse, the signature is hidden unless the current user is that
            // nurse's user.
            PrintSignatureInfo psi = new PrintSignatureInfo {
                Title = "RN",
                Page = 2,
                Name = nurse == null ? "" : nurse.Name,
                PrintTimeStamp = true,
                PrintName = nurse == null,
                Hidden = nurse == null || CMN.User.Current.Id != nurse.UserId
            };
            Behavior.Signatures.Add(psi);
            // With a nurse, the name is plain text; without one, a name placeholder is used so it
            // can be filled in.
            if(nurse != null)
                t.Append("RN", nurse.Name, psi.SignPlace("_________________________", 0.4f), "        Date:", psi.TimePlace("_________________________", 0.05f), style.Center);
            else
                t.Append("RN", psi.NamePlace("_______________________", 0.05f), psi.SignPlace("_________________________", 0.4f), "        Date:", psi.TimePlace("_________________________", 0.05f), style.Center);

            // Caregiver signature
            PrintSignatureInfo psi2 = new PrintSignatureInfo {
                Title = "Caregiver",
                Page = 2,
                Name = CMN.User.Current.Name,
                PrintTimeStamp = true
            };
            // The caregiver is always the current user, and this signature is never marked hidden.
            Behavior.Signatures.Add(psi2);
            t.Append("", CMN.User.Current.Name, psi2.SignPlace("_________________________", 0.4f,-0.05f), "        Date:", psi2.TimePlace("_________________________",-0.01f), style.Center);

            // Driver signature
            DateTime month = new DateTime((int)apr_.Year, (int)apr_.Month, 1);
            // Picks one of two fixed names, depending on whether the report month is before or
            // after a cutoff month.
            var names = month >= new DateTime(2018, 4, 1) ? "Maria Lopez" : "John Carter";
            // At the "telbelia" facility, the driver line carries the fixed name and the signature
            // is hidden. Other facilities print a blank name line and a visible signature place.
            PrintSignatureInfo psi3 = new PrintSignatureInfo {
                Title = "Driver",
                Page = 2,
                Name = (Company.Current.Facility == "telbelia" ? names : ""),
                PrintTimeStamp = true,
                PrintName = (Company.Current.Facility != "telbelia"),
                Hidden = (Company.Current.Facility == "telbelia")
            };
            // At the facility checked here, the fixed name is printed as plain text and the
            // signature is hidden. Elsewhere, a blank name place is printed and the signature
            // stays visible.
            Behavior.Signatures.Add(psi3);
            if(Company.Current.Facility != "telbelia")
                t.Append("", psi3.NamePlace("____________________", 0.05f),
                    psi3.SignPlace("_________________________", 0.4f, 0f), "        Date:",
                    psi3.TimePlace("_________________________", -0.03f), style.Center);

            else t.Append("", names, psi3.SignPlace("_________________________", 0.4f,-0.05f), "        Date:", psi3.TimePlace("_________________________"), style.Center);


        }

        /// <summary>
        /// Clears any earlier pages so repeated calls do not stack pages. Page 1 must come first
        /// because it fills the visit and signature maps that page 2 reads.
        /// </summary>
        public override void Create() {
            Pages.Clear();
            CreatePage1();
            CreatePage2();
        }
    }
}
