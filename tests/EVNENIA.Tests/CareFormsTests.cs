using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The client forms as the main window opens them, on data put into MariaDB.
public class CareFormsTests : IDisposable
{
    readonly string tag_ = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
    readonly long client_;
    readonly EVNENIA.MainForm main_;
    readonly Client client;

    object Run(string sql, params object[] args)
    {
        var c = SqlMacros.QueryCommand(sql + "; select last_insert_id();", DBUtils.OpenConnection);
        Global.AddParameter(c, "@t", tag_);
        for (int i = 0; i < args.Length; i++) Global.AddParameter(c, "@" + i, args[i]);
        return c.ExecuteScalar();
    }

    long Id(string sql, params object[] args) { return Convert.ToInt64(Run(sql, args)); }


    public CareFormsTests()
    {
        string db = Environment.GetEnvironmentVariable("EVNENIA_TEST_DB")
            ?? "server=127.0.0.1;port=3306;database=telbelia_ah;uid=evnenia;pwd=evnenia;";
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        DBUtils.ConnectionString = db;
        Run("insert into users(login, name, initials, roles) values(@t, @t, 'TT', 'super,nurse')");
        client_ = Id("insert into clients(lastname, firstname) values(@t, 'Ann')");
        long op = Id("insert into operations(client, oper, date) values(@0, 1, '2024-01-10'), (@0, 14, '2024-02-01')", client_) + 1;
        Run("insert into schedule_daycare_week(operation, weekDaysMin, weekDaysMax, weekPlan, pss) values(@0, 1, 2, ' 1 1   ', '       ')", op);
        string err = "";
        Assert.True(EVNENIA.Program.Start(db, tag_, ref err), err);
        main_ = new EVNENIA.MainForm { Date = new DateTime(2024, 3, 15) };
        client = main_.ClientList.Items.Cast<ListViewItem>().Select(i => (Client)i.Tag).First(c => c.Id == client_);
    }

    public void Dispose()
    {
        main_.Dispose();
        Run("delete w from schedule_daycare_week w join operations o on o.id = w.operation where o.client = @0;"
            + "delete r from client_sp_records r join client_sp p on p.id = r.owner where p.client = @0;"
            + "delete s from care_schedule s join client_sp p on p.id = s.plan where p.client = @0;"
            + "delete from client_sp where client = @0; delete from care_items where client = @0; delete from apr_monthly where client = @0;"
            + "delete from client_visits where client = @0; delete from operations where client = @0; delete from clients where id = @0;"
            + "delete from users where login = @t; delete from comments where text = @t", client_);
    }

    static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).First();
    }

    static void Close(Form f, string saveButton)
    {
        Find<Button>(f, saveButton).PerformClick();
        f.Close();
    }

    [Fact]
    public void AprRecordShowsStoredMarksAndSavesNewOnesWithTheMonthlyNote()
    {
        Run("insert into client_visits(client, date, shift, status) values(@0, '2024-03-05', '1', 1)", client_);
        Run("insert into care_items(client, type, date, status, ugroup) values(@0, 823, '2024-03-05', 'P', 2)", client_);
        Run("insert into apr_monthly(client, year, month, comment, user, date) values(@0, 2024, 2, 'Stored note', 1, '2024-02-29')", client_);
        using (var f = main_.AprForm(client))
        {
            f.Show();
            // The note browser opens on the month before, and March has no note yet.
            Assert.EndsWith("Stored note", Find<TextBox>(f, "lblText").Text);
            var note = Find<TextBox>(f, "teMNComment");
            Assert.Equal("", note.Text);
            var grid = Find<DataGridView>(f, "gvTable");
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (r.Tag as Care.CareType)?.Id == 823);
            Assert.Equal("P", row.Cells[2 + 4].Value);
            // A double click moves P on to R.
            typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                new object[] { new DataGridViewCellMouseEventArgs(2 + 4, row.Index, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)) });
            note.Text = "Maintained well";
            f.Close(); // creates the changed note
        }
        var rec = SqlMacros.QueryCommand("select concat(status, userrec = u.id) from care_items, users u where u.login = '" + tag_ + "' and client = " + client_, DBUtils.OpenConnection).ExecuteScalar();
        Assert.Equal("R1", rec);
        Assert.Equal("Maintained well", SqlMacros.QueryCommand("select comment from apr_monthly where month = 3 and client = " + client_, DBUtils.OpenConnection).ExecuteScalar());
    }
}
