/*
 * Holds a client's state on one calendar date. OnDate asks the client for its state on that date,
 * and OnInterval creates one entry per day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMN;
using Sql;

public class NewClientState
{
    public class Dict_t : Dictionary<DateTime, NewClientState>  { }
    public static NewClientState OnDate(Client c, DateTime date)
    {
        NewClientState cs = new NewClientState(date);
        cs.state_ = c.GetState(date);
        return cs;
    }

    /// <summary>
    /// Both ends are inclusive, and the keys keep from's time of day: from at noon gives a noon key
    /// for every day.
    /// </summary>
    public static Dict_t OnInterval(Client c, DateTime from, DateTime to)
    {
        Dict_t res = new Dict_t();
        for (DateTime d = from; d <= to; d = d.AddDays(1)) res[d] = new NewClientState(d);

        foreach (ClientState cs in c.States)
        {

        }

        return res;
    }

    DateTime date_;
    ClientState state_ = null;
    Client realState_ = null;
    SVVisit svisit_ = null;
    MSRF msrf_ = null;
    ServicePlan  splan_ = null;


    public NewClientState(DateTime dt) 
    {
        date_ = dt; 
    }
}
