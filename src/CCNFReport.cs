/*
 * Prints the Community Care Notification form, one page for each CCNF record held in ccnfList_.
 * The print framework calls PrintPage once per page, and each call lays out a single record from
 * top to bottom. The helper methods and the inline code share the field y as a cursor: each row is
 * drawn at the current y, and then y moves down by the row's height plus dy. The current index
 * picks the record, and PrintPage sets HasMorePages while records remain. When a real print ends
 * (not a preview), BeforeEndPrint writes a PrintRecord for each CCNF to the database, each in its
 * own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

using Sql;
using EVNENIA.Report.Printing;
using EVNENIA.Report.Tool1;

public class CCNFReport : EVNENIA.PrintReportWithFilter
{
    static string title = "COMMUNITY  CARE  NOTIFICATION  (CCNF),  FORM 6500";
    /// <summary>
    /// The records to print, in order; the constructors fill it and nothing else in this class adds
    /// to it.
    /// </summary>
    CCNF.List_t ccnfList_ = new CCNF.List_t();

    /// <summary>
    /// Index into ccnfList_ of the record the next page will print; PrintPage resets it on page 1
    /// and advances it after each page.
    /// </summary>
    int current = 0;

    /// <summary>
    /// Style strings handed to the PrintString and check-box helpers; size 10 is used for labels
    /// and the bold variants for filled-in values.
    /// </summary>
    string styleCenter10 = "fontSize:10;align:center";
    string styleCenterBold10 = "fontSize:10;align:center;fontStyle:bold";
    string style10 = "fontSize:10;";
    string style10Bold = "fontSize:10;fontStyle:bold";
    string style11Bold = "fontSize:11;fontStyle:bold";

    /// <summary>
    /// Vertical cursor in page units, shared by every Print* method; each row is drawn at y and
    /// then pushes it down.
    /// </summary>
    float y = 0;

    /// <summary>
    /// Thin black pen used for check-box frames and signature lines.
    /// </summary>
    Pen pen = new Pen(Brushes.Black, 0.01f);
    /// <summary>
    /// Gap added below each row; some blocks add 2 * dy for extra separation.
    /// </summary>
    float dy = 0.2f;

    /// <summary>
    /// Wraps a single record so that both constructors feed the same list.
    /// </summary>
    public CCNFReport(CCNF ccnf)
        : base("")
    {
        ccnfList_.Add(ccnf);
    }

    public CCNFReport(CCNF.List_t ccnf) : base("")
    {
        ccnfList_.AddRange(ccnf);
    }

    /// <summary>
    /// Returns null once current has passed the last record, so callers must check before reading
    /// fields.
    /// </summary>
    CCNF CurrentCCNF
    {
        get { return current < ccnfList_.Count ? ccnfList_[current] : null; }
    }

    public override void BeforeEndPrint()
    {
        // Only a real print is recorded; a preview run skips this whole block.
        if (!this.Behavior.Document.PrintController.IsPreview)
        {
            // Проставка печати
            var prs = new List<PrintRecord>(from s in ccnfList_ select new PrintRecord("CCNF", (s == null ? 0 : s.Id), ""));

            if (prs.Count > 0)
            {
                var conn = CMN.Adapt.Open;
                string error = "";
                foreach (var pr in prs)
                {
                    // Type is always "CCNF" and PrintCode is always empty here, so in practice
                    // only records with Id > 0 are written.
                    if (pr.Type.Length > 0 && (pr.PrintId > 0 || pr.PrintCode.Length > 0))
                    {
                        // Each record gets its own transaction, so one failure rolls back only
                        // that record and the loop goes on with the rest.
                        var trans = DBUtils.BeginTransaction(conn);
                        if (pr.Create(conn, trans, ref error))
                        {
                            trans.Commit();
                        }
                        else
                        {
                            trans.Rollback();
                            System.Windows.Forms.MessageBox.Show(error);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a cell at the current y that runs a full page height downward, so multi-line text is
    /// not cut off vertically.
    /// </summary>
    RectangleF Rec(float x, float width)
    {
        return new RectangleF(x, y, width, PageBounds.Height);
    }

    /// <summary>
    /// Built lazily on first use and then shared by all instances; form item N sits at index N - 1,
    /// and PrintPage reads indices 0 through 16.
    /// </summary>
    static List<string> titles_ = null;
    static List<string> Titles
    {
        get
        {
            if (titles_ == null)
            {
                titles_ = new List<string>();
                titles_.Add("1. Check the appropriate box to indicate the reason for sending the CCNF: ");
                titles_.Add("2. To:  ");
                titles_.Add("3. From:  ");
                titles_.Add("4. Client Name: ");
                titles_.Add("5. Client Addres: ");
                titles_.Add("6. Date provider completed initial evaluation of client: ");
                titles_.Add("7. Services accepted?  ");
                titles_.Add("8. Client Status Change: ");
                titles_.Add("9. Effective Date of Change: ");
                titles_.Add("10. Discharge (briefly describe actions leading up to need need for discharge process): ");
                titles_.Add("11. Discharge (30-day) Letter Sent:");
                titles_.Add("12. Are services continuing through 30-day notice?  ");
                titles_.Add("13. If complaint or concern, be specific:");
                titles_.Add("14. Comments:");
                titles_.Add("15. Sender Signature:");
                titles_.Add("16. Recipient Signature:");
                titles_.Add("17. Response: ");
            }

            return titles_;
        }
    }

    public void PrintTitle(PrintPageEventArgs e, string text)
    {
        SizeF size = new SizeF();
        // The centered 14-point heading spans the full page width, and y then moves past its
        // measured height.
        PrintString(e, text, "fontSize:14;fontStyle:bold;y:0;align:center",
                       Rec(PageBounds.Left, PageBounds.Width), ref size);
        y += size.Height + dy;
    }

    public void PrintChapter(PrintPageEventArgs e, string text)
    {
        SizeF size = new SizeF();
        PrintString(e, text, style10, Rec(PageBounds.Left, PageBounds.Width), ref size);
        y += size.Height + dy;
    }

    public void PrintTypes(PrintPageEventArgs e)
    {
        // Splits the page into equal columns, one for each type name. For example, 4 names on an
        // 8-unit-wide page give 2-unit columns.
        var width = PageBounds.Width / (CCNF.TypeNames.Length);
        RectangleF bb = new RectangleF();
        for (int i = 0; i < CCNF.TypeNames.Length; i++)
        {
            // The stored type is 1-based, so a type of 3 checks the box at i = 2.
            PrintCentralCheckBox(e, (int)CurrentCCNF.getUInt("type") == i + 1, " " + CCNF.TypeNames[i], style10, Rec(PageBounds.Left + i * width, width), ref bb, false, pen);
        }

        y += bb.Height + dy;
    }

    public void PrintServices(PrintPageEventArgs e)
    {
        // Lays the row out on a 9-column grid: the label takes columns 0–1, and the seven boxes
        // take columns 2–8.
        var width = PageBounds.Width / 9;
        SizeF size = new SizeF();

        var texts = ("EVNENIA,ALS,ERS,HDM,HDS,PS,EPS").Split(',');
        var rec = new RectangleF(PageBounds.Left, y, 2 * width, PageBounds.Height);
        PrintString(e, "Service Type", style10, rec, ref size);

        RectangleF bb = new RectangleF();
        for (int i = 1; i <= 7; i++)
        {
            // Box i starts at column i + 1, so i = 1 lands at Left + 2 * width, just after the
            // label.
            rec = new RectangleF(PageBounds.Left + (i + 1) * width, y, width, PageBounds.Height);
            // The serviceType values run from 1 to 7 and match the texts in order: 1 is EVNENIA and 7
            // is EPS.
            PrintCentralCheckBox(e, (uint)CurrentCCNF.get("serviceType") == i, " " + texts[i - 1], style10, rec, ref bb, false, pen);
        }

        y += bb.Height + dy;
    }

    public void PrintInitial(PrintPageEventArgs e)
    {
        // Uses an 8-column grid: labels at columns 0–1 and 3–4, check boxes at column 2, and
        // values in columns 5–7.
        var width = PageBounds.Width / 8;
        var rec = new RectangleF(PageBounds.Left, y, 2 * width, PageBounds.Height);

        SizeF size = new SizeF();
        RectangleF bb = new RectangleF();

        var item = CurrentCCNF;
        if (item == null)
            return;

        PrintString(e, "Service offered?", style10, rec, ref size);

        rec = new RectangleF(PageBounds.Left + 2 * width, y, width, PageBounds.Height);
        var x = item.get("i_offered");
        // A missing i_offered, or any value other than 1, counts as No, so exactly one of the No
        // and Yes boxes is ticked.
        PrintCentralCheckBox(e, (x == null || (uint)x != 1), " No", style10, rec, ref bb, false, pen);

        rec = new RectangleF(PageBounds.Left + 3 * width, y, 2 * width, PageBounds.Height);
        PrintString(e, "Reason:", style10, rec, ref size);

        rec = new RectangleF(PageBounds.Left + 5 * width, y, 3 * width, PageBounds.Height);
        PrintString(e, string.Format("{0}", item.get("i_no_reason")), style11Bold, rec, ref size);

        // The reason text sets the row height, so a long wrapped reason pushes the Yes row down.
        y += size.Height + dy;
        rec = new RectangleF(PageBounds.Left + 2 * width, y, width, PageBounds.Height);
        PrintCentralCheckBox(e, (x != null && (uint)x == 1), " Yes", style10, rec, ref bb, false, pen);

        rec = new RectangleF(PageBounds.Left + 3 * width, y, 2 * width, PageBounds.Height);
        PrintString(e, "Date services initiated:", style10, rec, ref size);

        rec = new RectangleF(PageBounds.Left + 5 * width, y, 3 * width, PageBounds.Height);
        var dt = item.get("i_yes_date") as DTime;
        var s = dt == null ? "" : dt.Date.ToString("MM/dd/yyyy");
        PrintString(e, s, style11Bold, rec, ref size);
        y += size.Height + dy;

        rec = new RectangleF(PageBounds.Left + 3 * width, y, 2 * width, PageBounds.Height);
        PrintString(e, "Frequency / Units:", style10, rec, ref size);

        rec = new RectangleF(PageBounds.Left + 5 * width, y, 3 * width, PageBounds.Height);
        PrintString(e, string.Format("{0}", item.get("i_yes_units")), style11Bold, rec, ref size);
        // Double spacing separates this block from what follows.
        y += size.Height + 2 * dy;
    }

    public void PrintChange(PrintPageEventArgs e)
    {
        var ccnf = CurrentCCNF;
        if (ccnf == null)
            return;

        SizeF size = new SizeF();
        RectangleF bounds = new RectangleF();
        // The check boxes sit in two half-page columns, with boxes indented 1/8 of the width into
        // each half; CCheck(2) is placed alone, 1/5 into the right half.
        RectangleF rec = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, ccnf.CCheck(0), CCNF.CheckTitles[0], style10, rec, ref bounds, false, pen);
        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, ccnf.CCheck(1), CCNF.CheckTitles[1], style10, rec, ref bounds, false, pen);
        y += bounds.Height + dy;

        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 5, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 5, ccnf.CCheck(2), CCNF.CheckTitles[2], style10, rec, ref bounds, false, pen);
        y += bounds.Height + dy;

        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, ccnf.CCheck(3), CCNF.CheckTitles[3], style10, rec, ref bounds, false, pen);
        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, ccnf.CCheck(4), CCNF.CheckTitles[4], style10, rec, ref bounds, false, pen);
        y += bounds.Height + dy;

        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, ccnf.CCheck(5), CCNF.CheckTitles[5], style10, rec, ref bounds, false, pen);
        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, ccnf.CCheck(6), CCNF.CheckTitles[6], style10, rec, ref bounds, false, pen);
        y += bounds.Height + dy;

        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, ccnf.CCheck(7), CCNF.CheckTitles[7], style10, rec, ref bounds, false, pen);
        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, ccnf.CCheck(8), CCNF.CheckTitles[8], style10, rec, ref bounds, false, pen);
        y += bounds.Height + dy;

        rec = new RectangleF(PageBounds.Left, y, PageBounds.Width, PageBounds.Height);
        // The explanation value starts right after the measured width of the "EXPLANATION:" label
        // and fills the rest of the line.
        PrintString(e, "EXPLANATION:", style10, rec, ref size, false);
        rec = new RectangleF(PageBounds.Left + size.Width, y, PageBounds.Width - size.Width, PageBounds.Height);
        PrintString(e, string.Format("{0}", ccnf.get("c_text")), style11Bold, rec, ref size, false);
        y += size.Height + dy;

        rec = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        // The label is right-aligned in the left half so that it ends where the date in the right
        // half begins.
        PrintString(e, "Effective Date of Change:", style10 + ";align:far", rec, ref size, false);
        rec = new RectangleF(PageBounds.Left + PageBounds.Width / 2, y, PageBounds.Width / 2, PageBounds.Height);
        var dt = ccnf.get("c_date") as DTime;
        PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style11Bold, rec, ref size, false);
        y += size.Height + dy;
    }


    public override void PrintPage(PrintPageEventArgs e)
    {
        // Printing page 1 always starts again at the first record, so a second run over the same
        // report does not carry on from where the last one ended.
        if (CurrentPage == 1)
            current = 0;

        // If no record is left, nothing is drawn and HasMorePages stays unset, which ends the job.
        if (current < ccnfList_.Count)
        {
            RectangleF bounds = new RectangleF();

            // r is the right edge of the page; many values below are given the space from x up to
            // r.
            var r = PageBounds.Left + PageBounds.Width;
            y = PageBounds.Top;
            PrintTitle(e, title);
            PrintChapter(e, Titles[0]);
            PrintTypes(e);

            SizeF size = new SizeF();
            // These rows use page fifths: label in the first fifth, value across the second and
            // third, second label in the fourth, second value in the fifth.
            PrintString(e, Titles[1], style10, Rec(PageBounds.Left, PageBounds.Width / 5), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("sTo")), style10Bold, Rec(PageBounds.Left + PageBounds.Width / 5, 2 * PageBounds.Width / 5), ref size);
            PrintString(e, "Date:", style10, Rec(PageBounds.Left + 3 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);

            var dt = CurrentCCNF.get("date") as DTime;
            PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style10Bold, Rec(PageBounds.Left + 4 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            // Only the last PrintString's height moves y, so the row height is taken from the
            // rightmost value.
            y += size.Height + dy;

            PrintString(e, Titles[2], style10, Rec(PageBounds.Left, PageBounds.Width / 5), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("sFrom")), style10Bold, Rec(PageBounds.Left + PageBounds.Width / 5, 2 * PageBounds.Width / 5), ref size);
            PrintString(e, "Telephone:", style10, Rec(PageBounds.Left + 3 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            PrintString(e, Company.Current.Phone, style10Bold, Rec(PageBounds.Left + 4 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            y += size.Height + dy;

            PrintString(e, Titles[3], style10, Rec(PageBounds.Left, PageBounds.Width / 5), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("clientName")), style10Bold, Rec(PageBounds.Left + PageBounds.Width / 5, 2 * PageBounds.Width / 5), ref size);
            PrintString(e, "Telephone:", style10, Rec(PageBounds.Left + 3 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("clientPhone")), style10Bold, Rec(PageBounds.Left + 4 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            y += size.Height + dy;

            PrintString(e, Titles[4], style10, Rec(PageBounds.Left, PageBounds.Width / 5), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("clientAddress")), style10Bold, Rec(PageBounds.Left + PageBounds.Width / 5, 2 * PageBounds.Width / 5), ref size);
            PrintString(e, "App/Room #:", style10, Rec(PageBounds.Left + 3 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("room")), style10Bold, Rec(PageBounds.Left + 4 * PageBounds.Width / 5, PageBounds.Width / 5), ref size);
            y += size.Height + dy;

            // A 15-column grid whose columns add up to the full page width. City starts at column
            // 1, its value takes columns 2–4, the Zip label 5–6, the zip 7–8, the County label
            // 9–11, and the county 12–14.
            var width = PageBounds.Width / 15;
            float x = PageBounds.Left + width;
            PrintString(e, "City", style10, Rec(x, width), ref size);
            x += width;
            PrintString(e, string.Format("{0} {1}", CurrentCCNF.get("city"), CurrentCCNF.get("state")), style10Bold, Rec(x, width * 3), ref size);
            x += width * 3;
            PrintString(e, "Zip code:", style10, Rec(x, width * 2), ref size);
            x += width * 2;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("zip")), style10Bold, Rec(x, width * 2), ref size);
            x += width * 2;
            PrintString(e, "County:", style10, Rec(x, width * 3), ref size);
            x += width * 3;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("county")), style10Bold, Rec(x, width * 3), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            // The box is ticked only when newAddress formats to exactly "1".
            PrintCheckBox(e, x, string.Format("{0}", CurrentCCNF.get("newAddress")) == "1", "Check if new address", style10, Rec(PageBounds.Left, width * 15), ref bounds, false, pen);
            y += bounds.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[5], style10, Rec(PageBounds.Left, width * 15), ref size);
            // The date follows the title directly, starting at the measured end of the title text.
            x += size.Width;
            dt = CurrentCCNF.get("i_date") as DTime;
            PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style10Bold, Rec(x, r - x), ref size);
            x += size.Width;
            // oldx and oldy mark where the Frequency/Units block goes, to the right of the item 6
            // and item 7 rows; they are drawn after those rows are known.
            var oldx = x;
            float oldy = y;
            float w = 0;

            y += size.Height + dy;
            x = PageBounds.Left;
            // width * 15 / 4 is a quarter of the page width; the Yes and No boxes both start at
            // this indent so that they line up.
            PrintString(e, Titles[6], style10, Rec(x, width * 15 / 4), ref size);
            x += width * 15 / 4;

            // i_accepted of "1" means Yes and "2" means No; any other value leaves both boxes
            // empty.
            PrintCheckBox(e, x, string.Format("{0}", CurrentCCNF.get("i_accepted")) == "1", " Yes", style10, Rec(x, width * 15), ref bounds, false, pen);
            x += bounds.Width;
            PrintString(e, "Date service Began:", style10, Rec(x, width * 15), ref size);
            x += size.Width;
            dt = CurrentCCNF.get("yes_date") as DTime;
            PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style10Bold, Rec(x, r - x), ref size);
            x += size.Width;
            // oldx keeps the farther right end of the item 6 date and the Yes date line, so the
            // block below never overlaps either.
            if (oldx < x)
                oldx = x;
            
            x = PageBounds.Left + width * 15 / 4;
            y += size.Height + dy;
            PrintCheckBox(e, x, string.Format("{0}", CurrentCCNF.get("i_accepted")) == "2", " No", style10, Rec(x, width * 15), ref bounds, false, pen);
            x += bounds.Width;
            PrintString(e, "Reason:", style10, Rec(x, width * 15), ref size);
            x += size.Width;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("no_reason")), style10Bold, Rec(x, r - x), ref size);
            // w is the distance from the item 6 row down to the No row, which sets the height of
            // the side block.
            w = y - oldy;
            y += size.Height + 2 * dy;

            // The label and the yes_units value are drawn back at oldx, oldy, to the right of the
            // rows already printed, with the value starting after the label's measured width.
            PrintString(e, "Frequency/\nUnits", style10, new RectangleF(oldx, oldy, width * 2, w), ref size);
            PrintString(e, string.Format("{0}", CurrentCCNF.get("yes_units")), style10Bold, new RectangleF(oldx + size.Width, oldy, r - oldx - size.Width, w), ref size);

            x = PageBounds.Left;
            PrintString(e, Titles[7], style10, Rec(x, width * 15 / 4), ref size);
            x += width * 15 / 4;
            // i walks CheckTitles from 0 to 7, two per row: the left box takes half of the space
            // from x to r and the right box takes the other half.
            int i = 0;
            for (int j = 0; j < 4; j++)
            {
                PrintCheckBox(e, x, CurrentCCNF.CCheck(i), CCNF.CheckTitles[i], style10, Rec(x, (r - x) / 2), ref bounds, false, pen);
                i++;
                PrintCheckBox(e, x + (r - x) / 2, CurrentCCNF.CCheck(i), CCNF.CheckTitles[i], style10, Rec(x + (r - x) / 2, (r - x) / 2), ref bounds, false, pen);
                i++;
                y += bounds.Height + dy;
            }
            // Adds an extra gap after the four check-box rows.
            y += dy;

            dt = CurrentCCNF.get("c_date") as DTime;
            x = PageBounds.Left;
            PrintString(e, Titles[8], style10, Rec(x, width * 15), ref size);
            x += size.Width;
            PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style10Bold, Rec(x, r - x), ref size);
            y += size.Height + dy;
            PrintChapter(e, Titles[9]);
            x = PageBounds.Left;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("d_text")), style10Bold, Rec(x, r - x), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[10], style10, Rec(x, width * 15), ref size);
            x += size.Width;
            dt = CurrentCCNF.get("d_sent") as DTime;
            // The sent date's cell width is measured from x to the page's horizontal midpoint,
            // width * 15 / 2. The discharge date follows one grid column after the sent date's
            // measured end.
            PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style10Bold, Rec(x, width * 15 / 2 - x), ref size);
            x += size.Width + width;
            PrintString(e, "Actual Discharge Date:", style10, Rec(x, r - x), ref size);
            x += size.Width;
            dt = CurrentCCNF.get("d_date") as DTime;
            PrintString(e, dt == null ? "" : dt.Date.ToString("MM/dd/yyyy"), style10Bold, Rec(x, r - x), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[11], style10, Rec(x, width * 15), ref size);
            x += size.Width + width;
            // ask12 of "1" ticks Yes and "0" ticks No; any other value leaves both boxes blank. y
            // advances by the title's height, not the box height.
            PrintCheckBox(e, x, string.Format("{0}", CurrentCCNF.get("ask12")) == "1", " Yes", style10, Rec(x, 2 * width), ref bounds, false, pen);
            x += 2 * width;
            PrintCheckBox(e, x, string.Format("{0}", CurrentCCNF.get("ask12")) == "0", " No", style10, Rec(x, 2 * width), ref bounds, false, pen);
            y += size.Height + dy;

            x = PageBounds.Left + width;
            PrintString(e, "Explain:", style10, Rec(x, width * 15), ref size);
            x += size.Width;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("reason12")), style10Bold, Rec(x, r - x), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[12], style10, Rec(x, width * 15), ref size);
            x += size.Width;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("cc_text")), style10Bold, Rec(x, r - x), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[13], style10, Rec(x, width * 15), ref size);
            x += size.Width;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("comment")), style10Bold, Rec(x, r - x), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[14], style10, Rec(x, width * 15), ref size);
            x += size.Width;
            // The fixed title text is measured first, so the signature line can stop exactly where
            // that text begins at the right margin.
            var s = "Title: Center Coordinator";
            var ss = EVNENIAReportTool1.GetSize(e, s, style10);
            e.Graphics.DrawLine(pen, x, y + size.Height, r - ss.Width, y + size.Height);

            PrintString(e, s, style10, Rec(r - ss.Width, ss.Width), ref size);
            y += size.Height + dy;

            x = PageBounds.Left;
            PrintString(e, Titles[15], style10, Rec(x, width * 15), ref size);
            x += size.Width;
            // Reuses ss.Width, so the recipient's line ends at the same x as the sender's line
            // above it.
            e.Graphics.DrawLine(pen, x, y + size.Height, r - ss.Width, y + size.Height);

            y += size.Height + dy;
            PrintChapter(e, Titles[16]);
            x = PageBounds.Left;
            PrintString(e, "Case Manager's Name:", style10, Rec(x, width * 15), ref size);
            x += size.Width;
            PrintString(e, string.Format("{0}", CurrentCCNF.get("casemanager")), style10Bold, Rec(x, r - x), ref size);

            // Moves on to the next record; the framework calls PrintPage again only while
            // HasMorePages is true.
            current++;

            if (current < ccnfList_.Count)
            {
                e.HasMorePages = true;
            }
        }
    }
}
