/*
 * Turns a client's list of operations into a timeline of ClientState periods. The operations are
 * walked in date order. Each one is first validated against the current state by CheckOperation,
 * then applied by FillOperation. A new date closes the current period on the previous day and
 * opens a copy starting on the new date. Operations sharing a date fold into one period. Each
 * period goes into both the output list and a dictionary keyed by start date. FromRealOperations
 * does the same, but orders and dates operations by RealDate when present.
 */
using System;
using System.Collections.Generic;
using CMN;
using Operation = CMN.Operation;
using LoC = LevelOfCare;
using Billing;
using TELBELIA.DomainModel.Common;
using TELBELIA.Persistence.Common;
using System.Linq;


public class ClientState
{
    public class List_t : List<ClientState> { }
    /// <summary>
    /// Orders states by start date only, ignoring end dates and time of day.
    /// </summary>
    public class Comparer : IComparer<ClientState>
    {
        public int Compare(ClientState cs1, ClientState cs2)
        {
            return cs1.From.Date.CompareTo(cs2.From.Date);
        }
    }

    DTime from_;
    MedicaidProvider program_ = null;
    uint evneniaLevel_ = 0;
	LoC level_ = null;
	global::CCP ccp_ = null;
    DayCareWeekSchedule schedule_ = null;
    bool partDay_ = false;
    bool hold_ = false;
    bool activity_ = false;
    uint client_ = 0;
    DTime to_ = null;
    /// <summary>
    /// ICD-10 codes parsed from the latest ICD10 operation. Copies share this array.
    /// </summary>
    ClientICD10[] icd10codes_ = new ClientICD10[0];

    /// <summary>
    /// ICD-9 style codes from the latest ChangeDiagnosis operation. The list object is the
    /// operation's own, and Copy shares it with later periods.
    /// </summary>
    Sql.BaseObject<ClientICD>.List_t codes_ = new Sql.BaseObject<ClientICD>.List_t();

    public ClientState(DTime from, DTime to, uint client)
    {
        from_ = from;
        to_ = to;
        client_ = client;
    }

    public ClientState() { }

    public MedicaidProvider Program { get { return program_; } }
    public uint EVNENIALevel { get { return evneniaLevel_; } }
    public LoC Level { get { return level_; } }
    public global::CCP CCP { get { return ccp_; } }
    public DayCareWeekSchedule Schedule { get { return schedule_; } }
    public bool IsPartDay { get { return partDay_; } }
    public bool IsHold { get { return hold_; } }
    public bool IsActive { get { return activity_; } }

    public DTime From
    {
        get { return from_; }
        set { from_ = value; }
    }

    public DTime Until
    {
        get { return to_; }
        set { to_ = value; }
    }

    /// <summary>
    /// Applies one operation to this period's fields. Types with no case, and the listed no-op
    /// types, leave the state unchanged.
    /// </summary>
    public void FillOperation(Operation o)
    {
        switch (o.Oper)
        {
            case Operation.Type.Enrolled:
                activity_ = true;
                //из-за ошибок бывших владельцев client_state.program может быть null 
                //и тогда в билдинге возникают ошибки по NullReferencePointer, поэтому я ставлю проверки
                if (o.ProgramId != 0)
                {
                    // The level is only looked up when a program was found. Otherwise the previous
                    // level_ is kept.
                    program_ = MedicaidProvider.FindByDBId(o.ProgramId);
                    if (program_ != null && o.Level != 0) level_ = LoC.Find(program_, (int)o.Level);
                }
                break;
            case Operation.Type.Discharged:
            case Operation.Type.Death:
                activity_ = false;
                break;
            case Operation.Type.OnHold:
                hold_ = true;
                break;
            case Operation.Type.OffHold:
                hold_ = false;
                break;
            case Operation.Type.Refused:
            case Operation.Type.AcuteCare:
                break;
            case Operation.Type.FollowUp:
            case Operation.Type.CCSPFollowUp:
                break;
            case Operation.Type.ChangeEVNENIALevel:
                evneniaLevel_ = o.EVNENIALevel;
                break;
            case Operation.Type.ChangeLevel:
                // Unlike Enrolled, this runs even for ProgramId 0, so a failed lookup leaves
                // program_ null while level_ keeps its old value.
                program_ = MedicaidProvider.FindByDBId(o.ProgramId);
                if (program_ != null && o.Level != 0) level_ = LoC.Find(program_, (int)o.Level);
                break;
            case Operation.Type.SetPartDay:
                partDay_ = true;
                break;
            case Operation.Type.SetFullDay:
                partDay_ = false;
                break;
            case Operation.Type.ChangeSchedule:
                schedule_ = o.Schedule;
                break;
            case Operation.Type.ChangeDiagnosis:
                // Replaces the list reference rather than copying its items.
                codes_ = o.Codes;
                break;
			case Operation.Type.ICD10:
                icd10codes_ = ClientICD10Facade.FromString(o.Data, false);
                break;
			case Operation.Type.ChangeCCP: ccp_ = o.CCP; break;
        }
    }

    /// <summary>
    /// Validates o against the state built so far, where cs is null before the first operation. err
    /// is only written when the check fails. A failure stops FromOperations and FromRealOperations,
    /// and the states built up to then stay in their lists.
    /// </summary>
    public static bool CheckOperation(Operation o, ClientState cs, ref string err)
    {
        bool ok = true;
        switch (o.Oper)
        {
            case Operation.Type.Enrolled:
                // Re-enrolling is blocked only while active. After a discharge, a new enroll must
                // use the same program as before when both program ids are known.
                if (cs != null && cs.IsActive)
                { ok = false; err = string.Format("Error in registration: enroll of already enrolled at '{0}'", DTime.ToMMddyyyy(o.Date, "/")); }
                else if (cs != null && o.ProgramId > 0 && cs.Program != null && !(cs.Program.DBId == o.ProgramId))
                { ok = false; err = string.Format("Error in registration: enroll with different program then previous at '{0}'", DTime.ToMMddyyyy(o.Date,"/")); }
                break;
            case Operation.Type.Discharged:
            case Operation.Type.Death:
            case Operation.Type.OnHold:
            case Operation.Type.OffHold:
                    // Only needs some earlier state, even an inactive one, so a discharge after a
                    // discharge passes.
                    if (cs==null) { ok = false; err = string.Format("Error in registration: operation without enroll at '{0}'", DTime.ToMMddyyyy(o.Date, "/")); }
                break;
            case Operation.Type.Refused:
            case Operation.Type.AcuteCare:
            case Operation.Type.FollowUp:
            case Operation.Type.CCSPFollowUp:
                break;
            case Operation.Type.ChangeEVNENIALevel:
                break;
            case Operation.Type.ChangeLevel:
                // Fails only when a level exists but its program is missing or has id 0.
                if (cs != null && cs.Level != null && (cs.Program == null || cs.Program.DBId == 0))
                { ok = false; err = string.Format("Error in registration: change level without set program at '{0}'", DTime.ToMMddyyyy(o.Date, "/")); }
                break;
            case Operation.Type.SetPartDay:
                if (cs == null || !cs.IsActive)
                { ok = false; err = string.Format("Error in registration: set part day without enroll at '{0}'", DTime.ToMMddyyyy(o.Date, "/")); }
                break;
            case Operation.Type.SetFullDay:
                if (cs == null || !cs.IsActive)
                { ok = false; err = string.Format("Error in registration: set full day without enroll at '{0}'", DTime.ToMMddyyyy(o.Date, "/")); }
                break;
            case Operation.Type.ChangeSchedule:
                break;
        }

        return ok;
    }

    /// <summary>
    /// With operations on day D and day D+4, the first period runs from D to D+3 and the second
    /// from D+4 with no end. A second operation on D+4 changes that same period instead of opening
    /// another. The dictionary is keyed by start date, so a date seen again after a later date
    /// throws on Add. The operations must therefore arrive sorted by Date.
    /// </summary>
    public static void ProcessOperation(Operation o, ref ClientState cs, List_t stateList, Dictionary<DateTime, ClientState> dlist)
    {
        if (cs == null)
        {
            cs = new ClientState(new DTime(o.Date),null,o.ClientId);
            stateList.Add(cs);
            dlist.Add(cs.From.Date, cs);
        }
        else if (cs.From.Date != o.Date)
        {
            // Closing the old period on the day before keeps the periods back to back and free of
            // overlap.
            cs.Until = new DTime(o.Date.AddDays(-1));
            cs = cs.Copy(new DTime(o.Date), null);
            stateList.Add(cs);
            dlist.Add(cs.From.Date, cs);
        }

        cs.FillOperation(o);
    }

    /// <summary>
    /// Both lists are cleared first, so they hold only this run's result.
    /// </summary>
    public static bool FromOperations(Operation.List_t olist, List_t stateList, Dictionary<DateTime, ClientState> dlist, ref string err)
    {
        bool ok = true;
        stateList.Clear();
        dlist.Clear();

        ClientState cs = null;
        foreach (Operation o in olist)
        {
            ok = CheckOperation(o, cs, ref err);
            if (!ok) break;
            ProcessOperation(o, ref cs, stateList, dlist);
        }

        return ok;
    }

    /// <summary>
    /// Operations are grouped by effective date, the RealDate date part or else Date. Those dates
    /// are sorted and the operations are flattened again, keeping the input order within a date.
    /// The dictionary keys stay unique even when the input order differs from effective-date order.
    /// </summary>
    public static bool FromRealOperations(Operation.List_t olist, List_t stateList, Dictionary<DateTime, ClientState> dlist, ref string err)
    {
        bool ok = true;
        stateList.Clear();
        dlist.Clear();

        Dictionary<DateTime, Operation.List_t> ord = new Dictionary<DateTime, Operation.List_t>();
        foreach (Operation o in olist)
        {
            DateTime dt = o.RealDate != null ? o.RealDate.Date : o.Date;
            if (!ord.ContainsKey(dt)) ord[dt] = new Operation.List_t();
            ord[dt].Add(o);
        }
        List<DateTime> ll = ord.Keys.ToList();
        ll.Sort();

        Operation.List_t nolist = new Operation.List_t();
        foreach (DateTime dt in ll)
        {
            if (ord.ContainsKey(dt))
            {
                foreach (Operation o in ord[dt]) nolist.Add(o);
            }
        }

        ClientState cs = null;
        foreach (Operation o in nolist)
        {
            // The same effective date used for grouping decides the period boundaries here.
            DateTime dt = o.RealDate != null ? o.RealDate.Date : o.Date;
            ok = CheckOperation(o, cs, ref err);
            if (!ok) break;
            if (cs == null)
            {
                cs = new ClientState(new DTime(dt), null, o.ClientId);
                stateList.Add(cs);
                dlist.Add(cs.From.Date, cs);
            }
            else if (cs.From.Date != dt)
            {
                cs.Until = new DTime(dt.AddDays(-1));
                cs = cs.Copy(new DTime(dt), null);
                stateList.Add(cs);
                dlist.Add(cs.From.Date, cs);
            }

            cs.FillOperation(o);
        }

        return ok;
    }

    /// <summary>
    /// Example: "MM/dd/yyyy-infinity, Prog-Lvl;EVNENIA:2, PART". The EVNENIA part appears only when
    /// both program and level are set. "INACTIVE" is added whenever the state is not active,
    /// including before any enroll.
    /// </summary>
    public string Short
    {
        get
        {
            string res = From.Date.ToString("MM/dd/yyyy") + "-";
            res += Until == null ? "infinity" : Until.Date.ToString("MM/dd/yyyy");
            if (program_ != null)
            {
                res += ", " + program_.Name;
                if (level_ != null)
                {
                    res += "-" + level_.Name;
                    if (evneniaLevel_ != 0) res += ";EVNENIA:" + evneniaLevel_.ToString();
                }
            }
            if (IsPartDay) res += ", PART";
            if (!IsActive) res += ", INACTIVE";
            if (IsHold) res += ", ON HOLD";
            return res;
        }
    }

    /// <summary>
    /// Shallow copy for the next period. The program, level, schedule, CCP and code collections are
    /// shared references, not duplicated.
    /// </summary>
    public ClientState Copy(DTime from, DTime to)
    {
        ClientState c = new ClientState(from, to, client_);
        c.program_ = program_;
        c.level_ = level_;
        c.evneniaLevel_ = evneniaLevel_;
        c.hold_ = hold_;
        c.activity_ = activity_;
        c.client_ = client_;
        c.partDay_ = partDay_;
        c.schedule_ = schedule_;
        c.codes_ = codes_;
		c.icd10codes_ = icd10codes_;
        c.ccp_ = ccp_;
        return c;
    }

    /// <summary>
    /// Inclusive on both ends by calendar date. A null Until means the period is open-ended.
    /// </summary>
    public bool InDate(DateTime dt)
    {
        if (dt.Date < From.Date) return false;
        if (Until != null && dt.Date > Until.Date) return false;
        return true;
    }

    public uint Client { get { return client_; } }

    public string EVNENIALevelName { get { return EVNENIALevel > 0 ? EVNENIALevel.ToString() : ""; } }
    public string ProgramName { get { return program_ == null ? "" : program_.Name; } }
    public string LevelName { get { return level_ == null ? "" : level_.Name; } }

    /// <summary>
    /// Zero unless program, level, at least one diagnosis and a non-zero EVNENIA level are set. Part
    /// day takes priority over the EVNENIA level, and EVNENIA levels above 2 give zero.
    /// </summary>
    public float BillAmount
    {
        get
        {
            float res = 0;
            if (program_ != null && level_ != null && Codes.Count > 0 &&
                evneniaLevel_ != 0)
            {
                uint evnenia = evneniaLevel_;
                // Example: EVNENIA level 2 on a full day gives 63.07, and the same state set to
                // part day gives 30.27.
                if (IsPartDay) res = 30.27f;
                else
                {
                    if (evnenia == 1) res = 50.45f;
                    else if (evnenia == 2) res = 63.07f;
                }
            }
            return res;
        }
    }

    public TELBELIA.DomainModel.Common.ClientICD10[] ICD10Codes { get { return icd10codes_; } }

    public Sql.BaseObject<ClientICD>.List_t Codes { get { return codes_; } }

    /// <summary>
    /// Builds a new list on each call, keeping the order of Codes and only the entries flagged for
    /// billing.
    /// </summary>
    public Sql.BaseObject<ClientICD>.List_t BillingCodes
    {
        get
        {
            Sql.BaseObject<ClientICD>.List_t res = new Sql.BaseObject<ClientICD>.List_t();
            foreach (ClientICD c in codes_)
                if (c.Billing) res.Add(c);
            return res;
        }
    }
}
