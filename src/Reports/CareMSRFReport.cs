/*
 * Prints a two-page landscape Member Service Record Form for one client and month, built as pages
 * and tables. The constructor stores the client, the MSRF, the visits, and the used care types and
 * records. It also builds an MSRFSpec and registers a cloud file request and an RN signature.
 * Create clears any earlier pages, then builds page 1 and page 2. Page 1 holds an attendance grid
 * with one row per care type, taken from visits, client states, the spec and saved care records.
 * Page 2 holds the progress notes. FillVisitedDays must run before RecordsTable, because the grid
 * reads visitedDays and fills totals, which CreatePage1 then writes into the Total column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using TELBELIA.DomainModel;
using EVNENIA;
using Common;
using Common.Report;
using CMN;
using Care;
using CareVisit;
using TELBELIA.PrintService;
using Common.Report.Tool3;

using TELBELIA.Persistence.Facade.Cloud;
using TELBELIA.Persistence.Facade.Cloud.Common;


namespace Reports
{
	public class CareMSRFReport : Document
	{

		public override string Name
		{
			get { return "MSRF report"; }
		}


		MSRF msrf_ = null;
		Client client_ = null;
		List<Visit> visitList_ = null;
		PrintSignatureInfo RNSignature;

		CareType.List_t usedTypes_ = new CareType.List_t();
		CareRecord.TypedDateDict_t usedRecords_ = new CareRecord.TypedDateDict_t();

		MSRFSpec spec_ = null;

		Style styleTitle = new Style("fontFamily:Arial;fontSize:12;fontStyle:bold;align:center");
		Style style = new Style("fontFamily:Arial;fontSize:10");
		Style styleBold = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold");
		Style styleData = new Style("fontFamily:Arial;fontSize:10;fontStyle:bold");
		Style styleCheck = new Style("fontFamily:Arial;fontSize:9;fontStyle:bold;align:right");
		Pen pen = new Pen(Brushes.Black, 0.01f);

		/// <summary>
		/// Maps each day number 1..31 to a state code: "" for nothing, "_F" for a full attended
		/// day, "_P" for a part day, or otherwise a cancel reason's MCode. FillVisitedDays writes
		/// it and RecordsTable reads it.
		/// </summary>
		Dictionary<int, string> visitedDays = new Dictionary<int, string>();
		/// <summary>
		/// Per-row counters keyed by the grid's row index; CreatePage1 prints each positive one in
		/// column 32.
		/// </summary>
		Dictionary<int, int> totals = new Dictionary<int, int>();

		uint[] TypesFirstPage = { 500, 1200, 900 };

		//===================================
		//===================================
		public CareMSRFReport(Client c, MSRF msrf, List<Visit> visits, CareType.List_t usedTypes, CareRecord.TypedDateDict_t usedRecords) 
		{
			// RecordsTable asks this spec whether a type is marked on a given attended day.
			spec_ = new MSRFSpec(c,msrf,usedTypes,usedRecords);
	
			msrf_ = msrf;
			client_ = c;
			usedTypes_ = usedTypes;
			usedRecords_ = usedRecords;
			visitList_ = visits;

			Landscape = true;
			// Duplex is horizontal for the "telbelia" facility only. Every other facility gets
			// vertical.
			Duplex = Company.Current.Facility == "telbelia" ? System.Drawing.Printing.Duplex.Horizontal : System.Drawing.Printing.Duplex.Vertical;

			DateTime date = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1);

			// ===Начало  CLOUD =================================================================================
			CreateFileRequest carePrintCloud = new CreateFileRequest
			{
				Username = User.Current.Name,
				UserEMail = User.Current.Email,
				FormCode = "ADHMSRF",
				Title = String.Format("MSRF {0} {1}", date.ToString("MM-dd-yyyy"), c.FullName),
				EffectiveDate = date,
				Medicaid = c.Medicaid,
				DepartmentKey = Company.Current.Facility.ToUpper(),
				PageCount = 2
			};

			// PageCount 2 matches the two pages that Create builds.
			Behavior.PdfInfoList.Add(carePrintCloud);
			// ===Окончание  CLOUD	=================================================================================

			Behavior.SetType(PrintBehaviorType.Signer);
			// The name, signature and time placeholders that CreatePage1 lays out under the grid
			// are tied to this signature.
			RNSignature = new PrintSignatureInfo { Title = "RN signature", Page = 1, Name = User.Current.Name, PrintTimeStamp = true };
			Behavior.Signatures.Add(RNSignature);
		
		}

		//===================================
		//===================================
		void FillVisitedDays()
		{
			// Clearing both dictionaries lets Create run again, since visitedDays.Add below throws
			// on a duplicate day key.
			totals.Clear();
			visitedDays.Clear();

			for (int i = 1; i <= 31; i++)
			{
				string dayState = "";
				// Days are offset from the first of the month with no month check, so in a 30-day
				// month day 31 resolves to the 1st of the next month.
				DateTime dt = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1).AddDays(i - 1);
				Visit v = visitList_.FirstOrDefault(x => x.ClientId == client_.Id && x.Date == dt);
				if (v != null)
				{
					// An attended visit counts only outside shift "V" and only when the client's
					// state is active and not on hold; otherwise the day stays "".
					if (v.Status == Visit.Statuses.Visited && v.Shift != "V")
					{

						ClientState cs = client_.GetState(dt);

						if (cs != null && cs.IsActive && !cs.IsHold)
						{
							dayState = cs.IsPartDay ? "_P" : "_F";
						}
					}
					else if (v.Status == Visit.Statuses.Cancelled)
					{
						ClientState cs = client_.GetState(dt);
						// A cancel code is shown when the client is active, or for shifts "B" and
						// "D" whatever the state; a shift with no matching CancelReason leaves the
						// day blank.
						if ((cs != null && cs.IsActive)
							|| v.Shift == "B"
							|| v.Shift == "D"
							)
						{
							CancelReason reason = CancelReason.Find(v.Shift);
							if (reason != null) dayState = reason.MCode.ToString();
						}
					}
				}

				visitedDays.Add(i, dayState);
			}
		}

		//===================================
		//===================================
		Table RecordsTable(Page pg, CareType.List_t types)
		{

			Table table = pg.Table.AppendTable();

			// With no types, only an empty table is returned and totals keep the values
			// FillVisitedDays cleared them to.
			if (types.Count == 0) return table;

			table = pg.Table.AppendTable();

			// Add takes column then row here: column 0 holds the row labels, columns 1..31 hold
			// the days and column 32 holds the totals.
			table.Add(0, 0, "Attendance", styleBold.Center, Table.Column.SizePolicy.Expanded);
			table.Add(0, 1, "Full Day", styleBold.Center);
			table.Add(0, 2, "Part Day", styleBold.Center);
			table.Add(0, 3, "Absend Code", styleBold.Center);

			// Resets the full-day, part-day and absent-code counters, which share keys with their
			// row indexes.
			totals[1] = 0;
			totals[2] = 0;
			totals[3] = 0;
			for (int i = 1; i <= 31; i++)
			{
				DateTime date = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1).AddDays(i - 1);

				Style s = style;
				if (date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday) s = style.BackColor(Color.Pink);


				table.Add(i, 0, i.ToString(), s.Resize(-1).Center);
				string visitedState = visitedDays[i];

				Style s1 = styleBold;
				if (date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday) s1 = styleBold.BackColor(Color.Pink);

				table.Add(i, 1, visitedState == "_F" ? "X" : " ", s1.Center);
				if (visitedState == "_F") totals[1]++;
				table.Add(i, 2, visitedState == "_P" ? "X" : " ", s1.Center);
				if (visitedState == "_P") totals[2]++;
				// Row 3 shows the cancel code, and "_" states leave it blank. For example, a "_F"
				// day puts X in row 1, blanks in rows 2 and 3, and adds 1 to totals[1].
				table.Add(i, 3, visitedState.StartsWith("_") ? " " : visitedState, s1.Resize(-1).Center);
				if (!visitedState.StartsWith("_") && visitedState.Length > 0) totals[3]++;

			}

			table.Add(32, 0, "Total", Table.Column.SizePolicy.Expanded, style.Center);

			// Type rows start right after the existing attendance rows; count serves both as the
			// row index and as the totals key.
			int count = table.Rows.Count;
			foreach (CareType type in types)
			{
				if (!totals.ContainsKey(count)) totals[count] = 0;
				// Top-level types (ParentId 0) get a bold label.
				table.Add(0, count, type.Name, type.ParentId == 0 ? styleBold.Center : style.Center);
				for (int i = 1; i <= 31; i++)
				{
					DateTime date = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1).AddDays(i - 1);

					Style s = styleBold;
					if (date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday) s = styleBold.BackColor(Color.Pink);

					string markValue = "";
					// Only attended days get a mark. Meals on site and snack are always marked,
					// and otherwise the spec decides. When neither applies, the cell shows the
					// saved record's Status for that type and date, or stays blank when there is
					// none.
					if (visitedDays[i].StartsWith("_"))
					{
						if (type.Id == (uint)CareType.IDs.MealsOnSite || type.Id == (uint)CareType.IDs.MealsSnack || spec_.Marked(type, date))
						{
							markValue = "X";
							totals[count]++;
						}
						else
						{
						
							CareRecord cr = usedRecords_.ContainsKey(type.Id) && usedRecords_[type.Id].ContainsKey(date) ? usedRecords_[type.Id][date] : null;
							markValue = cr != null ? cr.Status : "";
						}
					}
					table.Add(i, count, markValue, s.Center);

				}
				count++;
			}

			return table;
		}

		//===================================
		//===================================
		void CreatePage1()
		{
			Page page = AddPage();
			

			page.DefaultBounds.Y = 0.2f;

			// Must run before RecordsTable, which reads visitedDays and rebuilds totals from it.
			FillVisitedDays();

			page.Table.Append("GEORGIA  DEPARTMENT  OF  HUMAN  RESOURCES\nADULT  DAY  HEALTH  SERVICES\nMEMBER  SERVICE  RECORD  FORM", styleTitle);

			Table table = page.Table.AppendTable();
			table.Append("Provider: ", styleBold, Company.Current.Name, style,
				"Month : ", styleBold, DTime.Months[(int)msrf_.Month-1], style,
				"Year : ", styleBold, msrf_.Year.ToString(), style);
			table.SetColumnWidth(Table.Column.SizePolicy.Expanded, 0, 2, 4);

			table = page.Table.AppendTable();
			table.Append("Member Name: ", styleBold, client_.FullName,
				"Medicaid:", styleBold, client_.Medicaid, styleBold);
			table.SetColumnWidth(Table.Column.SizePolicy.Expanded, 0, 2);

			// RecordsTable gets a separate list holding the same types as usedTypes_.
			CareType.List_t lTypes = new CareType.List_t();
			foreach(CareType t in usedTypes_)
			{
				lTypes.Add(t);
			}
		
			table = RecordsTable(page, lTypes);

			// Fills column 32. A row with a positive total shows its count, so 22 full days puts
			// "22" in row 1. Other data rows whose label spans one column get a blank cell so the
			// border still draws.
			for (int i = 0; i < table.Rows.Count; i++)
			{
				if (totals.ContainsKey(i) && totals[i] > 0)
				{
					table.Add(32, i, totals[i].ToString(), style.Resize(-1).Bold.Center);
				}
				else if (i > 0 && table.GetItem(0, i).ColSpan == 1)
				{
					table.Add(32, i, " ", style.Resize(-1).Bold.Center);
				}

				// Every single-column cell in the grid gets a thin border.
				for (int j = 0; j < table.Columns.Count; j++)
				{
					Item item = table.GetItem(j, i);
					if (item != null && item.ColSpan == 1)
					{
						item.CellStyle.outerBorderWidth_ = 0.01f;
					}
				}
			}

			page.Table.Append(" ");
			page.Table.Append(" ");

			table = page.Table.AppendTable();
			// The signer's name, signature and timestamp are drawn over these underscore
			// placeholders.
			table.Append("RN: ", RNSignature.NamePlace("____________________________",0.05f), style.Center,
				"   Signature:", RNSignature.SignPlace("__________________________",0.4f,0f),
				"        Date:", RNSignature.TimePlace("_______________________________",0.05f), style.Center);

			page.Table.Append(" ");

			page.Table.Append("Adult Day Health Services               A-1", style.Center);


		}

		//===================================
		//===================================
		void CreatePage2()
		{
			Page page = AddPage();

			Table table = page.Table.AppendTable();

			DateTime start = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1);
			ClientState cs=null;
			// Finds the first day of the month that has a non-zero EVNENIA level. If every day's state
			// is level 0, cs ends as the last day's state and level 0 is printed. A null state on
			// any day stops the scan.
			for (DateTime dt = start; dt <= start.AddMonths(1).AddDays(-1); dt = dt.AddDays(1))
			{
				cs = client_.GetState(dt);
				if (cs != null && cs.EVNENIALevel == 0) continue;
				break;
			}

			if (cs != null)
			{
				table.Add(0, 0, "EVNENIA Level: " + cs.EVNENIALevel, style.Resize(1));
				table.GetItem(0, 0).CellStyle.outerBorderWidth_ = 0.01f;
			}

			// Header row: column 0 is the level box (only when a state was found), column 1 is the
			// title and column 2 is the frequency legend.
			table.Add(2, 0, "LEVEL 1 - 1 x week\nLEVEL 2 - 2 x week\nchecked by RN", style.Resize(1).Right);
			table.GetItem(2, 0).CellStyle.outerBorderWidth_ = 0.01f;


			table.Add(1, 0, "ADULT DAY HEALTH\nPROGRESS NOTES", styleTitle);


			table.Columns[2].Width = 2;
			table.Columns[0].Width = 2;


			table = page.Table.AppendTable();
			table.AddColumns(2);


			table.Columns[0].Width = 0.5f;
			table.Columns[2].Width = 0.5f;
			table.Add(0, 0, "Date", Table.Column.SizePolicy.Expanded, styleBold);

			table.Add(2, 0, "Initial", Table.Column.SizePolicy.Expanded, styleBold);

			// Each of the 10 slots uses rows 2i-1 and 2i; slot 9 (row 17) holds the supervisory
			// heading instead of a note.
			for (int i = 1; i <= 10; i++)
			{
				if (i == 9)
				{
					table.Add(1, 2*i-1, "SUPERVISORY VISIT NOTATIONS", styleTitle);
				}
				else
				{

					// Slots 1-8 read keys n1..n8 and slot 10 reads n9; a missing key gives an
					// empty Note.
					string noteKey = i < 10 ? "n" + i.ToString() : "n9";
					MSRF.Note n = msrf_.Notes.ContainsKey(noteKey) ? msrf_.Notes[noteKey] : new MSRF.Note();

					// A note whose Id is 0 prints a blank date.
					table.Add(0, 2*i-1, n.Id == 0 ? " " : DTime.ToMMddyyyy(n.Date, "/"), styleData);
					table.GetItem(0,2*i-1).CellStyle.outerBorderWidth_=0.01f;

					// The trimmed comment gets a second line of the filled vitals, so tt "98.6"
					// and bp "120/80" add "T:98.6; BP:120/80".
					string comment = n.Comment.Trim('\r','\n',' ');
					List<string> p = new List<string>();

					if (n.getString("tt").Length > 0) p.Add("T:"+n.getString("tt"));
					if (n.getString("bp").Length > 0) p.Add("BP:" + n.getString("bp"));
					if (n.getString("hr").Length > 0) p.Add("HR:" + n.getString("hr"));
					if (n.getString("rr").Length > 0) p.Add("RR:" + n.getString("rr"));

					if (n.getString("bg").Length > 0) p.Add("BG:" + n.getString("bg"));

					if (n.getString("psox").Length > 0) p.Add("PsOx:" + n.getString("psox"));
					if (n.getString("bw").Length > 0) p.Add("BW:" + n.getString("bw"));

					if (n.getBool("ff")) p.Add("Foot observation for any changes");


					if(p.Count>0) comment+="\n"+string.Join("; ",p);
					comment = comment.Trim('\n', '\r', ' ');

					table.Add(1, 2 * i - 1, comment, styleData);
					table.GetItem(1,2*i-1).CellStyle.outerBorderWidth_=0.01f;
					// The comment cell spans both rows of the slot and may grow wider.
					table.GetItem(1,2*i-1).RowSpan=2;
					table.GetItem(1,2*i-1).WidthPolicy=Item.SizePolicy.Grow;

					table.Rows[2*i-1].Height=0.31f;
					table.Rows[2*i].Height=0.31f;


					User u = n.User;
					table.Add(2, 2 * i - 1, u == null ? " " : u.Initials, styleData);
					table.GetItem(2, 2 * i - 1).CellStyle.outerBorderWidth_ = 0.01f;
				}
			}

			page.Table.Append("Adult Day Health Services", style.Center);


		}
		//------- Create
		public override void Create()
		{
			// Clearing first keeps repeated Create calls from adding extra pages.
			Pages.Clear();

			CreatePage1();
			CreatePage2();
		}
	}
}
