using System;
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
    static readonly DateTime Day = new DateTime(2024, 3, 6);
    readonly uint id_;

    public DayCareFormsTests()
    {
        string err = "";
        Assert.True(EVNENIA.Program.Start(Environment.GetEnvironmentVariable("EVNENIA_TEST_DB")
            ?? "server=127.0.0.1;port=3306;database=telbelia_ah;uid=evnenia;pwd=evnenia;", "admin", ref err), err);
        id_ = Exec("insert into clients(lastname, firstname, admission) values('DayCareForms', 'Ann', 'YF           ')");
        Exec("insert into operations(client, oper, date) values(@p0, 1, '2024-01-10')", id_);
    }

    public void Dispose()
    {
        Exec("delete from schedule_daycare_week where operation in (select id from operations where client = @p0); delete from client_ccp where client = @p0;"
            + " delete from msrf where client = @p0; delete from operations where client = @p0; delete from clients where id = @p0", id_);
    }

    static uint Exec(string sql, params object[] args)
    {
        var cmd = SqlMacros.QueryCommand(sql + "; select last_insert_id();", DBUtils.OpenConnection);
        for (int i = 0; i < args.Length; i++)
            Global.AddParameter(cmd, "@p" + i, args[i]);
        return Convert.ToUInt32(cmd.ExecuteScalar());
    }

    static object Value(string sql, uint id)
    {
        var cmd = SqlMacros.QueryCommand(sql, DBUtils.OpenConnection);
        Global.AddParameter(cmd, "@p0", id);
        return cmd.ExecuteScalar();
    }

    Client Client()
    {
        Client c = new Client(id_);
        Assert.True(c.Load(DBUtils.OpenConnection, null));
        return c;
    }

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
            Assert.True(Find<RadioButton>(f, r => (string)r.Tag == "1_F").Checked);
            Find<RadioButton>(f, r => (string)r.Tag == "0_N").Checked = true;
        }
        Assert.Equal("NF           ", Value("select admission from clients where id = @p0", id_));
    }

    [Fact]
    public void CCPFormShowsThePlanAndSavesACheck()
    {
        uint op = Exec("insert into operations(client, oper, date) values(@p0, 16, '2024-02-01')", id_);
        Exec("insert into client_ccp(client, oper, a1, checks) values(@p0, @p1, 'Mobility', 'B')", id_, op);
        Client c = Client();
        using (var f = new CCPForm(c, c.GetState(Day).CCP))
        {
            Assert.Equal("Mobility", f.Controls.Find("a1", true)[0].Text);
            ((CheckBox)f.Controls.Find("checks:A", true)[0]).Checked = true;
        }
        Assert.Equal("BA", Value("select checks from client_ccp where client = @p0", id_));
    }

    [Fact]
    public void SOFFormShowsTheShiftsAndMovesTheFirstDayWithTheSigningDate()
    {
        uint op = Exec("insert into operations(client, oper, date) values(@p0, 14, '2024-01-10')", id_);
        Exec("insert into schedule_daycare_week(operation, weekPlan) values(@p0, ' 1 1 1 ')", op);
        Client c = Client();
        using (var f = new SOFForm(c, c.GetState(Day)))
        {
            Assert.Equal("DayCareForms, Ann", f.Controls.Find("teName", true)[0].Text);
            ((DateTimePicker)f.Controls.Find("dtpSigned", true)[0]).Value = new DateTime(2024, 3, 5);
            var first = Find<DateTimePicker>(f.Controls.Find("tblScheduleInfo", true)[0], p => true);
            // Five business days after Tuesday 03/05 is Tuesday 03/12; the shift's next day is Wednesday.
            Assert.Equal(new DateTime(2024, 3, 13), first.Value.Date);
        }
    }
}
