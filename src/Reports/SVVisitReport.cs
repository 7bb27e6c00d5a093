/*
 * Prints a one-page supervisory visit form for one client and one SVVisit record, and files it as
 * a PDF with a nurse signature slot. The constructor registers the PDF metadata and the RN
 * signature with the inherited Behavior before anything is drawn. PrintPage then draws the company
 * header and builds one outer table whose numbered rows hold client data, vital signs, the
 * observation grid, the diet, hygiene, activity and mental status check rows, the health
 * questions, comments and a signature footer. Field values come from the visit's DFields (numeric
 * codes, where 1 is tested as checked in most places) and SFields (text), read by key, plus the
 * client's state and service plan on the visit date. The whole layout is built first and drawn by
 * a single Print call at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace Reports
{
    public class SVVisitReport : EVNENIA.PrintReportWithFilter
    {
        #region Private Fields
        #region Styles
        /// <summary>
        /// Style strings are semicolon-separated key:value pairs; in each object row a cell's text
        /// or value is followed by its style string. styleData and styleBold hold the same
        /// settings, and styleCheck right-aligns the bool cells.
        /// </summary>
        string style = "fontSize:8";          
        string styleSmall = "fontSize:6";          
        string styleBold = "fontSize:8;fontStyle:bold";
        string styleData = "fontSize:8;fontStyle:bold";
        string styleCheck = "fontSize:8;fontStyle:bold;align:right";
        #endregion Styles
        Pen pen = new Pen(Brushes.Black, 0.01f);
        #endregion Private Fields
        #region Public Constructors

        /// <summary>
        /// Kept as a field because the same instance is added to Behavior.Signatures in the
        /// constructor and asked for its SignPlace text in the PrintPage footer.
        /// </summary>
        private TELBELIA.PrintService.PrintSignatureInfo RNSignature;

        public SVVisitReport(Client c, SVVisit svisit):base("")
        {
            client_ = c;
            svisit_ = svisit;
            // PSS visits and EVNENIA visits are filed under different form codes, so the same report
            // class serves both kinds of visit.
            var f = new TELBELIA.Persistence.Facade.Cloud.Common.CreateFileRequest { FormCode = svisit_.IsPSS ? "PCSSupervisoryVisit" : "EVNENIASupervisoryVisit" };
            // The title is "SV ", the visit date as MM-dd-yyyy, then the client's full name.
            f.Title = string.Format("SV {0} {1}", svisit.Date.ToString("MM-dd-yyyy"),c.FullName);
            f.EffectiveDate = svisit.Date;
            f.Medicaid = c.Medicaid;
            // The file is described as a single page, which matches the signature placed on page 1
            // below.
            f.PageCount = 1;
            f.Username = CMN.User.Current.Name;
            f.UserEMail = CMN.User.Current.Email;
            // DepartmentKey is the current facility name upper-cased.
            f.DepartmentKey = Company.Current.Facility.ToUpper();
            var pdfInfo = f;
            Behavior.PdfInfoList.Add(pdfInfo);
            Behavior.SetType(TELBELIA.PrintService.PrintBehaviorType.PdfCheckin_OnlyPdfArchiveSavedSilently);
            // When the current remote user has no stored signature, the report is sent to the
            // printer and the PDF is not opened.
            if (TELBELIA.Persistence.Facade.Cloud.Common.RemoteUserFacade.CurrentUserSignature == null) {
                Behavior.Print = true;
                Behavior.OpenPdf = false;
            }
            // The RN signature goes on page 1 under the current user's name with a timestamp;
            // PrintPage reserves its place in the footer through SignPlace.
            RNSignature = new TELBELIA.PrintService.PrintSignatureInfo
            {
                Title = "RN signature",
                Page = (byte)1,
                Name = CMN.User.Current.Name,
                PrintTimeStamp=true
            };
            Behavior.Signatures.Add(RNSignature);

        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Builds rows in a fixed index order: 0 title, 1 name, 2 appearance and schedule, 3
        /// vitals, 4 legend, 5 observation grid, 6 allergies, 7 to 10 the check rows, 11 and 12
        /// health monitoring, 13 to 17 the numbered questions, then comments and the footer.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            // The start position is one eighth of PageBounds.Top; PrintPlainHeader advances top by
            // ref, so the outer table is placed under the header.
            float top = base.PageBounds.Top / 8f;

            // Two header styles for PrintPlainHeader, the first at 10pt and the second at 9pt.
            var customStyle = new[] {
                "fontName:Arial;fontSize:10;fontStyle:bold,italic",
                "fontName:Arial;fontSize:9;fontStyle:bold,italic"
            };

            // PSS visits print the PSS company's header info instead of the current company's.
            var headerCompany = svisit_.IsPSS ? Company.PSS : Company.Current;

            base.PrintPlainHeader(e, ref top, headerCompany.Info, customStyle);

            var table = new EVNENIA.Report.Tool2.Table();
            // The outer table starts at x 0.5, just below the header, spans 95% of the page width
            // and has no margin; occupiedPart is filled by Print at the end.
            table.Location = new PointF(0.5f, top + 0.1f);
            table.Width = base.PageBounds.Width * .95f;
            table.margin = 0;
            RectangleF occupiedPart = new RectangleF();

            table.AddObjectRow(0, 0, new object[] { "SUPERVISORY VISIT", "fontFamily:Arial;fontSize:9;fontStyle:bold;align:center" }, e.Graphics);
            // General appearance code: 1 ticks Good, 2 Fair, 3 Poor; any other value leaves all
            // three unticked.
            uint general = svisit_.getUInt("general");
            ClientState clientState = client_.GetState(svisit_.Date);
            string lvl = "";
            // The level shows only when a state exists for the visit date, its Level is non-null
            // and EVNENIALevel is positive; otherwise the cell stays blank.
            if (clientState!=null && clientState.Level!=null) {
                lvl= clientState.EVNENIALevel>0 ? clientState.EVNENIALevel.ToString():"";
            }
            string schedule = "";
            if (!svisit_.IsPSS)
            {
            #region EVNENIA
            // For EVNENIA visits the schedule text comes from the client's day-care week schedule
            // on the visit date; with no state or no schedule it stays empty.
            DayCareWeekSchedule dcws = clientState != null ? clientState.Schedule : null;
            if (dcws!=null) {
                schedule=dcws.DaysPerWeek;
                string sun_sat = "";
                // The day list follows the word "week": for "3 days a week (Mon, Wed, Fri)" start
                // points past "week" and the trimmed remainder gives "Schedule: Mon, Wed, Fri". If
                // "week" is absent IndexOf returns -1, so start is 3; if the text is not longer
                // than start it is kept without the "Schedule:" prefix.
                int start = schedule.IndexOf("week")+4;
                if (schedule.Length>start) {
                    schedule = "Schedule: "+ schedule.Substring(start).Trim(new char[] { ' ', '(', ')' });
                }
                if (dcws.SundaysInfo.Length > 0) {
                    sun_sat += "Sundays:" + dcws.SundaysInfo;
                }
                if (dcws.SaturdaysInfo.Length > 0) {
                    sun_sat += ", Saturdays:" + dcws.SaturdaysInfo;
                }
                // The trim drops the leading ", " when only Saturdays are set, so ", Saturdays:X"
                // becomes "Saturdays:X"; with neither set, the schedule text ends in a bare
                // newline.
                schedule += "\n"+ sun_sat.Trim(new char[] { '\n',' ',',',':' });
            }
            #endregion
            }
            else
            {
                #region PSS
                // PSS visits use the visit's own schedule text; Saturdays reads YES for any
                // nonzero PSSSaturdays and NONE for zero.
                string pssSchedule = svisit_.PSSSchedule;
                int saturdays = (int)svisit_.PSSSaturdays;
                schedule = "Schedule: " + pssSchedule;
                string sats = "Saturdays:" + (saturdays == 0 ? "NONE" : "YES");
                schedule += "\n" + sats.Trim(new char[] { '\n', ' ', ',', ':' });
            #endregion
            }
            // The four empty entries form two blank text/style pairs that separate the name from
            // the right-hand label.
            table.AddObjectRow(0, 1,
                new object[] {
                    "CLIENT'S NAME: ",style,
                    client_.LastName + " " + client_.FirstMidName,styleData,
                    "", "", "", "",
                    "MEDICAID # ",style,
		            client_.Medicaid,styleData
                }, e.Graphics, true);
            table.AddObjectRow(0, 2,
                new object[] {
                    "CLIENT'S GENERAL APPEARANCE: ",style,
                    general == 1,"align:right"," Good",style,
                    general == 2,"align:right"," Fair",style,
                    general == 3,"align:right"," Poor",style,
                    "","",
                    schedule,style,
                    "","",
                    "Level of Care",style,
                    lvl,styleData
                }, e.Graphics, true);
            // vitalNames[i - 1] labels field "vital" + i, so vital1 is T and vital7 is Weight;
            // this array's order must match the stored keys.
            string[] vitalNames = { "T", "BP", "HR", "RR", "BG", "PsOx", "Weight" };
            List<object> objs= new List<object>();
            objs.AddRange(new object[] {
                "Vital signs:  ",style
            });
            for (int i = 1; i <= 7; i++)
            {
                objs.Add( vitalNames[i - 1] + ":");
                objs.Add( style + ";align:right");
                objs.Add( svisit_.getString("vital" + i.ToString()));
                objs.Add( styleData);
            }
            // The row ends with the last visit date from field "dateSV", written as MM/dd/yyyy.
            objs.Add(
                "Last Visit:");
            objs.Add(
                style + ";align:right");
            objs.Add(
                DTime.ToMMddyyyy(svisit_.getDate("dateSV"),"/"));
            objs.Add(
                        styleData);
            var tmpTable = table.AddObjectRow(0, 3, objs.ToArray(), e.Graphics);
            // Each column of the vitals row is sized to its own cell in row 0, so the label, the
            // seven vital pairs and the last-visit pair each take the width of their text.
            foreach (EVNENIA.Report.Tool2.Table.Column c in tmpTable.Columns)
            {
                c.AdjustWidthByCell(0, e.Graphics);
            }
            // The three legend symbols are the ones printed for d-key codes 1, 2 and 3 in the grid
            // below.
            table.AddObjectRow(0, 4, new object[] { "OBSERVATION / ASSESSMENT:     (*) New problem     (+) Continuous problem     (±) Periodic problem", styleBold }, e.Graphics);
            // The observation grid is 8 columns by 22 rows, made of four pairs of a text column
            // and a narrow mark column.
            var obsTable = table.AddTable(0, 5, 8, 22);
            obsTable.Width = table.Width * 0.95f;
            obsTable.outerBorderWidth = 0.01f;
            obsTable.innerBorderWidth = 0.01f;

            // Mark columns are as wide as "+" in styleData; each text column gets a quarter of
            // what is left after one mark column, so a width of 7 with width2 0.1 gives 1.725 per
            // text column.
            float width2 = EVNENIA.Report.Tool1.EVNENIAReportTool1.GetSize(e, "+", styleData).Width;
            for (int c = 0; c < 4; c++)
            {
                obsTable.Columns[c * 2 + 1].Width = width2;
                obsTable.Columns[c * 2].Width = (obsTable.Width - width2) / 4;
            }
            // Every grid row is as tall as one line of "C" in styleData.
            float height = EVNENIA.Report.Tool2.Text.OneLineSize(e.Graphics, "C", styleData).Height;
            foreach (EVNENIA.Report.Tool2.Table.Row r in obsTable.Rows)
            {
                r.Height = height;
            }
            // Titles fill the grid column by column: y walks down the rows and, after the last
            // row, wraps to 0 while x moves two columns to the next text/mark pair. With 22 rows,
            // the 23rd title lands at x 2, y 0.
            int y = 0, x = 0;
            foreach (SVVisit.Title title in SVVisit.Titles)
            {
                EVNENIA.Report.Tool2.Table subTable = null;
                // A title with several items gets a one-row subtable in its text cell, with one
                // column per item; a single item is written straight into the grid cell.
                if (title.Items.Count > 1) {
                subTable = new EVNENIA.Report.Tool2.Table();
                    subTable = obsTable.AddTable(x, y, title.Items.Count, 1);
                    subTable.Width = obsTable.Columns[x].Width;
                }
                for (int tt_i=0; tt_i< title.Items.Count; tt_i++)
                {
                    string tt = title.Items[tt_i];
                    // Items after the first are trimmed; the first keeps any leading spaces.
                    if (tt_i > 0)
                        tt = tt.Trim();
                    // "[bKEY]" is a checkbox. The key is the text between the brackets ("[b12]"
                    // gives "b12"), and it shows "V" when that DFields value is 1 and a blank
                    // otherwise.
                    if (tt.StartsWith("[b") && tt.EndsWith("]"))
                    {
                        string key = tt.Substring(1, tt.Length - 2);
                        if (subTable == null) {
                            obsTable.Add(x, y, svisit_.DFields.ContainsKey(key) && (svisit_.DFields[key].Value == 1) ? "V" : " ", styleData + ";align:center");
                        } else {
                            if (svisit_.DFields.ContainsKey(key) && (svisit_.DFields[key].Value == 1))
                            {
                                subTable.Add(tt_i, 0, "V", styleBold + ";align:center");
                            }
                            else
                            {
                                subTable.Add(tt_i, 0, " ", styleBold);
                            }
                        }
                    }
                    else if (tt.StartsWith("[s") && tt.EndsWith("]"))
                    {
                        // "[sKEY]" shows the SFields text, or an empty string when the key is
                        // absent.
                        string key = tt.Substring(1, tt.Length - 2);
                        string val = svisit_.SFields.ContainsKey(key) ? svisit_.SFields[key].Value : "";
                        // For key s214, a 10-character value keeps its first six and last two
                        // characters, so "0123456789" prints as "01234589".
                        if (key == "s214" && val.Length == 10) {
                            val = val.Substring(0, 6) + val.Substring(8, 2);
                        }
                        if (subTable == null) {
                            obsTable.Add(x, y, val, styleData);
                        } else {
                            subTable.Add(tt_i, 0, val, styleData);
                            // Each text column of a subtable is fitted to its own item.
                            subTable.Columns[tt_i].AdjustWidthByCell(0, e.Graphics);
                        }
                    }
                    else {
                        // Plain text that contains ". ", as in a numbered heading such as "1.
                        // Skin", is printed bold.
                        if (subTable == null) {
                            obsTable.Add(x, y, tt, tt.Contains(". ") ? styleBold : style);
                        } else {
                            subTable.Add(tt_i, 0, tt, tt.Contains(". ") ? styleBold : style);
                            subTable.Columns[tt_i].AdjustWidthByCell(0, e.Graphics);
                        }
                    }
                }
                // A title's mark cell depends on its key. A "b" key shows "V" when its DFields
                // value is 1. A "d" key shows *, + or ± for 1, 2 or 3, matching the legend. A
                // title with no key gets a light gray mark cell.
                if (title.Key != null && title.Key.Length > 0)
                {
                    if (title.Key.StartsWith("b"))
                    {
                        string key = title.Key;
                        obsTable.Add(x + 1, y, svisit_.DFields.ContainsKey(key) && (svisit_.DFields[key].Value == 1)?"V":" ", styleData + ";align:center");
                    }
                    else if (title.Key.StartsWith("d"))
                    {
                        string key = title.Key;
                        // An absent d key reads as 0 and prints nothing.
                        uint val= svisit_.DFields.ContainsKey(key) ? svisit_.DFields[key].Value : 0;
                        string str = "";
                        switch (val)
                        {
                            case 1:
                                str = "*";
                                break;
                            case 2:
                                str = "+";
                                break;
                            case 3:
                                str = "±";
                                break;
                            default:
                                str = "";
                                break;
                        }
                        obsTable.Add(x + 1, y, str, styleData);
                    }
                }
                else
                {
                    obsTable.Add(x + 1, y, "", "cellBackColor:lightgray");
                }
                y++;
                if (y >= obsTable.Rows.Count) {
                    y = 0;
                    x += 2;
                }
            }
            // Allergies row; its first column is fitted to the label.
            table.AddObjectRow(0, 6,
                new object[] {
                    "Allergies:",style,
                    client_.Allergies,styleData
                }, e.Graphics).Columns[0].AdjustWidthByCell(0, e.Graphics);
            #region Diet
            objs.Clear();
            objs.AddRange(new object[] {
"10. DIET:        ", styleBold
            });
            var servicePlanA = client_.GetServicePlan(svisit_.Date, svisit_.Date);
            foreach (string diet in SVVisit.Diets.Keys)
            {
                // Each diet key gives a bool cell that is true when its DFields value is 1, a
                // right-aligned style and the diet's label from SVVisit.Diets.
                objs.Add(svisit_.DFields.ContainsKey(diet) && (svisit_.DFields[diet].Value == 1));
                objs.Add(styleBold + ";align:right");
                objs.Add(" " + SVVisit.Diets[diet]);
                objs.Add(style);
            }
            table.AddObjectRow(0, 7, objs.ToArray(), e.Graphics, true);
            #endregion Diet
            #region Hygiene
            objs.Clear();
            objs.AddRange(new object[] {
"11. HYGIENE:        ", styleBold
            });
            // Hygiene ticks come from the service plan on the visit date, not from the visit's own
            // fields.
            var servicePlanH = client_.GetServicePlan(svisit_.Date, svisit_.Date);
            var hyg = new Dictionary<string, uint>();

            if (servicePlanH != null)
            {
                foreach (var careItem in servicePlanH.TypedCareItems.Values)
                {
                    // A care item counts when its care type's SV code starts with "hyg_" and its
                    // Schedule is non-empty and not "4". That SV code is the key matched against
                    // SVVisit.Hygienes, and with no plan every hygiene box stays unticked.
                    if (Care.CareType.Items[careItem.TypeId].SV.StartsWith("hyg_") && (careItem.Schedule.Length > 0 && careItem.Schedule != "4"))
                    {
                        hyg[Care.CareType.Items[careItem.TypeId].SV] = 1;
                    }
                }

            }
            foreach (var key in SVVisit.Hygienes.Keys)
            {
                objs.Add(hyg.ContainsKey(key) && (hyg[key] == 1));
                objs.Add(styleBold + ";align:right");
                objs.Add(" " + SVVisit.Hygienes[key]);
                objs.Add(style);
            }
            table.AddObjectRow(0, 8, objs.ToArray(), e.Graphics, true);
            #endregion Hygiene
            #region Activity Level
            objs.Clear();
            objs.AddRange(new object[] {
"12. ACTIVITY LEVEL: ", styleBold
            });

            var activityLevel = svisit_.getUInt("activityLevel");
            var assistanceNeeded = svisit_.getUInt("assistanceNeeded");
            // activityLevel 1 ticks Independent and 2 ticks Assistance Needed.
            objs.AddRange(new object[] { activityLevel == 1, styleCheck, "Independent", style, activityLevel == 2, styleCheck, "Assistance Needed", style });
            // The Total, Moderate and Minimum boxes (codes 1, 2 and 3) are shown only when
            // assistance is needed.
            if (activityLevel == 2)
            {
                objs.AddRange( new object[] { assistanceNeeded == 1, styleCheck, "Total", style });
                objs.AddRange( new object[] { assistanceNeeded == 2, styleCheck, "Moderate", style });
                objs.AddRange( new object[] { assistanceNeeded == 3, styleCheck, "Minimum", style });
            }
            else
            {
                // Twelve empty entries take the place of the three 4-entry assistance groups, so
                // the row has the same number of cells either way.
                objs.AddRange( new object[] { "", "", "", "", "", "", "", "", "", "", "", "" });
            }
            table.AddObjectRow(0, 9, objs.ToArray(), e.Graphics, true);
            #endregion Activity Level
            #region Mental Status
            objs.Clear();
            objs.AddRange(new object[] {
"13. MENTAL STATUS:  ", styleBold
            });
            foreach (string key in SVVisit.MentalStatus.Keys)
            {
                // Mental status boxes follow the same rule as diet: true when the DFields value is
                // 1.
                objs.Add(svisit_.DFields.ContainsKey(key) && (svisit_.DFields[key].Value == 1));
                objs.Add(styleBold + ";align:right");
                objs.Add(" " + SVVisit.MentalStatus[key]);
                objs.Add(style);
            }
            table.AddObjectRow(0, 10, objs.ToArray(), e.Graphics, true);
            #endregion Mental Status
            #region Health Monitor
            table.AddObjectRow(0, 11, new object[] {
"14. HEALTH MONITORING (check if any changes from previous SV):", styleBold
}, e.Graphics, true);
            string[] questions = new string[]{
"- mental status?",
"- functional status",
"- medical condition?",
"- treatment regimen?",
"- medication regimen?",
"- skin integrity?",
"- level of mobility?"
};
            string[] askkeys = new string[] { "mental", "func", "med", "t_reg", "m_reg", "skin", "lmob" };
            // The health grid is 12 columns by 4 rows, split into two halves of six columns.
            var askTable = table.AddTable(0, 12, 12, 4);
            askTable.Width = table.Width;
            for (int i = 0; i < 7; i++)
            {
                // The keys are built as "c13_" plus the short key, and the comment keys as
                // "c13_c_" plus the short key. askkeys must line up index for index with
                // questions.
                string key = "c13_" + askkeys[i],
                    comment = "c13_c_" + askkeys[i];
                // A value of 1 ticks Yes, 2 ticks No, and any other value ticks neither.
                uint val = svisit_.DValue(key);
                string cmt = svisit_.SValue(comment);
                // Questions 0 to 3 fill rows 0 to 3 of the left half (col 0), and 4 to 6 fill rows
                // 0 to 2 of the right half (col 6); for example, i 5 goes to row 1, col 6. Each
                // half holds the question, a Yes mark, " Yes", a No mark, " No" and a small
                // comment.
                int row = i % 4;
                int col = i < 4 ? 0 : 6;
                askTable.Add(col, row, "    " + questions[i], style);
                askTable.Add(col + 1, row, val == 1, styleCheck);
                askTable.Add(col + 2, row, " Yes", style);
                askTable.Add(col + 3, row, val == 2, styleCheck);
                askTable.Add(col + 4, row, " No", style);
                askTable.Add(col + 5, row, cmt, styleSmall);
                // Only the first five columns of each half are fitted to their text; the comment
                // column is not.
                for (int j = 0; j < 5; j++)
                    askTable.Columns[col + j].AdjustWidthByCell(row, e.Graphics);
            }
            questions = new string[] {
"15. Any  recent  falls?",
"16. Any  recent  hospitalizations  or  ER  visits?",
"17. Any teachings / instructions provided?",
"18. Last Doctor's appointment?",
"19. Is client satisfied with provided services?"   };
            List<EVNENIA.Report.Tool2.Table> tables = new List<EVNENIA.Report.Tool2.Table>();
            // i runs from 14 to 18, so the keys are "c14_ask" to "c18_ask" and "c14_c" to "c18_c"
            // for printed items 15 to 19, placed at rows 13 to 17 of the outer table.
            for (int i = 14; i <= 18; i++)
            {
                string keyA = "c" + i.ToString() + "_ask";
                uint valA = svisit_.DValue(keyA);
                string cmt = svisit_.SValue("c" + i.ToString() + "_c");
                // For i 17, printed item 18 (the last doctor's appointment), the row shows the
                // "datePCP" date and a reason instead of Yes/No.
                if (i !=17)
                {
                    askTable = table.AddObjectRow(0, i-1,
                      new object[] {
                 questions[i - 14],styleBold,
                          valA == 1,styleCheck," Yes",style,
                          valA == 2,styleCheck," No",style,
                          cmt,style
                      }, e.Graphics);
                    askTable.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    // The comment sits at column 5, after the question, Yes mark, Yes, No mark and
                    // No, and is set to 40% of the table width.
                    askTable.Columns[5].Width = table.Width * 40 /100;
                    tables.Add(askTable);
                }
                else
                {
                    var dateA = DTime.ToMMddyyyy(svisit_.get("datePCP") as DTime, "/");
                    askTable = table.AddObjectRow(0, i-1,
                  new object[] {
                 questions[i - 14],styleBold,
                      "Date:",style,
                      dateA,styleData,
                      "      Reason:",style,
                      cmt,style
                  },e.Graphics);
                    askTable.Columns[0].AdjustWidthByCell(0, e.Graphics);
                    askTable.Columns[1].AdjustWidthByCell(0, e.Graphics);
                    askTable.Columns[2].AdjustWidthByCell(0, e.Graphics);
                    // In the appointment row the reason is column 4, after the question, "Date:",
                    // the date and "Reason:", and it gets the same 40% width.
                    askTable.Columns[4].Width = table.Width * 40 /100;
                }
            }
            // Every Yes/No row takes the first-column width of tables[1], the hospitalizations row
            // (i 15); the list holds four rows, for i 14, 15, 16 and 18.
            foreach (var t in tables)
            {
                t.Columns[0].Width = tables[1].Columns[0].Width;
            }

            #endregion Health Monitor
            #region Comments
            string comments=null;
            comments=svisit_.getString("comments");
            // Using Rows.Count as the index appends the comments after the last question row; a
            // null comments value prints as just "COMMENTS: ".
            var commentsTable = table.AddObjectRow(0, table.Rows.Count, new object[] { "COMMENTS: " + comments, style }, e.Graphics);
            commentsTable.Width=table.Width;
            commentsTable.Columns[0].Width = commentsTable.Width;
            var commCell = commentsTable.GetCell(0, 0).Element as EVNENIA.Report.Tool2.Text;
            // Only when the cell holds a Text element is AdjustFont turned on and the row height
            // fixed at 1.75.
            if (commCell != null)
            { 
                commCell.AdjustFont = true;
                commentsTable.Rows[0].Height = 1.75f;
            }
            #endregion
            #region Footer
            string nurseN = "";
            string dateS = null;
            // The footer date is the visit's "date" field as MM/dd/yyyy, and the nurse name is
            // looked up from NurseId.
            dateS = DTime.ToMMddyyyy(svisit_.get("date") as DTime, "/");

            nurseN = Nurse.FindName(svisit_.NurseId);

            // The footer is a 6-column, 3-row table added as the next row, after the comments.
            var fTable = table.AddTable(0, 6, 3);
            fTable.Width=table.Width;
            fTable.Add(0, 0, "Nurse's Name:", style);
            fTable.Add(1, 0, nurseN, styleData);
            fTable.Add(2, 0, "Nurse's signature:", style);
            // SignPlace on the registered RN signature gives the text for this cell, with
            // "____________" passed in.
            fTable.Add(3, 0, RNSignature.SignPlace("____________"), style);
            fTable.Add(4, 0, "Date:", style);
            fTable.Add(5, 0, dateS, styleData);
            
            // PSS visits add a second footer row with the client's name, a signature line and a
            // blank date line.
            if (svisit_.IsPSS)
            {
                fTable.Add(0, 1, "Client's Name:", style);
                fTable.Add(1, 1, client_.LastName + " " + client_.FirstMidName, styleData);
                fTable.Add(2, 1, "Client's signature:", style);
                fTable.Add(3, 1, "____________", style);
                fTable.Add(4, 1, "Date:", style);
                fTable.Add(5, 1, "____________", style);
            }

            // Only column 1, the nurse's name, is fitted to its text.
            fTable.Columns[1].AdjustWidthByCell(0, e.Graphics);
            #endregion Footer

            // Nothing is drawn until this call; every row above only builds the layout.
            table.Print(e.Graphics, ref occupiedPart);


        }



        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Both are set once by the constructor and read by PrintPage.
        /// </summary>
        Client client_ = null;
        SVVisit svisit_ = null;

        #endregion Private Fields
    }
}
