/*
 * Prints a one-page information sheet for one client, using the Client and ClientState handed to
 * the constructor. PrintPage does all the layout in one pass. It builds a root Tool2.Table at the
 * page's top-left corner and appends sections top to bottom: company header, key dates and name,
 * address, contact, demographics, level of care, program and case manager, transportation, payor
 * source, and blank update lines. Each section is a nested table or an object row whose columns
 * are fitted to their text with the page Graphics. A single Print call then draws the whole sheet.
 * PrintPage never sets HasMorePages.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using EVNENIA;
using EVNENIA.Report;
using Sql;
using Common;
using EVNENIA.Report.Tool2;



namespace Reports
{
	/// <summary>
	/// Unlike the list reports, this sheet reads no filter values from the base class and keeps no
	/// paging state.
	/// </summary>
	public class ClientInformation : PrintReportWithFilter
	{
		/// <summary>
		/// client_ is dereferenced throughout PrintPage with no null check, so it must be set.
		/// Every direct member access on cs_ is guarded, so cs_ may be null; it is also passed
		/// as-is to the client's date lookups.
		/// </summary>
		private Client      client_ = null;
        private ClientState cs_     = null;
		
        public ClientInformation(Client c, ClientState cs) : base("") 
        {
            cs_ = cs;
            client_ = c;
        }

        /// <summary>
        /// Style strings are semicolon-separated key:value specs for the report tool; style14 and
        /// style14Bold use fontSize 10, despite their names.
        /// </summary>
        string     style14       = "fontSize:10";
        string     style14Bold   = "fontSize:10;fontStyle:bold,italic";
        string     styleTitle    = "fontName:Arial;fontSize:12;fontStyle:bold,italic";
        string     styleTitle1   = "fontName:Arial;fontSize:14;fontStyle:bold";
        string     styleAddress  = "fontName:Arial;fontSize:10;fontStyle:bold,italic";
        string     styleSimple   = "fontName:Arial;fontSize:10";
        string     styleData     = "fontName:Arial;fontSize:12;fontStyle:bold,italic";

        /// <summary>
        /// Top coordinate given to every rectangle that Rec builds.
        /// </summary>
        float      y  = 0;
        /// <summary>
        /// Thin black pen that PrintBool uses to frame its check box.
        /// </summary>
        Pen        pen = new System.Drawing.Pen(Brushes.Black, 0.01f);
        float      dy = 0.1f;
        /// <summary>
        /// Offsets x from the page's left edge and spans the full page height from y; e.g.
        /// PageBounds.Left 0.5 with x 1 and width 2 gives X 1.5, width 2.
        /// </summary>
        RectangleF Rec(float x, float width)
        {
            return new RectangleF(base.PageBounds.Left + x, y, width, PageBounds.Height);
        }

        /// <summary>
        /// The width defaults to the full page width, measured from the offset start rather than
        /// from the page edge.
        /// </summary>
        RectangleF Rec(float x)
        {
            return Rec(x, base.PageBounds.Width);
        }
        
        public override void PrintPage(PrintPageEventArgs e)
        {
            EVNENIA.Report.Tool2.Table table = new EVNENIA.Report.Tool2.Table();
            table.Location = new PointF(base.PageBounds.Left, base.PageBounds.Top);
            table.Width = base.PageBounds.Width; table.margin = 0;
            RectangleF size = new RectangleF();

            // The header sub-table has two columns and four rows. Column 0 holds the upper-cased
            // company name, and column 1 holds the street, city line, phone and fax.
            EVNENIA.Report.Tool2.Table t1 = table.AddTable(0, 2, 4);
            t1.Width = table.Width;
            t1.Add(0, 0, Company.Current.Name.ToUpper(), styleTitle); 
            t1.Add(1, 0, Company.Current.Address,        styleAddress);
            t1.Add(1, 1, Company.Current.City + ", " + Company.Current.State + " " + Company.Current.Zip, styleAddress);
            t1.Add(1, 2, "Phone: " + Company.Current.Phone, styleAddress);
            t1.Add(1, 3, "Fax: "   + Company.Current.Fax,   styleAddress);
            // Column 1 is widened to fit each address line, and every row is fixed at 0.25 high.
            for (int i = 0; i < t1.Rows.Count; i++)
            {
                t1.Columns[1].AdjustWidthByCell(i, e.Graphics);
                t1.Rows[i].Height = 0.25f;
            }
            // Spanning four rows lets the company name sit beside all four address lines at once.
            t1.GetCell(0, 0).RowSpan = 4;
            
            table.Add(0, "CLIENT INFORMATION", styleTitle1);
            // A single-space cell with an empty style acts as a blank spacer line; the same
            // pattern recurs below.
            table.Add(0, " ", "");
            
            // The entries fill an 8-column grid row by row, so each group of eight is one printed
            // row: dates, dates, then names. Inserting or removing an entry shifts every later
            // cell into a different column.
            string[] items = new string[] { "REFERRAL DATE:" , DTime.ToMMddyyyy(client_.getDate("DReferral"), "/"), " ",
                                            "CONTACT DATE:" , DTime.ToMMddyyyy(client_.getDate("DContact"), "/"), " ", " ", " ",
                                            "ADMISSION DATE:" , DTime.ToMMddyyyy(client_.GetAdmissionDate(cs_), "/") , " ",
                                            "DISCHARGE DATE:" , DTime.ToMMddyyyy(client_.GetDischargeDate(cs_), "/"), " ", " ", " ",
                                            "LAST NAME:"    , client_.LastName , " ",
                                            "FIRST NAME" , client_.FirstName, " ",
                                            "MI:"        , client_.getString("MidName")};
            EVNENIA.Report.Tool2.Table t2 = table.AddTable(0, 8, 4);
            t2.Width = table.Width;
            for (int i = 0; i < items.Length; i++)
            {
                // Index i maps to column i % 8 and row i / 8; e.g. i = 9, the admission date
                // value, lands in column 1, row 1. Columns 1, 4 and 7 hold values and get
                // styleData; everything else uses styleSimple.
                int col = i % t2.Columns.Count;
                int row = i / t2.Columns.Count;
                t2.Add(col, row, items[i], (col == 1 || col == 4 || col == 7) ? styleData : styleSimple);
                t2.Columns[col].AdjustWidthByCell(row, e.Graphics);
            }
            // Row 3 becomes a full-width spacer 0.03 high whose bottom border draws a rule under
            // the block.
            t2.Add(0, 3, " ", "");
            t2.GetCell(0, 3).ColSpan = t2.Columns.Count;
            // These fixed gap widths come after the fit loop, which had sized columns 2 and 5 to
            // their blank cells.
            t2.Columns[2].Width = 1f;
            t2.Columns[5].Width = 0.5f;
            t2.Rows[3].Height = 0.03f;
            t2.GetCell(0, 3).bottomBorderWidth = 0.01f;
            
            table.Add(0, " ", "");
            
            // Object rows take alternating value/style pairs, one pair per cell. Column 2, the
            // blank gap pair, is left out of fitting so its width is not set from a single space.
            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{"ADDRESS:", styleSimple, client_.getString("r_address"), styleData, " ", "",
                                                                                "APT#", styleSimple, client_.getString("r_room"), styleData}, e.Graphics);
            for (int i = 0; i < t2.Columns.Count; i++) if(i != 2) t2.Columns[i].AdjustWidthByCell(0, e.Graphics);

            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{"CITY:", styleSimple, client_.getString("r_city"), styleData, " ", "",
                                                                                "STATE:", styleSimple, client_.getString("r_state"), styleData,"  ZIP:", styleSimple, client_.getString("r_zip"), styleData, " ", "",
                                                                                "COUNTY:", styleSimple, client_.RealCountyName, styleData, " ", ""}, e.Graphics);
            // With pairs counted from zero, the skipped columns are the first gap, the ZIP value
            // and the county value.
            for (int i = 0; i < t2.Columns.Count; i++) 
                if (i != 2 && i != 6 && i != 9) t2.Columns[i].AdjustWidthByCell(0, e.Graphics);

            // This block has two rows. Labels go in columns 0 and 3 and values in columns 1 and 4:
            // Phone1 with DOB on row 0, and Phone2 with SSN on row 1. The value columns are fitted
            // to both rows.
            t2 = table.AddTable(0, 6, 2);
            t2.Width = table.Width;
            t2.Add(0, 0, "PHONE:", styleSimple); t2.Add(0, 1, "PHONE:", styleSimple);            
            t2.Add(3, 0, "DOB:", styleSimple);
            t2.Add(3, 1, "SSN:", styleSimple);
            t2.Add(1, 0, client_.getString("Phone1"), styleData);
            t2.Add(1, 1, client_.getString("Phone2"), styleData);
            t2.Add(4, 0, DTime.ToMMddyyyy(client_.getDate("DBirth"), "/"), styleData);
            t2.Add(4, 1, client_.SSNReport, styleData);

            t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
            t2.Columns[3].AdjustWidthByCell(0, e.Graphics);
            t2.Columns[1].AdjustWidthByCell(0, e.Graphics);
            t2.Columns[1].AdjustWidthByCell(1, e.Graphics);
            t2.Columns[4].AdjustWidthByCell(0, e.Graphics);
            t2.Columns[4].AdjustWidthByCell(1, e.Graphics);

            // A blank row with a bottom border acts as a horizontal rule closing the section.
            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{" ", ""}, e.Graphics);
            t2.bottomBorderWidth = 0.01f;

            table.Add(0, " ", "");
            // Sex is shown as two bool cells, Sex == 1 before " Male" and Sex == 2 before "
            // Female". Any other value leaves both false.
            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{"AGE: ", styleSimple, client_.Age.ToString(), styleData, "  ", "",
                                               "   MARITAL STATUS: ", styleSimple, client_.MaritalName, styleData, " ", "",
                                               "   SEX: ", styleSimple,  client_.getUInt("Sex") == 1, styleSimple, " Male", styleSimple, " ", "",
                                               client_.getUInt("Sex") == 2, styleSimple, " Female", styleSimple, " ", "", 
                                               "  RACE: ", styleSimple, client_.RaceName, styleData }, e.Graphics);
            for(int i = 0; i < t2.Columns.Count; i++)  t2.Columns[i].AdjustWidthByCell(0, e.Graphics);

            // The source level stays a single space unless the program exists and its provider
            // type is Hospice.
            string source = " ";
            if (cs_ != null && cs_.Program != null && cs_.Program.ProviderType == TELBELIA.DomainModel.Billing.MedicaidProviderType.Hospice) 
            {
                source = cs_.LevelName;
            }

            // The SOURCE LOC label appears only when source is longer than one character. The
            // blank default, an empty LevelName, or a one-character name all hide the label.
            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{"EVNENIA LOC: ", styleSimple, cs_ != null ? cs_.EVNENIALevelName : " ", styleData, "  ", "",
                                               "DATE of EVNENIA LOC: ", styleSimple, DTime.ToMMddyyyy(client_.GetLevelFromDate(cs_), "/"),styleData, " ", "",
                                               (source.Length > 1 ? "  SOURCE LOC: " : " "), styleSimple,  source, styleData }, e.Graphics);
            // i % 3 != 2 skips columns 2 and 5, the gap pairs between the three label/value
            // groups.
            for (int i = 0; i < t2.Columns.Count; i++) if(i % 3 != 2) { t2.Columns[i].AdjustWidthByCell(0, e.Graphics);}

            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{" ", ""}, e.Graphics);
            t2.bottomBorderWidth = 0.01f;

            table.Add(0, " ", "");
            // Program, FULL DAY and PART DAY labels go in column 1 with their values in column 2.
            // With cs_ null, both day flags are false. The case manager and transportation rows
            // are nested into column 0 of this table at rows 0, 4 and 6.
            EVNENIA.Report.Tool2.Table t3 = table.AddTable(0, 3, 3);
            t3.Width = table.Width;
            t3.Add(1, 0, "PROGRAM:", styleSimple);
            t3.Add(2, 0, cs_ != null ? cs_.ProgramName : " ", styleData);

            t3.Add(1, 1, "FULL DAY:", styleSimple);
            t3.Add(2, 1, cs_ != null && !cs_.IsPartDay, styleSimple);

            t3.Add(1, 2, "PART DAY:", styleSimple);
            t3.Add(2, 2, cs_ != null && cs_.IsPartDay, styleSimple);

            t3.Columns[1].AdjustWidthByCell(0, e.Graphics);
            t3.Columns[2].AdjustWidthByCell(0, e.Graphics);

            // With no case manager, blanks replace the name, phone and fax.
            CaseManager cm = client_.CaseManager;
            t2 = t3.AddObjectRow(0, 0, new object[]{"CASE MANAGER NAME:", styleSimple, cm == null ? " " : cm.getString("Name"), 
                                                    styleData, " ", ""}, e.Graphics);
            for (int i = 0; i < t2.Columns.Count; i++) if(i != 2) { t2.Columns[i].AdjustWidthByCell(0, e.Graphics);}

            string phone = cm == null ? " " : cm.Phone;
            string fax = cm == null ? " " : cm.Fax;
            // A non-empty extension is appended, so extension "12" yields the phone followed by "
            // (ext. 12)".
            if(cm != null && cm.PhoneExt.Length > 0)
                phone = phone + " (ext. " + cm.PhoneExt + ")";
            t2 = t3.AddObjectRow(0, 4, new object[]{"PHONE:", styleSimple, phone, styleData, " ", "",
                                                    "      FAX: ", styleSimple, cm == null ? " " : cm.Fax, styleData}, e.Graphics);
            for (int i = 0; i < t2.Columns.Count; i++) { t2.Columns[i].AdjustWidthByCell(0, e.Graphics);}            

            // This spacer goes into the root table, while the transportation row goes into t3.
            table.Add(0, " ", "");
            // Leading spaces in the value indent the transport name from its label.
            t2 = t3.AddObjectRow(0, 6, new object[]{"TRANSPORTATION PROVIDER:", styleSimple,
                                                    "               " + client_.TransportName, styleSimple}, e.Graphics);

            
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            
            table.Add(0, "PRIMARY PAYOR SOURCE", styleTitle1);
            table.Add(0, " ", "");
            // Labels alternate with their bool flag cells: Medicare parts A–D on row 0, and
            // Medicaid, private pay and indigent on row 1.
            t2 = table.AddTable(0, 9, 2);
            t2.Width = table.Width;
            t2.Add(0, 0, "MEDICARE #", styleSimple);  
            t2.Add(3, 0, "PART \"A\"", styleSimple); 
            t2.Add(5, 0, "    PART \"B\"", styleSimple); 
            t2.Add(7, 0, "    PART \"C\"   ", styleSimple); 
            t2.Add(9, 0, "    PART \"D\"   ", styleSimple);
            string medicaidNo = client_.Medicaid;
            // The MEDICAID # label is shown only when a program exists and its provider type is
            // not Homecare. The Medicaid number itself is printed on row 1 regardless.
            t2.Add(0, 1, cs_ != null && cs_.Program != null && cs_.Program.ProviderType != TELBELIA.DomainModel.Billing.MedicaidProviderType.Homecare ? "MEDICAID #" : "", styleSimple);
            t2.Add(3, 1, "PRIVATE PAY        ", styleSimple); 
            t2.Add(5, 1, " ", styleSimple); 
            t2.Add(7, 1, "    INDIGENT", styleSimple);             
            t2.Add(1, 0, client_.getString("Medicare"), styleData);  
            t2.Add(4, 0, client_.getBool("MedicaidA"), styleSimple); 
            t2.Add(6, 0, client_.getBool("MedicaidB"), styleSimple); 
            t2.Add(8, 0, client_.getBool("MedicaidC"), styleSimple); 
            t2.Add(10, 0, client_.getBool("MedicaidD"), styleSimple);
            t2.Add(1, 1, medicaidNo, styleData); 
            t2.Add(4, 1, client_.getBool("PrivatePay"), styleSimple); 
            t2.Add(8, 1, client_.getBool("Indigent"), styleSimple); 
			// Column 2 has no cell added, so it is excluded. Every other column is fitted to the
			// wider of its two rows.
			for (int i = 0; i < t2.Columns.Count; i++) { if (i != 2) t2.Columns[i].AdjustWidthByCell(0, e.Graphics);
			                                             if (i != 2) t2.Columns[i].AdjustWidthByCell(1, e.Graphics); }

            t2 = table.AddObjectRow(0, table.Rows.Count, new object[]{"PRIVATE INSURANCE:", styleSimple, client_.getString("PrivateInsurance"), 
                                                        styleData, " ", ""}, e.Graphics);
            for (int i = 0; i < t2.Columns.Count; i++) { t2.Columns[i].AdjustWidthByCell(0, e.Graphics);}

            table.Add(0, " ", "");


            // Six spacer rows push the update heading down the page, leaving room before the four
            // underscore entry lines.
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            table.Add(0, " ", "");
            table.AddObjectRow(0, table.Rows.Count, new object[] { "INFORMATION UPDATES/REVIEWS:", styleData + ";align:center" }, e.Graphics);
            table.AddObjectRow(0, table.Rows.Count, new object[] { "_______________", styleData, "_______________", styleData, "_______________", styleData,
            "_______________", styleData }, e.Graphics);

            
            // Nothing is drawn before this call; all cells, spans, borders and widths above only
            // configure the table.
            table.Print(e.Graphics, ref size);
        }

        /// <summary>
        /// string.Format turns a null member value into an empty string before it is drawn in bold.
        /// </summary>
        void PrintStringMember(PrintPageEventArgs e, string member, RectangleF rec, ref SizeF size)
        {
            string str = string.Format("{0}", client_.get(member));
            this.PrintString(e, str, style14Bold, rec, ref size);
        }

        void PrintDateMember(PrintPageEventArgs e, string member, RectangleF rec, ref SizeF size)
        {
            // The 'as' cast yields null when the member is missing or not a DTime, and that null
            // is passed on to ToMMddyyyy.
            DTime date = client_.get(member) as DTime;
            string str = DTime.ToMMddyyyy(date, "/");
            this.PrintString(e, str, style14Bold, rec, ref size);
        }

        /// <summary>
        /// Draws "V" in bold when check is true, otherwise a space in the regular style. It then
        /// frames a square whose side is the height of a bold "V", and overwrites size with that
        /// square so the caller advances by the box, not by the text.
        /// </summary>
        void PrintBool(PrintPageEventArgs e, bool check, RectangleF rec, ref SizeF size)
        {
            string str = check ? "V" : " ";
            SizeF sizeC = EVNENIA.Report.Tool1.EVNENIAReportTool1.GetSize(e, "V", style14Bold);
            PrintString(e, str, check ? style14Bold : style14, rec, ref size);
            e.Graphics.DrawRectangle(pen, rec.X, rec.Y, sizeC.Height, sizeC.Height);
            size.Height = sizeC.Height; size.Width = sizeC.Height;
        }
    }
}
