/*
 * Opens the day-care client forms on a client the constructor inserts with an enrolment, and
 * checks that each form shows rows put into the database and that editing a control writes back.
 * Before each test the constructor starts the program as admin; Dispose then deletes the client
 * with every row the tests may add. Controls are reached through Controls.Find by name or through
 * Find by tag or type, then changed as a user would, and the stored rows are read back.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CMN;
using DayCare;
using Xunit;

/// <summary>
/// The client forms, made as the main window makes them, on a client the test puts into MariaDB.
/// </summary>
public class DayCareFormsTests : IDisposable
{
    /// <summary>
    /// The day whose client state the forms open with; it falls after the enrolment.
    /// </summary>
    static readonly DateTime Day = new DateTime(2024, 3, 6);
    readonly uint id_;

    public DayCareFormsTests()
    {
        string err = "";
        Assert.True(EVNENIA.Program.Start(TestDb.Connection, "admin", ref err), err);
        // The admission answers are a fixed-length string with one letter per position; the tests
        // read position 1 and change position 0.
        id_ = Exec("insert into clients(lastname, firstname, admission) values('DayCareForms', 'Ann', 'YF           ')");
        Exec("insert into operations(client, oper, date) values(@p0, 1, '2024-01-10')", id_);
    }

    public void Dispose()
    {
        // Child rows go before their parents: week schedules through their operations, visit
        // details through their visits.
        Exec("delete from schedule_daycare_week where operation in (select id from operations where client = @p0); delete from client_ccp where client = @p0;"
            + " delete from sv_visits_d where visit in (select id from sv_visits where client = @p0); delete from sv_visits where client = @p0;"
            + " delete from msrf where client = @p0; delete from operations where client = @p0; delete from clients where id = @p0", id_);
    }

    static uint Exec(string sql, params object[] args)
    {
        // The result of Run is cast to uint and taken as the inserted row's id; callers that
        // delete ignore it.
        return (uint)TestDb.Run(sql, args);
    }

    Client Client()
    {
        Client c = new Client(id_);
        Assert.True(c.Load(DBUtils.OpenConnection, null));
        return c;
    }

    /// <summary>
    /// Depth-first search in Controls order: a control is tested before its children and the first
    /// match wins; null when nothing matches.
    /// </summary>
    static T Find<T>(Control parent, Func<T, bool> match) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            T t = c as T;
            if (t != null && match(t)) return t;
            t = Find(c, match);
            if (t != null) return t;
        }
        return null;
    }

    [Fact]
    public void AdmissionFormShowsAndSavesTheAnswers()
    {
        Client c = Client();
        using (var f = new AdmissionForm(c, c.GetState(Day)))
        {
            // Tag 1_F matches the F at position 1 of the stored answers.
            Assert.True(Find<RadioButton>(f, r => (string)r.Tag == "1_F").Checked);
            Find<RadioButton>(f, r => (string)r.Tag == "0_N").Checked = true;
        }
        // Checking the 0_N radio replaced the Y at position 0; the rest of the string, padding
        // included, is unchanged.
        Assert.Equal("NF           ", TestDb.Scalar("select admission from clients where id = @p0", id_));
    }

    [Fact]
    public void CCPFormShowsThePlanAndSavesACheck()
    {
        // The plan row is tied to this operation 16 through its oper column, passed as @p1.
        uint op = Exec("insert into operations(client, oper, date) values(@p0, 16, '2024-02-01')", id_);
        Exec("insert into client_ccp(client, oper, a1, checks) values(@p0, @p1, 'Mobility', 'B')", id_, op);
        Client c = Client();
        using (var f = new CCPForm(c, c.GetState(Day).CCP))
        {
            Assert.Equal("Mobility", f.Controls.Find("a1", true)[0].Text);
            ((CheckBox)f.Controls.Find("checks:A", true)[0]).Checked = true;
        }
        // Checking A appended it after the stored B.
        Assert.Equal("BA", TestDb.Scalar("select checks from client_ccp where client = @p0", id_));
    }

    [Fact]
    public void SOFFormShowsTheShiftsAndMovesTheFirstDayWithTheSigningDate()
    {
        uint op = Exec("insert into operations(client, oper, date) values(@p0, 14, '2024-01-10')", id_);
        // A seven-character week plan attached to operation 14.
        Exec("insert into schedule_daycare_week(operation, weekPlan) values(@p0, ' 1 1 1 ')", op);
        Client c = Client();
        using (var f = new SOFForm(c, c.GetState(Day)))
        {
            // The name field shows last name, comma, first name.
            Assert.Equal("DayCareForms, Ann", f.Controls.Find("teName", true)[0].Text);
            ((DateTimePicker)f.Controls.Find("dtpSigned", true)[0]).Value = new DateTime(2024, 3, 5);
            // The first picker found in the schedule table is the one checked.
            var first = Find<DateTimePicker>(f.Controls.Find("tblScheduleInfo", true)[0], p => true);
            // Five business days after Tuesday 03/05 is Tuesday 03/12; the shift's next day is Wednesday.
            Assert.Equal(new DateTime(2024, 3, 13), first.Value.Date);
        }
    }

    [Fact]
    public void SVVisitEntryFormShowsTheVisitAndTheCallerSavesItsChanges()
    {
        uint visit = Exec("insert into sv_visits(client, date, vital1) values(@p0, '2024-03-04', '98.6')", id_);
        Exec("insert into sv_visits_d(visit, member, value) values(@p0, 'c13_mental', 1)", visit);
        Client c = Client();
        // Single also asserts that the inserted visit is the only one loaded.
        SVVisit v = c.GetSVVisits(true).Single();
        // The fields are loaded first so the form can show vital1 and the detail rows.
        v.LoadFields(DBUtils.OpenConnection, false);
        using (var f = new SVVisitEntryForm(c, v))
        {
            Assert.Equal("98.6", f.Controls.Find("vital1", true)[0].Text);
            Assert.True(((RadioButton)f.Controls.Find("c13_mental", true)[0]).Checked);
            ((CheckBox)f.Controls.Find("diet_1:1", true)[0]).Checked = true;
            // Changed is only a flag; nothing is written until the caller saves.
            Assert.True(f.Changed);
        }
        string err = "";
        Assert.True(EVNENIA.MainForm.SaveSVVisit(v, ref err), err);
        // The saved detail rows now hold diet_1 next to the existing c13_mental, both with value
        // 1.
        Assert.Equal(2L, Convert.ToInt64(TestDb.Scalar("select count(*) from sv_visits_d where visit = @p0 and value = 1 and member in ('diet_1', 'c13_mental')", visit)));
        // The comments of items 15 to 19 print: a Yes/No item's comment and item 18's reason each change the page.
        Func<string> page = () =>
        {
            var s = new MemoryStream();
            // Each call renders the first page at 50 dpi and returns it as a base64 PNG, so pages
            // compare as strings.
            new Reports.SVVisitReport(c, v).Behavior.RenderPages(50)[0].Save(s, ImageFormat.Png);
            return Convert.ToBase64String(s.ToArray());
        };
        string blank = page();
        v.SetSField("c14_c", "Tripped");
        string fall = page();
        v.SetSField("c17_c", "Checkup");
        Assert.NotEqual(blank, fall);
        Assert.NotEqual(fall, page());
        // A PSS visit prints under the PSS company's header.
        v.IsPSS = true;
        // Only checked to render without throwing.
        page();
    }

    [Fact]
    public void MSRFFormShowsTheNotesAndCreatesANewOne()
    {
        Exec("insert into msrf(client, year, month, code, tt) values(@p0, 2024, 3, 'n1', '98.6')", id_);
        Client c = Client();
        // March 2024 for this client, the month of the inserted note.
        MSRF msrf = new MSRF(3, 2024, id_);
        Assert.True(msrf.Load(DBUtils.OpenConnection, null));
        // The client's visits of the same month are handed to the form.
        using (var f = new MSRFForm(Day, c, msrf, Visit.LoadList((int)id_, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), Adapt.Open)))
        {
            f.Show();
            Assert.Equal("98.6", f.Controls.Find("n1_tt", true)[0].Text);
            ComboBox user = (ComboBox)f.Controls.Find("n2_user", true)[0];
            user.SelectedIndex = 0;
            // Choosing the first user saved a new n2 note for March 2024 whose user column equals
            // the item's Id, read through reflection.
            Assert.Equal(user.SelectedItem.GetType().GetProperty("Id").GetValue(user.SelectedItem), Convert.ToUInt32(TestDb.Scalar("select user from msrf where client = @p0 and code = 'n2' and year = 2024 and month = 3", id_)));
        }
    }
}
