/*
 * Caches every client in a static list and an id map. The cache is filled once, with a doctor join
 * and every client's operations, and filled again on LoadActiveClients. Each client builds its
 * enrolment states from its operations and rebuilds them when the operation list is reset or
 * Global.UseRealStates changes. Admission, discharge, level and follow-up dates come from scanning
 * the same operations by their effective day. Medication profiles, visits and service plans load
 * per client on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DataModel;
using Sql;
using Profile;
using TELBELIA.Persistence.Facade;

/// <summary>
/// A day-care client (table clients), with its operations and the enrolment states built from them.
/// </summary>
public class Client : Sql.IdObject<Client>
{
    public interface IClientItem
    {
        uint ClientId { get; }
    }

    // The doctor's columns come under the keys "Doctor.Name" and "Doctor.Upin".
    static string Query
    {
        get
        {
            // The doctor table's select is nested as a subquery. The left join keeps clients with
            // no doctor, whose doctor columns come back NULL and read as "".
            return "select c.*, d.name as `Doctor.Name`, d.upin as `Doctor.Upin` from clients c left join ("
                + LocalCloud.BCS.SelectQuery("doctors") + ") d on d.id = c.doctor";
        }
    }

    /// <summary>
    /// Null until the first LoadAll, which sets it and byId_ together.
    /// </summary>
    static List_t all_ = null;
    static Dictionary<uint, Client> byId_ = new Dictionary<uint, Client>();
    static BaseObject<DictItem>.List_t races_ = null;

    CMN.Operation.List_t operations_ = null;
    ClientState.List_t states_ = null;
    /// <summary>
    /// Records which date kind the cached states_ were built with; each States read compares it
    /// with Global.UseRealStates.
    /// </summary>
    bool realStates_ = false;
    List<MedProfile> medProfiles_ = null;
    List<SVVisit> svVisits_ = null;
    List<ServicePlan> servicePlans_ = null;
    ItemTypedStorage storage_ = new ItemTypedStorage();

    public Client() { }

    protected override string DBTable() { return "clients"; }

    public Client(uint id)
    {
        id_ = id;
    }

    static bool LoadAll()
    {
        IDbConnection conn = DBUtils.OpenConnection;
        List_t list = new List_t();
        string err = "";
        // Operations load only when the client query succeeds. A null id list makes Operation.Load
        // read every client's operations in one query.
        bool ok = LoadList(SqlMacros.QueryCommand(Query + " order by c.lastname, c.firstname", conn, null), list)
            && LoadOperations(conn, null, list.ToArray(), null, ref err);
        // The cache is set even when a step failed, so Get and AllClients use what was read and do
        // not load again.
        all_ = list;
        byId_ = list.ToDictionary(c => c.Id);
        return ok;
    }

    /// <summary>
    /// The cached client, or null when there is none with that id.
    /// </summary>
    public static Client Get(uint id)
    {
        if (all_ == null) LoadAll();
        Client c;
        return byId_.TryGetValue(id, out c) ? c : null;
    }

    /// <summary>
    /// Every client, inactive ones included, sorted by name.
    /// </summary>
    public static List_t AllClients()
    {
        if (all_ == null) LoadAll();
        List_t res = new List_t();
        // Returns a copy, so callers can change the list without touching the cache.
        res.AddRange(all_);
        return res;
    }

    /// <summary>
    /// Rereads the clients and fills into with those active on day.
    /// </summary>
    public static bool LoadActiveClients(DateTime day, List<Client> into)
    {
        return LoadActiveClients(day, day, into);
    }

    /// <summary>
    /// Rereads the clients and fills into with those active at any time from..to.
    /// </summary>
    public static bool LoadActiveClients(DateTime from, DateTime to, List<Client> into)
    {
        // into is cleared and refilled from a fresh read of every client, even when the cache is
        // already loaded.
        into.Clear();
        bool ok = LoadAll();
        into.AddRange(all_.Where(c => c.IsActive(from, to)));
        return ok;
    }

    public static void FilterActive(List<Client> from, List<Client> into, DateTime day)
    {
        // Unlike LoadActiveClients, this filters the given list and adds to into without clearing
        // it.
        into.AddRange(from.Where(c => c.IsActive(day, day)));
    }

    public static bool LoadOperations(IDbConnection conn, IDbTransaction tran, Client[] clients, ref string err)
    {
        // Limits the operation query to the ids of these clients.
        return LoadOperations(conn, tran, clients, clients.Select(c => c.Id).ToList(), ref err);
    }

    public static bool LoadOperations(IDbConnection conn, IDbTransaction tran, Client[] clients, out string err, bool showError)
    {
        err = "";
        bool ok = LoadOperations(conn, tran, clients, ref err);
        // Shows the error in a message box only when showError is set.
        if (!ok && showError) MessageBox.Show(err);
        return ok;
    }

    // ids null loads the operations of every client.
    static bool LoadOperations(IDbConnection conn, IDbTransaction tran, Client[] clients, List<uint> ids, ref string err)
    {
        // Every client first gets an empty list and loses its states. Even after a failed load,
        // Operations does not reload, and States rebuilds from what was read.
        foreach (Client c in clients)
        {
            c.operations_ = new CMN.Operation.List_t();
            c.states_ = null;
        }
        // With no clients, the reset lists are returned without querying.
        if (clients.Length == 0) return true;

        CMN.Operation.List_t ops = new CMN.Operation.List_t();
        bool ok = CMN.Operation.Load(conn, tran, ids, ops, ref err);
        Dictionary<uint, Client> byId = new Dictionary<uint, Client>();
        foreach (Client c in clients) byId[c.Id] = c;
        foreach (CMN.Operation o in ops)
            if (byId.ContainsKey(o.ClientId)) byId[o.ClientId].operations_.Add(o);
        return ok;
    }

    public bool LoadOperations(IDbConnection conn, IDbTransaction tran)
    {
        string err = "";
        return LoadOperations(conn, tran, new Client[] { this }, ref err);
    }

    public bool Load(IDbConnection conn, IDbTransaction tran)
    {
        IDbCommand cmd = SqlMacros.QueryCommand(Query + " where c.id = @id", conn, tran);
        Global.AddParameter(cmd, "@id", id_);
        // Clearing the derived lists makes the next Operations or States read load them again for
        // the reread row.
        operations_ = null;
        states_ = null;
        return global::Sql.Sql.LoadOne(cmd, this, false);
    }

    public string LastName { get { return getString("lastname"); } }
    public string FirstName { get { return getString("firstname"); } }
    public string MidName { get { return getString("midname"); } }
    public string FirstMidName { get { return (FirstName + " " + MidName).Trim(); } }
    public string FullName { get { return LastName + ", " + FirstMidName; } }
    public string Medicaid { get { return getString("medicaid"); } }
    public string Allergies { get { return getString("allergies"); } }
    public uint GroupId { get { return getUInt("groupid"); } }
    public string BirthDate { get { return DTime.ToMMddyyyy(getDate("DBirth"), "/"); } }

    /// <summary>
    /// The SSN as 999-99-9999, or "" when it does not have 9 digits.
    /// </summary>
    public string SSNReport
    {
        get
        {
            // Keeps digits only, so "123 45 6789" and "123456789" both give "123-45-6789".
            string d = new string(getString("SSN").Where(char.IsDigit).ToArray());
            return d.Length == 9 ? d.Substring(0, 3) + "-" + d.Substring(3, 2) + "-" + d.Substring(5) : "";
        }
    }

    public int Age { get { return AgeOn(DateTime.Today); } }

    public int AgeOn(DateTime dt)
    {
        DTime b = getDate("DBirth");
        if (b == null) return 0;
        int age = dt.Year - b.Date.Year;
        // Takes a year off when the birthday has not yet come in dt's year. For example, someone
        // born in June and checked in May thirty years later is 29.
        return b.Date.AddYears(age) > dt.Date ? age - 1 : age;
    }

    static string NameOf(uint id, BaseObject<DictItem>.List_t items)
    {
        // An id of 0 or a missing list gives "" without a lookup.
        DictItem i = id == 0 || items == null ? null : DictItem.FindItem(id, items);
        return i == null ? "" : i.Name;
    }

    public string MaritalName { get { return NameOf(getUInt("Marital"), Marital.Items); } }
    public string CountyName { get { return NameOf(getUInt("county"), County.Items); } }
    public string RealCountyName { get { return NameOf(getUInt("r_county"), County.Items); } }
    public string TransportName { get { return NameOf(getUInt("transport"), Transport.Items); } }
    public string TransportProvider { get { return getString("TransportProvider"); } }
    public string TransportationMemberId { get { return getString("TransportationMemberId"); } }

    static DictItem Race(uint id)
    {
        // Race rows are read once per process and not refreshed afterwards.
        if (races_ == null)
        {
            races_ = new BaseObject<DictItem>.List_t();
            BaseObject<DictItem>.LoadList(SqlMacros.QueryCommand(LocalCloud.BCS.SelectQuery("race"), CMN.Adapt.Open), races_);
        }
        return id == 0 ? null : DictItem.FindItem(id, races_);
    }

    public string RaceName { get { DictItem r = Race(getUInt("Race")); return r == null ? "" : r.Name; } }
    public string RaceShortName { get { DictItem r = Race(getUInt("Race")); return r == null ? "" : r.getString("short"); } }

    public CaseManager CaseManager
    {
        get { uint id = getUInt("CaseManager"); return id == 0 ? null : CaseManager.Find(id); }
    }

    public ItemTypedStorage Storage { get { return storage_; } }

    /// <summary>
    /// The client's operations in date order; read from the database at first use.
    /// </summary>
    public IEnumerable<CMN.Operation> Operations
    {
        get
        {
            // Even a failed load leaves an empty list behind, so this returns an empty list rather
            // than null.
            if (operations_ == null) LoadOperations(DBUtils.OpenConnection, null);
            return operations_;
        }
    }

    // The day an operation takes effect, the same one the states are built on.
    static DateTime Day(CMN.Operation o)
    {
        // With Global.UseRealStates set, an operation's real date is used when it has one;
        // otherwise its booked date.
        return Global.UseRealStates && o.RealDate != null ? o.RealDate.Date : o.Date;
    }

    /// <summary>
    /// The enrolment states, built from the operations by their dates, or by their real dates
    /// when Global.UseRealStates is set. A build stopped by a wrong operation keeps the states
    /// made before it.
    /// </summary>
    public IEnumerable<ClientState> States
    {
        get
        {
            // Reading Operations first loads a missing list before the states are checked. The
            // cast holds because operations_ is only ever assigned an Operation.List_t.
            CMN.Operation.List_t ops = (CMN.Operation.List_t)Operations;
            // Rebuilds when LoadOperations or Load cleared states_, or when the date kind changed
            // since the last build.
            if (states_ == null || realStates_ != Global.UseRealStates)
            {
                states_ = new ClientState.List_t();
                realStates_ = Global.UseRealStates;
                string err = "";
                Dictionary<DateTime, ClientState> d = new Dictionary<DateTime, ClientState>();
                if (realStates_) ClientState.FromRealOperations(ops, states_, d, ref err);
                else ClientState.FromOperations(ops, states_, d, ref err);
            }
            return states_;
        }
    }

    public ClientState GetState(DateTime dt)
    {
        // Gives the first state whose range covers dt, or null.
        return States.FirstOrDefault(s => s.InDate(dt));
    }

    public ClientState NextState(ClientState cs)
    {
        List<ClientState> l = States.ToList();
        int i = l.IndexOf(cs);
        // Gives null for the last state or for a state not in the list.
        return i < 0 || i + 1 >= l.Count ? null : l[i + 1];
    }

    /// <summary>
    /// True when an active state covers any day from..to.
    /// </summary>
    public bool IsActive(DateTime from, DateTime to)
    {
        // A state with no Until counts from its start onward; for example, an open state from the
        // 10th is active for a range ending on the 12th.
        return States.Any(s => s.IsActive && s.From.Date <= to.Date && (s.Until == null || s.Until.Date >= from.Date));
    }

    DTime LastDate(DateTime until, params CMN.Operation.Type[] types)
    {
        // Operations come in booked-date order, so this takes the last listed one of these kinds
        // whose effective day is not after until.
        CMN.Operation o = Operations.LastOrDefault(x => types.Contains(x.Oper) && Day(x) <= until.Date);
        return o == null ? null : new DTime(Day(o));
    }

    public DTime GetAdmissionDate(ClientState cs)
    {
        // The latest enrolment on or before the state's first day.
        return cs == null ? null : LastDate(cs.From.Date, CMN.Operation.Type.Enrolled);
    }

    /// <summary>
    /// The first discharge after the admission of the state.
    /// </summary>
    public DTime GetDischargeDate(ClientState cs)
    {
        DTime adm = GetAdmissionDate(cs);
        if (adm == null) return null;
        // The first discharge or death, in list order, whose effective day is on or after the
        // admission day.
        CMN.Operation o = Operations.FirstOrDefault(x => (x.Oper == CMN.Operation.Type.Discharged || x.Oper == CMN.Operation.Type.Death) && Day(x) >= adm.Date);
        return o == null ? null : new DTime(Day(o));
    }

    public DTime GetLevelFromDate(ClientState cs)
    {
        return cs == null ? null : LastDate(cs.From.Date, CMN.Operation.Type.ChangeEVNENIALevel);
    }

    public DTime GetScheduleFromDate(ClientState cs)
    {
        return cs == null ? null : LastDate(cs.From.Date, CMN.Operation.Type.ChangeSchedule);
    }

    public DTime GetFollowUp(DateTime dt) { return LastDate(dt, CMN.Operation.Type.FollowUp); }
    /// <summary>
    /// DateTime.MaxValue lets every operation match, giving the last one of the kind.
    /// </summary>
    public DTime GetLastFollowUp { get { return LastDate(DateTime.MaxValue, CMN.Operation.Type.FollowUp); } }
    public DTime GetLastCCSPFollowUp { get { return LastDate(DateTime.MaxValue, CMN.Operation.Type.CCSPFollowUp); } }
    public DTime GetLastLevelDate { get { return LastDate(DateTime.MaxValue, CMN.Operation.Type.ChangeLevel); } }

    /// <summary>
    /// Code and description of the diagnoses of the state (of the state on dt when cs is null):
    /// the ICD-10 codes when it has any, otherwise the ICD-9 ones.
    /// </summary>
    public List<KeyValuePair<string, string>> ICDCodes(ClientState cs, DateTime dt)
    {
        // When cs is null, the state on dt is used; if there is no state, the result is an empty
        // list.
        cs = cs ?? GetState(dt);
        if (cs == null) return new List<KeyValuePair<string, string>>();
        // ICD-10 codes replace the ICD-9 ones as a whole; the two are not mixed.
        if (cs.ICD10Codes.Length > 0)
            return cs.ICD10Codes.Select(c => new KeyValuePair<string, string>(c.Code, c.Description)).ToList();
        return cs.Codes.Select(c => new KeyValuePair<string, string>(c.Code, c.Description)).ToList();
    }

    public List<string> ICDCodesFullNames(ClientState cs, DateTime dt)
    {
        cs = cs ?? GetState(dt);
        if (cs == null) return new List<string>();
        if (cs.ICD10Codes.Length > 0)
            return cs.ICD10Codes.Select(c => c.Code + " - " + c.Description).ToList();
        return cs.Codes.Select(c => c.FullName).ToList();
    }

    /// <summary>
    /// Loaded at first use; reload reads them again.
    /// </summary>
    public IEnumerable<MedProfile> GetMedProfiles(bool reload)
    {
        // reload puts the rows into a new list, so lists handed out earlier keep the old rows.
        if (medProfiles_ == null || reload)
        {
            medProfiles_ = new List<MedProfile>();
            MedProfile.Load(DBUtils.OpenConnection, medProfiles_, id_);
        }
        return medProfiles_;
    }

    public IEnumerable<SVVisit> GetSVVisits(bool reload)
    {
        if (svVisits_ == null || reload)
        {
            svVisits_ = new List<SVVisit>();
            SVVisit.Load(DBUtils.OpenConnection, svVisits_, id_);
        }
        return svVisits_;
    }

    public IEnumerable<SVVisit> GetSVVisits(DateTime from, DateTime to)
    {
        // Both ends are included and times are dropped, so a visit at any hour of the day to
        // counts.
        return GetSVVisits(false).Where(v => DTime.IsBetween(v.Date.Date, from.Date, to.Date));
    }

    public IEnumerable<ServicePlan> GetServicePlans(bool reload)
    {
        if (servicePlans_ == null || reload)
        {
            servicePlans_ = new List<ServicePlan>();
            ServicePlan.Load(DBUtils.OpenConnection, servicePlans_, id_);
        }
        return servicePlans_;
    }

    /// <summary>
    /// The latest plan in force at some day of from..to, or null.
    /// </summary>
    public ServicePlan GetServicePlan(DateTime from, DateTime to)
    {
        // Plans overlapping the range are ordered by start day, and the last one has the latest
        // start. OrderBy is stable, so ties keep load order and the last loaded one wins.
        return GetServicePlans(false).Where(p => DTime.HasIntersection(p.Date.Date, p.DateTo.Date, from.Date, to.Date))
            .OrderBy(p => p.Date.Date).LastOrDefault();
    }
}
