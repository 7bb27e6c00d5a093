/*
 * Holds one client's visit on one date as a row of client_visits, read and written through the
 * Sql.IdObject base, and builds the attendance figures and monthly regeneration around it.
 * LoadVisits and the LoadList overloads read rows for a date range; ClientDict and Statistic then
 * count allowed and visited visits per client, day and Sunday-started week. ReprocessVisits runs
 * PreGenerate to compare a month of saved visits with each client's schedule, asks the user to
 * confirm, and writes the result through BulkSave in one transaction. Each Update method writes
 * one row first and copies the new values into the object only after the write succeeds.
 */
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using TELBELIA.DomainModel.Billing;
using TELBELIA.DomainModel.DataMapper;
using TELBELIA.DomainModel.Common;

public class Visit : Sql.IdObject<Visit>
{
    /// <summary>
    /// Maps a date to one client's visit; AddVisit keys it by Visit.Date, which has no time of day.
    /// </summary>
    public class DateDict : Dictionary<DateTime, Visit>
    {
    }

    /// <summary>
    /// These numbers are stored as uint in the status column through the Status property, so
    /// existing rows depend on them staying the same.
    /// </summary>
    public enum Statuses
    {
        Planned = 0,
        Visited = 1,
        Cancelled = 2
    }

    /// <summary>
    /// Maps a client id to that client's visits by date. The sums behind the getters are filled
    /// only by CalcSum, and each getter returns 0 for a key it does not hold.
    /// </summary>
    public class ClientDict : Dictionary<uint, DateDict>
    {
        public uint GetDaySum(DateTime dt)
        {
            // Sum keys are midnight dates, so the time of day is dropped before the lookup.
            dt = dt.Date;
            return (uint)(daySum.ContainsKey(dt) ? daySum[dt] : 0);
        }

        public uint GetWeekSum(DateTime dt)
        {
            dt = dt.Date;
            // DayOfWeek has Sunday as 0, so this finds the Sunday that starts the week: a
            // Wednesday (3) goes back 3 days, and a Sunday stays where it is.
            DateTime st = dt.AddDays(-(int)dt.DayOfWeek);
            return (uint)(weekSum.ContainsKey(st) ? weekSum[st] : 0);
        }

        public uint GetClientTotal(uint client)
        {
            return (uint)(clientTotalSum.ContainsKey(client) ? clientTotalSum[client] : 0);
        }

        public uint GetClientAllow(uint client)
        {
            return (uint)(clientAllowSum.ContainsKey(client) ? clientAllowSum[client] : 0);
        }

        public uint Total
        {
            get { return total; }
        }

        public uint Allow
        {
            get { return allow; }
        }

        /// <summary>
        /// Keys are the Sunday that starts each week, worked out the same way as in GetWeekSum.
        /// </summary>
        Dictionary<DateTime, uint> weekSum = new Dictionary<DateTime, uint>();
        Dictionary<DateTime, uint> daySum = new Dictionary<DateTime, uint>();
        Dictionary<uint, uint> clientAllowSum = new Dictionary<uint, uint>();
        Dictionary<uint, uint> clientTotalSum = new Dictionary<uint, uint>();
        uint total = 0;
        uint allow = 0;

        /// <summary>
        /// Rebuilds every sum from the current contents. Allow counts visits whose shift is neither
        /// empty nor "V". Total and the day and week sums count only those of them that are also
        /// Visited. The method has to be called again after the dictionary changes.
        /// </summary>
        public void CalcSum()
        {
            weekSum.Clear();
            daySum.Clear();
            clientAllowSum.Clear();
            clientTotalSum.Clear();
            total = 0;
            allow = 0;

            List<string> shifts = new List<string>(Versions.Current.Shifts());

            foreach (uint client in this.Keys)
            {
                // Each client starts at zero, so a client with no counted visits is still listed
                // with 0.
                clientAllowSum[client] = 0;
                clientTotalSum[client] = 0;
                foreach (DateTime date in this[client].Keys)
                {
                    // Every date that holds a visit gets a day and week entry, even when nothing
                    // on it is counted.
                    if (!daySum.ContainsKey(date))
                        daySum[date] = 0;

                    DateTime dt = date.AddDays(-(int)date.DayOfWeek);
                    if (!weekSum.ContainsKey(dt))
                        weekSum[dt] = 0;

                    Visit v = this[client][date];
                    // A null, empty or "V" shift is left out of every sum, whatever its status.
                    if (v.Shift != null && v.Shift.Length > 0 && v.Shift != "V")
                    {
                        clientAllowSum[client]++;
                        allow++;
                        if (v.Status == Statuses.Visited)
                        {
                            clientTotalSum[client]++;
                            total++;
                            daySum[date]++;
                            weekSum[dt]++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Computes the same figures as ClientDict.CalcSum from a flat list over a date range, using
    /// int values and LINQ grouping.
    /// </summary>
    public class Statistic
    {
        public Dictionary<DateTime, int> WeekSum { get; set; }
        public Dictionary<DateTime, int> DaySum { get; set; }
        public Dictionary<int, int> ClientAllow { get; set; }
        public Dictionary<int, int> ClientTotal { get; set; }
        public int Total { get; set; }
        public int Allow { get; set; }

        public static Statistic Calculate(DateTime from, DateTime to, List<Visit> visits)
        {
            // Both bounds are inclusive. Visit.Date is at midnight, so a from value with a time of
            // day leaves out visits on its own date.
            List<Visit> vl = visits.Where(x => x.Date >= from && x.Date <= to).ToList();                                       
            // ClientAllow and ClientTotal each get one entry per client that has visits in range,
            // using CalculateAllow and CalculateTotal.
            Statistic result = new Statistic()
            {
                WeekSum = new Dictionary<DateTime, int>(),
                DaySum = new Dictionary<DateTime, int>(),
                ClientAllow = vl.GroupBy(x => (int)x.ClientId).ToDictionary(x => x.Key, x => CalculateAllow(x.ToList())),
                ClientTotal = vl.GroupBy(x => (int)x.ClientId).ToDictionary(x => x.Key, x => CalculateTotal(x.ToList())),
            };
            // Day and week groups use CalculateTotal, so they count only visits that are Visited
            // and have a real shift.
            Dictionary<DateTime, int> ds = vl.GroupBy(x => x.Date).ToDictionary(x => x.Key, x => CalculateTotal(x.ToList()));
            Dictionary<DateTime, int> ws = vl.GroupBy(x => x.Date.AddDays(-(int)x.Date.DayOfWeek)).ToDictionary(x => x.Key, x => CalculateTotal(x.ToList()));
            var dl = new List<DateTime>();

            // Every day in the range gets a DaySum entry, with 0 when it has no visits. The keys
            // carry from's time of day, so they match ds only when from is at midnight. Week keys
            // are added once per Sunday start; a range that begins on a Wednesday gets a first key
            // three days before from.
            for (DateTime dt = from; dt <= to; dt = dt.AddDays(1))
            {
                result.DaySum[dt] = ds.ContainsKey(dt) ? ds[dt] : 0;
                DateTime ddt = dt.AddDays(-(int)dt.DayOfWeek);
                if (!dl.Contains(ddt))
                {
                    result.WeekSum[ddt] = ws.ContainsKey(ddt) ? ws[ddt] : 0;
                    dl.Add(ddt);
                }
            }
            // Total and Allow are sums over the per-client counts, so they cover only visits
            // inside the range.
            result.Total = result.ClientTotal.Sum(x => x.Value);
            result.Allow = result.ClientAllow.Sum(x => x.Value);
            return result;
        }
    }

    /// <summary>
    /// Used by the object initializer in ReprocessVisits to hold a copy of Id, Status and Shift.
    /// </summary>
    public Visit()
    {

    }

    /// <summary>
    /// Counts visits with a non-empty shift other than "V", whatever their status.
    /// </summary>
    public static int CalculateAllow(List<Visit> visits)
    {
        return visits.Count(x => !string.IsNullOrEmpty(x.Shift) && x.Shift != "V");
    }

    /// <summary>
    /// Same filter as CalculateAllow, but also requires the Visited status.
    /// </summary>
    public static int CalculateTotal(List<Visit> visits)
    {
        return visits.Count(x => !string.IsNullOrEmpty(x.Shift) && x.Shift != "V" && x.Status == Statuses.Visited);
    }

    /// <summary>
    /// Starts a visit as Planned. The date is stored through the DTime wrapper, and the client id
    /// can be set only here because ClientId has no setter.
    /// </summary>
    public Visit(DateTime dt, uint client, string shift)
    {
        this.@set("date", new DTime(dt));                   
        this.@set("client", client);
        this.@set("shift", shift);
        Status = Statuses.Planned;
    }

    /// <summary>
    /// Sets the grid text and colours for one client and date. A null visit gives empty text on
    /// white with black. If the client is on hold that day, the visit is set to Cancelled with
    /// shift "G" in memory only; nothing is saved here. An inactive client, or a date with no
    /// state, shows empty text but keeps the default colours.
    /// </summary>
    public static void GetStyle(Client client, Visit v, ref string val, ref Color backcolor, ref Color forecolor)
    {
        val = "";
        backcolor = Color.White;
        forecolor = Color.Black;
        if (v != null)
        {
            ClientState state = client.GetState(v.Date.Date);
            if (state != null && state.IsHold)
            {
                v.Status = Statuses.Cancelled;
                v.Shift = "G";
            }
            if (state == null || !state.IsActive)
            {
                val = "";
            }
            else
            {
                val = v.Shift;
                switch (v.Status)
                {
                    case Statuses.Planned:
                        backcolor = Color.Yellow;
                        break;
                    case Statuses.Visited:
                        backcolor = Color.LightGreen;
                        forecolor = Color.Red;
                        break;
                    case Statuses.Cancelled:
                        backcolor = Color.LightGray;
                        forecolor = Color.Black;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Regenerates the month that contains from, after the user confirms. PreGenerate changes
    /// existing visit objects in place, so paramsClone first keeps their Id, Status and Shift so
    /// they can be put back if saving fails.
    /// </summary>
    public static void ReprocessVisits(
        DateTime from,
        List<Visit> visits,
        List<CustomVisit> customVisits,
        List<EVNENIAClientInfo> clients
        )
    {
        var addVisits = new List<Visit>();
        var chgVisits = new List<Visit>();
        var remVisits = new List<Visit>();
        var paramsClone = visits.Select(x => new Visit { Id = x.Id, Status = x.Status, Shift = x.Shift }).ToList();
        int cnt = 0;
        // Months before the fixed cutoff date are never regenerated, and cnt stays 0, so no prompt
        // appears.
        if (from >= new DateTime(2009, 7, 1))
        cnt = Visit.PreGenerate(from.Year, from.Month, visits, addVisits, chgVisits, customVisits, remVisits,clients);
        string err = "";
        // cnt is -1 when PreGenerate catches an exception and 0 when nothing changed; in both
        // cases nothing is shown or saved.
        if (cnt > 0)
        {
            string msg = "";
            if (addVisits.Count > 0)
            {
                msg += "" + addVisits.Count + " visits was added!\n";
            }
            if (chgVisits.Count > 0)
            {
                msg += "" + chgVisits.Count + " visits was changed!\n";
            }
            if (remVisits.Count > 0)
            {
                msg += "" + remVisits.Count + " visits was removed!\n";
            }      
            msg += "Apply changes?";
            // Answering No saves nothing, and changes PreGenerate made to existing visits stay in
            // memory; only the failure branch below puts them back.
            if (MessageBox.Show(msg, "Attendance was changed", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // New and changed visits are saved, and removed ones deleted, in one transaction,
                // so a failure rolls back both steps.
                if (BulkSave(addVisits.Union(chgVisits).ToList(), remVisits, ref err))
                {
                    // The caller's list is updated only after a commit: removed visits are dropped
                    // and new ones, which now have database ids, are added.
                    visits.RemoveAll(remVisits.Contains);
                    visits.AddRange(addVisits);
                }
                else
                {
                    // Puts back the Status and Shift each changed visit had before PreGenerate,
                    // using the snapshot matched by Id.
                    foreach (var v in chgVisits)
                    {
                        var pr = paramsClone.FirstOrDefault(x => x.Id == v.Id);
                        if (v != null)
                        {
                            v.Status = pr.Status;
                            v.Shift = pr.Shift;                
                        }
                    }
                    MessageBox.Show("Error of Generation\n" + err);            
                }
            }            
        } 
    }

    /// <summary>
    /// Compares each client's saved visits for one month with the client's schedule and fills the
    /// three output lists, which are cleared first. Existing visits are changed in place, not
    /// copied. It returns the total number of entries, or -1 if an exception was caught, in which
    /// case the lists may be only partly filled.
    /// </summary>
    public static int PreGenerate(
                int year,
                int month,
                List<Visit> visits,                
                List<Visit> newVisits,
                List<Visit> changedVisits,
                List<CustomVisit> customVisits,
                List<Visit> removedVisits,
                List<EVNENIAClientInfo> clients
            )
    {
        // Maps client to date to the first custom visit on that date; a later duplicate for the
        // same date is ignored.
        var customVisitDict = customVisits.GroupBy(x => (int)x.ClientId).ToDictionary(
                                            x => x.Key,
                                            x => x.GroupBy(d=>d.Date).ToDictionary(d=>d.Key, d=>d.First())
                                           );        
        int cnt = -1;
        try
        {
            newVisits.Clear();
            changedVisits.Clear();
            removedVisits.Clear();
            foreach (EVNENIAClientInfo client in clients)
            {
                // The month runs from the 1st to the day before the next month's 1st, so a 30-day
                // month ends on the 30th.
                var from = new DateTime(year, month, 1);
                var to = from.AddMonths(1).AddDays(-1);
                var clientVisits = visits.Where(x => x.ClientId == client.ClientId).ToList();
                for (DateTime dt = from; dt <= to; dt = dt.AddDays(1))
                {
                    // A day with a custom visit is skipped completely: nothing is added, changed
                    // or removed for it. The date must equal dt exactly, which is midnight.
                    if (customVisitDict.ContainsKey(client.ClientId) && customVisitDict[client.ClientId].ContainsKey(dt))
                    {
                        continue;
                    }
                    var schedule = client.ScheduleOn(dt);
                    var active = client.IsActive(dt);
                    var onhold = client.IsOnHold(dt);
                    var v = clientVisits.FirstOrDefault(x => x.Date == dt);
                    // A shift is looked up only when the client has a schedule and is active that
                    // day; Planned may still return null, which means no visit is due.
                    string shift = null;
                    if (schedule != null && active) 
                        shift = schedule.Planned(dt);
                    if (shift != null)
                    {
                        // A new visit on a hold day is created as Cancelled with "G" in place of
                        // the scheduled shift.
                        if (v == null)
                        {
                            v = new Visit(dt, (uint)client.ClientId, shift);
                            if (onhold)
                            {
                                v.Status = Statuses.Cancelled;
                                v.Shift = "G";
                            }
                            newVisits.Add(v);
                        }
                        else
                        {
                            // An existing visit on a hold day is set to Cancelled "G" unless it
                            // already has "G", even if it was Visited.
                            if (onhold && v.Shift != "G")
                            {
                                v.Status = Statuses.Cancelled;
                                v.Shift = "G";
                                changedVisits.Add(v);
                            }
                            else if (!onhold && v.Shift == "G")
                            {
                                v.Status = Statuses.Planned;
                                v.Shift = shift;
                                changedVisits.Add(v);
                            }
                            else if (v.Shift != shift && v.Status == Statuses.Planned 
                                                      && Versions.Current.Shifts().Contains(shift))
                            {
                                v.Shift = shift;
                                changedVisits.Add(v);
                            }
                        }
                    }
                    else
                    {
                        // On a day with no scheduled shift, only Planned visits are removed, and
                        // never those with shift "B" or "D".
                        if (v != null && v.Shift != "B" && v.Shift != "D" && v.Status == Statuses.Planned)
                        {
                            removedVisits.Add(v);
                        }
                    }
                }
            }
            cnt = newVisits.Count + changedVisits.Count + removedVisits.Count;
        }
        catch (Exception)
        {
        }
        return cnt;
    }


    /// <summary>
    /// Opens a connection with CMN.Adapt.Open and runs the save, then the delete, in one
    /// transaction. The delete runs only if the save succeeded, and the transaction is committed
    /// only if both succeeded. err holds the message from the step that failed.
    /// </summary>
    public static bool BulkSave(List<Visit> forSave, List<Visit> forRemove, ref string err)
    {
        IDbConnection conn = CMN.Adapt.Open;
        IDbTransaction tran = CMN.DB.BeginTransaction(conn);
        bool r = BulkSave(forSave, conn, tran, ref err);            
        r = r ? BulkRemove(forRemove, conn, tran, ref err) : r; 
        if (r) 
            tran.Commit();
        else 
            tran.Rollback();
        return r;
    }

    /// <summary>
    /// Deletes every saved visit in the dictionary and stops at the first failure. A visit with Id
    /// 0 has no row and is skipped. The visits stay in the dictionary.
    /// </summary>
    public static bool Remove(ClientDict list, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            bool r = true;
            foreach (DateDict dates in list.Values)
            {
                foreach (Visit v in dates.Values)
                {
                    if (v.Id != 0)
                    {
                        r = Delete(v.Id, conn, tran, ref err);
                    }

                    if (!r)
                        break;
                }
                if (!r)
                    break;
            }
            return r;
        }
        catch (Exception e)
        {
            err = e.Message;
        }
        return false;
    }

    /// <summary>
    /// A visit with Id 0 is inserted and any other is updated, and the loop stops at the first
    /// failure. Earlier writes stay in tran, so the caller's rollback undoes them.
    /// </summary>
    public static bool BulkSave(List<Visit> list, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool r = true;
        try
        {
            foreach (Visit v in list)
            {
                if (v.Id == 0)
                {
                    r = v.DBCreate(conn, tran, ref err);
                }
                else
                {
                    r = v.DBUpdate(conn, tran, ref err);
                }
                if (!r)
                    break;
            }
        }
        catch (Exception e)
        {
            err = e.Message;
            r = false;
        }
        return r;
    }

    /// <summary>
    /// Visits with Id 0 have no row and are skipped; the loop stops at the first failed delete.
    /// </summary>
    public static bool BulkRemove(List<Visit> list, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool r = true;
        try
        {
            foreach (Visit v in list)
            {
                if (v.Id == 0)
                {
                    continue;
                }
                r = Delete(v.Id, conn, tran, ref err);
                if (!r)
                    break;
            }
        }
        catch (Exception e)
        {
            err = e.Message;
            r = false;
        }
        return r;
    }

    /// <summary>
    /// Same insert-or-update rule as BulkSave, applied to every visit in a ClientDict.
    /// </summary>
    public static bool Create(ClientDict list, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            bool r = true;
            foreach (DateDict dates in list.Values)
            {
                foreach (Visit v in dates.Values)
                {                    
                    if (v.Id == 0)
                    {
                        r = v.DBCreate(conn, tran, ref err);
                    }
                    else
                    {
                        r = v.DBUpdate(conn, tran, ref err);
                    }
                    
                    if (!r)
                        break;
                }
                if (!r)
                    break;
            }
            return r;
        }
        catch (Exception e)
        {
            err = e.Message;
        }        
        return false;
    }

    /// <summary>
    /// Returns null when the client or the date is missing; dt is reduced to its date to match the
    /// keys.
    /// </summary>
    public static Visit Find(ClientDict visits, DateTime dt, uint client)
    {
        Visit result = null;
        if (visits.ContainsKey(client))
        {
            if (visits[client].ContainsKey(dt.Date))
            {
                result = visits[client][dt.Date];
            }
        }
        return result;
    }

    /// <summary>
    /// A second visit for the same client and date replaces the first one.
    /// </summary>
    public static void AddVisit(ClientDict list, Visit v)
    {
        if (!list.ContainsKey(v.ClientId))
        {
            list.Add(v.ClientId, new DateDict());
        }
        list[v.ClientId][v.Date] = v;
    }

    public static void ConvertToClientDict(Sql.BaseObject<Visit>.List_t visits, ClientDict clients)
    {
        foreach (Visit v in visits)
        {
            AddVisit(clients, v);
        }
    }

    /// <summary>
    /// SQL date() compares whole days, so both ends of the range are included whatever their times.
    /// The bool comes from the base LoadList.
    /// </summary>
    public static bool LoadList(DateTime from, DateTime to, IDbConnection conn, IDbTransaction tran, Sql.BaseObject<Visit>.List_t results)
    {
        string sql = "select cv.* from client_visits cv where date(cv.date) >= {0} and date(cv.date) <= {1}";
        sql = string.Format(sql, SqlMacros.SqlValue(from.Date), SqlMacros.SqlValue(to.Date));
        IDbCommand command = SqlMacros.QueryCommand(sql, conn, tran);

        return LoadList(command, results);

    }

    /// <summary>
    /// The optional client ids are added as an IN list. The overload returns the filled list and
    /// does not pass on the load result.
    /// </summary>
    public static List<Visit> LoadList(DateTime from, DateTime to, IDbConnection conn, List<int> clientIds = null)
    {
        string sql = "select cv.* from client_visits cv where date(cv.date) >= {0} and date(cv.date) <= {1}";
        sql = string.Format(sql, SqlMacros.SqlValue(from.Date), SqlMacros.SqlValue(to.Date));
        if (clientIds != null)
            sql += " and cv.client in (" + string.Join(",", clientIds.Select(x=>x.ToString())) + ")";
        IDbCommand command = SqlMacros.QueryCommand(sql, conn, null);
        var list = new Visit.List_t();
        var result = LoadList(command, list);
        return list;
    }

    /// <summary>
    /// Same whole-day range as the other overloads, limited to one client id.
    /// </summary>
    public static List<Visit> LoadList(int clientId, DateTime from, DateTime to, IDbConnection conn)
    {
        string sql = "select cv.* from client_visits cv where date(cv.date) >= {0} and date(cv.date) <= {1} and cv.client = {2}";
        sql = string.Format(sql, SqlMacros.SqlValue(from.Date), SqlMacros.SqlValue(to.Date), clientId);
        IDbCommand command = SqlMacros.QueryCommand(sql, conn, null);
        var list = new Visit.List_t();
        var result = LoadList(command, list);
        return list;
    }

    /// <summary>
    /// A visit needs no extra data loaded after its row is read.
    /// </summary>
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        return true;
    }

    public bool DriverSign1
    {
        get { return getBool("driversign1"); }
        set { @set("driversign1", value); }
    }

    public bool DriverSign2
    {
        get { return getBool("driversign2"); }
        set { @set("driversign2", value); }
    }

    public string Menu
    {
        get { return getString("menu"); }
        set { @set("menu", value); }
    }

    /// <summary>
    /// Stored in the absentMIF column; UpdateCancelMIF writes 0 as null.
    /// </summary>
    public uint CancelMIF
    {
        get { return getUInt("absentMIF"); }
        set { @set("absentMIF", value); }
    }

    /// <summary>
    /// Stored in the absentCCNF column; UpdateCancelCCNF writes 0 as null.
    /// </summary>
    public uint CancelCCNF
    {
        get { return getUInt("absentCCNF"); }
        set { @set("absentCCNF", value); }
    }

    public string CancelComment
    {
        get { return getString("cancelComment"); }
        set { @set("cancelComment", value); }
    }

    /// <summary>
    /// Shows the shift code and the date, formatted by DTime.ToMMddyyyy with "/" as the separator.
    /// </summary>
    public string ShiftDate
    {
        get { return string.Format("{0} - {1}", Shift, DTime.ToMMddyyyy(Date, "/")); }
    }

    /// <summary>
    /// Picks the status UpdateDriver writes. An empty shift gives Planned. Removing the driver (0)
    /// gives Planned when the shift is in AllShifts and Cancelled otherwise. Setting a driver on a
    /// Planned visit gives Visited. Any other case keeps the current status, so a Cancelled visit
    /// stays Cancelled when a driver is set.
    /// </summary>
    private uint ChangedStatus(uint driver)
    {
        uint status = (uint)Status;
        List<string> shifts = new List<string>(Versions.Current.AllShifts());

        if (Shift == "" || Shift == null)        
            status = (uint)Statuses.Planned;
        else if (driver == 0)
        {
            if(shifts.Contains(Shift))
            {
                status = (uint)Statuses.Planned;
            }
            else
            {
                status = (uint)Statuses.Cancelled;
            }
        }
        else if (driver > 0 && Status == Statuses.Planned)
        {
            status = (uint)Statuses.Visited;
        }
        return status;
    }

    public uint Driver
    {
        get { return getUInt("driver"); }
        set { @set("driver", value); }
    }

    /// <summary>
    /// Read-only; the client is set only by the three-argument constructor.
    /// </summary>
    public uint ClientId
    {
        get { return getUInt("client"); }
    }

    public Statuses Status
    {
        get { return (Statuses)getUInt("status"); }
        set { @set("status", (uint)value); }
    }

    /// <summary>
    /// The stored value goes through DTime, and the time of day is removed, so every dictionary and
    /// comparison in this class uses midnight dates.
    /// </summary>
    public DateTime Date
    {
        get { return getDate("date").Date; }
    }

    public string Shift
    {
        get { return getString("shift"); }
        set { @set("shift", value); }
    }    

    protected override string DBTable()
    {
        return "client_visits";
    }    

    public override bool Read(IDataReader r)
    {
        return ReadAllMembers(r);
    }

    /// <summary>
    /// Writes the driver and the status from ChangedStatus in one statement, with driver 0 stored
    /// as null. The object's Status and Driver change only if ExecuteOnRow succeeds. On an
    /// exception, err gets "Error: " and the message, followed by any earlier text.
    /// </summary>
    public bool UpdateDriver(uint driver, IDbConnection conn, IDbTransaction tran, ref string err)
    {        
        try
        {
            uint status = ChangedStatus(driver);
            string sql = string.Format("update client_visits set driver = {0},status = {1} where id = {2}", driver > 0 ? driver.ToString() : "null", status, id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                Status = (Statuses)status;
                Driver = driver;
                return true;
            }
        }
        catch(Exception e)
        {
            err = "Error: " + e.Message + "\n" + err;
        }
        return false;
    }

    /// <summary>
    /// A true sign is stored as 1 and a false one as null, and the properties are updated only
    /// after the row is written.
    /// </summary>
    public bool UpdateDriverSigns(bool sign1, bool sign2, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            string sql = string.Format("update client_visits set driversign1 = {0},driversign2= {1} where id = {2}", 
                                                                                                sign1 ? "1" : "null",
                                                                                                sign2 ? "1" : "null",
                                                                                                id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                DriverSign1 = sign1;
                DriverSign2 = sign2;
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err;
        }
        return false;
    }

    public bool UpdateCancelMIF(uint letter, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            // The check uses the in-memory Status, so the visit must already be Cancelled, for
            // example through UpdateCancel. err is replaced, not added to.
            if (Status != Statuses.Cancelled)
            {
                err = "Cann't create cancel MIF while visit not set to CANCELED";
                return false;
            }    
            string sql = string.Format("update client_visits set absentMIF = {0} where id = {1}", letter > 0 ? letter.ToString() : "null", id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                CancelMIF = letter;
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err;
        }
        return false;
    }

    public bool UpdateCancelCCNF(uint letter, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {            
            // Same precondition as UpdateCancelMIF: the visit must already be Cancelled in memory.
            if (Status != Statuses.Cancelled)
            {
                err = "Cann't create cancel CCNF while visit not set to CANCELED";
                return false;
            }     
            string sql = string.Format("update client_visits set absentCCNF = {0} where id = {1}", letter > 0 ? letter.ToString() : "null", id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                CancelCCNF = letter;
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err; ;
        }
        return false;
    }

    public bool UpdateCancelComment(string comment, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            // The comment is written through SqlMacros.SqlValue, then copied into the object if
            // the row update succeeds.
            string sql = string.Format("update client_visits set cancelComment = {0} where id = {1}", SqlMacros.SqlValue(comment), id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                CancelComment = comment;
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err;
        }
        return false;
    }

    /// <summary>
    /// Cancels with the reason's code as the shift, clears the driver and sets Cancelled, all in
    /// one statement, then copies the same values into the object.
    /// </summary>
    public bool UpdateCancel(CancelReason cr, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            string sql = string.Format("update client_visits set driver = null , shift = {0},status = {1} where id = {2}", SqlMacros.SqlValue(cr.Code), (uint)Statuses.Cancelled, id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                Shift = cr.Code;
                Status = Statuses.Cancelled;
                Driver = (uint)0;
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err;; 
        }
        return false;
        
    }

    /// <summary>
    /// Writes the shift and status given, without checking them against the shift lists.
    /// </summary>
    public bool UpdateStatus(string shift, Statuses status, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            string sql = string.Format("update client_visits set shift = {0},status ={1} where id = {2}", SqlMacros.SqlValue(shift), (uint)status, id_);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                Shift = shift;
                Status = status;
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err; 
        }
        return false;
    }

    /// <summary>
    /// Deletes by id only; no in-memory list or dictionary is changed.
    /// </summary>
    public static bool Delete(uint id, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        try
        {
            string sql = string.Format("delete from client_visits where id = {0}", id);
            bool r = Sql.ExecuteOnRow(SqlMacros.QueryCommand(sql, conn, tran), ref err);
            if (r)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            err = "Error: " + e.Message + "\n" + err;;
        }
        return false;
    }

    /// <summary>
    /// Starts empty and stays empty until LoadAPRRecords runs.
    /// </summary>
    Sql.BaseObject<APRRecord>.List_t aprRecords_ = new Sql.BaseObject<APRRecord>.List_t();
    public Sql.BaseObject<APRRecord>.List_t APRRecords
    {
        get { return aprRecords_; }
    }

    /// <summary>
    /// Replaces the list with a new object, so a list taken earlier from APRRecords is not updated.
    /// </summary>
    public bool LoadAPRRecords(IDbConnection conn, IDbTransaction tran)
    {
        aprRecords_ = new Sql.BaseObject<APRRecord>.List_t();
        return APRRecord.LoadListByVisit(id_, conn, tran, aprRecords_);
    }
    
    /// <summary>
    /// Returns the first loaded record of this APR type, or null.
    /// </summary>
    public APRRecord FindAPRRecord(uint type)
    {
        foreach (APRRecord r in aprRecords_)
        {
            if (r.APR == type)
            {
                return r;
            }
        }
        return null;
    }

    /// <summary>
    /// Deletes only a record that is already in this visit's list, and removes it from the list
    /// after the delete succeeds.
    /// </summary>
    public bool DeleteAPRRecord(APRRecord rec, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        if (aprRecords_.Contains(rec))
        {
            if (APRRecord.Delete(rec.Id, conn, tran, ref err))
            {
                aprRecords_.Remove(rec);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes a record that is already in this visit's list; the list keeps the same object.
    /// </summary>
    public bool UpdateAPRRecord(APRRecord rec, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        if (aprRecords_.Contains(rec))
        {
            if (rec.DBUpdate(conn, tran, ref err))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only a record that is not listed and has Id 0 is created; it is added to the list after it
    /// is saved.
    /// </summary>
    public bool CreateAPRRecord(APRRecord rec, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        if (!aprRecords_.Contains(rec) && rec.Id == 0)
        {   
           if (rec.Create(conn, tran, ref err))
            {
                aprRecords_.Add(rec);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the user on the record with the latest Date, or null when no records are loaded. The
    /// comparison is strict, so on equal dates the earlier record in the list wins.
    /// </summary>
    public CMN.User APRUser
    {
        get
        {
            CMN.User user = null;
            DTime date = null;
            foreach (APRRecord r in APRRecords)
            {
                if ((date == null) || (date.Value < r.Date.Value))
                {
                    user = r.User;
                    date = r.Date;
                }
            }
            return user;
        }
    }

    /// <summary>
    /// Same as the full overload, but the counts it computes are thrown away.
    /// </summary>
    public static bool LoadVisits(IDbConnection conn, DateTime from, DateTime to, Sql.BaseObject<Client>.List_t clients_, ClientDict visits_)
    {
        uint count = 0;
        uint v = 0;
        uint c = 0;
        return LoadVisits(conn, from, to, clients_, visits_, ref count, ref v, ref c);
    }

	/// <summary>
	/// Clears and refills both collections. It keeps visits with a non-empty shift whose client is
	/// known and active on the visit date. count takes Visited or Planned visits with a shift from
	/// the current list, volonterCount takes those with "V", and cancelCount takes Cancelled ones.
	/// Every kept visit goes into visits_ whether or not it was counted.
	/// </summary>
	public static bool LoadVisits(IDbConnection conn, DateTime from, DateTime to, Sql.BaseObject<Client>.List_t clients_, ClientDict visits_, ref uint count, ref uint volonterCount, ref uint cancelCount)
    {
        count = 0;
        volonterCount = 0;
        cancelCount = 0;
        clients_.Clear();
        visits_.Clear();
        clients_.AddRange(Client.AllClients());
       
        bool r = true;
        if (r)
        {
            Sql.BaseObject<Visit>.List_t tmpVisits = new Sql.BaseObject<Visit>.List_t();
            r = Visit.LoadList(from, to, conn, null, tmpVisits);
            if (r)
            {
                List<string> shifts = new List<string>(Versions.Current.Shifts());

                Dictionary<uint, Client> clientDict = new Dictionary<uint, Client>();
                // Dictionary.Add throws if two clients share an Id.
                foreach (Client c in clients_)
                    clientDict.Add(c.Id, c);

                Sql.BaseObject<Visit>.List_t adoptedVisit = new Sql.BaseObject<Visit>.List_t();

                foreach (Visit pv in tmpVisits)
                {
                    if (pv.Shift.Length > 0)
                    {
                        if (!clientDict.ContainsKey(pv.ClientId))
                            continue;
                        ClientState cs = clientDict[pv.ClientId].GetState(pv.Date);
                        if (cs == null || !cs.IsActive) 
                            continue;
                        if (pv.Status == Visit.Statuses.Visited || pv.Status == Visit.Statuses.Planned)
                        {
                            if (shifts.Contains(pv.Shift))
                            {
                                count++;
                            }
                            else if (pv.Shift == "V")
                            {
                                volonterCount++;
                            }
                        }
                        else if (pv.Status == Visit.Statuses.Cancelled)
                        {
                            cancelCount++;
                        }
                        adoptedVisit.Add(pv);
                    }
                }

                // Visits with the same client and date collapse to the last one, as in AddVisit.
                ConvertToClientDict(adoptedVisit, visits_);
            }
        }

        return r;
    }
}
