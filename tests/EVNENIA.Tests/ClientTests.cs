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
