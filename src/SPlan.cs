/*
 * Represents one dated plan for a client, with child records and per-item care schedules that are
 * read from the database on first access. getValue maps form field names to values, drawing on the
 * plan's own fields, the client's state on the plan date, the child records, or the care schedules
 * for names starting with care_. Loading for a client replaces that client's stored plans and then
 * chains their end dates so each plan ends the day before the next one starts. Deleting removes
 * child records and then care schedules inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using CenterCareCore;

public class SPlan : CMN.DBItem<SPlan>, Profile.IDateUniqueItem, Profile.IDateItem, Client.IClientItem, Profile.IDateToItem
{
    #region FormItem
    /// <summary>
    /// A name of the form care_&lt;id&gt; takes the id after the five-character prefix, so care_12
    /// gives 12, and returns that schedule or an empty string; reading TypedCareItems first
    /// triggers the lazy load. A name the switch does not match falls through to the child record
    /// with that code, and an absent record gives an empty string.
    /// </summary>
    public object getValue(string member) {
        object ret = null;

        if (member.StartsWith("care_")) {
            var id = Convert.ToUInt32(member.Substring(5));
            if (TypedCareItems.ContainsKey(id)) return typedCareitems_[id].Schedule;
            return "";
        }

        switch (member){
            case "pcp": ret = get("pcp"); break;
            case "smi": ret = get("smi"); break;
            case "symp": ret = get("symp"); break;
            

            case "l1": ret = Client.Get(ClientId).FullName; break;
            case "l2": ret = Client.Get(ClientId).Medicaid; break;

            // times per day, days per week, durations per day, durations per week
            case "l5": {
                    // Each of the schedule fields l5 to l8 uses the client's state on the plan
                    // date and yields an empty string when there is no state or the state has no
                    // schedule.
                    var state = Client.Get(ClientId).GetState(Date.Date);
                    var sched = (state == null) ? null : state.Schedule;
                    ret = (sched == null) ? (object)"" : sched.TimesPerDay(state);
                    break;
                }
            case "l6": {
                    var state = Client.Get(ClientId).GetState(Date.Date);
                    var sched = (state == null) ? null : state.Schedule;
                    ret = (sched == null) ? (object)"" : sched.DaysPerWeek;
                    break;
                }
            case "l7": {
                    var state = Client.Get(ClientId).GetState(Date.Date);
                    var sched = (state == null) ? null : state.Schedule;
                    ret = (sched == null) ? (object)"" : sched.DurationsPerDay(state);
                    break;
                }
            case "l8": {
                    var state = Client.Get(ClientId).GetState(Date.Date);
                    var sched = (state == null) ? null : state.Schedule;
                    ret = (sched == null) ? (object)"" : sched.DurationsPerWeek(state, true);
                    break;
                }
            case "l9_1": ret = DTime.ToMMddyyyy( Date); break ;
            case "l9_2": ret = DTime.ToMMddyyyy(DateTo); break;
            case "l10": {
                    var state = Client.Get(ClientId).GetState(Date.Date);
                    ret = DTime.ToMMddyyyy( Client.Get(ClientId).GetAdmissionDate(state) );
                    break;
                }

            // l11 and l14 return null, as does lst12 when the client has no state on the plan
            // date.
            case "l11": break;
            case "lst12": {
                    var state = Client.Get(ClientId).GetState( Date.Date);
                    if (state != null) {
                        ret = Client.Get( ClientId).ICDCodesFullNames( state, Date.Date).ToArray();
                    }
                    break;
                }
            case "l13": ret = "see Medication Profile"; break;
            case "l14": break;
            default: {
                    var rec = Record(member);
                    ret = (rec == null) ? "" : rec.AsObject;
                    break;
                }
        }
        return ret;
    }
    #endregion FormItem
    //
    private Sql.BaseObject<Care.CareSchedule>.Dict_t typedCareitems_ = new Sql.BaseObject<Care.CareSchedule>.Dict_t();

    /// <summary>
    /// loaded_ becomes true only after both child records and care schedules load. records_ stays
    /// null until first access, which is how InitRecords tells whether the database has been read.
    /// </summary>
    private bool loaded_ = false;
    private DataRecord.CodeDict_t records_ = null;
    public SPlan() { }
    public bool Loaded { get { return loaded_; } }
    /// <summary>
    /// Both caches are cleared before reading, so a failed load leaves them empty or partly filled
    /// with Loaded false. Care schedules are read only if the records loaded.
    /// </summary>
    public bool LoadRecords(IDbConnection conn, IDbTransaction tran)
    {
        loaded_ = false;
        records_.Clear();
        typedCareitems_.Clear();
        var ret = CCPRecordManager.Manager.Load(Id, conn, records_);
        ret = ret ? Care.CareSchedule.Load(Id, conn, tran, typedCareitems_) : ret ;
        if (ret)
        {
            loaded_ = true;
        }
        return ret;
    }

    #region Client.IClientItem

    public uint ClientId { get { return getUInt("client"); } }

    public DateTime Date { get { return getDate("date").Date; }
        set {
            set("date", new DTime(value));
        } }

    #endregion Client.IClientItem
    #region Profile__IDateToItem

    // the DateTo is set in AdjustDateTo ( see below )
    public DTime DateTo {
        get { return getDate("dateto"); }
        set { set("dateto", value); }
    }

    public uint UserRecord {
        get { return getUInt("userrecord"); }
        set { set("userrecord", value); }
    }

    public DTime DateRecord {
        get { return getDate("daterecord"); }
        set { set("daterecord", value); }
    }

    /// <summary>
    /// the end date for each entry is the day befor the beginning of the next entry.
    /// 
    /// this method isnt in the interface  becuase the pareameter for the call varie from object to object
    /// </summary>
    public static void AdjustDateTo(Client c) {
        // Keying by start date means plans that share a date collapse to the last one enumerated,
        // and only that one is adjusted. Example: plans starting on days 1, 40 and 90 end on days
        // 39 and 89, and the last keeps its DateTo or, if it has none, gets its start plus twelve
        // months.
        var plansByDate= new Dictionary<DateTime, SPlan>();
        foreach (SPlan plan in c.Storage.Get(typeof(SPlan)).Items) {
            plansByDate[plan.Date.Date] = plan;
        }
        var startDates = plansByDate.Keys.ToList();
        startDates.Sort();

        for (int i = 0; i < startDates.Count; i++) {
            DateTime start = startDates[i];
            if (i < startDates.Count - 1) {
                plansByDate[start].DateTo = new DTime(startDates[i + 1].AddDays(-1));
            }
            else {
                if (plansByDate[start].DateTo == null) {
                    plansByDate[start].DateTo = new DTime(start.AddMonths(12));
                }
            }
        }
    }
    #endregion Profile__IDateToItem

    public static bool Load(IDbConnection conn, List<Client.IClientItem> items)
    {
        return Load(conn, items, 0);
    }

    #region FormItem
    /// <summary>
    /// to delete a plan item, all the childre records must be deleted as well
    /// </summary>
    public bool DeleteEntry( IDbConnection conn, IDbTransaction tran, ref string err)
    {
        // An Id of 0 deletes nothing and reports success. Each count is read through the lazy
        // properties, which may load children from the database first. The care schedule delete
        // runs only when the record delete succeeded or there were no records.
        if (Id == 0) return true;

        bool ret = (Records.Count == 0 || CCPRecordManager.Manager.DeleteByOwner(Id, conn, tran, ref err));
        if (ret)
        {
            ret = (TypedCareItems.Count == 0 || Care.CareSchedule.DeleteByPlan(Id, conn, tran, ref err)) ;
        }
        return ret;
    }

    #endregion FormItem

    // load items for a specific client
    public static bool Load(IDbConnection conn, Client client)
    {
        // Client storage is replaced only on success. AdjustDateTo must run after the items are
        // added because it reads them back from storage.
        var items = new List<Client.IClientItem>();
        var ret = Load(conn, items, client.Id);
        if (ret) {
            client.Storage.Remove(typeof(SPlan));
            foreach (var item in items) client.Storage.AddItem(item);
            AdjustDateTo(client);
        }
        return ret;
    }

    private static bool Load(IDbConnection conn, List<Client.IClientItem> items, uint client) {
        var lst = new List_t();
        string qry = "select * from " + DBTable;
        // A client of 0 leaves the query unfiltered and loads plans for every client.
        if (client != 0) qry += " where client = " + client;

        var ret = DBItem<SPlan>.LoadList(SqlMacros.QueryCommand(qry, conn), lst);
        if (ret) {
            foreach (var c in lst) {
                items.Add(c);
            }
        }
        return ret;
    }


    #region Record handling, preparing for Care Level

    /// <summary>
    /// records_ is assigned before loading so that LoadRecords can clear it and later calls skip
    /// the database, even when the load failed. The load runs with no transaction.
    /// </summary>
    private void InitRecords() {
        if (records_ == null) {
            records_ = new DataRecord.CodeDict_t();
            // read from the data bases
            {
                LoadRecords(DBUtils.OpenConnection, null);
            }
        }
    }

    public void AddRecord(DataRecord rec) {
        InitRecords();
        if (rec != null) {
            records_[rec.Code] = rec;
        }
    }

    /// <summary>
    /// Creates the record or care schedule on first use, so setting an unknown code adds it. Care
    /// values are converted with as string, so a non-string value is stored as null.
    /// </summary>
    public void SetRecord(string code, object value) {
        InitRecords();
        if (code.StartsWith("care_")) {
            {
                var id = Convert.ToUInt32(code.Substring(5));
                if (!typedCareitems_.ContainsKey(id)) {
                    typedCareitems_[id] = new Care.CareSchedule(id);
                }
                typedCareitems_[id].Schedule = value as string;
            }
        } else {
            if (!records_.ContainsKey(code)) {
                records_[code] = new DataRecord("", code);
            }
            records_[code].AsObject = value;
        }
    }

    public DataRecord Record(string code) {
        InitRecords();
        return records_.ContainsKey(code) ? records_[code] : null;
    }

    /// <summary>
    /// Returns an empty string for an absent code rather than null.
    /// </summary>
    public string RecordValue(string code) {
        var rec = Record(code);
        return (rec == null) ? "" : rec.Value;
    }

    public Sql.BaseObject< Care.CareSchedule>.Dict_t TypedCareItems { get { InitRecords(); return typedCareitems_; } }

    public DataRecord.CodeDict_t Records { get { InitRecords(); return records_; } }

    #endregion Record handling, preparing for Care Level
}
