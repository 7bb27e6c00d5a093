/*
 * Lays out standing order forms as printable pages, one page for each shift of each SOF. The
 * constructor path wraps one caller-supplied SOF into soflist_, and Create turns it into pages.
 * The nested Starter path works from the UI filters instead. Its PreloadData builds a fresh SOF
 * per matching client, lays them into its own CustomDocument and records PDF metadata, and its
 * PrintPage then hands those pages to the print pipeline one at a time. Both paths draw through
 * the static PrintShift, which fills one page table section by section, and all instances share
 * the static styles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Reports
{
public class SOFReport : Common.Report.Tool3.Document
{
	public override string Name { get { return "SOF Report"; } }

	/// <summary>
	/// Supplies the "Transport To" block; PrintShift reads its address fields for every page.
	/// </summary>
	private Company serviceLocation_ = null;
	/// <summary>
	/// serviceLocation_ is set before Create runs, because Create passes it on to PrintShift.
	/// soflist_ is already built by its field initializer, so the Add works.
	/// </summary>
	public SOFReport(Client c, ClientState cs, SOF s, Company location)
	{
		SOFData sofd = new SOFData();
		sofd.cs_ = cs;
		sofd.client_ = c;
		sofd.sof = s;
		soflist_.Add(sofd);
		serviceLocation_ = location;
		Create();
	}

	/// <summary>
	/// Pages are cleared first so a second call rebuilds the pages instead of appending. The nested
	/// loop gives one page per shift: SOFs with 3 and 1 shifts make 4 pages, and a SOF with no
	/// shifts makes none.
	/// </summary>
	public override void Create()
	{
		Pages.Clear();
		for (int i = 0; i < soflist_.Count; i++)
			for (int j = 0; j < soflist_[i].sof.Shifts.Count; j++)
			{
				PrintShift(AddPage(), soflist_[i], j, serviceLocation_);
			}
	}

	public class Starter : EVNENIA.PrintReportWithFilter
	{
		private Common.Report.Tool3.CustomDocument pdoc_ ;
		public bool SinglePdf = true;
		private Company location = null;

		/// <summary>
		/// The base title gains a "(multiply pdf)" suffix when one PDF per client is wanted.
		/// </summary>
		public Starter(Company loc, bool singlePdf)
			: base("SOF Report" + (singlePdf ? "" : "(multiply pdf)"))
		{
			location = loc;
			pdoc_ = new Common.Report.Tool3.CustomDocument(Name);
			SinglePdf = singlePdf;
		}
		public override bool PreloadData(System.Data.IDbConnection conn)
		{
			// Clearing matters beyond reuse: in single-PDF mode the check below adds metadata only
			// while this list is still empty.
			Behavior.PdfInfoList.Clear();
			// Single mode writes everything into one box; otherwise each client gets its own box
			// entry. The save dialog is shown in both cases.
			if (PdfService.SaveReportsToPdf)
			{
				Behavior.SetType(SinglePdf ? TELBELIA.PrintService.PrintBehaviorType.SingleBox : TELBELIA.PrintService.PrintBehaviorType.TelbeliaBoxes);
				Behavior.SaveDialog = true;
			}

			// A new document on each preload keeps pages from earlier runs from piling up.
			pdoc_ = pdoc_ = new Common.Report.Tool3.CustomDocument(Name);
			var sofs = new List<SOFData>();
			var filterDate = DateFilter.GetDate;
			var group = GroupFilter.Selected;
			// Zero stands for "no group chosen", and the group test below then lets every client
			// through.
			var groupId = group == null ? 0 : group.Id;
			var clients = ClientsFilter.SelectedItems;
			// With a group chosen but no clients ticked, every client is taken and narrowed by
			// group on the next test. With neither chosen, the list stays empty and no pages
			// result.
			if (!clients.Any() && groupId != 0)
				clients = ClientsFilter.AllItems;
			foreach (Client c in clients)
			{
				// Clients inactive on the filter date, or outside the chosen group, are skipped.
				if (c.IsActive(filterDate, filterDate) && (groupId == 0 || c.GroupId == groupId))
				{
					SOFData sofd = new SOFData();
					sofd.client_ = c;
					sofd.cs_ = c.GetState(filterDate);
					// The SOF is built anew from the client's state on the filter date, so the
					// comment set next is always what prints.
					sofd.sof = SOF.Create(sofd.client_, sofd.cs_, filterDate);
					sofd.sof.Comment = "This is an updated SOF.";
					sofs.Add(sofd);
					// Metadata goes only to clients with at least one shift. In single mode only
					// the first such client adds an entry; in multi mode each one does.
					if (sofd.sof.Shifts.Any() && PdfService.SaveReportsToPdf
						 && (!SinglePdf || !Behavior.PdfInfoList.Any()))
					{
						// In multi mode the title carries the client's name and PageCount equals
						// that client's shift count. Pages are added below in the same client
						// order, so entries and page runs line up. In single mode the name is
						// blank (Trim drops the trailing space) and PageCount is 0.
						var curInfo = new TELBELIA.Persistence.Facade.Cloud.Common.CreateFileRequest
						{
							FormCode = "SOFReport",
							Title = string.Format("SOF Report {0} {1}",
							  DateTime.Now.ToString("MM-dd-yyyy"),
							  SinglePdf ? "" : c.FullName).Trim(),
							EffectiveDate = DateFilter.GetDate,
							Username = CMN.User.Current.Name,
							UserEMail = CMN.User.Current.Email,
							PageCount = SinglePdf ? 0 : sofd.sof.Shifts.Count
						};
						Behavior.PdfInfoList.Add(curInfo);
					}
				}
			}
			// Pages are laid out only after every client is gathered, again one page per shift.
			for (int i = 0; i < sofs.Count; i++)
				for (int j = 0; j < sofs[i].sof.Shifts.Count; j++)
				{
					Common.Report.Tool3.Page page = pdoc_.AddPage();
					PrintShift(page, sofs[i], j, location);
				}
			return true;
		}
		/// <summary>
		/// CurrentPage is 1-based. Past the last page nothing is drawn and HasMorePages is left
		/// untouched.
		/// </summary>
		public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
		{
			if (CurrentPage - 1 < pdoc_.Pages.Count)
			{
				// The page takes the printer's bounds, then any positive default X or Y replaces
				// that coordinate of the origin.
				pdoc_.Pages[CurrentPage - 1].Bounds = new System.Drawing.RectangleF(PageBounds.Location, PageBounds.Size);
				if (pdoc_.Pages[CurrentPage - 1].DefaultBounds.Y > 0.0)
					pdoc_.Pages[CurrentPage - 1].Bounds.Y = pdoc_.Pages[CurrentPage - 1].DefaultBounds.Y;
				if (pdoc_.Pages[CurrentPage - 1].DefaultBounds.X > 0.0)
					pdoc_.Pages[CurrentPage - 1].Bounds.X = pdoc_.Pages[CurrentPage - 1].DefaultBounds.X;
				pdoc_.Pages[CurrentPage - 1].PrintPage(e.Graphics).Print(e.Graphics);
				// More pages are requested until CurrentPage reaches the page count.
				e.HasMorePages = CurrentPage < pdoc_.Pages.Count;
			}
		}
	}
	/// <summary>
	/// Filled only by the SOFReport constructor, which adds one entry.
	/// </summary>
	List<SOFData> soflist_ = new List<SOFData>();

	/// <summary>
	/// Bundles what PrintShift needs for one client: the client, its state and its SOF.
	/// </summary>
	private class SOFData
	{
		public Client client_ = null;
		public ClientState cs_ = null;
		public SOF sof = null;
	}

	private System.Drawing.Pen pen = new System.Drawing.Pen(Brushes.Black, 0.01f);
	/// <summary>
	/// Style strings are parsed once into the static Style objects below, which all pages share.
	/// </summary>
	static string styleTitle = "fontSize:12;fontStyle:bold;align:center";
	static string style = "fontSize:9";
	static string styleData = "fontSize:10;fontStyle:bold,italic";
	static Common.Report.Tool3.Style st1 = new Common.Report.Tool3.Style(styleTitle);
	static Common.Report.Tool3.Style st = new Common.Report.Tool3.Style(style);
	static Common.Report.Tool3.Style sd = new Common.Report.Tool3.Style(styleData);
	/// <summary>
	/// Returns without drawing when shiftIndex is past the last shift. Otherwise it appends the
	/// sections top to bottom in a fixed order: header, submitter, attestation, member, transport,
	/// waiver, treatment, mobility, public transport, comments, notice.
	/// </summary>
	private static void PrintShift(Common.Report.Tool3.Page page, SOFData d, int shiftIndex, Company location)
	{
		SOF sof = d.sof;
		Client client = d.client_;
		ClientState cs = d.cs_;
		if (sof.Shifts.Count <= shiftIndex) return;
		var header = page.Table;
		// Keeps X and moves the table up, starting the form above the default origin.
		header.Location = new PointF(header.Location.X, -0.5f);
		// The transport provider's name is printed in quotes at the top right only when it is
		// non-empty.
		if (client.TransportProvider.Length > 0)
			header.Append("\"" + client.TransportProvider + "\"", st1.Right.Resize(-2));
		header.Append(0, "Southeastrans  Standing  Order  Form", st1);
		header.Append(0, "This form MUST be completed IN FULL and returned to Southeastrans within 5 business days of the first transport. Please FAX this form\n"
		  + "to Southeastrans, Inc. Standing Order Representative ________________________ at (678) 510-1344 or (678) 510-1345.", st.Resize(-1));
		var ts = header.AppendTable();
		ts.WidthPolicy = Common.Report.Tool3.Item.SizePolicy.Expand;
		ts.Append("Submitted By", st1.Left, 2, "Date:", st1.Right, DTime.ToMMddyyyy(sof.dSigned, "/"), sd);
		ts.Append("Name of Healthcare Worker\nCompleting Form", st, sof.ManagerName, sd, "Phone and Fax\nNumber", st.Right, sof.ManagerPhone + "\n" + sof.ManagerFax, sd);
		ts.Append("Healthcare Worker's E-Mail", st, sof.Email, sd, "Healthcare Title", st.Right, "Manager", sd);
		ts.CellStyle.outerBorderWidth_ = 0.01f;
		// Rows after the first get a thin bottom rule.
		for (int i = 1; i < ts.Rows.Count; i++)
		   ts.SetBorder(i, Common.Report.Tool3.RectangleStyle.Border.Bottom, 0.01f);

		header.Append("Attestation of Need for Transportation", st1.Left);
		ts = header.AppendTable();
		ts.WidthPolicy = Common.Report.Tool3.Item.SizePolicy.Expand;
		ts.Append("I do hereby that i have no other means of transportation available within my household to attend the facility/program\n"
		  + "identified on this form. I understand that falsification or misrepresentation of any information may result in denial of\n"
		  + "Medicaid Non-Emergency Transportation Services or termination of current transportation services.", st.Resize(-1));
		ts.Append("Medicaid Member or Legal Representative Signature (required):\n ");
		ts.SetBorder(Common.Report.Tool3.RectangleStyle.Border.Bottom, 0);

		header.Append("Member's Information", st1.Left);
		// The two phones are joined and the ends trimmed of spaces, commas and newlines, so a
		// missing number leaves no stray separator: "555-1000,\n" becomes "555-1000". When both
		// are present the newline stays, and the value prints one size smaller below.
		string phone = client.getString("Phone1") + ",\n" + client.getString("Phone2");
		phone = phone.Trim(new char[] { ' ', ',', '\n' });
		ts = header.AppendTable();
		ts.DefaultColumnSizePolicy = Common.Report.Tool3.Table.Column.SizePolicy.AutoFit;
		ts.Add(0, 0, "Member's Name", st, sof.Name, sd, 2, "Telephone number", st, 2, phone, sd.Resize(phone.Contains('\n') ? -1 : 0), 4);
		ts.Add(0, 1, "Street Address", st, client.getString("Address"), sd, 2, "Apartment Number/\nApartment Name", st, 2, client.getString("Room"), sd, 4);
		ts.Add(0, 2, "City", st, client.getString("City"), sd, client.getString("State"), sd, "Zip Code", st, 2, client.getString("Zip"), sd, 4);
		// A Sex value of 1 ticks Male and 2 ticks Female; any other value ticks neither.
		ts.Add(0, 3, "Medicaid Number", st, client.Medicaid, sd, "Date of Birth", st.Right, DTime.ToMMddyyyy(client.getDate("DBirth"), "/"), st.Center,
			"Male", st.Right, client.getUInt("Sex") == 1, st.Size(6) + "valign:center", "Female", st.Right, client.getUInt("Sex") == 2, st.Size(6) + "valign:center");
		ts.SetColumnWidth(1f, Common.Report.Tool3.Table.Column.SizePolicy.Even, 3);
		string phoneE = client.getString("EmPhone1H") + "; " + client.getString("EmPhone1C");
		// The same trimming as phone, so a single emergency number prints without a dangling "; ".
		phoneE = phoneE.Trim(new char[] { ';', ' ' });
		ts.Add(0, 4, "Emergency Contact\nName", st, client.getString("EmName1"),
			"Emergency Contact\nPhone Number", st.Right, 2, phoneE, sd, 5);
		ts.Add(0, 5, sof.IsNew, st.Right.VCenter, "   New", st.VCenter,
			sof.IsRenewal, st.Right.VCenter, "   Renewal", st.VCenter,
			sof.IsChange, st.Right.VCenter, "   Change", st.VCenter);
		ts.Rows[5].Height = 0.25f;
		ts.Columns[1].WidthPolicy = Common.Report.Tool3.Table.Column.SizePolicy.Expand;
		ts.ItemBorders.outerBorderWidth_ = 0.01f;
		foreach (Common.Report.Tool3.Item i in ts.GetItems())
		{
			// Borders are skipped for the Male/Female cells (row 3 from column 4) and for the
			// whole New/Renewal/Change row.
			if ((i.Row == 3 && i.Col >= 4) || i.Row == 5) continue;
			i.CellStyle.outerBorderWidth_ = 0.01f;
		}

		header.Append("Transport Information", st1.Left);
		// Trimming the ends removes the empty parts: "12 Oak St, #" becomes "12 Oak St", and ",
		// #4" becomes "4".
		string r_addr = client.getString("r_address") + ", #" + client.getString("r_room");
		r_addr = r_addr.Trim(new char[] { '#', ',', ' ' });
		ts = header.AppendTable();
		ts.Add(0, 0, "Pick-up From\n(Facility Name)", st, "Home", sd, "Address", st, 2, r_addr, sd, 3);
		ts.Add(0, 1, "City", st, client.getString("r_city"), sd, client.getString("r_state"), sd, "Zip", st, client.getString("r_zip"), sd, "Telephone\nNumber", st, phone, sd.Resize(phone.Contains('\n') ? -1 : 0));
		// The destination's name is fixed text; its address, city, state, zip and phone all come
		// from the location.
		ts.Add(0, 2, "Transport To\n(Facility Name)", st, "Adult Care", sd, "Address", st, 2, location.Address, sd, 3);
		ts.Add(0, 3, "City", st, location.City, sd, location.State, sd, "Zip", st, location.Zip, sd, "Telephone\nNumber", st, location.Phone, sd);
		// Exactly one of the two boxes is ticked, driven by RoundTrip.
		ts.Add(0, 4, !sof.RoundTrip, st.Right + "valign:center", "  One Way Transport", st + "valign:center",
		  sof.RoundTrip, st.Right + "valign:center", "  Round Trip Transport", st + "valign:center", 4);
		ts.ItemBorders.outerBorderWidth_ = 0.01f;
		ts.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.AutoFit, 0, 1, 2, 3, 5, 6);
		ts.SetRowHeight(0.23f, Common.Report.Tool3.Table.Row.SizePolicy.Even, 4);
		foreach (Common.Report.Tool3.Item i in ts.GetItems())
		{
			if (i.Row == 4) continue;
			i.CellStyle.outerBorderWidth_ = 0.01f;
		}

		header.Append("Medicaid Waiver Information", st1.Left);
		ts = header.AppendTable();
		// Both tests tolerate a null state or program. Only the CCSP and SOURCE boxes can be
		// ticked; COMP, ICWP and NOW are always unchecked, and "Yes" is always ticked.
		bool isSource = cs != null && cs.Program != null && cs.Program.ProviderType == TELBELIA.DomainModel.Billing.MedicaidProviderType.SOURCE;
		bool isCCSP = cs != null && cs.Program != null && cs.Program.ProviderType == TELBELIA.DomainModel.Billing.MedicaidProviderType.CCSP;
		string mName = client.CaseManager == null ? "" : client.CaseManager.Name;
		string mPhone = client.CaseManager == null ? "" : client.CaseManager.Phone;
		var chx = st.VCenter;
		ts.Append("Medicaid Waiver Program", chx, false, chx.Right, "No", chx, true, chx.Right, "Yes", chx, "  If Yes, ", chx,
		  isCCSP, chx.Right, "CCSP", chx, isSource, chx.Right, "SOURCE", chx,
		  false, chx.Right, "COMP", chx,
		  false, chx.Right, "ICWP", chx,
		  false, chx.Right, "NOW", chx,
		  "\n\n");
		ts.Append(
		  "Case Manager Name: ", mName, st.Bold, 7,
		  "CM Phone#: ", 2, mPhone, st.Bold, 7);
		ts.CellStyle.outerBorderWidth_ = 0.01f;
		ts.SetBorder(0, Common.Report.Tool3.RectangleStyle.Border.Right, 0.01f);
		ts.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.AutoFit, 0, 2, 4, 5, 7, 9, 11, 13, 15);

		header.Append("Treatment Information", st1.Left);
		ts = header.AppendTable();
		// A part-day state prints s5101; otherwise s5102.
		var typeOfCode = cs.IsPartDay ? "s5101" : "s5102";
		ts.Add(0, 0, "Purpose of Appointment and CPT Codes\n(Please be specific)", st, 3, typeOfCode, sd.Center, "EVNENIA", sd.Center, 6);
		// Shifts are picked by position in Keys order, matching the callers' loops from 0 to
		// Count-1.
		var keys = sof.Shifts.Keys.ToArray();
		var shift = sof.Shifts[keys[shiftIndex]];
		// The duration always reads 6 Months.
		ts.Add(0, 1, "First Date\nof Service", st, DTime.ToMMddyyyy(shift.FirstDay, "/"), sd, "Duration\nof Treatment", st.Right,
		  "6", st1.Size(24), false, st.Right + "valign:center", " Weeks", st + "valign:center",
		  true, st.Right + "valign:center", " Months", st + "valign:center");
		ts.Add(0, 2, "Appointment Time", st, shift.Apointment, sd, 2, "Return Pickup Time", st.Right, 2, shift.Return, sd, 5);
		ts.Add(0, 3, "Appointment\nDays", st);
		// The nested table holds the week day names across row 1, with blank rows 0 and 2 for
		// spacing.
		var tg = ts.AddTable(1, 3);
		tg.ColSpan = 4;
		tg.WidthPolicy = Common.Report.Tool3.Item.SizePolicy.Expand;
		tg.DefaultRowSizePolicy = Common.Report.Tool3.Table.Row.SizePolicy.Expand;
		ts.SetColumnWidth(1.5f, Common.Report.Tool3.Table.Column.SizePolicy.Even, 0);
		ts.SetColumnWidth(1f, Common.Report.Tool3.Table.Column.SizePolicy.Even, 1, 2, 3);
		tg.Add(0, 0, " ");
		tg.Add(0, 2, " ");
		tg.Height = 0.4f;
		for (int i = 0; i < 7; i++)
		{
			// i follows DayOfWeek, where 0 is Sunday. Sunday goes to column 6 and Monday through
			// Saturday to columns 0–5, so the row starts on Monday. The first created cell is kept
			// for styling.
			var cel = tg.Add(i == 0 ? 6 : (i - 1), 1, " " + DTime.WeekDayNames3[i] + " ", sd + "valign:center").Values.ToList()[0];
			if (shift.WeekDays.Contains((DayOfWeek)i))
			{
				// Days the shift runs get a thicker ellipse border, which circles them.
				cel.ItemBorders.outerBorderWidth_ = 0.02f;
				cel.ItemBorders.ellipceBorder = true;
			}
		}
		ts.Add(5, 3, "(Circle All That Apply)", 5);
		ts.ItemBorders.outerBorderWidth_ = 0.01f;
		ts.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.AutoFit, 5, 7);
		foreach (Common.Report.Tool3.Item i in ts.GetItems(false))
		{
			if ((i.Row == 1) && i.Col >= 4) continue;
			i.CellStyle.outerBorderWidth_ = 0.01f;
		}

		header.Append("Mobility", st1.Left);
		ts = header.AppendTable();
		// Each character of MobilityCodes is one option, and each option takes two columns: a
		// checkbox at 2i and its label at 2i+1. Spaces in the label become line breaks to keep
		// columns narrow.
		for (int i = 0; i < SOF.MobilityCodes.Length; i++)
		{
			string ch = SOF.MobilityCodes.Substring(i, 1);
			ts.Add(i * 2, 0, sof.Mobility.Contains(ch), st.Right + "valign:center");
			ts.Add(i * 2 + 1, 0, SOF.Mobilities[ch].Replace(" ", "\n"), st + "valign:center", Common.Report.Tool3.Table.Column.SizePolicy.AutoFit);
		}
		ts.ItemBorders.outerBorderWidth_ = 0.01f;

		ts = header.AppendTable();
		ts.Add(0, 0, "Can this Member use\npublic Transportation?", st + "valign:center", Common.Report.Tool3.Table.Column.SizePolicy.AutoFit
		  , " ", sof.UsePublic, st.Right + "valign:center", " Yes", st + "valign:center", Common.Report.Tool3.Table.Column.SizePolicy.AutoFit,
			" ", !sof.UsePublic, st.Right + "valign:center", " No", st + "valign:center", Common.Report.Tool3.Table.Column.SizePolicy.AutoFit,
			sof.UseNoReason, sd.Center + "valign:center");
		ts.SetColumnWidth(Common.Report.Tool3.Table.Column.SizePolicy.AutoFit, 0, 1, 2, 3, 4, 5, 6);
		foreach (Common.Report.Tool3.Item i in ts.GetItems(false))
		{
			// Thin vertical rules set off the question column and the reason column.
			if (i.Col == 0) i.CellStyle.rightBorderWidth_ = 0.01f;
			if (i.Col == ts.Columns.Count - 1) i.CellStyle.leftBorderWidth_ = 0.01f;
		}
		ts.ItemBorders.outerBorderWidth_ = 0.01f;
		header.Append(0, "Comments:", st);
		// An empty comment prints two blank lines so a handwritten comment still has room.
		var p1 = header.Append(sof.Comment.Length == 0 ? "\n\n" : sof.Comment, sd)[0];
		p1.CellStyle.outerBorderWidth_ = 0.01f;
		p1.WidthPolicy = Common.Report.Tool3.Item.SizePolicy.Expand;

		// The legal notice is printed in 7-point left-aligned text across the full width.
		p1 = header.Append(0, "Under contract with the Georgia Department of Community Health, Southeastrans, Inc. "
		  + "is the Georgia Medicaid Non-Emergency Transportation Broker for the member referenced. "
		  + "The purpose of this form is to gather information to insure that the requested services being provided to "
		  + "the Medicaid Members of Georgia are within the guidelines established by both Federal and State Medicaid "
		  + "Agencies. STATEMENTS ON THIS DOCUMENT ARE MADE UNDER THE PENALTY OF STATE AND FEDERAL MEDICAID FRAUD GUIDELINES. "
		  + "Southeastrans reserves the right to verify the information provided on this form by site visits, patient and "
		  + "employee interviews, and other methods. Any discrepancies found will be reported to the appropriate State "
		  + "and Federal Medicaid Fraud Controls Units. This form, together with any attachments, is intended only for the use "
		  + "of the individual or entity to which it is addresses. It may contain information that is confidential and prohibited "
		  + "from disclosure. If you are not the intended recepient, you are herebly notified that any dissemination or copying "
		  + "of this form or any attachment is strictly prohibited. If you have received this message in error, please notify the "
		  + "original sender immediately by telephone or by returning this form.", st.Size(7).Left)[0];
		p1.WidthPolicy = Common.Report.Tool3.Item.SizePolicy.Expand;
	}
}

}
