using System;
using System.Collections.Generic;
using System.Linq;
using CMN;
using Xunit;

// The program keeps one shared connection, and WinForms under Mono wants one thread: with one
// worker thread every test runs on the same thread, one at a time.
[assembly: CollectionBehavior(MaxParallelThreads = 1)]

public class ClientTests
{
    static readonly DateTime Day = new DateTime(2024, 3, 1);

    static Operation Op(Operation.Type t, DateTime d)
    {
        return new Operation(t, 1) { Date = d };
    }

    [Fact]
    public void LoadActiveClientsKeepsOnlyTheActiveOnes()
    {
        DBUtils.ConnectionString = Environment.GetEnvironmentVariable("EVNENIA_TEST_DB")
            ?? "server=127.0.0.1;port=3306;database=telbelia_ah;uid=evnenia;pwd=evnenia;";
        string tag = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var conn = DBUtils.OpenConnection;
        Func<string, object, object, long> run = (sql, a, b) =>
        {
            var c = SqlMacros.QueryCommand(sql + "; select last_insert_id();", conn);
            Global.AddParameter(c, "@a", a);
            Global.AddParameter(c, "@b", b);
            return Convert.ToInt64(c.ExecuteScalar());
        };
        long active = run("insert into clients(lastname, firstname) values(@a, @b)", tag, "Active");
        long gone = run("insert into clients(lastname, firstname) values(@a, @b)", tag, "Discharged");
        try
        {
            run("insert into operations(client, oper, date) values(@a, 1, '2024-01-10'), (@b, 1, '2024-01-10'), (@b, 2, '2024-02-15')", active, gone);
            var list = new List<Client>();
            Assert.True(Client.LoadActiveClients(Day, list));
            var mine = list.Where(c => c.LastName == tag).Select(c => c.FirstName).ToList();
            Assert.Equal(new[] { "Active" }, mine);
            Assert.Equal(new DateTime(2024, 2, 15), Client.Get((uint)gone).GetDischargeDate(Client.Get((uint)gone).GetState(Day)).Date);
        }
        finally
        {
            run("delete from operations where client in (@a, @b); delete from clients where id in (@a, @b)", active, gone);
        }
    }

    [Fact]
    public void StatesFollowTheOperations()
    {
        var states = new ClientState.List_t();
        var days = new Dictionary<DateTime, ClientState>();
        string err = "";
        var ops = new Operation.List_t { Op(Operation.Type.Enrolled, new DateTime(2024, 1, 1)), Op(Operation.Type.OnHold, new DateTime(2024, 1, 5)),
            Op(Operation.Type.OffHold, new DateTime(2024, 1, 8)), Op(Operation.Type.Discharged, new DateTime(2024, 1, 20)) };
        Assert.True(ClientState.FromOperations(ops, states, days, ref err));
        Assert.Equal(4, states.Count);
        ClientState hold = states.First(s => s.InDate(new DateTime(2024, 1, 6)));
        Assert.True(hold.IsActive && hold.IsHold);
        Assert.Equal(new DateTime(2024, 1, 7), hold.Until.Date);
        Assert.False(states.Last().IsActive);
        Assert.Null(states.Last().Until);

        // A discharge needs an enrolment, and an active client cannot enrol again.
        Assert.False(ClientState.FromOperations(new Operation.List_t { Op(Operation.Type.Discharged, Day) }, states, days, ref err));
        Assert.False(ClientState.FromOperations(new Operation.List_t { Op(Operation.Type.Enrolled, Day), Op(Operation.Type.Enrolled, Day.AddDays(3)) }, states, days, ref err));
        Assert.Contains("already enrolled", err);
    }
}
