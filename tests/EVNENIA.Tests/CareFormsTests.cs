/*
 * Drives the client forms that the main window opens, on rows put into MariaDB, and checks both
 * what they show and what they write back. The constructor inserts a user, a client, two
 * operations and a weekly schedule, starts the program with that login and opens a MainForm dated
 * 15 March 2024. It then takes this client from the window's list, and each test opens its form
 * from there. Tests change fields, reach non-public handlers by reflection, save and close, then
 * read the database through TestDb.Scalar. Dispose removes every row tied to the client id or the
 * tag.
 */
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
    /// <summary>
    /// Marks this test's rows. It is the user's login and name, the client's last name and the
    /// start of the comments' text, which is how Dispose finds them.
    /// </summary>
    readonly string tag_ = TestDb.Tag("C");
    readonly long id_;
    readonly EVNENIA.MainForm main_;
    readonly Client client_;

    // @p0 is the tag of this test's rows, @p1 the first argument.
    long Run(string sql, params object[] args)
    {
        // The tag always goes first, so the caller's arguments are numbered from @p1.
        return TestDb.Run(sql, new object[] { tag_ }.Concat(args).ToArray());
    }

    public CareFormsTests()
    {
        // Relative paths the program uses, such as the default "CloudArchive" folder, then resolve
        // under the test output directory.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        Run("insert into users(login, name, initials, roles) values(@p0, @p0, 'TT', 'super,nurse')");
        id_ = Run("insert into clients(lastname, firstname) values(@p0, 'Ann')");
        // The two rows are inserted by one statement, and adding 1 to the id Run returns gives the
        // second row, the oper 14 one. The weekly schedule hangs on that row.
        long op = Run("insert into operations(client, oper, date) values(@p1, 1, '2024-01-10'), (@p1, 14, '2024-02-01')", id_) + 1;
        // Days minimum 1 and maximum 2, and the plan string, are what
        // WeeklySchedulePanelShowsAndSavesTheSchedule later reads back.
        Run("insert into schedule_daycare_week(operation, weekDaysMin, weekDaysMax, weekPlan, pss) values(@p1, 1, 2, ' 1 1   ', '       ')", op);
        string err = "";
        // Must succeed before MainForm is built, because it loads the lookup lists and the user
        // the forms rely on.
        Assert.True(EVNENIA.Program.Start(TestDb.Connection, tag_, ref err), err);
        main_ = new EVNENIA.MainForm { Date = new DateTime(2024, 3, 15) };
        // The list items carry the Client in Tag. First throws if this client is not listed on
        // that date.
        client_ = main_.ClientList.Items.Cast<ListViewItem>().Select(i => (Client)i.Tag).First(c => c.Id == id_);
    }

    public void Dispose()
    {
        main_.Dispose();
        // Child rows go first. The schedule is reached through operations, and records and care
        // schedules through client_sp, before their parent rows and the client are deleted. The
        // last statement removes comments whose text starts with the tag, including the tag+"b"
        // and tag+"new" rows.
        Run("delete w from schedule_daycare_week w join operations o on o.id = w.operation where o.client = @p1;"
            + "delete r from client_sp_records r join client_sp p on p.id = r.owner where p.client = @p1;"
            + "delete s from care_schedule s join client_sp p on p.id = s.plan where p.client = @p1;"
            + "delete from client_sp where client = @p1; delete from care_items where client = @p1; delete from apr_monthly where client = @p1;"
            + "delete from client_visits where client = @p1; delete from operations where client = @p1; delete from clients where id = @p1;"
            + "delete from users where login = @p0; delete from comments where text like concat(@p0, '%')", id_);
    }

    static T Find<T>(Control parent, string name) where T : Control
    {
        // Searches the whole control tree. First throws when no control has that name, and the
        // cast throws when it has another type.
        return (T)parent.Controls.Find(name, true).First();
    }

    static void Invoke(Control c, string method, object e)
    {
        // Calls a non-public instance method whose one parameter is exactly the runtime type of e.
        // For example, OnLeave(EventArgs) or ProcessTabKey(Keys) simulate input the test cannot
        // type.
        c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new[] { e });
    }

    static void SaveAndClose(Form f, Button save)
    {
        // Saving with the form's own button before Close means the database then holds what that
        // button stores.
        save.PerformClick();
        f.Close();
    }

    [Fact]
    public void AprRecordShowsStoredMarksAndSavesNewOnesWithTheMonthlyNote()
    {
        Run("insert into client_visits(client, date, shift, status) values(@p1, '2024-03-05', '1', 1)", id_);
        Run("insert into care_items(client, type, date, status, ugroup) values(@p1, 823, '2024-03-05', 'P', 2)", id_);
        Run("insert into apr_monthly(client, year, month, comment, user, date) values(@p1, 2024, 2, 'Stored note', 1, '2024-02-29')", id_);
        using (var f = main_.AprForm(client_))
        {
            f.Show();
            // The note browser opens on the month before, and March has no note yet.
            Assert.EndsWith("Stored note", Find<TextBox>(f, "lblText").Text);
            var note = Find<TextBox>(f, "teMNComment");
            Assert.Equal("", note.Text);
            var grid = Find<DataGridView>(f, "gvTable");
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (r.Tag as Care.CareType)?.Id == 823);
            // Column 2 + 4 is the cell for March 5, the date of the stored P item: four day
            // columns on from the first at index 2.
            Assert.Equal("P", row.Cells[2 + 4].Value);
            // A double click moves P on to R.
            Invoke(grid, "OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(2 + 4, row.Index, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
            note.Text = "Maintained well";
            f.Close(); // creates the changed note
        }
        // concat gives "R1" when the status moved to R and userrec is this test's user. A status
        // left at P, or another user, would give something else.
        var rec = TestDb.Scalar("select concat(status, userrec = u.id) from care_items, users u where u.login = @p0 and client = @p1", tag_, id_);
        Assert.Equal("R1", rec);
        Assert.Equal("Maintained well", TestDb.Scalar("select comment from apr_monthly where month = 3 and client = @p0", id_));
    }

    // An attended day is signed with the initials of the care record saved last that day.
    [Fact]
    public void AprReportSignsADayWithTheLastSavedRecord()
    {
        Run("insert into client_visits(client, date, shift, status) values(@p1, '2024-03-05', '1', 1)", id_);
        Run("insert into apr_monthly(client, year, month, comment, user, date) values(@p1, 2024, 3, 'Note', 1, '2024-03-29')", id_);
        string insert = "insert into care_items(client, type, date, status, ugroup, userrec, daterec) select @p1, @p2, '2024-03-05', 'A', 2, id, @p3 from users where login = ";
        long first = Run(insert + "@p0", id_, 823, "2024-03-05 09:00");
        Run(insert + "'admin'", id_, 1001, "2024-03-05 12:00");
        // Two records share March 5: TT's type 823 at 09:00 and admin's type 1001 at 12:00, so the
        // first pass expects AD. The update at the end of the pass moves TT's record to 15:00,
        // later than 12:00, so the second pass expects TT.
        foreach (string signer in new[] { "AD", "TT" })
        {
            using (var f = main_.AprForm(client_))
            {
                f.Show();
                // Reads the form's private fields so the report is built from the very data the
                // form loaded.
                Func<string, object> field = name => f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                var report = new Reports.CareAPRReport(client_, (APRMonthly)field("aprM_"), (System.Collections.Generic.List<Visit>)field("visitList_"),
                    (Sql.BaseObject<Care.CareType>.List_t)field("usedTypes"), (Care.CareRecord.TypedDateDict_t)field("usedRecords"));
                report.Create();
                // Gathers every cell value of every page. Only the expected initials may appear
                // among AD and TT.
                Assert.Equal(new[] { signer }, report.Pages.SelectMany(p => p.Table.GetItems()).Select(i => i.Value as string).Where(v => v == "AD" || v == "TT").Distinct());
            }
            Run("update care_items set daterec = '2024-03-05 15:00' where id = @p1", first);
        }
    }

    [Fact]
    public void ServicePlanShowsTheStoredPlanAndTheCallerSavesItsEdits()
    {
        // Dated before the admission on 01/10, the plan has no client state on its date.
        long plan = Run("insert into client_sp(client, date, smi) values(@p1, '2024-01-02', 'Stored smi')", id_);
        Run("insert into care_schedule(plan, type, schedule) values(@p1, 823, '*'); insert into client_sp_records(owner, code, text) values(@p1, 's20_aa', 'mobility')", plan);
        using (var f = main_.ServicePlanFormFor(client_))
        {
            f.Show();
            var tbl = (DateFieldTable)Find<TabControl>(f, "tab").TabPages[3].Tag;
            var smi = (TextBox)tbl.MemberIndex["smi"];
            Assert.Equal("Stored smi", smi.Text);
            Assert.Equal("*", ((DateFieldTable)Find<TabControl>(f, "tab").TabPages[2].Tag).MemberIndex["care_823"].Text);
            smi.Text = "New smi";
            // Each edit is followed by CaptureText on its table before saving.
            tbl.CaptureText(smi);
            var general = (DateFieldTable)Find<TabControl>(f, "tab").TabPages[0].Tag;
            Assert.Equal("", general.MemberIndex["l6"].Text);
            var pcp = (TextBox)general.MemberIndex["s_pcp"];
            pcp.Text = "Dr Lee";
            general.CaptureText(pcp);
            SaveAndClose(f, Find<Button>(f, "btnSave"));
        }
        // One joined row proves that both edited fields were saved and that the schedule and the
        // stored record survived the save.
        Assert.Equal("New smi|Dr Lee|*|mobility", TestDb.Scalar("select concat(p.smi, '|', p.pcp, '|', s.schedule, '|', r.text) from client_sp p join care_schedule s on s.plan = p.id join client_sp_records r on r.owner = p.id where p.id = @p0", plan));
    }

    [Fact]
    public void WeeklySchedulePanelShowsAndSavesTheSchedule()
    {
        Client.LoadActiveClients(main_.Date, new System.Collections.Generic.List<Client>()); // as a report does
        using (Form f = main_.ScheduleForm(client_))
        {
            f.Show();
            var max = Find<TextBox>(f, "WeekDaysMax");
            Assert.Equal("2", max.Text);
            Assert.Equal("1", Find<Button>(f, "WeekPlan_2").Text);
            max.Text = "3";
            Invoke(max, "OnLeave", EventArgs.Empty); // the box commits on leaving
            // The schedule form has a single button, which is its save button.
            SaveAndClose(f, f.Controls.OfType<Button>().Single());
        }
        Assert.Equal(3L, Convert.ToInt64(TestDb.Scalar("select weekDaysMax from schedule_daycare_week w join operations o on o.id = w.operation where o.client = @p0", id_)));
        // The service plan reads the client through Client.Get, which shows the saved schedule.
        Assert.Equal(3u, Client.Get((uint)id_).GetState(main_.Date).Schedule.DaysMax);
    }

    [Fact]
    public void CommentsFormListsTheChosenTypeAndSavesEdits()
    {
        // Two APR comments, type 3, start with the tag; the type 2 row must not be listed.
        Run("insert into comments(text, type) values(@p0, 3), (concat(@p0, 'b'), 3), ('other', 2)");
        using (var f = new UI.CommentsForm(new TableFormat { Name = "comments" }))
        {
            f.Show();
            var types = (ComboBox)f.TableLayout.GetControlFromPosition(0, 0);
            types.SelectedIndex = 2; // APR
            // Unchanged excludes the grid's empty new row, leaving only rows loaded from the
            // database.
            var rows = ((DataTable)f.Grid.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Unchanged).ToList();
            Assert.All(rows, r => Assert.Equal(3, Convert.ToInt32(r["type"])));
            rows.First(r => (string)r["text"] == tag_)["gr"] = 7;
            // A comment typed into the last row under two listed ones and left by Tab (Mono's own new row ended the program here).
            f.Grid.CurrentCell = f.Grid.Rows[f.Grid.Rows.Count - 1].Cells["text"];
            f.Grid.BeginEdit(true);
            f.Grid.EditingControl.Text = tag_ + "new";
            Invoke(f.Grid, "ProcessTabKey", Keys.Tab);
            types.SelectedIndex = 1; // saves it as APR, then lists Progress Notes
            f.Close();
        }
        Assert.Equal(7, Convert.ToInt32(TestDb.Scalar("select gr from comments where text = @p0", tag_)));
        // group_concat gives "3" only if exactly one row has that text. A second saved copy would
        // give "3,3".
        Assert.Equal("3", TestDb.Scalar("select group_concat(type) from comments where text = @p0", tag_ + "new").ToString());
        // Counts rows with null text added after the tag's comment, so an empty new row saved from
        // the grid fails the test.
        Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("select count(*) from comments where text is null and id > (select id from comments where text = @p0)", tag_)));
    }
}
