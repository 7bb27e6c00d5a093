/*
 * Prints one form page per MIF record and, after a real print (not a preview), writes a print
 * record for each printed MIF to the database. PrintPage takes the record at index current and
 * builds the whole page as a nested Table. It then prints the table, moves current forward and
 * asks for another page while records remain; page 1 resets the index. The field y is a vertical
 * cursor shared by the public Print* helpers. Each helper draws one section directly with
 * rectangles and check boxes, then moves y down by the drawn height plus dy, so the order of calls
 * sets the order of sections on the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using EVNENIA.Controls;
using EVNENIA;
using Sql;

using EVNENIA.Report.Tool2;

/// <summary>
/// Report over a list of MIF records. Each record gets its own page, and BeforeEndPrint logs the
/// run once printing finishes.
/// </summary>
public class MIFReport : EVNENIA.PrintReportWithFilter
{
    /// <summary>
    /// Records to print, in page order; PrintPage reads entry current and BeforeEndPrint walks all
    /// of them.
    /// </summary>
    Sql.BaseObject<MIF>.List_t mifList_ = new Sql.BaseObject<MIF>.List_t();

    /// <summary>
    /// Index into mifList_ of the record for the next page; PrintPage advances it, and once it
    /// reaches the list count CurrentMIF yields null.
    /// </summary>
    int current = 0;

    /// <summary>
    /// Style strings are semicolon-separated key:value settings (font, size, weight, alignment)
    /// handed to PrintString and to table cells.
    /// </summary>
    string styleTitle = "fontSize:14;fontStyle:bold;align:center";
    string styleDataCenter = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
    string styleData = "fontFamily:Arial;fontSize:12;fontStyle:bold";
    string style = "fontSize:10;";
    string style11Bold = "fontSize:11;fontStyle:bold";
    string small = "fontSize:8;fontStyle:bold;";

    /// <summary>
    /// Vertical drawing cursor shared by the Print* helpers; each helper starts its section at y
    /// and moves it past what it drew.
    /// </summary>
    float y = 0;
    /// <summary>
    /// Thin black pen passed to the check box drawing calls for the box outlines.
    /// </summary>
    Pen pen = new Pen(Brushes.Black, 0.01f);
    /// <summary>
    /// Gap added below each section the helpers draw, in the same units as PageBounds.
    /// </summary>
    float dy = 0.2f;

    /// <summary>
    /// Wraps a single record so the report prints just one page.
    /// </summary>
    public MIFReport(MIF mif) : base("")
    {
        mifList_.Add(mif);
    }

    /// <summary>
    /// Appends every entry of the given list, so the report prints one page per entry, in the
    /// list's order.
    /// </summary>
    public MIFReport(Sql.BaseObject<MIF>.List_t mif)
        : base("")
    {
        mifList_.AddRange(mif);
    }

    /// <summary>
    /// Runs when printing ends; previews are skipped so that only a real print job is logged.
    /// </summary>
    public override void BeforeEndPrint()
    {
        if (!Behavior.Document.PrintController.IsPreview)
        {
            // A null entry maps to id 0, which the check below skips; every record gets type "MIF"
            // and an empty code.
            var ids = mifList_.Select(s => new PrintRecord("MIF", s == null ? 0 : s.Id, "")).ToList();
            if (ids.Count > 0)
            {
                IDbConnection conn = CMN.Adapt.Open;
                string ret = "";
                foreach (PrintRecord id in ids)
                {
                    // With type "MIF" and an empty code, this reduces to PrintId > 0, so only
                    // saved records are logged.
                    if (id.Type.Length > 0 && (id.PrintId > 0 || id.PrintCode.Length > 0))
                    {
                        // Each record gets its own transaction on the shared connection, so a
                        // failure rolls back only that record and the loop goes on with the next
                        // one.
                        IDbTransaction tr = DBUtils.BeginTransaction(conn);
                        bool success = id.Create(conn, tr, ref ret);
                        if (success)
                        {
                            tr.Commit();
                        }
                        else
                        {
                            // ret holds the message Create set through its ref parameter, shown
                            // once for each failed record.
                            tr.Rollback();
                            MessageBox.Show(ret);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The record for the page being printed, or null once current has passed the end of the list;
    /// the helpers return early on null.
    /// </summary>
    MIF CurrentMIF
    {
        get
        {
            return (current < mifList_.Count) ?
                mifList_[current] : null;
        }
    }

    /// <summary>
    /// Draws text centred across the full page width at y, then moves y down by the measured text
    /// height plus dy.
    /// </summary>
    public void PrintTitle(System.Drawing.Printing.PrintPageEventArgs e, string text)
    {
        SizeF r = new SizeF();
        RectangleF rect = new RectangleF(PageBounds.Left, y, PageBounds.Width, PageBounds.Height);
        PrintString(e, text, styleDataCenter, rect, ref r);
        y += r.Height + dy;
    }

    /// <summary>
    /// Splits the page into two halves: direction 1 ticks the left box, direction 2 ticks the right
    /// one, and any other value leaves both empty.
    /// </summary>
    public void PrintDirection(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        RectangleF rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        RectangleF rect2 = new RectangleF(PageBounds.Left + PageBounds.Width / 2, y, PageBounds.Width / 2, PageBounds.Height);
        RectangleF r = new RectangleF();
        // Both calls write into r, so the y step below uses the height of the second box.
        PrintCentralCheckBox(e, ((uint)mif["direction"]) == 1, " Provider to SOURCE", style,
            rect1, ref r, false, pen);

        PrintCentralCheckBox(e, ((uint)mif["direction"]) == 2, " SOURCE to Provider", style,
            rect2, ref r, false, pen);
        y += r.Height + dy;
    }

    /// <summary>
    /// Lays one row over eight equal columns. The four types and the two answers take one column
    /// each, and the "Response Required?" label takes two (4 + 2 + 2 = 8).
    /// </summary>
    public void PrintTypes(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        // Example: a page 8 units wide gives w = 1, so the label spans 4 to 6 and Yes and No sit
        // at 6 and 7.
        float w = PageBounds.Width / 8;

        RectangleF rect1 = new RectangleF(PageBounds.Left, y, w, PageBounds.Height);
        RectangleF rect2 = new RectangleF(PageBounds.Left + w, y, w, PageBounds.Height);
        RectangleF rect3 = new RectangleF(PageBounds.Left + 2 * w, y, w, PageBounds.Height);
        RectangleF rect4 = new RectangleF(PageBounds.Left + 3 * w, y, w, PageBounds.Height);
        RectangleF rect5 = new RectangleF(PageBounds.Left + 4 * w, y, 2 * w, PageBounds.Height);
        RectangleF rect6 = new RectangleF(PageBounds.Left + 6 * w, y, w, PageBounds.Height);
        RectangleF rect7 = new RectangleF(PageBounds.Left + 7 * w, y, w, PageBounds.Height);

        RectangleF r = new RectangleF();
        PrintCentralCheckBox(e, ((uint)mif["type"]) == 1, " Initial", style,
            rect1, ref r, false, pen);

        PrintCentralCheckBox(e, ((uint)mif["type"]) == 2, " Change", style,
            rect2, ref r, false, pen);

        PrintCentralCheckBox(e, ((uint)mif["type"]) == 3, " Discharge", style,
            rect3, ref r, false, pen);

        PrintCentralCheckBox(e, ((uint)mif["type"]) == 4, " FYI", style,
            rect4, ref r, false, pen);

        // The label is measured into t so that r keeps the check box height used for the y step.
        SizeF t = new SizeF();
        PrintString(e, "Response Required?", style, rect5, ref t);

        PrintCentralCheckBox(e, ((uint)mif["resp"]) == 1, " Yes", style,
            rect6, ref r, false, pen);

        PrintCentralCheckBox(e, ((uint)mif["resp"]) == 2, " No", style,
           rect7, ref r, false, pen);

        // r comes from the last check box drawn ("No"), so the row height follows that box.
        y += r.Height + dy;
    }

    /// <summary>
    /// Splits the width into nine columns: the label takes the first two and the seven service
    /// boxes take columns 2 to 8.
    /// </summary>
    public void PrintServices(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        // Example: width 9 gives w = 1; c = 1 draws at Left + 2 and c = 7 at Left + 8, ending at
        // the right edge.
        float w = PageBounds.Width / 9;

        RectangleF rect1 = new RectangleF(PageBounds.Left, y, 2 * w, PageBounds.Height);
        RectangleF r = new RectangleF();
        SizeF s = new SizeF();
        string types = "EVNENIA,ALS,ERS,HDM,HDS,PS,EPS";
        string[] typesArray = types.Split(',');
        PrintString(e, "Service Type", style, rect1, ref s);

        // c runs 1 to 7 against typesArray[c - 1], so a serviceType of c ticks the c-th name; 0 or
        // values above 7 tick nothing.
        for (int c = 1; c <= 7; c++)
        {
            RectangleF rect = new RectangleF(PageBounds.Left + (c + 1) * w, y, w, PageBounds.Height);
            PrintCentralCheckBox(e, ((int)((uint)mif["serviceType"]) == c), " " + typesArray[c - 1], style, rect, ref r, false, pen);
        }

        y += r.Height + dy;
    }

    /// <summary>
    /// Draws the "Initial" section in three lines over eight columns: "No" with its reason, "Yes"
    /// with the start date, then frequency/units. y moves down after each line.
    /// </summary>
    public void PrintInitial(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        // Columns: label 0–2, check box 2–3, caption 3–5, value 5–8.
        float w = PageBounds.Width / 8;
        RectangleF rect1 = new RectangleF(PageBounds.Left, y, 2 * w, PageBounds.Height);

        SizeF s = new SizeF();
        PrintString(e, "Service offered?", style, rect1, ref s);

        rect1 = new RectangleF(PageBounds.Left + 2 * w, y, w, PageBounds.Height);

        object o = mif["i_offered"];
        RectangleF r = new RectangleF();
        // i_offered 2 ticks "No" and 1 ticks "Yes"; a null value ticks neither box.
        PrintCentralCheckBox(e, (o != null && (uint)o == 2), " No", style,
            rect1, ref r, false, pen);

        rect1 = new RectangleF(PageBounds.Left + 3 * w, y, 2 * w, PageBounds.Height);
        PrintString(e, "Reason:", style, rect1, ref s);
        rect1 = new RectangleF(PageBounds.Left + 5 * w, y, 3*w, PageBounds.Height);
        PrintString(e, string.Format("{0}", mif["i_no_reason"]), style11Bold, rect1, ref s);
        y += s.Height + dy;

        rect1 = new RectangleF(PageBounds.Left + 2 * w, y, w, PageBounds.Height);
        // The "Yes" box goes on the second line, beside the start date, not beside the reason.
        PrintCentralCheckBox(e, (o != null && (uint)o == 1), " Yes", style,
            rect1, ref r, false, pen);

        rect1 = new RectangleF(PageBounds.Left + 3 * w, y, 2 * w, PageBounds.Height);
        PrintString(e, "Date services initiated:", style, rect1, ref s);
        rect1 = new RectangleF(PageBounds.Left + 5 * w, y, 3 * w, PageBounds.Height);
        DTime d = mif["i_yes_date"] as DTime;
        string day = (d == null) ? string.Empty : d.Date.ToString("MM/dd/yyyy");
        PrintString(e, day, style11Bold, rect1, ref s);
        y += s.Height + dy;

        rect1 = new RectangleF(PageBounds.Left + 3 * w, y, 2 * w, PageBounds.Height);
        PrintString(e, "Frequency / Units:", style, rect1, ref s);
        rect1 = new RectangleF(PageBounds.Left + 5 * w, y, 3 * w, PageBounds.Height);
        PrintString(e, string.Format("{0}", mif["i_yes_units"]), style11Bold, rect1, ref s);
        // Double gap after the last line separates this section from the next.
        y += s.Height + 2 * dy;
    }

    /// <summary>
    /// Draws the Change/FYI section from nine flags, CCheck(0) to CCheck(8), captioned by the
    /// matching entries of MIF.CheckTitles. Item 2 has a line to itself, set further right; the
    /// other items come in left/right pairs. The explanation text and the effective date follow.
    /// </summary>
    public void PrintChange(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        SizeF r = new SizeF();
        RectangleF rectA = new RectangleF();
        RectangleF rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        // Left items start an eighth of the width in; right items start at half plus an eighth.
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, mif.CCheck(0), MIF.CheckTitles[0], style,
            rect1, ref rectA, false, pen);

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, mif.CCheck(1), MIF.CheckTitles[1], style,
            rect1, ref rectA, false, pen);

        y += rectA.Height + dy;

        // Item 2 sits alone on its line, starting at half plus a fifth of the width.
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 5, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 5, mif.CCheck(2), MIF.CheckTitles[2], style,
            rect1, ref rectA, false, pen);
        y += rectA.Height + dy;

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, mif.CCheck(3), MIF.CheckTitles[3], style,
            rect1, ref rectA, false, pen);

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, mif.CCheck(4), MIF.CheckTitles[4], style,
            rect1, ref rectA, false, pen);

        y += rectA.Height + dy;

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, mif.CCheck(5), MIF.CheckTitles[5], style,
            rect1, ref rectA, false, pen);

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, mif.CCheck(6), MIF.CheckTitles[6], style,
            rect1, ref rectA, false, pen);

        y += rectA.Height + dy;

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 8, mif.CCheck(7), MIF.CheckTitles[7], style,
            rect1, ref rectA, false, pen);

        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, y, PageBounds.Width / 2, PageBounds.Height);
        PrintCheckBox(e, PageBounds.Left + PageBounds.Width / 2 + PageBounds.Width / 8, mif.CCheck(8), MIF.CheckTitles[8], style,
            rect1, ref rectA, false, pen);

        y += rectA.Height + dy;

        // The label is measured first so the text can start just past its width; r.Width feeds the
        // next rectangle.
        rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width, PageBounds.Height);
        PrintString(e, "EXPLANATION:", style, rect1, ref r, false);
        // Example: width 8 and a label 1.2 wide give text at Left + 1.2, 6.8 wide.
        rect1 = new RectangleF(PageBounds.Left+r.Width, y, PageBounds.Width-r.Width, PageBounds.Height);
        PrintString(e, string.Format("{0}", mif["c_text"]), style11Bold, rect1, ref r, false);
        y += r.Height + dy;

        rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width/2, PageBounds.Height);
        // The label is aligned far (right) within the left half so it meets the date in the right
        // half.
        PrintString(e, "Effective Date of Change:", style+";align:far", rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2, y, PageBounds.Width / 2, PageBounds.Height);
        DTime d = mif["c_date"] as DTime;
        PrintString(e, (d == null) ? "" : d.Date.ToString("MM/dd/yyyy"), string.Format("{0};clrBlue", style11Bold), rect1, ref r, false);
        y += r.Height + dy;
    }

    /// <summary>
    /// Builds and prints one full page for the record at current, then advances current.
    /// HasMorePages is set only while records remain, so the last record ends the job and an empty
    /// list draws nothing.
    /// </summary>
    public override void PrintPage(System.Drawing.Printing.PrintPageEventArgs e)
    {
        // Resets the index at the first page, so printing the document again starts from the first
        // record.
        if (CurrentPage == 1)
        {
            current = 0;
        }
        if (current < mifList_.Count)
        {
            MIF mif = CurrentMIF;
            // Resets the helpers' cursor; the layout below is positioned by the Table instead.
            y = PageBounds.Top;

            // Outer table for the page; each section is added as a row or sub-table at row index
            // t.Rows.Count, which appends it below the previous one.
            Table t = new Table();
            t.Location = new PointF(PageBounds.Left, PageBounds.Top);
            t.Width = PageBounds.Width;
            t.margin = 0;

            // AddObjectRow takes values and styles in pairs: each item is followed by the style it
            // is drawn with.
            t.AddObjectRow(0, t.Rows.Count, new object[] { "SOURCE  MEMBER  INFORMATION  FORM", styleTitle }, e.Graphics);
            t.AddRowSpace(0.1f);

            // Direction row: the booleans mark the chosen direction, and the " "/"-" pairs are
            // filler cells between the two options.
            Table tb = t.AddObjectRow(0, t.Rows.Count, new object[] { " ", "", 
                mif.getUInt("direction")==1, style, "Provider to SOURCE", style,
                " ", "-",
                " ", "-",
                " ", "-",
                mif.getUInt("direction")==2, style, "SOURCE to Provider", style,
                " ", ""
            }, e.Graphics);
            // Narrow fixed first and last columns set the row in from both edges before the
            // remaining columns are adjusted.
            tb.Columns[0].Width = 0.2f;
            tb.Columns[tb.Columns.Count - 1].Width = 0.2f;
            tb.AdjustAllColumns(0, e.Graphics);

            t.AddRowSpace(0.1f);

            // Type row: type 1–4 marks one of Initial, Change, Discharge or FYI; resp 1 or 2 marks
            // Yes or No.
            tb = t.AddObjectRow(0, t.Rows.Count, new object[] { " ", "", 
                mif.getUInt("type")==1, style, "Initial", style,
                " ", "-", 
                mif.getUInt("type")==2, style, "Change", style,
                " ", "-", 
                mif.getUInt("type")==3, style, "Discharge", style,
                " ", "-", 
                mif.getUInt("type")==4, style, "FYI", style,
                " ", "-", 
                " ", "-", 
                " ", "-",
                "Response Required?", style,
                mif.getUInt("resp")==1, style, "Yes",style,
                " ", "-",
                mif.getUInt("resp")==2, style, "No",style,
                " ", ""
            }, e.Graphics);
            tb.Columns[0].Width = 0.2f;
            tb.Columns[tb.Columns.Count - 1].Width = 0.2f;
            tb.AdjustAllColumns(0, e.Graphics);
            
            t.AddRowSpace(0.1f);

            tb = t.AddObjectRow(0, t.Rows.Count, new object[] { "Provider Name:", style,
                " ", "-",  mif.getString("provider").ToUpper(), styleDataCenter, 
                " ", "-" }, e.Graphics);
            tb.AdjustAllColumns(0, e.Graphics);

            t.AddRowSpace(0.1f);

            // The extra true argument is also passed for the member, service type, and date rows.
            tb = t.AddObjectRow(0, t.Rows.Count, new object[] { "Member Name: ", style,
                mif.getString("member"), styleDataCenter,
                " ", "-",
                " ", "-",
                " ", "-",
                " ", "-",
                "Medicaid #", style,
                mif.getString("medicaid"), styleDataCenter,
                " ", "-" }, e.Graphics, true);
            tb.AdjustAllColumns(0, e.Graphics);

            t.AddRowSpace(0.1f);

            // Position matters. serviceType 1 ticks EVNENIA and 7 ticks EPS. A value of 0 or above 7
            // ticks no box.
            string types = "EVNENIA,ALS,ERS,HDM,HDS,PS,EPS";
            string[] typesArray = types.Split(',');

            // Builds the service row as value/style pairs: a label, then for each of the seven
            // types a boolean, its name and filler between them.
            List<object> l = new List<object>();
            l.Add("Service Type");
            l.Add(style);
            for (int c = 1; c <= 7; c++)
            {
                l.Add((mif.getUInt("serviceType") == c));
                l.Add(style);
                l.Add(typesArray[c-1]);
                l.Add(style);
                // No filler after the last type, so the row ends on "EPS".
                if (c != 7){
                    l.Add(" ");
                    l.Add("-");
                }
            }
            tb = t.AddObjectRow(0, t.Rows.Count, l.ToArray(), e.Graphics, true);
            tb.AdjustAllColumns(0, e.Graphics);

            t.AddRowSpace(0.05f);

            tb = t.AddObjectRow(0, t.Rows.Count, new object[] { 
                "Initial", styleTitle }, e.Graphics);
            t.AddRowSpace(0.05f);
            // Sub-table for the Initial section. The second index of Add (0–2) picks one of three
            // lines: No/reason, Yes/date and units, matching the three AdjustAllColumns calls
            // below.
            tb = t.AddTable(0, 8, 3);
            tb.Width = t.Width;
            tb.Add(0, 0, "Service offered?", style);
            tb.Add(1, 0, " ", "-");
            // getUInt is read once here; 2 marks "No" on the first line and 1 marks "Yes" on the
            // second.
            uint o = mif.getUInt("i_offered");
            tb.Add(2, 0, (o == 2), style);
            tb.Add(2, 1, (o == 1), style);

            tb.Add(3, 0, "No", style);
            tb.Add(3, 1, "Yes", style);

            tb.Add(4, 0, " ","");

            tb.Add(5, 0, "Reason:", style);
            tb.Add(5, 1, "Date services initiated:", style);
            tb.Add(5, 2, "Frequency/Units:", style);

            tb.Add(6, 0, mif.getString("i_no_reason"), styleDataCenter);
            tb.Add(6, 1, DTime.ToMMddyyyy(mif.getDate("i_yes_date"), "/"), styleDataCenter);
            tb.Add(6, 2, mif.getString("i_yes_units"), styleDataCenter);

            // Column 4 is a fixed narrow gap between the answers and the captions.
            tb.Columns[4].Width = 0.2f;
            tb.AdjustAllColumns(0, e.Graphics);
            tb.AdjustAllColumns(1, e.Graphics);
            tb.AdjustAllColumns(2, e.Graphics);

            t.AddRowSpace(0.05f);

            tb = t.AddObjectRow(0, t.Rows.Count, new object[] { 
                "Change/FYI", styleTitle }, e.Graphics);

            t.AddRowSpace(0.05f);

            // Sub-table for Change/FYI. Index 0 holds items 0 and 1; index 1 holds only a nested
            // table for item 2; indexes 2–4 hold pairs 3/4, 5/6 and 7/8.
            tb = t.AddTable(0, 7, 5);
            tb.Width = t.Width;
            tb.Add(0, 0, " ", "-");
            tb.Add(6, 0, " ", "-");

            tb.Add(1, 0, mif.CCheck(0), style);
            tb.Add(2, 0, MIF.CheckTitles[0],style);
            tb.Add(3, 0, " ", "-");
            tb.Add(4, 0, mif.CCheck(1), style);
            tb.Add(5, 0, MIF.CheckTitles[1], style);
            tb.AdjustAllColumns(0, e.Graphics);

            Table t2 = tb.AddTable(5, 1, 2, 1);
            t2.Width = tb.Columns[5].Width;
            
            t2.Add(0, 0, mif.CCheck(2), style);
            t2.Add(1, 0, MIF.CheckTitles[2], style);
            t2.AdjustAllColumns(0, e.Graphics);

            tb.Add(1, 2, mif.CCheck(3), style);
            tb.Add(2, 2, MIF.CheckTitles[3],style);
            tb.Add(3, 2, " ", "-");
            tb.Add(4, 2, mif.CCheck(4), style);
            tb.Add(5, 2, MIF.CheckTitles[4], style);
            tb.AdjustAllColumns(2, e.Graphics);

            tb.Add(1, 3, mif.CCheck(5), style);
            tb.Add(2, 3, MIF.CheckTitles[5], style);
            tb.Add(3, 3, " ", "-");
            tb.Add(4, 3, mif.CCheck(6), style);
            tb.Add(5, 3, MIF.CheckTitles[6], style);
            tb.AdjustAllColumns(3, e.Graphics);

            tb.Add(1, 4, mif.CCheck(7), style);
            tb.Add(2, 4, MIF.CheckTitles[7], style);
            tb.Add(3, 4, " ", "-");
            tb.Add(4, 4, mif.CCheck(8), style);
            tb.Add(5, 4, MIF.CheckTitles[8], style);
            tb.AdjustAllColumns(4, e.Graphics);

            // Two-column block: the label column fits the label, and the text column gets the rest
            // of the width.
            tb = t.AddTable(0, 2, 2);
            tb.Width = t.Width;
            tb.Add(0, 0, "EXPLANATION:",style);
            tb.Columns[0].AdjustWidthByCell(0, e.Graphics);
            tb.Add(1, 0, mif.getString("c_text"), styleData);
            // Example: table width 7.5 and a label 1.2 wide leave 6.3 for the text.
            tb.Columns[1].Width = tb.Width - tb.Columns[0].Width;
            tb.Rows[0].AdjustHeightByCell(1, e.Graphics);
            // The row grows to fit the text, but never drops below 1, so empty text still leaves
            // room to write by hand.
            if (tb.Rows[0].Height < 1) tb.Rows[0].Height = 1;

            tb = t.AddObjectRow(0, t.Rows.Count, new object[]{ " ", "-", " ", "-",
                "Effective Date of Change:", style,
                DTime.ToMMddyyyy(mif.getDate("c_date"), "/"), styleDataCenter
            }, e.Graphics, true);
            t.AddRowSpace(0.05f);

            t.AddObjectRow(0, t.Rows.Count, new object[]{
                "Discharge", styleTitle
            }, e.Graphics);

            tb = t.AddTable(0, 2, 2);
            tb.Width = t.Width;
            // The line break stacks the label on two lines, which keeps the label column narrow.
            tb.Add(0, 0, "DISCHARGE\nREASON:", style);
            tb.Columns[0].AdjustWidthByCell(0, e.Graphics);
            string d_text = mif.getString("d_text");
            tb.Add(1, 0, d_text, styleData);            
            tb.Columns[1].Width = tb.Width - tb.Columns[0].Width;
            tb.Rows[0].AdjustHeightByCell(1, e.Graphics);
            if (tb.Rows[0].Height < 1) tb.Rows[0].Height = 1;

            tb = t.AddObjectRow(0, t.Rows.Count, new object[]{ " ", "-", " ", "-",
                "Discharge Date:", style,
                DTime.ToMMddyyyy(mif.getDate("d_date"), "/"), styleDataCenter
            }, e.Graphics, true);

            t.AddRowSpace(0.05f);

            tb = t.AddTable(0, 2, 2);
            tb.Width = t.Width;
            tb.Add(0, 0, "COMMENTS:",style);
            tb.Columns[0].AdjustWidthByCell(0, e.Graphics);
            tb.Add(1, 0, mif.getString("comment"), styleData);
            tb.Columns[1].Width = tb.Width - tb.Columns[0].Width;
            tb.Rows[0].AdjustHeightByCell(1, e.Graphics);
            if (tb.Rows[0].Height < 1) tb.Rows[0].Height = 1;

            t.AddRowSpace(0.05f);

            // Signature block: labels sit in columns 1 and 4 and values in 2 and 5, on two lines;
            // columns 0, 3 and 6 stay empty.
            tb = t.AddTable(0, 7, 2);
            tb.Width = t.Width;

            tb.Add(1, 0, "Signature:", style);
            // Blank signature line followed by the current user's name in brackets.
            tb.Add(2, 0, "________________________ ("+CMN.User.Current.Name+")", style);
            tb.Add(1, 1, "Title:", style);
            tb.Add(2, 1, "Center Coordinator", styleDataCenter);

            tb.Add(4, 0, "Date:", style);
            tb.Add(5, 0, DTime.ToMMddyyyy(mif.getDate("date"), "/"), styleDataCenter);
            tb.Add(4, 1, "Phone:", style);
            tb.Add(5, 1, Company.Current.Phone, styleDataCenter);
            tb.AdjustAllColumns(0, e.Graphics);
            tb.AdjustAllColumns(1, e.Graphics);

            tb = t.AddObjectRow(0, t.Rows.Count, new object[] {
                    " ","", "Case Manager's Name:", style, mif.getString("cmname"), styleDataCenter            
            }, e.Graphics);
            // A fixed first column of 1 sets this line, and the fax line below, in from the left
            // edge.
            tb.Columns[0].Width = 1f;
            tb.AdjustAllColumns(0, e.Graphics);

            tb = t.AddObjectRow(0, t.Rows.Count, new object[] {
                    " ","", "Please sign & fax back at " + Company.Current.Fax + "    __________________________",small
            }, e.Graphics);
            tb.Columns[0].Width = 1f;
            tb.AdjustAllColumns(0, e.Graphics);


            // Everything is drawn in one pass once the layout is complete.
            t.Print(e.Graphics);

            // Advance first, then request another page only while a record remains.
            current++;
            if (current < mifList_.Count)
            {
                e.HasMorePages = true;
            }
        }
    }

    /// <summary>
    /// Draws the discharge reason after its measured label, then the discharge date with a
    /// right-aligned label in the left half and the date in the right half.
    /// </summary>
    public void PrintDischarge(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        SizeF r = new SizeF();
        RectangleF rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width, PageBounds.Height);
        PrintString(e, "DISCHARGE REASON:", style, rect1, ref r, false);
        // r.Width is the width of the label just drawn, so the reason text starts right after it.
        rect1 = new RectangleF(PageBounds.Left + r.Width, y, PageBounds.Width - r.Width, PageBounds.Height);
        PrintString(e, string.Format("{0}", mif["d_text"]), style11Bold, rect1, ref r, false);
        y += r.Height + dy;

        rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        // Far alignment brings the label up against the middle, next to the date.
        PrintString(e, "Discharge Date:", style + ";align:far", rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2, y, PageBounds.Width / 2, PageBounds.Height);
        DTime d = mif["d_date"] as DTime;
        PrintString(e, (d == null) ? "" : d.Date.ToString("MM/dd/yyyy"), style11Bold, rect1, ref r, false);
        y += r.Height + dy;
    }

    /// <summary>
    /// Draws the comments text, then the signature/date, title/phone and case manager lines, moving
    /// y down after each line.
    /// </summary>
    public void PrintComments(System.Drawing.Printing.PrintPageEventArgs e)
    {
        MIF mif = CurrentMIF;
        if (mif == null) return;

        SizeF r = new SizeF();
        RectangleF rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width, PageBounds.Height);
        PrintString(e, "COMMENTS:", style, rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + r.Width, y, PageBounds.Width - r.Width, PageBounds.Height);
        PrintString(e, string.Format("{0}", mif["comment"]), style11Bold, rect1, ref r, false);
        y += r.Height + dy;

        rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        PrintString(e, "Signature:", style, rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2, y, PageBounds.Width / 2, PageBounds.Height);
        PrintString(e, "Date:", style, rect1, ref r, false);
        // The date value starts after the measured "Date:" label, inside the right half.
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + r.Width, y, PageBounds.Width / 2 - r.Width, PageBounds.Height);
        DTime d = mif["date"] as DTime;
        PrintString(e, (d == null) ? "" : d.Date.ToString("MM/dd/yyyy"), style11Bold, rect1, ref r, false);
        y += r.Height + dy;

        rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width, PageBounds.Height);
        PrintString(e, "Title:", style, rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + r.Width, y, PageBounds.Width / 2 - r.Width, PageBounds.Height);
        PrintString(e, "Center Coordinator", style11Bold+";align:center", rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2, y, PageBounds.Width / 2, PageBounds.Height);
        PrintString(e, "Phone:", style, rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + PageBounds.Width / 2 + r.Width, y, PageBounds.Width / 2 - r.Width, PageBounds.Height);
        PrintString(e, Company.Current.Phone, style11Bold, rect1, ref r, false);
        y += r.Height + dy;

        // The name starts after the label's measured width and may run across the full width.
        rect1 = new RectangleF(PageBounds.Left, y, PageBounds.Width / 2, PageBounds.Height);
        PrintString(e, "Case Manager's Name:", style, rect1, ref r, false);
        rect1 = new RectangleF(PageBounds.Left + r.Width, y, PageBounds.Width - r.Width, PageBounds.Height);
        PrintString(e, mif.getString("cmname"), style11Bold, rect1, ref r, false);
        y += r.Height + dy;
    }
}
