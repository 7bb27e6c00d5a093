/*
 * Prints one page of a blank supervisory-visit assessment form. BlankReport overrides PrintPage
 * and builds a single outer Table from top to bottom: the header, then client and vital-sign rows,
 * then a four-column checklist grid driven by the static Titles list, then numbered question rows
 * and signature lines, all printed in one call at the end. Each Title's text is split on commas
 * into label and placeholder pieces, and its optional key decides what goes into the narrow mark
 * column beside it. Every answer variable in PrintPage is a local fixed at 0, false or empty, so
 * all check cells print unchecked and all value cells print empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SpellChecker;

using EVNENIA;
using EVNENIA.Report.Tool1;
using EVNENIA.Report.Tool2;
using EVNENIA.Lib.Report;
using EVNENIA.ProviderLib.Report;

namespace Reports
{
	public class SVPCSFormGenerator
	{
		public SVPCSFormGenerator()
		{
		}

		/// <summary>
		/// Report page that lays out the empty form; the rows are rebuilt from scratch on each
		/// PrintPage call.
		/// </summary>
		public class BlankReport : PrintReportWithFilter
		{
			/// <summary>
			/// The checklist is built on first read and cached in the static field, so later reads
			/// and every BlankReport instance share one list of 85 titles.
			/// </summary>
			public static List<Title> Titles
			{
				get
				{
					if (titles == null)
					{
						titles = new List<Title>();
						titles.Add(new Title("1. CARDIOVASCULAR"));
						titles.Add(new Title("Heart rhythm:"));
						titles.Add(new Title("   Regular rhythm", "b103"));
						titles.Add(new Title("   Irregular rhythm", "d104"));
						titles.Add(new Title("Chest pain:", "d105"));
						titles.Add(new Title("Edema:", "d106"));
						titles.Add(new Title("   Type:"));
						titles.Add(new Title("      Pitting", "d108"));
						titles.Add(new Title("      Non-pitting", "d109"));
						titles.Add(new Title("   Location and Size:"));
						titles.Add(new Title("      Generalized", "d111"));
						titles.Add(new Title("      Local:", "d112"));
						titles.Add(new Title("     RUE(,[b113a],)  LUE(,[b113b],)", "d113"));
						titles.Add(new Title("     RLE(,[b114a],)  LLE(,[b114b],)", "d114"));
						titles.Add(new Title("Cap refill:   <  3 seconds", "b115"));
						titles.Add(new Title("Cap refill:   >  3 seconds", "b116"));
						titles.Add(new Title("2. RESPIRATORY"));
						titles.Add(new Title("Lung sounds:,[s118]", "d118"));
						titles.Add(new Title("[s119]"));
						titles.Add(new Title("Dyspnea / SOB", "d120"));
						titles.Add(new Title("   With exertion", "d121"));
						titles.Add(new Title("   Without exertion", "d122"));
						titles.Add(new Title("Oxygen:,[s201]", "d201"));
						titles.Add(new Title("[s202]"));
						titles.Add(new Title("Cough:"));
						titles.Add(new Title("   Productive", "d204"));
						titles.Add(new Title("   Non-productive", "d205"));
						titles.Add(new Title(""));
						titles.Add(new Title("3. GI"));
						titles.Add(new Title("Indigestion ,[b208a], / Heartburn ,[b208b]", "d208"));
						titles.Add(new Title("Nausea ,[b209a],/ Vomiting ,[b209b]", "d209"));
						titles.Add(new Title("Appetite", "d210"));
						titles.Add(new Title("Flatus", "d211"));
						titles.Add(new Title("Diarrhea", "d212"));
						titles.Add(new Title("Constipation", "d213"));
						titles.Add(new Title("Date of last BM:,[s214]"));
						titles.Add(new Title(""));
						titles.Add(new Title("4. GU"));
						titles.Add(new Title("Nocturia,[s221]", "d221"));
						titles.Add(new Title("Incontinence", "d222"));
						titles.Add(new Title("Bowel", "d223"));
						titles.Add(new Title("Urine", "d224"));
						titles.Add(new Title("5. MOBILITY"));
						titles.Add(new Title("Poor balance", "d302"));
						titles.Add(new Title("Unsteady gait", "d303"));
						titles.Add(new Title("Chair bound", "d305"));
						titles.Add(new Title("Paralysis,[s306]", "d306"));
						titles.Add(new Title("Amputation,[s307]", "d307"));
						titles.Add(new Title("Cast,[s308]", "d308"));
						titles.Add(new Title("Supportive devices:,[s309]", "d309"));
						titles.Add(new Title("[s310]"));
						titles.Add(new Title("6. SKIN"));
						titles.Add(new Title("Integrity"));
						titles.Add(new Title("   Lesion,[s313]", "d313"));
						titles.Add(new Title("   Bruises,[s314]", "d314"));
						titles.Add(new Title("   Scars,[s315]", "d315"));
						titles.Add(new Title("   Stasis Ulcer,[s316]", "d316"));
						titles.Add(new Title("   Rash,[s317]", "d317"));
						titles.Add(new Title("   Burn", "d318"));
						titles.Add(new Title("   Other:,[s319]", "d319"));
						titles.Add(new Title(""));
						titles.Add(new Title("7. MUSCULOSCELETAL"));
						titles.Add(new Title("Weakness", "d322"));
						titles.Add(new Title("Joint Pain:,[s401]", "d401"));
						titles.Add(new Title("Tenderness,[s402]", "d402"));
						titles.Add(new Title("Swollen Joints:,[s403]", "d403"));
						titles.Add(new Title("Stiffness,[s404]", "d404"));
						titles.Add(new Title("Leg cramps", "d405"));
						titles.Add(new Title("Numbness,[s406]", "d406"));
						titles.Add(new Title("ROM:"));
						titles.Add(new Title("      RUE(,[b408a],)  LUE(,[b408b],)", "d408"));
						titles.Add(new Title("      RLE(,[b409a],)  LLE(,[b409b],)", "d409"));
						titles.Add(new Title(""));
						titles.Add(new Title("8. NERVOUS  SYSTEM"));
						titles.Add(new Title("Headache", "d412"));
						titles.Add(new Title("Vertigo(,[b413a],)  Dizziness(,[b413b],)", "d413"));
						titles.Add(new Title("Tinnitus,[s414]", "d414"));
						titles.Add(new Title("Tremors,[s415]", "d415"));
						titles.Add(new Title("Unequal grasp:,[s416]", "d416"));
						titles.Add(new Title("Aphasia ,[b417a],/ Inarticulate speech ,[b417b]", "d417"));
						titles.Add(new Title(""));
						titles.Add(new Title("9. PSYCHOSOCIAL"));
						titles.Add(new Title("Coping ability", "d420"));
						titles.Add(new Title("Delaved grieving reaction", "d421"));
						titles.Add(new Title("", "d422"));
					}
					return titles;
				}
			}
			private static List<Title> titles = null;

			/// <summary>
			/// Style strings are semicolon-separated key:value settings, and extra settings are
			/// appended the same way, for example style + ";align:right".
			/// </summary>
			private string style = "fontSize:8";
			private string styleSmall = "fontSize:8";
			private string styleBold = "fontSize:8;fontStyle:bold";
			private string styleData = "fontSize:8;fontStyle:bold";
			/// <summary>
			/// Used for the cells that hold bool answers, right-aligned so the mark sits against
			/// its label.
			/// </summary>
			private string styleCheck = "fontSize:8;fontStyle:bold;align:right";

			/// <summary>
			/// One checklist line: the text pieces to lay out across the cell, plus a key whose
			/// first letter picks the mark-column content.
			/// </summary>
			public class Title
			{
				public List<string> Items
				{
					get { return items; }
				}

				private List<string> items = new List<string>();
				public string Key = null;

				public Title(string text, string key)
				{
					// Commas only separate pieces and cannot be escaped. For example,
					// "Oxygen:,[s201]" becomes "Oxygen:" and "[s201]", and "" becomes a single
					// empty piece.
					items = new List<string>(text.Split(','));
					Key = key;
				}

				public Title(string text)
					: this(text, null)
				{
				}
			}

			private Pen pen = new Pen(Brushes.Black, 0.01f);

			public BlankReport()
				: base("")
			{
			}

			public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
			{
				// top is passed by ref, so the header call can move it down; the outer table then
				// starts 0.1 below wherever it ends.
				float top = this.PageBounds.Top / 8f;
				string[] styles = new string[] { "fontName:Arial;fontSize:10;fontStyle:bold,italic", "fontName:Arial;fontSize:9;fontStyle:bold,italic" };
				this.PrintPlainHeader(e, ref top, Company.Current.Info, styles);

				Table table = new Table();
				table.Location = new PointF(0.5f, top + 0.1f);
				table.Width = this.PageBounds.Width * 0.95f;
				table.margin = 0.0f;
				RectangleF rtable = new RectangleF();

				table.AddObjectRow(0, 0, new object[] { "SUPERVISORY VISIT", "fontFamily:Arial;fontSize:9;fontStyle:bold;align:center" }, e.Graphics);
				string schedule = "Schedule:";
				// Fixed at 0, so all three appearance comparisons are false and Good, Fair and
				// Poor print unchecked.
				uint c2_appear = 0;
				// Values and styles alternate in these object arrays, and the empty pairs in the
				// middle pad the row with blank cells.
				table.AddObjectRow(0, 1, new object[] { 
					"CLIENT'S NAME: ", style, "                       ", styleData, "", "", "", "",
					"MEDICAID #                ", style, "            ", styleData
				}, e.Graphics, true);
				table.AddObjectRow(0, 2, new object[] { 
					"CLIENT'S GENERAL APPEARANCE: ", style, c2_appear == 1, "align:right", " Good", style, c2_appear == 2, "align:right", " Fair", style,
					c2_appear == 3, "align:right", " Poor", style, "", "", schedule, style, "", ""
				}, e.Graphics, true);
				string[] vital_sign_keys = new string[] { "T", "BP", "HR", "RR", "BG", "PsOx", "Weight" };
				List<object> vital_signs = new List<object>();
				vital_signs.AddRange(new object[] { "Vital signs:  ", style });
				// Each sign adds four objects: a right-aligned label, its style, an empty value
				// and the data style. The seven signs are indexed with i - 1, so "T" comes first.
				for (int i = 1; i <= 7; i++)
				{
					vital_signs.Add(vital_sign_keys[i - 1] + ":");
					vital_signs.Add(style + ";align:right");
					vital_signs.Add("");
					vital_signs.Add(styleData);
				}
				vital_signs.Add("Last Visit:");
				vital_signs.Add(style + ";align:right");
				vital_signs.Add("");
				vital_signs.Add(styleData);
				Table t_vital_signs = table.AddObjectRow(0, 3, vital_signs.ToArray(), e.Graphics);
				// Each column is sized to its cell's content, so short labels such as "T:" stay
				// narrow.
				foreach (Table.Column column in t_vital_signs.Columns)
				{
					column.AdjustWidthByCell(0, e.Graphics);
				}
				table.AddObjectRow(0, 4, new object[] { "OBSERVATION / ASSESSMENT:     (*) New problem     (+) Continuous problem     (±) Periodic problem", styleBold }, e.Graphics);
				// The grid has 8 columns and enough rows for every title, arranged as four pairs of text
				// column and narrow mark column. Titles fill it top to bottom, one pair at a time.
				Table tOAssessment = table.AddTable(0, 5, 8, (Titles.Count + 3) / 4);
				tOAssessment.Width = table.Width;
				tOAssessment.outerBorderWidth = 0.01f;
				tOAssessment.innerBorderWidth = 0.01f;
				// The mark columns are as wide as one "+" in the data style, which is the width of
				// a printed mark.
				float width_O = EVNENIAReportTool1.GetSize(e, "+", styleData).Width;
				for (int i = 0; i < 4; i++)
				{
					tOAssessment.Columns[i * 2 + 1].Width = width_O;
					// Each text column gets a quarter of the table width minus one mark width.
					tOAssessment.Columns[i * 2].Width = (tOAssessment.Width - width_O) / 4f;
				}
				// Every grid row gets the height of one line of data text, so sub-tables and plain
				// cells line up.
				float h = Text.OneLineSize(e.Graphics, "C", styleData).Height;
				foreach (Table.Row r in tOAssessment.Rows)
				{
					r.Height = h;
				}
				int row = 0, col = 0;
				// Titles fill the grid in order: with 85 titles and 22 rows, titles 0–21 go into
				// column 0, 22–43 into column 2, 44–65 into column 4, and the last 19 into column
				// 6.
				foreach (Title title in Titles)
				{
					Table tsub = null;
					// A title with several pieces gets a one-row sub-table inside its text cell,
					// one column per piece. A single-piece title such as "[s119]" fills the text
					// cell directly.
					if (title.Items.Count > 1)
					{
						tsub = new Table();
						tsub = tOAssessment.AddTable(col, row, title.Items.Count, 1);
						tsub.Width = tOAssessment.Columns[col].Width;
					}
					for (int i = 0; i < title.Items.Count; i++)
					{
						string item = title.Items[i];
						// The first piece keeps its leading spaces so indented labels stay
						// indented. Later pieces are trimmed, so "Indigestion ,[b208a], /
						// Heartburn ,[b208b]" yields "[b208b]" and " / Heartburn " becomes "/
						// Heartburn".
						if (i > 0) item = item.Trim();
						// A "[b...]" piece is a blank answer box inside the line, such as the RUE
						// and LUE slots between parentheses.
						if (item.StartsWith("[b") && item.EndsWith("]"))
						{
							string key = item.Substring(1, item.Length - 2);
							if (tsub == null)
							{
								tOAssessment.Add(col, row, " ", styleData + ";align:center");
							}
							else
							{
								tsub.Add(i, 0, " ", styleBold);
							}
						}
						else if (item.StartsWith("[s") && item.EndsWith("]"))
						{
							string key = item.Substring(1, item.Length - 2);
							string value = "";
							if (key == "s214" && value.Length == 10)
							{
								value = value.Substring(0, 6) + value.Substring(8, 2);
							}
							if (tsub == null)
							{
								tOAssessment.Add(col, row, value, styleData);
							}
							else
							{
								tsub.Add(i, 0, value, styleData);
								// The sub-table column shrinks to the value or label it holds, so
								// the pieces of a line sit next to each other.
								tsub.Columns[i].AdjustWidthByCell(0, e.Graphics);
							}
						}
						else
						{
							if (tsub == null)
							{
								// Only section headings such as "1. CARDIOVASCULAR" contain ". ",
								// so they are the labels printed in bold.
								tOAssessment.Add(col, row, item, item.Contains(". ") ? styleBold : style);
							}
							else
							{
								tsub.Add(i, 0, item, item.Contains(". ") ? styleBold : style);
								tsub.Columns[i].AdjustWidthByCell(0, e.Graphics);
							}
						}
					}
					if (title.Key != null && title.Key.Length > 0)
					{
						// A "b" key leaves a blank, centred box in the mark column.
						if (title.Key.StartsWith("b"))
						{
							string key = title.Key;
							tOAssessment.Add(col + 1, row, " ", styleData + ";align:center");
						}
						else if (title.Key.StartsWith("d"))
						{
							string key = title.Key;
							// c is fixed at 0, so the switch always falls to the default and the
							// mark column prints empty. The cases 1–3 match the *, + and ± legend
							// printed above the grid.
							uint c = 0;
							string value = "";
							switch (c)
							{
								case 1:
									value = "*";
									break;
								case 2:
									value = "+";
									break;
								case 3:
									value = "±";
									break;
								default:
									value = "";
									break;
							}
							tOAssessment.Add(col + 1, row, value, styleData);
						}
					}
					else
					{
						// Titles without a key, such as headings and blank separator lines, get a
						// grey mark cell so that it cannot be mistaken for an answer box.
						tOAssessment.Add(col + 1, row, "", "cellBackColor:lightgray");
					}
					row++;
					// When the last grid row is filled, the next title moves to the top of the
					// next text/mark pair.
					if (row >= tOAssessment.Rows.Count)
					{
						row = 0;
						col += 2;
					}
				}

				table.AddObjectRow(0, 6, new object[] { "Allergies:", style, "", styleData }, e.Graphics).Columns[0].AdjustWidthByCell(0, e.Graphics);

				List<object> diet = new List<object>();
				diet.AddRange(new object[] { "10. DIET:        ", styleBold });
				// Each entry of SVVisit.Diets adds an unchecked box followed by its value as the
				// label. The row has as many options as the collection has entries.
				foreach (string key in SVVisit.Diets.Keys)
				{
					diet.Add(false);
					diet.Add(styleBold + ";align:right");
					diet.Add(" " + SVVisit.Diets[key]);
					diet.Add(style);
				}
				table.AddObjectRow(0, 7, diet.ToArray(), e.Graphics, true);

				List<object> active = new List<object>();
				active.AddRange(new object[] { "11. ACTIVITY LEVEL: ", styleBold });
				uint c11 = 0;
				uint c11_a = 0;
				active.AddRange(new object[] { c11 == 1, styleCheck, "Independent", style, c11 == 2, styleCheck, "Assistance Needed", style });
				// c11 is 0, so the else branch runs. Its twelve empty strings take the place of
				// the three four-object assistance options, so the row keeps the same number of
				// cells.
				if (c11 == 2)
				{
					active.AddRange(new object[] { c11_a == 1, styleCheck, "Total", style });
					active.AddRange(new object[] { c11_a == 2, styleCheck, "Moderate", style });
					active.AddRange(new object[] { c11_a == 3, styleCheck, "Minimum", style });
				}
				else
				{
					active.AddRange(new object[] { "", "", "", "", "", "", "", "", "", "", "", "" });
				}
				table.AddObjectRow(0, 8, active.ToArray(), e.Graphics, true);

				List<object> ment = new List<object>();
				ment.AddRange(new object[] { "12. MENTAL STATUS:  ", styleBold });
				foreach (string key in SVVisit.MentalStatus.Keys)
				{
					ment.Add(false);
					ment.Add(styleBold + ";align:right");
					ment.Add(" " + SVVisit.MentalStatus[key]);
					ment.Add(style);
				}
				table.AddObjectRow(0, 9, ment.ToArray(), e.Graphics, true);

				table.AddObjectRow(0, 10, new object[] { "13. HEALTH MONITORING (check if any changes from previous SV):", styleBold }, e.Graphics, true);
				string[] keyfuncs = new string[] { "- mental status?", "- functional status", "- medical condition?", "- treatment regimen?", "- medication regimen?", "- skin integrity?", "- level of mobility?" };
				string[] keys = new string[] { "mental", "func", "med", "t_reg", "m_reg", "skin", "lmob" };
				// Six columns per row: the question text, a Yes box and its label, a No box and
				// its label, and a comment cell.
				Table tc13 = table.AddTable(0, 11, 6, keyfuncs.Length);
				tc13.Width = table.Width;
				for (int i = 0; i < 7; i++)
				{
					string c13_ans = "c13_" + keys[i];
					string c13_comment = "c13_c_" + keys[i];
					uint c = 0;
					string comment = "";
					tc13.Add(0, i, "         " + keyfuncs[i], style);
					tc13.Add(1, i, c == 1, styleCheck);
					tc13.Add(2, i, " Yes", style);
					tc13.Add(3, i, c == 2, styleCheck);
					tc13.Add(4, i, " No", style);
					tc13.Add(5, i, comment, style);
					tc13.Columns[0].AdjustWidthByCell(i, e.Graphics);
				}
				// The comment column takes 60% of the width, leaving the rest to the question and
				// Yes/No cells.
				tc13.Columns[5].Width = (tc13.Width * 60) / 100;

				keyfuncs = new string[] { "14. Any  recent  falls?", "16. Any  recent  hospitalizations  or  ER  visits?", "17. Any teachings / instructions provided?", "18. Last Doctor's appointment?", "19. Is client satisfied with provided services?" };
				List<Table> ts = new List<Table>();
				// i runs from 14 to 18 and indexes keyfuncs with i - 14, while the printed numbers
				// are 14, 16, 17, 18 and 19. i also gives the outer row index i - 2, which is
				// 12–16 and follows the health-monitoring table in row 11.
				for (int i = 14; i <= 18; i++)
				{
					string c_ask = "c" + i + "_ask";
					uint c_ans = 0;
					string addition = "";
					if (i != 17)
					{
						Table t = table.AddObjectRow(0, i - 2, new object[] { keyfuncs[i - 14], styleBold, c_ans == 1, styleCheck, " Yes", style, c_ans == 2, styleCheck, " No", style, addition, style }, e.Graphics);
						t.Columns[0].AdjustWidthByCell(0, e.Graphics);
						t.Columns[5].Width = (t.Width * 40) / 100;
						ts.Add(t);
					}
					else
					{
						string s_17_date = "";
						Table t17 = table.AddObjectRow(0, i - 2, new object[] { keyfuncs[i - 14], styleBold, "Date:", style, s_17_date, styleData, "      Reason:", style, addition, style }, e.Graphics);
						t17.Columns[0].AdjustWidthByCell(0, e.Graphics);
						t17.Columns[1].AdjustWidthByCell(0, e.Graphics);
						t17.Columns[2].AdjustWidthByCell(0, e.Graphics);
						t17.Columns[4].Width = (t17.Width * 40) / 100;
					}
				}
				// Every label column in the four Yes/No rows takes the width measured for the
				// second one, the hospitalizations question, so their boxes line up vertically.
				foreach (Table t in ts)
				{
					t.Columns[0].Width = ts[1].Columns[0].Width;
				}

				// Nine newlines keep several blank lines open for handwritten comments.
				string comments = "\n\n\n\n\n\n\n\n\n";
				// table.Rows.Count is used as the row index from here on, so each call appends
				// after the last row added.
				Table tc = table.AddObjectRow(0, table.Rows.Count, new object[] { "COMMENTS: ", styleBold, comments, styleSmall }, e.Graphics);
				tc.Columns[0].AdjustWidthByCell(0, e.Graphics);
				tc.AdjustColumns();

				string employe_name = "";
				string date = "";
				// An empty row separates the comments area from the signature lines.
				table.AddObjectRow(0, table.Rows.Count, new object[] { "", style }, e.Graphics);
				table.AddObjectRow(0, table.Rows.Count, new object[] { "Name:", style, employe_name, styleData, "        Signature:____________________", style, "       Date:", style, date, styleData }, e.Graphics, true);
				// Two identical name/signature/date lines are printed, with half a unit of space
				// between them.
				table.AddRowSpace(0.5f);
				table.AddObjectRow(0, table.Rows.Count, new object[] { "Name:", style, employe_name, styleData, "        Signature:____________________", style, "       Date:", style, date, styleData }, e.Graphics, true);

				// Nothing is drawn until this call. Every earlier step only adds rows and sets
				// sizes on the table.
				table.Print(e.Graphics, ref rtable);
			}
		}
	}
}
