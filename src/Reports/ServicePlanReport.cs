/*
 * Builds a six-page landscape client care plan printout from a Client and a ServicePlan, laying
 * each page out as nested tables of label and value cells. The constructor stores both objects and
 * then registers one print request and three signature slots; the page builders later ask those
 * same slot objects for initials, signature and name places. Create clears the pages and calls one
 * builder per zero-based page index, optionally filtered by PrintedPages. Plan values are read by
 * string key through getValue, RecordValue and Record, and several builders replace a missing
 * value with a single space so the bordered cell still renders.
 */
using Description;
using TELBELIA.Persistence;
using TELBELIA.Persistence.Linq;
using TELBELIA.Ext.Forms;
using TELBELIA.Persistence.Facade.Cloud.Common;
using TELBELIA.PrintService;
using TELBELIA.Persistence.Description.Drawing;
using TELBELIA.Material;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Common.Report.Tool3;

namespace Reports
{
    public class ServicePlanReport : Document
    {
        /// <summary>
        /// One-based numbers of the pages Create should build. When the list is empty all six pages
        /// are built, and numbers outside 1 to 6 match no page and have no effect.
        /// </summary>
        public List<int> PrintedPages = new List<int>();

        #region Berhavior
        /// <summary>
        /// Kept after being added to Behavior.Signatures so PageHospital and CreatePage4 can ask
        /// the same objects for their initials, signature and name places.
        /// </summary>
        private PrintSignatureInfo HospitalSignature;
        private PrintSignatureInfo RNSignature1;
        private PrintSignatureInfo RNSignature2;

        public override string Name
        {
            get { return "Service Plan report"; }
        }

        /// <summary>
        /// Reads client_ and ccp_, so it must run after the constructor has assigned them. It adds
        /// exactly one file request and three signature slots, and every slot starts with the
        /// current user's name and initials.
        /// </summary>
        private void InitializePrintBehavior()
        {
            CreateFileRequest cdr = new CreateFileRequest { FormCode = "EVNENIAClientCarePlan" };
            // The title has the form "CCP <plan date as MM-dd-yyyy> <client full name>", and the
            // effective date is the plan date with the time dropped.
            cdr.Title = string.Format("CCP {0} {1}", ccp_.Date.Value.ToString("MM-dd-yyyy"), client_.FullName);
            cdr.EffectiveDate = ccp_.Date.Value.Date;
            cdr.Medicaid = client_.Medicaid;
            // Six matches the fixed page count that Create loops over.
            cdr.PageCount = 6;
            cdr.Username = CMN.User.Current.Name;
            cdr.UserEMail = CMN.User.Current.Email;
            cdr.DepartmentKey = Company.Current.Facility.ToUpper();

            Behavior.PdfInfoList.Add(cdr);
            Behavior.SetType(PrintBehaviorType.Default);

            // Page 5 here and page 4 on the RN slots match the one-based positions of PageHospital
            // and CreatePage4 in Create's fixed order when all pages are built.
            Behavior.Signatures.Add(HospitalSignature = new PrintSignatureInfo
            {
                Title = "Hospital Information signature",
                Page = 5,
                Name = CMN.User.Current.Name,
                Initials = CMN.User.Current.Initials,
                PrintInitials = true,
                PrintName = true
            });

            // Both RN slots share page 4 and are told apart only by object. CreatePage4 draws
            // RNSignature1 in row 0 and RNSignature2 in row 3 of its signature grid.
            Behavior.Signatures.Add(RNSignature1 = new PrintSignatureInfo
            {
                Title = "RN signature 1",
                Page = 4,
                Name = CMN.User.Current.Name,
                Initials = CMN.User.Current.Initials,
                PrintInitials = true,
                PrintName = true
            });

            Behavior.Signatures.Add(RNSignature2 = new PrintSignatureInfo
            {
                Title = "RN signature 2",
                Page = 4,
                Name = CMN.User.Current.Name,
                Initials = CMN.User.Current.Initials,
                PrintInitials = true,
                PrintName = true
            });
        }
        #endregion

        #region Data
        private Client client_ = null;
        private ServicePlan ccp_ = null;

        // Graphics data
        Pen pen = new Pen(Brushes.Black, 0.01f);

        // Styles
        static Style styleTitle = new Style("fontName:Arial;fontSize:14;align:center");
        /// <summary>
        /// These styles are static, so all report instances share them. Call sites get variants
        /// through Bold, Right, Center or Resize.
        /// </summary>
        static Style styleSubTitle = new Style("fontName:Arial;fontSize:11;fontStyle:bold");

        static Style styleChapter = new Style("fontName:Arial;fontSize:11;");

        static Style styleSimple = new Style("fontName:Tahoma;fontSize:10");
        static Style styleSmall = new Style("fontName:Tahoma;fontSize:9");

        static Style styleData = new Style("fontName:Tahoma;fontSize:10;fontStyle:bold");
        static Style styleSmallData = new Style("fontName:Tahoma;fontSize:9;fontStyle:bold");
        #endregion

        #region Constructor
        /// <summary>
        /// Both fields are assigned before InitializePrintBehavior because it reads the plan date
        /// and the client's name and Medicaid number.
        /// </summary>
        public ServicePlanReport(Client c, ServicePlan ccp)
        {
            client_ = c;
            ccp_ = ccp;
            this.Landscape = true;
            InitializePrintBehavior();
        }
        #endregion

        #region Create Methods
        /// <summary>
        /// Pages are cleared first, so calling Create again rebuilds the page set from scratch. For
        /// example, PrintedPages {2, 5} builds only index 1 (Create19) and index 4 (PageHospital),
        /// in that order.
        /// </summary>
        public override void Create()
        {
            Pages.Clear();
            for (int pg = 0; pg < 6; pg++)
            {
                if (PrintedPages.Count == 0 || PrintedPages.Contains(pg + 1))
                {
                    CreatePage(pg);
                }
            }
        }

        /// <summary>
        /// Maps a zero-based index to its builder. Each builder adds its own page, and an index
        /// outside 0 to 5 adds nothing.
        /// </summary>
        private void CreatePage(int pg)
        {
            switch (pg)
            {
                case 0:
                    CreateTitlePage();
                    break;

                case 1:
                    Create19();
                    break;

                case 2:
                    Create20();
                    break;

                case 3:
                    CreatePage4();
                    break;

                case 4:
                    PageHospital();
                    break;

                case 5:
                    PageInjures();
                    break;

            }
        }

        /// <summary>
        /// Lays out a header row and seven blank rows, 0.8 tall with outer borders, for handwritten
        /// hospital stays. A second table below holds the hospital signature slot.
        /// </summary>
        private void PageHospital()
        {
            var page = AddPage();
            var table = page.Table.AppendTable();
            table.Append("Hospital", "Admission Date", "Reason", "D/C date", "Supervisory Visit Date", "RN Signature");
            table.SetBorder(0, RectangleStyle.Border.Outer, 0.01f);
            // Gives width 2.0 to columns 0 and 2, the hospital and reason columns.
            table.SetColumnWidth(2.0f, Table.Column.SizePolicy.Default, 0, 2);
            for (int i = 1; i < 8; i++)
            {
                table.Append(" ", " ", " ", " ", " ", " ");
                table.SetBorder(i, RectangleStyle.Border.Outer, 0.01f);
                table.Rows[i].Height = 0.8f;
            }

            table.Append("\n\n", 5);
            table = page.Table.AppendTable();

            // Labels sit in columns 0, 2 and 4, which the next line sizes to their content. The
            // slot placeholders sit in columns 1, 3 and 5.
            table.Append("Initials:", HospitalSignature.InitialsPlace("______________", 0.05f), "Signature:", HospitalSignature.SignPlace("______________", 0.5f, -0.1f), "Name", HospitalSignature.NamePlace("______________", 0.05f));
            table.SetColumnWidth(Table.Column.SizePolicy.Content, 0, 2, 4);
        }

        /// <summary>
        /// Lays out a title row and a three-column header, followed by eleven blank rows 0.6 tall
        /// for handwritten fall or injury entries.
        /// </summary>
        private void PageInjures()
        {
            var page = AddPage();
            var table = page.Table.AppendTable();
            table.Append("Falls/Injures:");
            table.Append("Date", "Description", "RN Initials");
            table.SetColumnWidth(2.0f, Table.Column.SizePolicy.Default, 0, 2);
            for (int i = 1; i < 12; i++)
            {
                table.Append(" ", " ", " ");
                table.SetBorder(i, RectangleStyle.Border.Outer, 0.01f);
                table.Rows[i].Height = 0.6f;
            }

            table.Append("\n", 3);
        }
        /// <summary>
        /// Builds the fourth page from sections 21 to 29: text values from the plan, a row of diet
        /// checkboxes, fixed instructions and goals, and a grid holding both RN signature slots.
        /// </summary>
        private void CreatePage4()
        {
            var page = AddPage();
            page.Table.Append("21. Client's medications: ", styleSimple, "See Medication Profile", styleData);
            // A value cast with as string becomes null whenever the stored value is not a string.
            // Stretch on the second returned item lets the value cell take the spare width.
            page.Table.Append("22. Special needs: ", styleSimple, ccp_.getValue("s_needs") as string, styleData)[1].WidthPolicy = Item.SizePolicy.Stretch;
            page.Table.Append("23. DME needs: ", styleSimple, ccp_.getValue("s15") as string, styleData);
            page.Table.Append("24. Diet: ", styleSimple, ccp_.getValue("s16") as string, styleData);

            // The table is nested at column 1 of the next free row, which places the diet
            // checkboxes directly under the diet value.
            var checkboxes = page.Table.AddTable(1, page.Table.Rows.Count);

            // A diet box is ticked only when its record value is exactly "1". Labels and boxes
            // alternate, so the labels fall in even columns 0 to 10, which the next statement
            // sizes to content.
            checkboxes.Append(
                "Diabetic:", styleSimple.Right, (ccp_.RecordValue("bdiet_1") == "1"),
                "Low Sodium:", styleSimple.Right, (ccp_.RecordValue("bdiet_2") == "1"),
                "Low Fat / Low Cholesterol:", styleSimple.Right, (ccp_.RecordValue("bdiet_3") == "1"),
                "Renal:", styleSimple, (ccp_.RecordValue("bdiet_4") == "1"),
                "Regular:", styleSimple.Right, (ccp_.RecordValue("bdiet_5") == "1"),
                "Other:", styleSimple.Right, (ccp_.RecordValue("bdiet_6") == "1")
            );
            checkboxes.SetColumnWidth(Table.Column.SizePolicy.Content, 0, 2, 4, 6, 8, 10);

            page.Table.Append("25. Nutritional needs: ", styleSimple, ccp_.getValue("s17") as string, styleData);

            // Fixed wording that prints the same on every plan. Unlike the rows above it, it does
            // not come from ccp_.
            string default1 =
                "- Call 911 in case of Client's fall, injury, or any other life threatening emergency.\n" +
                "- Always report any changes in Client's condition to the Supervising RN immediately.\n" +
                "- Promote Client's safety and report any safety hazards in Client's environment to your Supervisor.\n" +
                "- Always consult with your Supervisor and obtain prior authorization before making any changes in Client's schedule for any reason." +
                "\n- Please contact your Supervisor at (555) 010-0123 should you have any questions about Client's care.";
            page.Table.Append("26. Specific instructions: ", styleSimple, default1, styleSimple)[1].WidthPolicy = Item.SizePolicy.Stretch;
            page.Table.Append("27. Goals and objectives of services:", styleSimple, "Provide supportive services so that the Client may maintain an optimal level of independent functioning at home. Keep client safe and comfortable in a homelike setting with assistance of family and Home Care Agency’s caregivers.", styleSimple)[1].WidthPolicy = Item.SizePolicy.Stretch;
            // These two values are passed uncast, unlike the rows above, so a non-string value is
            // not turned into null here.
            page.Table.Append("28.1 Discharge Plan from CM's order:", styleSimple, ccp_.getValue("s28_1"), styleData)[1].WidthPolicy = Item.SizePolicy.Stretch;
            page.Table.Append("28.2 D/C Plan from Client's/Family's\n        member info:", styleSimple, ccp_.getValue("s28_2"), styleData)[1].WidthPolicy = Item.SizePolicy.Stretch;
            page.Table.Columns[0].WidthPolicy = Table.Column.SizePolicy.Content;

            // Blank lines that separate the care sections from the signature block.
            page.Table.Append("\n\n\n");

            // The row count is captured before anything is added. This keeps the section 29 label
            // in column 0 and the signature grid in column 1 of the same row r.
            int r = page.Table.Rows.Count;
            page.Table.Add(0, r, "29.Provider RN(s):", styleSimple);

            checkboxes = page.Table.AddTable(1, r);

            // The loop visits only indexes 0, 2 and 4, so the empty entries just keep those
            // indexes aligned. The padding spaces widen the captions.
            var headers = new[] { "    Initials   ", "", "     Signature                          ", "", "     Name                  " };
            for (int i = 0; i < headers.Length; i += 2)
            {
                //cell
                checkboxes.Add(i, 0, (i == 0 ? RNSignature1.InitialsPlace("________________", 0.05f) : (i == 2 ? RNSignature1.SignPlace("________________", 0.5f, -0.1f) : (i == 4 ? RNSignature1.NamePlace("________________", 0.05f) : " "))), "");
                checkboxes.Add(i, 1, headers[i], styleSimple);

                checkboxes.Add(i, 2, "\n\n\n\n" , "");

                //cell
                checkboxes.Add(i, 3, (i == 0 ? RNSignature2.InitialsPlace("________________", 0.05f) : (i == 2 ? RNSignature2.SignPlace("________________", 0.5f, -0.1f) : (i == 4 ? RNSignature2.NamePlace("________________", 0.05f) : " "))), "");
                checkboxes.Add(i, 4, headers[i], styleSimple);
            }
        }

        private void CreateTitlePage()
        {
            var page = AddPage();

            string pcp = ccp_.getValue("pcp") as string;

            List<string> icdCodes = new List<string>();
            // The client state at the plan date supplies both the ICD codes and the EVNENIA level.
            // With no state, the diagnosis line is empty and the level prints as 0.
            ClientState state = client_.GetState(ccp_.Date.Date);
            if (state != null)
            {
                List<KeyValuePair<string, string>> codes = client_.ICDCodes(state, ccp_.Date.Date);
                // Each code prints as "Key (Value)". A space before a newline collapses to one
                // space and any other newline is removed, so a value "foo \nbar" prints as "foo
                // bar".
                icdCodes.AddRange(codes.Select(c => c.Key + " (" + c.Value.Replace(" \n", " ").Replace("\n", "") + ")"));
            }

            string dayLine = ccp_.getValue("l5") as string;
            // Splitting on "; " drops empty pieces. With more than three pieces the line breaks
            // after the third, so "Mon; Tue; Wed; Thu; Fri" becomes "Mon; Tue; Wed" over "Thu;
            // Fri".
            List<string> dayLineParts = new List<string>(dayLine.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries));
            if (dayLineParts.Count > 3)
            {
                dayLine = string.Join("; ", dayLineParts.GetRange(0, 3).ToArray()) + "\n" + string.Join("; ", dayLineParts.GetRange(3, dayLineParts.Count - 3).ToArray());
            }

            //---------title
            page.Table.Append("CLIENT CARE PLAN", styleTitle.Bold, 2);
            // Entries come in groups of four: label, label style, value and value style. The loop
            // below appends one row per group, twelve rows in all, and the twelfth row's value is
            // left empty because the codes follow on their own row.
            var c1 = new object[] { 
                        "1. Client's name:", styleSimple, ccp_.getValue("l1"), styleData, 
                        "2. Medicaid #:", styleSimple, ccp_.getValue("l2"), styleData, 
                        "3. Service Provider: ", styleSimple, Company.Current.Name, styleSubTitle, 
                        "4. Services provided: ", styleSimple, "ADULT DAY CARE SERVICES", styleSubTitle, 
                        "5. Times of Services: ", styleSimple, dayLine, styleData, 
                        "6. Frequency of services: ", styleSimple, ccp_.getValue("l6"), styleData, 
                        "7. Duration of services: ", styleSimple, ccp_.getValue("l7"), styleData, 
                        "8. Total service hours per week: ", styleSimple, ccp_.getValue("l8"), styleData, 
                        "9. Effective date of service plan: ", styleSimple, ccp_.getValue("l9_1") + " to " + ccp_.getValue("l9_2"), styleData, 
                        "10. Date initial plan is created: ", styleSimple, ccp_.getValue("l10") + "                        Last F/U:" + DTime.ToMMddyyyy(client_.GetFollowUp(ccp_.Date.Date), "/"), styleData, 
                        "11. Client’s PCP’s name: ", styleSimple, pcp, styleData, 
                        "12. Client’s Medical diagnosis: ", styleSimple, "", styleSimple };
            page.Table.Append(" ");
            for (int i = 0; i < c1.Length; i += 4)
            {
                // Values pass through as string, so a non-string getValue result such as a date
                // object becomes null rather than text.
                page.Table.Append(c1[i] as string, c1[i + 1] as Style, c1[i + 2] as string, c1[i + 3] as Style)[1].WidthPolicy = Item.SizePolicy.Stretch;
            }

            string icd = string.Join(", ", icdCodes.ToArray());
            // Text under 300 characters keeps the base style because the ratio is reset to 0. At
            // 450 characters the ratio is 1.5, so Resize receives -1.5; the offset grows with the
            // length.
            float f = icd.Length / (float)300;
            if (f < 1) f = 0;
            page.Table.Append(icd, styleData.Resize(-f), 2)[0].WidthPolicy = Item.SizePolicy.Stretch;
            // Fixes the label column at 2.5, which keeps all the numbered labels in one aligned
            // column.
            page.Table.Columns[0].Width = 2.5f;

            page.Table.Append(" ", "EVNENIA Level: " + (state == null ? 0 : state.EVNENIALevel), styleSmall.Right);

            // Spans both page columns, and columns without a fixed width stretch. Row 0 holds the
            // six headers and row 1 holds one nested table per column.
            var info = page.Table.AppendTable();
            info.DefaultColumnSizePolicy = Table.Column.SizePolicy.Stretch;
            info.ColSpan = 2;

            string[] l3 = new string[] { 
                "13.Problem", 
                "14.Approach", 
                "15. Goal", 
                "16. Care Plan\nUpdate Date", 
                "17.Care Plan\nTarget Date", 
                "18.RN Initials" 
            };
            for (int i = 0; i < l3.Length; i++)
            {
                info.Add(i, 0, l3[i], styleSmallData.Center);
                info.GetItem(i, 0).CellStyle.outerBorderWidth_ = 0.01f;
            }


            // Only the first three columns get fixed widths; the date and initials columns share
            // what remains.
            info.Columns[0].Width = 1.5f;
            info.Columns[1].Width = 2.0f;
            info.Columns[2].Width = 2.0f;

            //--problem
            var problem = info.AddTable(0, 1);
            // Holds three problem blocks, each a label followed by the plan value, for "Alteration
            // in" and "Related to" under a), b) and c).
            problem.Width = 1.5f;
            string[] parts;
            parts = new[] { 
                        "a)Alteration in:", ccp_.RecordValue("s20_aa"), 
                        "Related to:", ccp_.RecordValue("s20_ar"), 
                        "b)Alteration in:", ccp_.RecordValue("s20_ba"), 
                        "Related to:", ccp_.RecordValue("s20_br"), 
                        "c)Alteration in:", ccp_.RecordValue("s20_ca"), 
                        "Related to:", ccp_.RecordValue("s20_cr")
                    };
            // Odd indexes are plan values and get the bold small style. A value of 50 or more
            // characters is shrunk by its length divided by 50, so 100 characters gives
            // Resize(-2).
            for (int ii = 0; ii < parts.Length; ii++)
            {
                Style s = styleSmall;
                float f1 = 0;
                if (ii % 2 == 1)
                {
                    s = styleSmallData;
                    f1 = parts[ii].Length / (float)50;
                }
                if (f1 < 1) f1 = 0;
                problem.Add(0, ii, parts[ii], s.Resize(-f1))[0].WidthPolicy = Item.SizePolicy.Stretch;

                // Only labels get a top border, which draws a separating line above each label and
                // value pair.
                if (ii % 2 == 0) problem.GetItem(0, ii).CellStyle.topBorderWidth_ = 0.01f;
            }
            problem.ItemBorders.outerBorderWidth_ = 0.01f;

            //------approach
            parts = new[] { 
                            "Assist Client with specific tasks listed in Section 20 of this Care Plan in order to achieve set goals.",
                            "Strictly follow the frequency for all services in order to assist Client to reach set goals.",
                            "Provide EVNENIA Services according to frequency specified in Sections 6,7 of this Care Plan.",
                        };

            // Column 1 stacks the three fixed approach sentences, then the monitoring checkboxes,
            // then the RN check note, each in its own row.
            var app = info.AddTable(1, 1);
            app.Width = 2.0f;

            for (int ii = 0; ii < parts.Length; ii++)
            {

                app.Add(0, ii, parts[ii], styleSmall)[0].WidthPolicy = Item.SizePolicy.Stretch;
                app.GetItem(0, ii).CellStyle.topBorderWidth_ = 0.01f;
                app.GetItem(0, ii).CellStyle.leftBorderWidth_ = 0.01f;
                app.GetItem(0, ii).CellStyle.rightBorderWidth_ = 0.01f;

            }

            // The table is nested in the row after the three sentences, because app.Rows.Count is
            // read once they have been added.
            var monitoringData = app.AddTable(0, app.Rows.Count);
            monitoringData.Width = 1.9f;

            monitoringData.Append("Medical monitoring:", styleSmall, 7);

            var obp = ccp_.Record("b20_bp");
            var ohr = ccp_.Record("b20_hr");
            var orr = ccp_.Record("b20_rr");
            var obs = ccp_.Record("b20_bs");
            var opsox = ccp_.Record("b20_psox");
            var ow = ccp_.Record("b20_w");
            var ot = ccp_.Record("b20_t");

            // A box is ticked only when the record exists and its value is exactly "1"; a missing
            // record leaves it unticked.
            monitoringData.Append(" ", obp != null && obp.Value == "1", styleSmall, "BP", styleSmall, " ", ohr != null && ohr.Value == "1", styleSmall, "HR", styleSmall, " ");
            monitoringData.Append(" ", orr != null && orr.Value == "1", styleSmall, "RR", styleSmall, " ", obs != null && obs.Value == "1", styleSmall, "BS", styleSmall, " ");
            monitoringData.Append(" ", opsox != null && opsox.Value == "1", styleSmall, "PsOx", styleSmall, " ", ow != null && ow.Value == "1", styleSmall);
            // The Weight label goes in at column 5 of row 3, the row just appended, beside its
            // checkbox, because that Append ends on the checkbox.
            monitoringData.Add(5, 3, "Weight", styleSmall, " ");
            monitoringData.Append(" ", ot != null && ot.Value == "1", styleSmall, "T", styleSmall, 3);

            // Columns 0 and 6 are narrow 0.1 margins, and the checkbox and label columns size to
            // their content.
            monitoringData.SetColumnWidth(0.1f, Table.Column.SizePolicy.Default, 0, 6);
            monitoringData.SetColumnWidth(Table.Column.SizePolicy.Content, 1, 2, 4, 5);
            monitoringData.CellStyle.outerBorderWidth_ = 0.01f;

            // Read after the monitoring table is nested, so the note lands in the row below it.
            var last = app.Rows.Count;

            app.Add(0, last, "Checked by RN.\nLevel 1 - 1 x week\nLevel 2 - 2 x week", styleSmall);

            app.ItemBorders.outerBorderWidth_ = 0.01f;

            //----goals
            parts = new[] { 
                "Facilitate proper treatment.",
                "Promote physical, cognitive and emotional health.",
                "Prevent institutionalization",
                "Strengthen support  system.",
                "Provide safe environment.",
                "Assure proper hygiene."
            };

            // Column 2 lists the six fixed goals, one bordered row each, with each row as tall as
            // its content.
            var goals = info.AddTable(2, 1);
            goals.Width = 2.0f;
            goals.DefaultRowSizePolicy = Table.Row.SizePolicy.Content;


            for (int ii = 0; ii < parts.Length; ii++)
            {
                goals.Add(0, ii, parts[ii], styleSmall)[0].WidthPolicy = Item.SizePolicy.Stretch;
                goals.GetItem(0, ii).CellStyle.outerBorderWidth_ = 0.01f;
            }

            //----last Review
            var last_review = info.AddTable(3, 1);
            // Gives twelve bordered "/      /" slots to fill by hand. The re-assessment and RN
            // initials columns below repeat the same pattern so their rows line up.
            last_review.DefaultRowSizePolicy = Table.Row.SizePolicy.Content;
            for (int i = 0; i < 12; i++)
            {
                last_review.Add(0, i, "/      /", styleSimple.Center);
                last_review.GetItem(0, i).CellStyle.outerBorderWidth_ = 0.01f;
            }

            //----Re-assessment Date
            var reassessment_date = info.AddTable(4, 1);
            reassessment_date.DefaultRowSizePolicy = Table.Row.SizePolicy.Content;
            for (int i = 0; i < 12; i++)
            {
                reassessment_date.Add(0, i, "/      /", styleSimple.Center);
                reassessment_date.GetItem(0, i).CellStyle.outerBorderWidth_ = 0.01f;
            }

            var rnInit = info.AddTable(5, 1);
            rnInit.DefaultRowSizePolicy = Table.Row.SizePolicy.Content;
            for (int i = 0; i < 12; i++)
            {
                rnInit.Add(0, i, " ", styleSimple.Center);
                rnInit.GetItem(0, i).CellStyle.outerBorderWidth_ = 0.01f;
            }

            // Setting the same 3.0 height on every nested column keeps the grid's bottom edge
            // even, whatever each column holds.
            problem.Height = goals.Height = last_review.Height = reassessment_date.Height = rnInit.Height = 3.0f;
            app.Height = 3.0f;

            info.ItemBorders.outerBorderWidth_ = 0.01f;
        }

        /// <summary>
        /// Builds section 19 as a two-column bordered list. Each limitation label sits in column 0
        /// and its plan value in column 1.
        /// </summary>
        public void Create19()
        {

            var page = AddPage();
            // Entries are label and key pairs. A null key marks a section heading, and a bracketed
            // key names the plan field to show.
            string[] rows = { 
                            "19. Functional status/limitations:", null, 
                            "Hearing:",                                 "[s18_1]",
                            "Vision:",                                  "[s18_2]",
                            "Speech:",                                  "[s18_3]",
                            "Mobility:",                                "[s18_4]",                                
                            "Eating, chewing and swallowing:",          "[s18_5]",
                            "Breathing:",                               "[s18_6]",
                            "Cognitive abilities:",                     "[s18_7]",                                
                            "Grooming:",                                "[s18_8]",                              
                            "Ability to dress upper body:",             "[s18_9]",                                
                            "Ability to dress lower body:",             "[s18_10]",                                
                            "Bathing:",                                 "[s18_11]",
                            "Toileting:",                               "[s18_12]",  
                            "Planning and preparing light meals:",      "[s18_13]",  
                            "Transportation:",                          "[s18_14]",
                            "Laundry:",                                 "[s18_15]",                                
                            "Housekeeping:",                            "[s18_16]",
                            "Shopping:",                                "[s18_17]",                                
                            "Ability to use telephone:",                "[s18_18]",  
                            "Management of oral medications:",          "[s18_19]"  };

            for (int i = 0; i < rows.Length; i += 2)
            {
                int row = page.Table.Rows.Count;

                page.Table.Add(0, row, rows[i], styleData);
                page.Table.GetItem(0, row).CellStyle.outerBorderWidth_ = 0.01f;

                // A heading spans both columns and has no value cell.
                if (rows[i + 1] == null)
                {
                    page.Table.GetItem(0, row).ColSpan = 2;
                }
                else
                {
                    // The brackets are stripped to form the lookup key, so "[s18_1]" reads field
                    // "s18_1". A missing or non-string value prints as one space so the bordered
                    // cell still appears.
                    string value = ccp_.getValue(rows[i + 1].Replace("[", "").Replace("]", "")) as string;
                    if (value == null) value = " ";
                    page.Table.Add(1, row, value, styleSimple)[1].WidthPolicy = Item.SizePolicy.Stretch;

                    page.Table.GetItem(1, row).CellStyle.outerBorderWidth_ = 0.01f;
                }
                // Sizes column 0 to its content, so the value column takes what is left.
                page.Table.SetColumnWidth(Table.Column.SizePolicy.Content, 0);
            }
        }

        /// <summary>
        /// Builds section 20, the task list, in two side-by-side halves. Entries are first
        /// collected as key and text pairs: a null key marks a numbered parent heading, and a
        /// "care_&lt;id&gt;" key marks a child task whose mark comes from the plan.
        /// </summary>
        public void Create20()
        {
            List<string> items = new List<string>();
            int counter = 0;
            ClientState state = client_.GetState(ccp_.Date.Date);
            // A missing client state gives level 0, which suppresses the "x week" suffix below.
            uint state_level = state == null ? 0 : state.EVNENIALevel;
            foreach (Care.CareType t in Care.CareType.Parents)
            {
                // Only parents whose CSP is "p" are listed. Their numbering counts just these
                // parents, so skipped parents leave no gaps.
                if (t.CSP == "p")
                {
                    counter++;
                    items.Add(null);

                    string name = t.Name;
                    // A parent with Schedule "L" shows the client level, for example " (2 x
                    // week)". The housekeeping parent instead shows the home care company when
                    // that record is non-empty.
                    if (t.Schedule == "L")
                    {
                        if (state_level != 0) name += " (" + state_level + " x week)";
                    }
                    else if (t.Id == (uint)Care.CareType.IDs.HouseKeeping)
                    {
                        DataRecord rHomeCareCompany = ccp_.Record("s_homecompany");
                        if (rHomeCareCompany != null && rHomeCareCompany.Value != null && rHomeCareCompany.Value.Length > 0)
                        {
                            name = name + " (" + rHomeCareCompany.Value + ")";
                        }
                    }

                    items.Add(counter + ". " + name);

                    foreach (Care.CareType ct in Care.CareType.ChildrenOf(t.Id))
                    {
                        // Children with Schedule "hidden" are left out entirely. Each child added
                        // contributes one key and text pair.
                        if (ct.Schedule == "hidden") continue;

                        items.Add("care_" + ct.Id);

                        name = ct.Name;
                        if (ct.Comment.Length > 0) name = name + " (" + ct.Comment + ")";
                        items.Add(name);
                    }
                }
            }
            // The list holds pairs, so its count is even. When the number of pairs is odd, one
            // blank heading pair is added so both halves get the same number of pairs.
            if ((items.Count)%4!= 0)
            {
                items.Add(null);
                items.Add("");
            }

            // Set data
            var page = AddPage();
            string f = "20. Tasks are to be performed:\n" +
                        "* - EVERY VISIT, 1 - AS NEEDED(PRN), 2 - PER CLIENT/CAREGIVER REQUEST(PPR)," +
                        "3 - BY OTHER COMPANY, 4 - N/A";
            
            float rh=0.21f;
            // The legend fills row 0. The loop below starts its rows at k = 1.
            page.Table.Add(0, 0, f, styleSubTitle, 5)[0].WidthPolicy = Item.SizePolicy.Stretch;
            page.Table.GetItem(0, 0).CellStyle.outerBorderWidth_ = 0.01f;

            // Both half and the loop bound count list entries, not pairs. With 12 entries (6
            // pairs), half is 6, and i runs 0, 2, 4 over rows 1 to 3; each row pairs the pair at i
            // on the left with the pair at i + half on the right.
            int half = items.Count / 2;
            int k = 0;
            
            for (int i = 0; i < items.Count / 2; i += 2)
            {
               
                k++;

                if (items[i] == null)
                {
                    // A heading spans the two left columns, 0 and 1. The right half uses columns 3
                    // and 4, so column 2 stays a blank gap.
                    page.Table.Add(0, k, items[i + 1], styleData, 2)[0].CellStyle.outerBorderWidth_ = 0.01f;
                }
                else
                {
                    // The mark is the plan value for the child's key. A child type whose Schedule
                    // is "*" always shows "*", the legend's every-visit mark, whatever the plan
                    // holds.
                    string cb = ccp_.getValue(items[i]) as string;
                    if (items[i].StartsWith("care_"))
                    {
                        uint id = Convert.ToUInt32(items[i].Substring(5));
                        Care.CareType ct = Care.CareType.Items[id];
                        if (ct.Schedule == "*") cb = "*";
                    }

                    if (cb == null) cb = " ";

                    page.Table.Add(0, k, items[i + 1], styleSmall)[0].CellStyle.outerBorderWidth_ = 0.01f;
                    page.Table.Add(1, k, cb, styleChapter.Center)[1].CellStyle.outerBorderWidth_ = 0.01f;
                }

                // Same handling as the left side, shifted by half into columns 3 and 4.
                if (items[i + half] == null)
                {
                    page.Table.Add(3, k, items[i + 1 + half], styleData, 2)[3].CellStyle.outerBorderWidth_ = 0.01f;
                }
                else
                {
                    string cb = ccp_.getValue(items[i + half]) as string;
                    if (items[i + half].StartsWith("care_"))
                    {
                        uint id = Convert.ToUInt32(items[i + half].Substring(5));
                        Care.CareType ct = Care.CareType.Items[id];
                        if (ct.Schedule == "*") cb = "*";
                    }
                    if (cb == null) cb = " ";

                    page.Table.Add(3, k, items[i + 1 + half], styleSmall)[3].CellStyle.outerBorderWidth_ = 0.01f;
                    page.Table.Add(4, k, cb, styleChapter.Center)[4].CellStyle.outerBorderWidth_ = 0.01f;
                }
                // Every task row gets the same fixed height of 0.21.
                page.Table.Rows[k].Height = rh;
            }
            // Columns 1, 2 and 4 hold the single-character marks and the gap, so they get a fixed
            // width of 0.3.
            page.Table.SetColumnWidth(0.3f, Table.Column.SizePolicy.Default, 1, 2, 4);
        }

        /// <summary>
        /// Turns a field's item list into alternating value and style entries. Plain text uses
        /// styleSimple, and a bracketed name is looked up in the plan and drawn with styleData. For
        /// example, ["Hearing:", "[s18_1]"] gives "Hearing:", styleSimple, the value, styleData, "
        /// ", "-".
        /// </summary>
        public List<object> RecordToRow(DataRecord.Field f)
        {
            List<object> row = new List<object>();
            foreach (string data in f.Items)
            {
                if (data.StartsWith("[") && data.EndsWith("]"))
                {
                    string field = data.Replace("[", "").Replace("]", "");
                    DataRecord v = ccp_.Record(field);
                    // The prefix decides the form. A name starting with "s" gives the record text,
                    // or a space when the record is missing; "b" gives a checkbox that is true
                    // only for "1"; "lst" gives a string array joined one item per line; anything
                    // else gives the raw getValue result.
                    if (field.StartsWith("s"))
                    {
                        row.Add(v == null ? " " : v.Value);
                        row.Add(styleData);
                    }
                    else
                        if (field.StartsWith("b"))
                        {
                            row.Add((v != null && v.Value == "1"));
                            row.Add(styleData);
                        }
                        else
                            if (field.StartsWith("lst"))
                            {
                                row.Add(string.Join("\n", ccp_.getValue(field) as string[]));
                                row.Add(styleData);
                            }
                            else
                            {
                                row.Add(ccp_.getValue(field));
                                row.Add(styleData);
                            }

                    continue;
                }

                row.Add(data);
                row.Add(styleSimple);
            }
            // A fixed " " and "-" pair ends every row that is returned.
            row.Add(" ");
            row.Add("-");
            return row;
        }
        #endregion

    }
}
