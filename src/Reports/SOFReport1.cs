/*
 * Builds a printable standing order form with one page for each shift of each SOF, filling nested
 * report tables on each page. The SOFReport1 constructor wraps one client, client state and SOF
 * into a SOFData record and calls Create, which rebuilds the pages by calling the shared static
 * PrintShift once per shift index. Starter does the same for the clients chosen in its filter: it
 * generates a fresh SOF for each client on the filter date, adds the pages to its own
 * CustomDocument, and passes them to the print event one page at a time in PrintPage. PrintShift
 * appends the form sections to the page's root table in a fixed top-to-bottom order.
 */
using System;
using System.Data;
using System.Drawing;

using System.Collections.Generic;
using System.Linq;

using EVNENIA;
using TELBELIA;

using Common.Report.Tool3;
using Tool3 = Common.Report.Tool3;

namespace Reports
{
	public class SOFReport1 : Document
	{
		public override string Name
		{
			get { return "SOF report"; }
		}
		/// <summary>
		/// Clears Pages first, so calling it again does not duplicate pages. The page count is the
		/// sum of the shift counts, ordered by SOF and then by shift: two SOFs with 3 and 2 shifts
		/// give 5 pages.
		/// </summary>
		private void Create()
		{
			Pages.Clear();
			for (int i = 0; i < soflist_.Count; i++)
				for (int j = 0; j < soflist_[i].sof.Shifts.Count; j++)
				{
					Common.Report.Tool3.Page page = AddPage();
					PrintShift(page, soflist_[i], j, serviceLocation_);
				}
		}
		/// <summary>
		/// PrintShift dereferences this on every page for the Transport To section (Address, State,
		/// Zip, Phone).
		/// </summary>
		private Company serviceLocation_ = null;
		private List<SOFData> soflist_ = new List<SOFData>();
		Pen pen = new Pen(Brushes.Black, 0.01f);
		/// <summary>
		/// The document is built eagerly by Create at the end, which is why serviceLocation_ has to
		/// be assigned before that call.
		/// </summary>
		public SOFReport1(Client c, ClientState cs, SOF s, Company location)
		{
			SOFData d = new SOFData();
			d.cs_ = cs;
			d.client_ = c;
			d.sof = s;
			soflist_.Add(d);
			serviceLocation_ = location;
			Create();
		} 
		/// <summary>
		/// Style strings are semicolon-separated key:value pairs. The static Style objects below
		/// are built from them once and shared by every page: st1 for titles, st for labels, sd for
		/// filled-in values.
		/// </summary>
		private	static string styleTitle = "fontSize:12;fontStyle:bold;align:center";
		private	static string style = "fontSize:9";
		private	static string styleData = "fontSize:10;fontStyle:bold,italic";
		private static Tool3.Style st1 = new Style(styleTitle);
		private static Tool3.Style st = new Style(style);
		private static Tool3.Style sd = new Style(styleData);
		/// <summary>
		/// Holds the three inputs PrintShift needs for one SOF. Both the outer report and Starter
		/// fill it.
		/// </summary>
		private class SOFData
		{
			public Client client_ = null;
			public ClientState cs_ = null;
			public SOF sof = null;
		}

		/// <summary>
		/// Prints from the filter selection instead of a given SOF. Its pages come from PreloadData
		/// into pdoc_, not from SOFReport1.Create.
		/// </summary>
		public class Starter : EVNENIA.PrintReportWithFilter
		{
			private Document pdoc_;
			Company location = null;

			public Starter(Company loc) : base("SOF Report")
			{
				this.location = loc;
				pdoc_ = new CustomDocument(Name);
			}

			public override bool PreloadData(IDbConnection conn)
			{
				// Each load starts a new document, so pages from an earlier run do not pile up.
				pdoc_ = new CustomDocument(Name);
				var sl = new List<SOFData>();
				var clist = ClientsFilter.SelectedItems;
				var date = this.DateFilter.GetDate;
				foreach (var c in clist)
				{
					// Checks activity over the single-day range of the filter date; inactive
					// clients produce no pages.
					if (!c.IsActive(date, date))
						continue;
					SOFData d = new SOFData();
					d.client_ = c;
					d.cs_ = c.GetState(date);
					// The SOF is generated from the client's state on the filter date rather than
					// loaded. The fixed comment text then appears in the Comments box of every
					// page.
					d.sof = SOF.Create(d.client_, d.cs_, date);
					d.sof.Comment = "This is an updated SOF.";
					sl.Add(d);
				}
				// Uses the same client-then-shift page order as Create.
				for (int i = 0; i < sl.Count; i++)
					for (int j = 0; j < sl[i].sof.Shifts.Count; j++)
					{
						Page page = pdoc_.AddPage();
						PrintShift(page, sl[i], j, location);
					}
				// Returns true even when no client qualifies and the document has zero pages.
				return true;
			}
			public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
			{
				// CurrentPage is 1-based, hence the -1. Past the last page nothing is drawn and
				// HasMorePages is left as it was.
				if (CurrentPage - 1 < pdoc_.Pages.Count)
				{
					// Starts from the printer's page bounds. A positive DefaultBounds X or Y
					// overrides that origin; PrintShift sets Y to 0.04 when it prints a transport
					// provider header.
					pdoc_.Pages[CurrentPage - 1].Bounds = new RectangleF(PageBounds.Location, PageBounds.Size);
					if (pdoc_.Pages[CurrentPage - 1].DefaultBounds.Y > 0)
						pdoc_.Pages[CurrentPage - 1].Bounds.Y = pdoc_.Pages[CurrentPage - 1].DefaultBounds.Y;
					if(pdoc_.Pages[CurrentPage - 1].DefaultBounds.X > 0)
						pdoc_.Pages[CurrentPage - 1].Bounds.X = pdoc_.Pages[CurrentPage - 1].DefaultBounds.X;

					Common.Report.Tool3.PreparedPrint.Page page = pdoc_.Pages[CurrentPage - 1].PrintPage(e.Graphics);
					page.Print(e.Graphics);
					// With 3 pages, this is true after pages 1 and 2 and false after page 3, which
					// ends the print job.
					e.HasMorePages = CurrentPage < pdoc_.Pages.Count;
				}
			}
		}

		/// <summary>
		/// Fills one page for one shift of d.sof. An out-of-range shiftIndex returns before
		/// anything is added, leaving the page empty. Each section below is appended to page.Table,
		/// usually as a child table created with AppendTable.
		/// </summary>
		private static void PrintShift(Page page, SOFData d, int shiftIndex, Company location)
		{
			SOF s = d.sof;
			Client c = d.client_;
			ClientState cs = d.cs_;
			if (s.Shifts.Count <= shiftIndex)
				return;

			// Adds the provider's name in quotes, in a title-derived style, and moves the page
			// origin through DefaultBounds.Y. Both happen only when the provider name is
			// non-empty.
			if (c.TransportProvider.Length > 0)
			{
				page.DefaultBounds.Y = 0.04f;
				page.Table.Append(new object[] {"\"" + c.TransportProvider + "\"", st1.Right.Resize(-1) });
				page.Table.Append(new object[] { "\n\n" });
			}
			Table table = page.Table;
			table.Append(0, "Southeastrans  Standing  Order  Form", st1);
			table.Append(0, "This form MUST be completed IN FULL and returned to Southeastrans within 5 business days of the first transport in order for the standing order to be scheduled. Please FAX this form to Southeastrans, Inc. Standing Order Representative ________________________ at (678) 510-1344 or (678) 510-1345. By completing this transportation request, I hereby declare, under penalty of State and Federal Medicaid guidelines, that the information indicated on this form is true and accurate to the best of my knowledge.", st)[0].WidthPolicy = Tool3.Item.SizePolicy.Percentage;
			Table t = table.AppendTable();
			t.WidthPolicy = Tool3.Item.SizePolicy.Percentage;
			t.Append("Submitted By", st1.Left, 2, "Date:", st1.Right, DTime.ToMMddyyyy(s.dSigned, "/"), sd);
			t.Append("Name of Healthcare Worker\nCompleting Form", st, s.ManagerName, sd, "PhoneNumber", st.Right, s.ManagerPhone, sd);
			t.Append("Healthcare Worker's Signature", st, s.ManagerName, sd, "Healthcare Title", st.Right, "Manager", sd);
			t.Append("Healthcare Worker's E-Mail address", st, 2, s.Email, sd, 2);
			t.CellStyle.outerBorderWidth_ = 0.01f;
			// Starts at row 1, so only the rows after the first get a top separator line inside
			// the outer border.
			for (int i = 1; i < t.Rows.Count; i++)
				t.SetBorder(i, Tool3.RectangleStyle.Border.Top, 0.01f);

			// Member's Info
			table.Append("Member's Information", st1.Left);
			// Joins the two phones and trims separators from the ends only. For example, "A" and
			// "" gives "A,\n", which becomes "A"; "" and "B" gives ",\nB", which becomes "B"; two
			// numbers keep the line break between them.
			string s1 = c.getString("Phone1") + ",\n" + c.getString("Phone2");
			s1 = s1.Trim(new char[] { ' ', ',', '\n' });
			t = table.AppendTable();
			t.DefaultColumnSizePolicy = Tool3.Table.Column.SizePolicy.Flexible;
			// Uses sd.Resize(-1) for the phone cell only when s1 holds two numbers, that is, when
			// it contains a line break.
			t.Add(0, 0, new object[] { "Member's Name", st, s.Name, sd, 2, "Telephone number", st, 2, s1, sd.Resize(s1.Contains('\n') ? -1 : 0), 4 });
			t.Add(0, 1, new object[] { "Street Address", st, c.getString("Address"), sd, 2, "Apartment Number/\nApartment Name", st, 2, c.getString("Room"), sd, 4 });
			t.Add(0, 2, new object[] { "City", st, c.getString("City"), sd, c.getString("State"), sd, "Zip Code", st, 2, c.getString("Zip"), sd, 4 });
			// The check boxes take booleans: a Sex value of 1 ticks Male, 2 ticks Female, and any
			// other value ticks neither.
			t.Add(0, 3, new object[] { "Medicaid Number", st, c.Medicaid, sd, "Date of Birth", st.Right, DTime.ToMMddyyyy(c.getDate("DBirth"), "/"), st.Center,
				"Male", st.Right, c.getUInt("Sex") == 1, st.Size(6) + "valign:center",
				"Female", st.Right, c.getUInt("Sex") == 2, st.Size(6) + "valign:center"
			});
			t.SetColumnWidth(1, Tool3.Table.Column.SizePolicy.Stretching, 3);
			// Uses the same end-trimming as the member phones: if either emergency number is
			// empty, the "; " separator is removed.
			string s2 = c.getString("EmPhone1H") + "; " + c.getString("EmPhone1C");
			s2 = s2.Trim(new char[] { ';', ' ' });
			t.Add(0, 4, new object[] { "Emergency Contact\nName", st, c.getString("EmName1"), "Emergency Contact\nPhone Number", st.Right, 2, s2, sd, 5 });
			t.Add(0, 5, new object[] { s.IsNew, st.Right.VCenter, "   New", st.VCenter,
				s.IsRenewal, st.Right.VCenter, "   Renewal", st.VCenter,
				s.IsChange, st.Right.VCenter, "   Change", st.VCenter
			});
			t.Rows[5].Height = 0.25f;
			t.Columns[1].WidthPolicy = Tool3.Table.Column.SizePolicy.Percentage;
			t.ItemBorders.outerBorderWidth_ = 0.01f;
			// && binds tighter than ||, so this skips row 3 from column 4 onward (birth date and
			// sex boxes) and all of row 5 (New/Renewal/Change). Every other cell gets a border.
			foreach (Item item in t.GetItems())
				if (item.Row == 3 && item.Col >= 4 || item.Row == 5)
					continue;
				else
					item.CellStyle.outerBorderWidth_ = 0.01f;

			// Transport Information
			table.Append("Transport Information", st1.Left);
			// Trimming works on both ends: an empty room gives "addr, #", which becomes "addr"; an
			// empty address with room "5" gives ", #5", which becomes "5".
			string s3 = c.getString("r_address") + ", #" + c.getString("r_room");
			s3 = s3.Trim(new char[] { '#', ',', ' ' });
			t = table.AppendTable();
			t.Add(0, 0, new object[] { "Pick-up From\n(Facility Name)", st, "Home", sd, "Address", st, 2, s3, sd, 3 });
			t.Add(0, 1, new object[] { "City", st, c.getString("r_city"), sd, c.getString("r_state"), sd,
				"Zip", st, c.getString("r_zip"), sd, "Telephone\nNumber", st, s1, sd.Resize(s1.Contains('\n') ? -1 : 0) });
			t.Add(0, 2, new object[] { "Transport To\n(Facility Name)", st, "Adult Care", sd, "Address", st, 2, location.Address, sd, 3 });
			t.Add(0, 3, new object[] { "City", st, location, sd, location.State, sd,
				"Zip", st, location.Zip, sd, "Telephone\nNumber", st, location.Phone, sd });
			
			// One flag is the negation of the other, so exactly one of the two transport boxes is
			// ticked.
			t.Add(0, 4, new object[] { !s.RoundTrip, st.Right + "valign:center", "  One Way Transport", st + "valign:center", 
				s.RoundTrip, st.Right + "valign:center", "  Round Trip Transport", st + "valign:center", 4});
			t.ItemBorders.outerBorderWidth_ = 0.01f;
			t.SetColumnWidth(Table.Column.SizePolicy.Flexible, 0, 1, 2, 3, 5, 6);
			t.SetRowHeight( 0.23f, Tool3.Table.Row.SizePolicy.Default, 4);
			// Leaves row 4, the trip-type check boxes, without cell borders.
			foreach (Item item in t.GetItems())
				if (item.Row == 4)
					continue;
				else
					item.CellStyle.outerBorderWidth_ = 0.01f;
			
			// Medicaid Waiver Information
			table.Append("Medicaid Waiver Information", st1.Left);
			t = table.AppendTable();
			// Both flags are false when cs or its Program is null. Apart from these two, the row's
			// boxes are fixed: Yes is always ticked and No, COMP, ICWP and NOW never are.
			bool soruces = (cs != null && cs.Program != null && cs.Program.ProviderType == TELBELIA.DomainModel.Billing.MedicaidProviderType.SERVICES); 
			bool ccsp = (cs != null && cs.Program != null && cs.Program.ProviderType == TELBELIA.DomainModel.Billing.MedicaidProviderType.CAPITATED); 

			// Prints blank case manager fields when the client has none.
			string cmname = c.CaseManager == null ? "" : c.CaseManager.Name;
			string cmphone = c.CaseManager == null ? "" : c.CaseManager.Phone;
			Style sb = st.VCenter;
			t.Append(new object[] { "Medicaid Waiver Program", sb, false, sb.Right, "No", sb, true, sb.Right, "Yes", sb, "  If Yes, ", sb,
				soruces, sb.Right, "CCSP", sb, 
				ccsp, sb.Right, "SOURCE", sb, 
				false, sb.Right, "COMP", sb, 
				false, sb.Right, "ICWP", sb, 
				false, sb.Right, "NOW", sb, "\n\n"});
			t.Append(new object[] { "Case Manager Name: ", cmname, st.Bold, 7,
				"CM Phone#: ", 2, cmphone, st.Bold, 7 });
			t.CellStyle.outerBorderWidth_ = 0.01f;
			t.SetBorder(0, Tool3.RectangleStyle.Border.Bottom, 0.01f);
			t.SetColumnWidth(Tool3.Table.Column.SizePolicy.Flexible, 0, 2, 4, 5, 7, 9, 11, 13, 15);

			// Treatment Information
			table.Append("Treatment Information", st1.Left);
			t = table.AppendTable();
			// The code shown is chosen only by cs.IsPartDay.
			string s11 = cs.IsPartDay ? "s5101" : "s5102";
			t.Add(0, 0, new object[] { "Purpose of Appointment and CPT Codes\n(Please be specific)", st, 3, s11, sd.Center, "EVNENIA", sd.Center, 6 });
			// Picks the shift by its position in the Keys order; the range check at the top
			// guarantees that ss[shiftIndex] exists.
			string[] ss = s.Shifts.Keys.ToArray();
			EVNENIA.SOF.ShiftInfo shift = s.Shifts[ss[shiftIndex]];
			// The duration is always printed as 6 with Months ticked, whatever the shift holds.
			t.Add(0, 1, new object[] { "First Date\nof Service", st, EVNENIA.DTime.ToMMddyyyy(shift.FirstDay, "/"), sd, "Duration\nof Treatment", st.Right,
				"6", st1.Size(24), false,
				st.Right + "valign:center", " Weeks", st + "valign:center",
				true,
				st.Right + "valign:center", " Months", st + "valign:center"
				});
			string apTim = shift.Apointment;
			
			t.Add(0, 2, new object[] {  "Appointment Time", st, apTim, sd, 2, "Return Pickup Time", st.Right, 2, shift.Return, sd, 5 });
			t.Add(0, 3, new object[] { "Appointment\nDays", st });
			// Nested day table. Rows 0 and 2 get a single space as padding around the day row, and
			// its height is fixed below.
			Table t1 = t.AddTable(1, 3);
			t1.ColSpan = 4;
			t1.WidthPolicy = Tool3.Item.SizePolicy.Percentage;
			t1.DefaultRowSizePolicy = Tool3.Table.Row.SizePolicy.Percentage;
			t.SetColumnWidth(1.5f, Tool3.Table.Column.SizePolicy.Stretching, 0);
			t.SetColumnWidth(1, Tool3.Table.Column.SizePolicy.Stretching, 1, 2, 3);
			Tool3.Table tt = t1;
			tt.Add(0, 0, new object [] { " " });
			tt.Add(0, 2, new object[] { " " });
			tt.Height = 0.4f;
			for(int j = 0; j < 7; j++)
			{
				
				// The first Add argument is the column, so j=1 (Monday) goes to column 0 and j=0
				// goes to column 6. The same j indexes the name table and the DayOfWeek cast. Days
				// in shift.WeekDays get a thicker ellipse border, which draws them circled.
				Tool3.Item it = t1.Add(j == 0 ? 6 : j - 1, 1, new object[] { " " + EVNENIA.DTime.WeekDayNames3[j] + " ", sd + "valign:center"}).Values.ToList()[0];
				if(shift.WeekDays.Contains((DayOfWeek)j))
				{
					it.ItemBorders.outerBorderWidth_ = 0.02f;
					it.ItemBorders.ellipceBorder = true;
				}
			}	
			t.Add(5, 3, new object[] { "(Circle All That Apply)", 5 });
			t.ItemBorders.outerBorderWidth_ = 0.01f;
			t.SetColumnWidth(Tool3.Table.Column.SizePolicy.Flexible, 5, 7);
			// Skips row 1 from column 4 onward, the duration figure and its Weeks/Months boxes, so
			// they have no cell borders.
			foreach (Item item in t.GetItems(false))
				if (item.Row == 1 && item.Col >= 4) // First Day of Service
					continue;
				else
					item.CellStyle.outerBorderWidth_ = 0.01f;

			// Mobility
			table.Append("Mobility", st1.Left);
			t = table.AppendTable();
			// Each character of MobilityCodes is one code and takes two columns: a check box at
			// 2j, ticked when s.Mobility contains the character, and its label at 2j+1, with
			// spaces turned into line breaks to keep the columns narrow.
			for (int j = 0; j < EVNENIA.SOF.MobilityCodes.Length; j++)
			{
				string ss1 = EVNENIA.SOF.MobilityCodes.Substring(j, 1);
				t.Add(j * 2, 0, new object[] { s.Mobility.Contains(ss1), st.Right+"valign:center" });
				t.Add(j * 2 + 1, 0, new object[] { EVNENIA.SOF.Mobilities[ss1].Replace(" ", "\n"), st+"valign:center", Tool3.Table.Column.SizePolicy.Flexible });
			}
			t.ItemBorders.outerBorderWidth_ = 0.01f;
			t = table.AppendTable();
			t.Add(0, 0, new object[] { "Can this Member use\npublic Transportation?", st + "valign:center", Tool3.Table.Column.SizePolicy.Flexible,
				" ", s.UsePublic, st.Right + "valign:center", " Yes", st + "valign:center", Tool3.Table.Column.SizePolicy.Flexible,
				" ", !s.UsePublic, st.Right + "valign:center", " No", st + "valign:center", Tool3.Table.Column.SizePolicy.Flexible,
				s.UseNoReason, sd.Center + "valign:center"
			});
			t.SetColumnWidth(Tool3.Table.Column.SizePolicy.Flexible, 0, 1, 2, 3, 4, 5, 6);
			// Only the first column gets a right border and the last column a left border, which
			// sets the question and the reason apart from the Yes/No boxes.
			foreach (Item item in t.GetItems(false))
			{
				if (item.Col == 0)
					item.CellStyle.rightBorderWidth_ = 0.01f;
				if (item.Col == t.Columns.Count - 1)
					item.CellStyle.leftBorderWidth_ = 0.01f;
			}
			t.ItemBorders.outerBorderWidth_ = 0.01f;
			table.Append(" ");

			// Additional info
			table.Append(0, "Comments:", st);
			// An empty comment is replaced by a single space, so the bordered box is not built
			// from an empty string.
			Item n = table.Append(s.Comment.Length == 0 ? " " : s.Comment, sd)[0];
			n.CellStyle.outerBorderWidth_ = 0.01f;
			n.WidthPolicy = Tool3.Item.SizePolicy.Percentage;
			n = table.Append(0, "Under contract with the Georgia Department of Community Health, Southeastrans, Inc. is the Georgia Medicaid Non-Emergency Transportation Broker for the member referenced. The purpose of this form is to gather information to insure that the requested services being provided to the Medicaid Members of Georgia are within the guidelines established by both Federal and State Medicaid Agencies. STATEMENTS ON THIS DOCUMENT ARE MADE UNDER THE PENALTY OF STATE AND FEDERAL MEDICAID FRAUD GUIDELINES. Southeastrans reserves the right to verify the information provided on this form by site visits, patient and employee interviews, and other methods. Any discrepancies found will be reported to the appropriate State and Federal Medicaid Fraud Controls Units. This form, together with any attachments, is intended only for the use of the individual or entity to which it is addresses. It may contain information that is confidential and prohibited from disclosure. If you are not the intended recepient, you are herebly notified that any dissemination or copying of this form or any attachment is strictly prohibited. If you have received this message in error, please notify the original sender immediately by telephone or by returning this form.",
				st.Size(7).Left)[0];
			n.WidthPolicy = Tool3.Item.SizePolicy.Percentage;
		}
	}
}
