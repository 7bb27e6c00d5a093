/*
 * Tests the Tool3 report library: a fixed-height table spilling over several sheets, Append's
 * modifier arguments, and Style string parsing and composition. It also renders a filled template
 * field to a bitmap and checks it for dark pixels.
 */
using System.Collections.Generic;
using System.Drawing;
using Common.Report.Tool3;
using TELBELIA.Report.PrintService.Common.Template;
using Xunit;

public class Tool3Tests
{
    /// <summary>
    /// The smallest TemplateDocument, giving only a name, so a document can be built from template
    /// pages alone.
    /// </summary>
    class Form : TemplateDocument
    {
        public override string Name => "form";
    }

    [Fact]
    public void LongTableGoesOnOverNewSheets()
    {
        CustomDocument doc = new CustomDocument("long");
        Table t = doc.AddPage().Table;
        for (int i = 0; i < 50; i++) t.Append("row " + i);
        t.SetRowHeight(0.5f, Table.Row.SizePolicy.Fixed);
        doc.AddPage().Table.Append("last");

        // A portrait sheet has 10 inches inside its margins: 20 rows, 20 rows, 10 rows, then page 2.
        Assert.Equal(4, doc.Behavior.RenderPages(50).Count);
    }

    [Fact]
    public void StreamModifiersApplyToThePrecedingValue()
    {
        Table t = new Table();
        // The style, the number 2 and null each modify the value before them, and the size policy
        // sets the width of c's column. So a spans columns 0–1, b sits at 2 and c at 3.
        var items = t.Append("a", new Style("fontSize:8"), 2, "b", null, "c", Table.Column.SizePolicy.Fit);
        Assert.Equal(new[] { 0, 2, 3 }, new[] { items[0].Col, items[1].Col, items[2].Col });
        Assert.Equal(2, items[0].ColSpan);
        // The cell covered by a's span holds no item of its own.
        Assert.Null(t.GetItem(1, 0));
        Assert.Equal(Table.Column.SizePolicy.Fit, t.Columns[3].WidthPolicy);
        // Adding at column 6, row 3 grows the table to 7 columns and 4 rows.
        t.Add(6, 3, "x");
        Assert.Equal(7, t.Columns.Count);
        Assert.Equal(4, t.Rows.Count);
    }

    [Fact]
    public void StyleParsesSegmentsAndModifiers()
    {
        // The empty segment between ;; and the segment junk, which has no colon, are passed over
        // while the rest still apply.
        Style st = new Style("fontFamily:Arial;;fontSize:10;fontStyle:bold;junk;align:center");
        Assert.True(st.Font.Bold);
        Assert.Equal(StringAlignment.Center, st.Align);
        // Italic keeps bold, Resize(-2) takes 10 pt to 8, and adding a string appends one more
        // segment.
        Style s2 = st.Italic.Resize(-2) + "valign:center";
        Assert.True(s2.Font.Bold && s2.Font.Italic);
        Assert.Equal(8, s2.Font.SizeInPoints);
        Assert.Equal(StringAlignment.Center, s2.VAlign);
        // Left gives Near alignment.
        Assert.Equal(StringAlignment.Near, s2.Left.Align);
    }

    [Fact]
    public void FilledTemplateItemIsDrawnAtItsPlace()
    {
        Form doc = new Form();
        TemplatePage page = new TemplatePage();
        // At the 50 pixels per unit passed to RenderPages, location 1,2 and size 2,0.5 cover the
        // 100 by 25 pixel box at (50,100) that is checked below.
        page.AddTemplates(new List<TemplateItem> { TemplateItem.FromString("key=NAME;location=1,2;size=2,0.5;font=Arial;font-style=Bold;font-size=20") });
        page.SetData("WWWW", "NAME", false);
        doc.TemplatePages.Add(page);
        // The empty second page must still come out as a blank sheet.
        doc.TemplatePages.Add(new TemplatePage());

        List<Bitmap> sheets = doc.Behavior.RenderPages(50);
        Assert.Equal(2, sheets.Count);
        Assert.True(Ink(sheets[0], 50, 100, 100, 25));
        Assert.False(Ink(sheets[0], 0, 0, 50, 100));
        Assert.False(Ink(sheets[1], 50, 100, 100, 25));
    }

    /// <summary>
    /// Returns true as soon as any pixel in the w by h box at (x,y) is darker than half brightness.
    /// </summary>
    static bool Ink(Bitmap b, int x, int y, int w, int h)
    {
        for (int i = x; i < x + w; i++)
            for (int j = y; j < y + h; j++)
                if (b.GetPixel(i, j).GetBrightness() < 0.5f) return true;
        return false;
    }
}
