using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CMN;
using Xunit;

public class LettersTests
{
    static long Run(string sql, object a, object b = null)
    {
        DBUtils.ConnectionString = Environment.GetEnvironmentVariable("EVNENIA_TEST_DB")
            ?? "server=127.0.0.1;port=3306;database=telbelia_ah;uid=evnenia;pwd=evnenia;";
        var c = SqlMacros.QueryCommand(sql + "; select last_insert_id();", DBUtils.OpenConnection);
        Global.AddParameter(c, "@a", a);
        Global.AddParameter(c, "@b", b);
        return Convert.ToInt64(c.ExecuteScalar());
    }

    [Fact]
    public void ListShowsTheClientsLettersNewestFirst()
    {
        long client = Run("insert into clients(lastname, firstname) values('Letters', @a)", "List");
        Run("insert into mif(client, date, comment) values(@a, '2024-01-05', 'mif old'), (@a, '2024-03-01', 'mif new'), (@b, '2024-04-01', 'other')", client, client + 1);
        Run("insert into ccnf(client, date, comment) values(@a, '2024-02-01', 'ccnf mid')", client);
        try
        {
            LettersListForm.OpenMIF_CCNFList((uint)client);
            var frm = Application.OpenForms.OfType<LettersListForm>().Last();
            var texts = frm.Controls[0].Controls.OfType<TextBox>().Select(t => t.Text).ToList();
            Assert.Equal(new[] { "mif new", "ccnf mid", "mif old" }, texts.Where((t, i) => i % 3 == 2));
            frm.Close();
        }
        finally
        {
            Run("delete from mif where client in (@a, @b); delete from ccnf where client = @a; delete from clients where id = @a", client, client + 1);
        }
    }

    /// <summary>
    /// What PrintDocument.Print does with a non-preview controller, minus the printer (Mono wants an
    /// installed one): begin, every page on a bitmap, end.
    /// </summary>
    static void PrintWithoutPrinter(PrintDocument d)
    {
        Action<string, EventArgs> on = (name, a) => typeof(PrintDocument).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { a });
        d.PrintController = new StandardPrintController();
        on("OnBeginPrint", new PrintEventArgs());
        using (Graphics g = Graphics.FromImage(new Bitmap(850, 1100)))
        {
            PrintPageEventArgs e;
            do
            {
                e = new PrintPageEventArgs(g, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), null);
                on("OnPrintPage", e);
            } while (e.HasMorePages);
        }
        on("OnEndPrint", new PrintEventArgs());
    }

    [Fact]
    public void PrintingACCNFRecordsItButAPreviewDoesNot()
    {
        User.Current ??= new User();
        uint client = (uint)new Random().Next(1 << 30, int.MaxValue);
        long id = Run("insert into ccnf(client, date, type, sTo) values(@a, '2024-02-01', 1, 'Case manager')", client);
        try
        {
            var ccnfs = new CCNF.List_t();
            Assert.True(CCNF.LoadFullList(DBUtils.OpenConnection, null, client, ccnfs));
            var report = new CCNFReport(ccnfs);
            report.Behavior.RenderPages(50);
            Assert.Equal(0L, Run("select count(*) from print_records where type = 'CCNF' and printId = @a", id));
            PrintWithoutPrinter(report.Behavior.Document);
            Assert.Equal(1L, Run("select count(*) from print_records where type = 'CCNF' and printId = @a", id));
        }
        finally
        {
            Run("delete from print_records where type = 'CCNF' and printId = @a; delete from ccnf where id = @a", id);
        }
    }
}
