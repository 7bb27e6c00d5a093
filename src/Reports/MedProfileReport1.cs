/*
 * Prints a single-page medication profile for the client and profile passed to the constructor.
 * Nothing is preloaded: PrintPage looks up the case manager, doctor and pharmacy while drawing. It
 * stacks sub-tables inside one outer table: company header, title, an info grid with names,
 * phones, birth date, age and allergies, and a bordered list of the sorted medication records. A
 * bordered policy notice and a signature grid with three blank lines follow. No pagination is
 * done, so a long medication list is not split across pages.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;

using EVNENIA;
using EVNENIA.Report.Tool2;

namespace Reports
{
	/// <summary>
	/// Summary description for MedProfileReport1.
	/// </summary>
	public class MedProfileReport1 : PrintReportWithFilter
	{
		private Client client_ = null;
		private MedProfile medprofile_ = null;

		// Несколько полезных повторяющихся стилей
		private string styleTitle = "fontSize:12;fontStyle:bold;align:center";
		private string style = "fontSize:9";
		private string styleBold = "fontSize:8;fontStyle:bold";
		private string styleData = "fontSize:9;fontStyle:bold";
		private string styleCheck = "fontSize:8;fontStyle:bold;align:right";

		private Pen pen = new Pen(Brushes.Black, 0.01f); // очень тонкая ручка (линия, 0.01 дюйма)

		public MedProfileReport1(Client c, MedProfile medprofile) : base("") {client_ = c; medprofile_ = medprofile;}

		// Непосредственная печать страницы
		public override void PrintPage(PrintPageEventArgs e)
		{
			float y = PageBounds.Top;
			// Draws the company header and moves y below it, so the title table starts underneath.
			PrintPlainHeader(e, ref y, Company.Current.Info);

			// Расположим заголовок по центру
			Table t = new Table();
			t.Location = new PointF(PageBounds.Left, y + 0.1f);
			t.Width = PageBounds.Width;
			t.margin = 0;
			RectangleF bounds = new RectangleF();
			// Blank rows act as vertical spacing around the title.
			t.Add(0," ", "");
			t.Add(0," ", "");
			t.AddObjectRow(0, t.Rows.Count, new object[] { "MEDICATION PROFILE", 
				"fontFamily:Arial;fontSize:14;fontStyle:bold;align:center"}, e.Graphics);
			t.Add(0," ", "");
			t.Add(0," ", "");

			// Eight columns by five rows. Columns 0, 3 and 5 hold labels and columns 1, 4 and 6
			// hold the values beside them.
			Table tinfo = t.AddTable(0, t.Rows.Count, 8, 5);
			tinfo.Width = t.Width;
			tinfo.Add(0, 0, "Client's Name:  ", style);
			tinfo.Add(0, 1, "Case Manager's Name:  ", style);
			tinfo.Add(0, 2, "Phisician's Name:", style);
			tinfo.Add(0, 3, "Pharmacy's Name:", style);
			tinfo.Add(0, 4, "Allergies:", style);
			// Row 1 holds the longest label, so it sets the label column width.
			tinfo.Columns[0].AdjustWidthByCell(1, e.Graphics);

			tinfo.Add(1, 0, client_.FullName, styleData);
			// Related records are found by ids stored on the client; a missing record leaves an
			// empty cell through the null checks.
			CaseManager cm = CaseManager.Find(client_.getUInt("CaseManager"));
			tinfo.Add(1, 1, (cm == null ? "" : cm.getString("Name")), styleData);
			Doctor doc = Doctor.GetByClient(client_);
			tinfo.Add(1, 2, doc?.Name, styleData);
			Pharmacy p = Pharmacy.Find(client_.getUInt("Pharmacy"));
			tinfo.Add(1, 3, (p == null ? "" : p.getString("Name")), styleData);
			tinfo.Add(1, 4, client_.getString("allergies"), styleData);
			// The allergies value spans from column 1 to the last column: 8 − 1 = 7 columns.
			tinfo.GetCell(1, 4).ColSpan = tinfo.Columns.Count - 1;
			// Only rows 0–3 size column 1, so the spanning allergy text does not widen it.
			for (int i = 0; i < 4; i++) tinfo.Columns[1].AdjustWidthByCell(i, e.Graphics);
			
			tinfo.Add(3, 0, "  Date of Birth: ", style);
			tinfo.Add(3, 1, "  Phone #: ", style);
			tinfo.Add(3, 2, "  Phone #: ", style);
			tinfo.Add(3, 3, "  Phone #: ", style);
			tinfo.Columns[3].AdjustWidthByCell(0, e.Graphics);
			
			// The `as` cast passes null when DBirth is not a DTime.
			tinfo.Add(4, 0, DTime.ToMMddyyyy(client_.get("DBirth") as DTime,"/"), styleData);
			tinfo.Add(4, 1, (cm== null ? "" : cm.Phone), styleData);
			tinfo.Add(4, 2, (doc== null ? "" : doc.Phone), styleData);
			tinfo.Add(4, 3, (p== null ? "" : p.getString("Phone")), styleData);
			for (int i = 0; i < 4; i++) tinfo.Columns[4].AdjustWidthByCell(i, e.Graphics);

			tinfo.Add(5, 0, " Age:  ", style);
			// Age is taken as of the moment of printing.
			tinfo.Add(6, 0, client_.AgeOn(DateTime.Now).ToString(), styleData);
			tinfo.Columns[5].AdjustWidthByCell(0, e.Graphics);
			
			t.Add(0, t.Rows.Count, " ", styleData);
			t.Add(0, t.Rows.Count, " ", styleData);

			// One header row plus one row per medication record.
			tinfo = t.AddTable(0, t.Rows.Count, 5, medprofile_.SortedRecords.Count + 1);
			tinfo.outerBorderWidth = 0.01f;
			tinfo.innerBorderWidth = 0.01f;
			tinfo.Width = t.Width;
			tinfo.Add(0, 0, "  ", style + ";align:center");
			tinfo.Add(1, 0, "  Medication Name             ", style + ";align:center");
			tinfo.Add(2, 0, "  Drug Dose  ", style + ";align:center");
			tinfo.Add(3, 0, "  Frequency / Route  ", style + ";align:center");
			tinfo.Add(4, 0, "  Comments  ", style + ";align:center");
			// k is the current row index, with 0 as the header.
			int k = 0;
			// Columns 1 (name) and 4 (comments) are excluded from fitting to content.
			for (int i = 0; i < 5; i++)
				if (i != 1 && i != 4) tinfo.Columns[i].AdjustWidthByCell(k, e.Graphics);
			int n = 1;
			foreach(MedicationRecord c in medprofile_.SortedRecords)
			{
				k++;
				tinfo.Add(0, k, n.ToString(), styleData);
				tinfo.Add(1, k, c.Name + "               ", styleData);
				tinfo.Add(2, k, c.Dose, styleData);
				tinfo.Add(3, k, c.Route, styleData);
				tinfo.Add(4, k, c.Comment,styleData);
				for (int i = 0; i < 5; i++)
					if (i != 1 && i != 4) tinfo.Columns[i].AdjustWidthByCell(k, e.Graphics);
				n++;
			}
			// Width left after the fitted columns. For example, a 10-inch table with 3 inches
			// fitted leaves 7, and comments get 3.5.
			float addw = tinfo.Width;
			for (int i = 0; i < tinfo.Columns.Count; i++)
				if (i != 1 && i != 4) addw -= tinfo.Columns[i].Width;
			tinfo.Columns[4].Width = addw / 2;

			// Rows grow to fit comment text wrapped in column 4.
			for (int i = 0; i < tinfo.Rows.Count; i++)
			{
				tinfo.Rows[i].AdjustHeightByCell(4, e.Graphics);
			}
			
			t.Add(0, t.Rows.Count, " ", styleData);
			t.Add(0, t.Rows.Count, " ", styleData);
			t.Add(0, t.Rows.Count, " ", styleData);
			// AddObjectRow returns the row's table, so tinfo now points at the notice for border
			// and size settings.
			tinfo = t.AddObjectRow(0, t.Rows.Count, new object[] { 
				"IT IS EVNENIA CENTER POLICY TO REPORT PROMPTLY TO THE PHISICIAN ANY ADDVERSE REACTIONS, " +
				"SIGNIFICANT SIDE EFFECTS, DRUG ALLERGIES, INEFFECTIVE DRUG THERAPY OR CONTRAINDICATED "+
				"MEDICATIONS", "fontFamily:Arial;fontSize:11;fontStyle:bold"}, e.Graphics);
			tinfo.outerBorderWidth = 0.02f;
			tinfo.innerBorderWidth = 0.02f;			
			// A single column as wide as the table lets the notice wrap, and the row height then
			// grows to fit it.
			tinfo.Columns[0].Width = tinfo.Width;
			tinfo.Rows[0].AdjustHeightByCell(0, e.Graphics);

			t.Add(0, t.Rows.Count, " ", styleData);
			// Three columns by four rows; column 1 is a gap one tenth of the page wide.
			tinfo = t.AddTable(0, t.Rows.Count, 3, 4);
			tinfo.Width = t.Width;
			tinfo.Add(0, 0, "Date Reviewed:", style + ";align:center");
			tinfo.Add(2, 0, "Nurse's Signature:", style + ";align:center");
			tinfo.Columns[1].Width = PageBounds.Width / 10;
			for (int i = 1; i <= 3; i++)
			{
				// Rows 1–3 copy the header height and hold underscore lines for hand entry.
				tinfo.Rows[i].Height = tinfo.Rows[0].Height;
				tinfo.Add(0, i, "__________________________________________", style + ";align:center");
				tinfo.Add(2, i, "__________________________________________", style + ";align:center");
			}

			t.Print(e.Graphics, ref bounds);
		}
	}
}
