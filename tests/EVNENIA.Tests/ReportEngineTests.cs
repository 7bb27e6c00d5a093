/*
 * Exercises the Tool2 report engine: tables that grow to fit the cells added to them, text
 * wrapping and object rows, style strings, and paging of a small report through its print
 * behaviour, including PDF output read back with PdfSharp. Table sizes are in inches, as
 * InchGraphics sets up for the tests that draw.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using EVNENIA.Report.Tool2;
using PdfSharp.Pdf.IO;
using TELBELIA.PrintService;
using Xunit;

public class ReportEngineTests
{
    static Graphics InchGraphics()
    {
        // Letter size at 100 dpi; with PageUnit Inch the Graphics works in 8.5 by 11 inch units.
        Bitmap b = new Bitmap(850, 1100);
        b.SetResolution(100, 100);
        Graphics g = Graphics.FromImage(b);
        g.PageUnit = GraphicsUnit.Inch;
        return g;
    }

    [Fact]
    public void TableGrowsOnDemandAndSharesTheWidthLeft()
    {
        Table t = new Table { Width = 6 };
        Table inner = t.AddTable(0, 2, 1);
        // Adding at column 3, row 2 grows the nested table to 4 columns and 3 rows; the skipped
        // cell (1, 1) stays null.
        inner.Add(3, 2, "x", "");
        Assert.Equal(4, inner.Columns.Count);
        Assert.Equal(3, inner.Rows.Count);
        Assert.Null(inner.GetCell(1, 1));

        t.Add(5, 0, "last", "");
        // With column 0 fixed at 1 inch, the other five columns share the 5 inches left, 1 inch
        // each.
        t.Columns[0].Width = 1;
        Assert.Equal(6, t.Columns.Count);
        Assert.Equal(1f, t.Columns[3].Width, 3);
    }

    [Fact]
    public void LongTextWrapsIntoATallerRowAndObjectRowsTakeNonStringValues()
    {
        Graphics g = InchGraphics();
        // Margin 0 so the row heights come from the text alone.
        Table t = new Table { Width = 1.5f, margin = 0 };
        t.Add(0, "word", "");
        t.Add(0, string.Concat(Enumerable.Repeat("word ", 20)), "");
        RectangleF occupied = new RectangleF();
        t.Print(g, ref occupied);
        // Twenty words in 1.5 inches wrap to more than three lines.
        Assert.True(t.Rows[1].Height > 3 * t.Rows[0].Height);
        // Print reports the area used: the two rows stacked.
        Assert.Equal(t.Rows[0].Height + t.Rows[1].Height, occupied.Height, 3);

        object place = new PrintSignatureInfo().SignPlace("____");
        // Of the five objects only three become columns: the label, the sign place as a Text cell
        // holding its line, and the bool kept as it is.
        Table row = t.AddObjectRow(0, t.Rows.Count, new object[] { "Sign:", place, "fontSize:8", true, "" }, g, true);
        Assert.Equal(3, row.Columns.Count);
        Assert.Equal("____", ((Text)row.GetCell(1, 0).Element).Value);
        Assert.True(row.GetCell(2, 0).Element is bool);
    }

    [Fact]
    public void StyleStringsGiveFontAlignmentAndColours()
    {
        // The empty entry and the lone - do not stop the parse; clrBlue sets the text colour and
        // cellBackColor the cell's.
        Style s = new Style("fontFamily:Times New Roman;fontSize:12;;fontStyle:bold,italic;align:far;-;cellBackColor:pink;clrBlue");
        Assert.Equal(12f, s.Font.SizeInPoints);
        Assert.Equal(FontStyle.Bold | FontStyle.Italic, s.Font.Style);
        Assert.Equal(StringAlignment.Far, s.Align);
        Assert.Equal(Color.Pink.ToArgb(), s.BackColor.ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), s.Color.ToArgb());

        // An empty string gives the defaults: 10 points and near alignment.
        Style d = new Style("");
        Assert.Equal(10f, d.Font.SizeInPoints);
        Assert.Equal(StringAlignment.Near, d.Align);
    }

    class ListReport : EVNENIAReportTool2
    {
        /// <summary>
        /// Seven items at three per page give pages of 3, 3 and 1.
        /// </summary>
        public int Items = 7;
        int next_;
        public bool EndedAsPreview;

        public ListReport() : base("list")
        {
        }

        public override void PrintPage(PrintPageEventArgs e)
        {
            // Resetting on page 1 makes each run start again from the first item.
            if (CurrentPage == 1)
                next_ = 0;
            Table t = new Table { Location = PageBounds.Location, Width = PageBounds.Width };
            for (int i = 0; i < 3 && next_ < Items; i++, next_++)
                t.Add(0, "item " + next_, "");
            t.Print(e.Graphics);
            // Another page follows while items remain.
            e.HasMorePages = next_ < Items;
        }

        public override void BeforeEndPrint()
        {
            // Records at the end of a run whether its controller was a preview.
            EndedAsPreview = Behavior.Document.PrintController.IsPreview;
        }
    }

    [Fact]
    public void PagesBreakAndEveryRunStartsAtPageOne()
    {
        ListReport r = new ListReport();
        Assert.Equal(3, r.Behavior.RenderPages(50).Count);
        // A second run gives the same count because next_ was reset.
        Assert.Equal(3, r.Behavior.RenderPages(50).Count);
        // RenderPages prints through a preview controller.
        Assert.True(r.EndedAsPreview);

        r.Landscape = true;
        Bitmap page = r.Behavior.RenderPages(50)[0];
        // Landscape makes the rendered page wider than it is tall.
        Assert.True(page.Width > page.Height);

        byte[] pdf = PrintBehavior.ToPdf(r.Behavior.RenderPages(50), 50);
        // ToPdf makes one PDF page per bitmap.
        Assert.Equal(3, PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import).PageCount);
    }
}
