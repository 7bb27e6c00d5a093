/*
 * Checks the MIF and CCNF letters: the combined list of a client's letters, the scroll position of
 * both letter forms, and that printing a CCNF adds a print record while previewing does not. Tests
 * that insert rows delete them again in finally blocks. PrintWithoutPrinter raises a
 * PrintDocument's print events by hand, so the real print path runs with no printer.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CMN;
using CMN.Letters;
using Xunit;

public class LettersTests
{
    [Fact]
    public void ListShowsTheClientsLettersNewestFirst()
    {
        // The new client's id; client + 1 stands for another client whose letter must not be
        // listed.
        long client = TestDb.Run("insert into clients(lastname, firstname) values('Letters', @p0)", "List");
        TestDb.Run("insert into mif(client, date, comment) values(@p0, '2024-01-05', 'mif old'), (@p0, '2024-03-01', 'mif new'), (@p1, '2024-04-01', 'other')", client, client + 1);
        TestDb.Run("insert into ccnf(client, date, comment) values(@p0, '2024-02-01', 'ccnf mid')", client);
        try
        {
            LettersListForm.OpenMIF_CCNFList((uint)client);
            // The list opens without blocking, so the form is taken from the open forms, newest
            // last.
            var frm = Application.OpenForms.OfType<LettersListForm>().Last();
            var texts = frm.Controls[0].Controls.OfType<TextBox>().Select(t => t.Text).ToList();
            // Each letter fills three text boxes and the third holds the comment: the March MIF,
            // the February CCNF, then the January MIF, both kinds mixed by date, and the other
            // client's letter absent.
            Assert.Equal(new[] { "mif new", "ccnf mid", "mif old" }, texts.Where((t, i) => i % 3 == 2));
            frm.Close();
        }
        finally
        {
            TestDb.Run("delete from mif where client in (@p0, @p1); delete from ccnf where client = @p0; delete from clients where id = @p0", client, client + 1);
        }
    }

    [Fact]
    public void TheLetterFormsScrollToTheirLastField()
    {
        foreach (Form f in new Form[] { new MIFForm(new MIF()), new CCNFForm(new CCNF()) })
            using (f)
            {
                f.Show();
                var area = (ScrollableControl)f.Controls[0];
                var tbl = area.Controls.OfType<TableLayoutPanel>().Single();
                // The fields are taller than the area, so the vertical scroll bar shows.
                Assert.True(area.VerticalScroll.Visible);
                // The bottom of the last row's column 1 cell, in the area's coordinates, must lie
                // between 0 and the bottom of the display rectangle.
                Assert.InRange(tbl.Top + tbl.GetControlFromPosition(1, tbl.RowCount - 1).Bottom, 0, area.DisplayRectangle.Bottom);
            }
    }

    /// <summary>
    /// What PrintDocument.Print does with a non-preview controller, minus the printer (Mono wants an
    /// installed one): begin, every page on a bitmap, end.
    /// </summary>
    static void PrintWithoutPrinter(PrintDocument d)
    {
        // The On* methods are protected, so they are reached through reflection with the event
        // args each expects.
        Action<string, EventArgs> on = (name, a) => typeof(PrintDocument).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { a });
        // A standard controller is not a preview, so the report sees a real print.
        d.PrintController = new StandardPrintController();
        on("OnBeginPrint", new PrintEventArgs());
        // A letter page at 100 dpi: 850 by 1100 pixels.
        using (Graphics g = Graphics.FromImage(new Bitmap(850, 1100)))
        {
            PrintPageEventArgs e;
            do
            {
                // Fresh args per page with half-inch margins; HasMorePages is read back from them
                // to decide whether to go on.
                e = new PrintPageEventArgs(g, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), null);
                on("OnPrintPage", e);
            } while (e.HasMorePages);
        }
        on("OnEndPrint", new PrintEventArgs());
    }

    [Fact]
    public void PrintingACCNFRecordsItButAPreviewDoesNot()
    {
        string err = "";
        Assert.True(EVNENIA.Program.Start(TestDb.Connection, "admin", ref err), err);
        // A random id in the upper half of int, unlikely to meet an existing client; no clients
        // row is made.
        uint client = (uint)new Random().Next(1 << 30, int.MaxValue);
        long id = TestDb.Run("insert into ccnf(client, date, type, sTo) values(@p0, '2024-02-01', 1, 'Case manager')", client);
        try
        {
            var ccnfs = new CCNF.List_t();
            Assert.True(CCNF.LoadFullList(DBUtils.OpenConnection, null, client, ccnfs));
            var report = new CCNFReport(ccnfs);
            report.Behavior.RenderPages(50);
            // Rendering runs through a preview, which records nothing.
            Assert.Equal(0L, TestDb.Scalar("select count(*) from print_records where type = 'CCNF' and printId = @p0", id));
            PrintWithoutPrinter(report.Behavior.Document);
            // One real print adds one record keyed by the CCNF's id.
            Assert.Equal(1L, TestDb.Scalar("select count(*) from print_records where type = 'CCNF' and printId = @p0", id));
        }
        finally
        {
            TestDb.Run("delete from print_records where type = 'CCNF' and printId = @p0; delete from ccnf where id = @p0", id);
        }
    }
}
