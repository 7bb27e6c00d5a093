/*
 * Holds small record and lookup types for client care reporting. These are a thirteen-character
 * admission checklist, a one-month per-day view of a client's service plans and care records, a
 * monthly progress row saved through stored procedures, and several reference lists loaded from
 * database tables. Each reference type keeps one static list or dictionary that its load call
 * replaces or refills, and its Find methods search only what the last load left there. APRMonthly
 * is fetched with Get, which hands back an unsaved object when no row matches. That object is then
 * saved with Create while its id is zero, and with Update after that. APRStatus builds its four
 * fixed entries on first access instead of loading them.
 */
using System;
using System.Data;
using System.Collections.Generic;
using CMN;

/// <summary>
/// Packs the checklist answers into one string, one character per entry of Titles, matched by
/// position.
/// </summary>
public class Admission
{
  /// <summary>
  /// Must equal the number of Titles, since both the constructor and AsString size their work by
  /// it.
  /// </summary>
  public static int Count = 13;

  public static string[] Titles = 
  {
    "RAPPORT  WITH  CLIENT / FAMILY: Adequate",
    "CLIENT'S  APPEARANCE:",
    "NURSING  MONITORING:", 
    "Provider Assessment done:",
    "Initial Activity Assessment done:",
    "Plan of Care initiated and discussed with Client:",
    "Schedule discussed with Client:",
    "Client was given contact numbers for questions:",
    "Client verbalized understanding of services and frequency of services to be provided:",
    "Client was given the copies of signed consents:",
    "Client's picture taken:",
    "Initial Transportation Standing Form sent:",
    "Initial MIF / CCNF  sent:"
  };

  /// <summary>
  /// Only a string of exactly Count characters is split, so "YNY" leaves every entry of Checks
  /// null, while a 13-character string sets Checks[0] to its first character, and so on.
  /// </summary>
  public Admission(string s)
  {
    if(s.Length == Admission.Count)
    {
      for(int i = 0; i < Admission.Count; i++)
        Checks[i] = s.Substring(i,1);
    }
  }
  /// <summary>
  /// Field initializers run before the constructor body, so this array already exists when the
  /// constructor loop fills it.
  /// </summary>
  public string[] Checks = new string[Admission.Count];
  /// <summary>
  /// Builds the packed string back from Checks, so its result can be passed to the constructor
  /// again.
  /// </summary>
  public string AsString()
  {
    string t = "";
    foreach(string c in Checks)
      t += c == null ? " " : c;
    return t; 
  }
}

/// <summary>
/// Answers per-day questions about one client over a one-month window, using care records passed in
/// and service plans read from the client.
/// </summary>
public class APRSpec
{
  private DateTime from_;
  private DateTime to_;
  private Client client_ = null;
  private Sql.BaseObject<Care.CareType>.List_t usedTypes_ = new Sql.BaseObject<Care.CareType>.List_t();
  private Care.CareRecord.TypedDateDict_t usedRecords_ = new Care.CareRecord.TypedDateDict_t();
  
  /// <summary>
  /// Maps each day of the window to the service plan covering it and is filled once by the
  /// constructor.
  /// </summary>
  private Dictionary<DateTime, ServicePlan> splans_ = new Dictionary<DateTime,ServicePlan>();

  /// <summary>
  /// Looks up the care record by care type id and then by day, and returns its Status, or "" when
  /// either key is missing.
  /// </summary>
  public string Status(Care.CareType ct, DateTime dt)
  {
    string t = "";
    Care.CareRecord cr = usedRecords_.ContainsKey(ct.Id) && usedRecords_[ct.Id].ContainsKey(dt) ?usedRecords_[ct.Id][dt] : null;
    t = null == cr ? "" : cr.Status;
    return t;
  }

  /// <summary>
  /// Foot observation, skin observation and walker assistance items count as marked on every day.
  /// Other items count only when the plan covering that day has the item with the schedule "*".
  /// </summary>
  public bool Marked(Care.CareType ct, DateTime dt)
  {
    if(ct.Id == Versions.Current.FootObservationItem()) return true;
    if(ct.Id == Versions.Current.SkinObservationItem()) return true;
    if(ct.Id == Versions.Current.WalkerAssistanceItem()) return true;
    // Days with no covering plan give null here, which makes the item unmarked.
    ServicePlan sp = splans_.ContainsKey(dt) ? splans_[dt] : null;
    return null != sp && sp.TypedCareItems.ContainsKey(ct.Id) && sp.TypedCareItems[ct.Id].Schedule == "*";
  }


  public APRSpec(Client c, DateTime from, Sql.BaseObject<Care.CareType>.List_t usedTypes, Care.CareRecord.TypedDateDict_t usedRecords)
  {
    from_ = from;
    // The window ends the day before the same date next month, so a from of the 1st of a 30-day
    // month gives a to_ of the 30th.
    to_ = from_.AddMonths(1).AddDays(-1);
    client_ = c;
    usedTypes_ = usedTypes;
    usedRecords_ = usedRecords;
    List<ServicePlan> lsp = new List<ServicePlan>();

    // find service plans
    foreach(ServicePlan sp in client_.GetServicePlans(false))
    {
      if(null == sp) continue;
      // Only plans whose date range overlaps the window are kept, with plan dates cut to their
      // date part.
      if(DTime.HasIntersection(sp.Date.Date, sp.DateTo.Date, from_, to_))
        lsp.Add(sp);
    }

    // expand service plans

    foreach(ServicePlan splan in lsp)
    {
      // Clamps each plan's range to the window, so a plan running past to_ fills days only up to
      // to_.
      DateTime dt1 = splan.Date.Date >= from_ ? splan.Date.Date : from_;
      DateTime dt2 = splan.DateTo.Date <= to_ ? splan.DateTo.Date : to_;
      // Where plans overlap, the one later in the list overwrites earlier ones for the shared
      // days.
      for(DateTime d = dt1; d <= dt2; d = d.AddDays(1))
        splans_[d] = splan;
    }
  }


}

/// <summary>
/// Stores one monthly progress row per year, month and client, with maintained, improved and
/// declined flags and a comment.
/// </summary>
public class APRMonthly : Sql.IdObject<APRMonthly>
{
  private string comment_;
  private DTime date_ = null;
  private uint client_ = 0;
  private uint user_ = 0;
  private uint month_ = 0;
  private uint year_ = 0;
  /// <summary>
  /// The three flags are held as 0 or 1 to match the stored columns.
  /// </summary>
  private uint maintained_ = 0;
  private uint improved_ = 0;
  private uint declined_ = 0;

  public APRMonthly() 
  {
  }

  public APRMonthly(uint year, uint month, uint client, DateTime date)
  {
    year_ = year;
    month_ = month;
    client_ = client;
    date_ = new DTime(date);
  }

  public void Fill(bool m, bool i, bool d, string text)
  {
    maintained_ = m ? 1u : 0u;
    improved_ = i ? 1u : 0u;
    declined_ = d ? 1u : 0u;
    comment_ = text;
  }

  /// <summary>
  /// Falls back to the current time when no date has been set or read.
  /// </summary>
  public DateTime Date { get { return null != date_ ? date_.Date : DateTime.Now; } set { date_ = new DTime(value);} }

  public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
  {
    return true;
  }

  /// <summary>
  /// Loads the row for year, month and client. If the load succeeds but finds nothing, so Id stays
  /// 0, a new unsaved object with those keys and the given date is returned instead. result is left
  /// unchanged when the load fails.
  /// </summary>
  public static bool Get(ref APRMonthly result, uint year, uint month, uint client, DateTime date, IDbConnection conn, IDbTransaction tran)
  {
    APRMonthly amr = new APRMonthly();
    string query = string.Format("select * from apr_monthly where year = {0} and month = {1} and client = {2}", year, month, client);
    bool bStat = Sql.LoadOne<APRMonthly>(SqlMacros.QueryCommand(query, conn, tran), amr, true);
    if(bStat)
    {
      if(amr.Id == 0)
      {
        amr = new APRMonthly(year, month, client, date);
      }
      result = amr;
    }
    return bStat;
  }

  /// <summary>
  /// Insert parameters carry the key columns, while the update command carries only the editable
  /// fields plus id_.
  /// </summary>
  private IDbCommand CreateCommand(IDbConnection conn, IDbTransaction tran)
  {
    IDbCommand cmd = conn.CreateCommand();
    cmd.Transaction = tran;
    cmd.CommandType = CommandType.StoredProcedure;
    cmd.CommandText = "apr_monthly_createnew";
    Global.AddParameter(cmd, "client", client_);
    Global.AddParameter(cmd, "year", year_);
    Global.AddParameter(cmd, "month", month_);
    Global.AddParameter(cmd, "comment", comment_);
    Global.AddParameter(cmd, "maintained", maintained_);
    Global.AddParameter(cmd, "improved", improved_);
    Global.AddParameter(cmd, "declined", declined_);
    Global.AddParameter(cmd, "user", user_);
    Global.AddParameter(cmd, "d", date_);
    return cmd;
  }

  private IDbCommand UpdateCommand(IDbConnection conn, IDbTransaction tran)
  {
    IDbCommand cmd = conn.CreateCommand();
    cmd.Transaction = tran;
    cmd.CommandType = CommandType.StoredProcedure;
    cmd.CommandText = "apr_monthly_update";
    Global.AddParameter(cmd, "comment", comment_);
    Global.AddParameter(cmd, "maintained", maintained_);
    Global.AddParameter(cmd, "improved", improved_);
    Global.AddParameter(cmd, "declined", declined_);
    Global.AddParameter(cmd, "user", user_);
    Global.AddParameter(cmd, "id", id_);
    Global.AddParameter(cmd, "d", date_);
    return cmd;
  }

  /// <summary>
  /// Runs only for an unsaved object, stamps the current user, and on success stores the new id, so
  /// later calls go through Update. An exception message is put in front of any text already in
  /// err.
  /// </summary>
  public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
  {
    if(0 == id_)
    {
      try
      {
        long newId = 0;
        user_ = User.Current.Id;
        IDbCommand cmd = CreateCommand(conn, tran);
        if(Sql.InsertRow(cmd, ref newId, ref err))
        {
          id_ = (uint)newId;
          return true;
        }
      }
      catch(Exception e) { err = "Error: " + e.Message + "\n" + err; }
    }
    return false;
  }

  /// <summary>
  /// Runs only once id_ is set, by Read or by Create, and stamps the current user in the same way
  /// as Create.
  /// </summary>
  public bool Update(IDbConnection conn, IDbTransaction tran, ref string err)
  {
    if(0 != id_)
    {
      try
      {
        user_ = User.Current.Id;
        IDbCommand cmd = UpdateCommand(conn, tran);
        if(Sql.ExecuteOnRow(cmd, ref err))
        {
          return true;
        }
      }
      catch(Exception e) { err = "Error: " + e.Message + "\n" + err; }
    }
    return false;
  }

  
  /// <summary>
  /// Any exception while reading a column makes Read return false instead of throwing. The three
  /// flags and the comment pass 0 or "" as their default value.
  /// </summary>
  public override bool Read(IDataReader r)
  {
    try
    {
      Sql.ReadUInt(r, "id", ref id_);
      Sql.ReadUInt(r, "month", ref month_);
      Sql.ReadUInt(r, "year", ref year_);
      Sql.ReadUInt(r, "maintained", ref maintained_, 0);
      Sql.ReadUInt(r, "improved", ref improved_, 0);
      Sql.ReadUInt(r, "declined", ref declined_, 0);
      Sql.ReadString(r, "comment", ref comment_, "");
      Sql.ReadUInt(r, "user", ref user_);
      Sql.ReadUInt(r, "client", ref client_);
      Sql.ReadDTime(r, "date", ref date_);
      return true;
    }
    catch(Exception) {} // dummy for skip errors;
    return false;
  }

  /// <summary>
  /// True only when the stored value is exactly 1.
  /// </summary>
  public bool Declined {  get { return declined_ == 1; } }
  public bool Improved {  get { return improved_ == 1; } }
  public bool Maintained {  get { return maintained_ == 1; } }
  public uint Month {  get { return month_; } }
  public uint Year {  get { return year_; } }
  public string Comment { get { return null == comment_ ? "" : comment_; } }
  public User User { get { return User.GetUser(user_); } }
  public uint Client { get { return client_; } }
}

/// <summary>
/// A row of apr_types with a name and a group number.
/// </summary>
public class APRType : Sql.IdObject<APRType>
{
  private string name_ = "";
  private uint group_ = 0;
  public APRType()
  {
  }

  public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
  {
    return true;
  }

  public override bool Read(IDataReader r)
  {
    try
    {
      Sql.ReadUInt(r, "id", ref id_);
      Sql.ReadUInt(r, "group", ref group_);
      Sql.ReadString(r, "name", ref name_);
      return true;
    }
    catch(Exception) {} // dummy for skip errors;
    return false;
  }

  public uint Group { get { return group_; } }
  public string Name { get { return name_; } }

  private static Sql.BaseObject<APRType>.List_t items_ = new Sql.BaseObject<APRType>.List_t();
  /// <summary>
  /// Swaps in a fresh list before loading, so Items holds only the latest load, ordered by id.
  /// </summary>
  public static bool LoadList(IDbConnection conn, IDbTransaction tran)
  {
    items_ = new Sql.BaseObject<APRType>.List_t();
    return Sql.BaseObject<APRType>.LoadList(SqlMacros.QueryCommand("select * from apr_types ORDER BY id", conn, tran), items_);
  }
  public static Sql.BaseObject<APRType>.List_t Items { get { return items_; } }


}

/// <summary>
/// Fixed set of four status codes, each with a display name.
/// </summary>
public class APRStatus
{
  private string status_ = "";
  private string name_ = "";

  public string Status { get { return status_; } }
  public string Name { get { return name_; } }
  public string FullName { get { return string.Format("{0} - {1}", status_, name_); } }

  private APRStatus(string status, string name)
  {
    status_ = status; name_ = name;
  }

  /// <summary>
  /// Linear search by code, so "R" gives the Refused entry and an unknown code gives null.
  /// </summary>
  public static APRStatus FindItem(string status)
  {
    foreach(APRStatus a in Items)
    {
      if(a.Status == status)
      {
        return a;
      }
    }
    return null;
  }

  private static List<APRStatus> items_ = null;
  /// <summary>
  /// The list is built on first access and the same list is returned afterwards.
  /// </summary>
  public static List<APRStatus> Items
  {
    get
    {
      if(null == items_)
      {
        items_ = new List<APRStatus>();
        items_.Add(new APRStatus("A", "Active"));
        items_.Add(new APRStatus("P", "Passive"));
        items_.Add(new APRStatus("R", "Refused"));
        items_.Add(new APRStatus("U", "Unable"));
      }
      return items_;
    }
  }



}

/// <summary>
/// A cancel reason from cancel_reasons, kept in a static list.
/// </summary>
public class CancelReason : Sql.IdObject<CancelReason>
{
  private string code_ = "";
  private string name_ = "";
  private int mcode_ = 0;

  public CancelReason()
  {
  }

  public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
  {
    return true;
  }

  /// <summary>
  /// Walks items_, which is null until LoadList has run, so LoadList must come first.
  /// </summary>
  public static CancelReason Find(uint id)
  {
    foreach(CancelReason c in items_)
    {
      if(c.Id == id)
        return c;
    }
    return null;
  }

  /// <summary>
  /// Returns the first reason whose code matches, or null.
  /// </summary>
  public static CancelReason Find(string code)
  {
    foreach(CancelReason c in items_)
    {
      if(c.Code == code)
        return c;
    }
    return null;
  }

  public override bool Read(IDataReader r)
  {
    try
    {
      Sql.ReadUInt(r, "id", ref id_);
      Sql.ReadString(r, "code", ref code_);
      Sql.ReadString(r, "name", ref name_);
      // mcode is read with 0 as its default value.
      Sql.ReadInt(r, "mcode", ref mcode_, 0);
      return true;
    }
    catch(Exception) {} // dummy for skip errors;
    return false;
  }

  public string Code { get { return code_; } }
  public string Name { get { return name_; } }
  public int MCode { get { return mcode_; } }
  public string FullName { get { return string.Format("{0} - {1}", code_, name_);} }

  private static Sql.BaseObject<CancelReason>.List_t items_ = null;
  public static Sql.BaseObject<CancelReason>.List_t Items { get { return items_; } }
  public static bool  LoadList(IDbConnection conn, IDbTransaction tran)
  {
    items_ = new Sql.BaseObject<CancelReason>.List_t();
    return Sql.BaseObject<CancelReason>.LoadList(SqlMacros.QueryCommand("select * from cancel_reasons", conn, tran), items_);
  }
}


/// <summary>
/// Same shape as CancelReason but backed by transport_cancel_reasons.
/// </summary>
public class TransportCancelReason : Sql.IdObject<TransportCancelReason>
{
  private string code_ = "";
  private string name_ = "";
  private int mcode_ = 0;

  public TransportCancelReason()
  {
  }

  public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
  {
    return true;
  }

  public static TransportCancelReason Find(uint id)
  {
    foreach(TransportCancelReason c in items_)
    {
      if(c.Id == id)
        return c;
    }
    return null;
  }

  public static TransportCancelReason Find(string code)
  {
    foreach(TransportCancelReason c in items_)
    {
      if(c.Code == code)
        return c;
    }
    return null;
  }

  /// <summary>
  /// No mcode column is read here, so MCode keeps its initial 0.
  /// </summary>
  public override bool Read(IDataReader r)
  {
    try
    {
      Sql.ReadUInt(r, "id", ref id_);
      Sql.ReadString(r, "code", ref code_);
      Sql.ReadString(r, "name", ref name_);
      return true;
    }
    catch(Exception) {} // dummy for skip errors;
    return false;
  }

  public string Code { get { return code_; } }
  public string Name { get { return name_; } }
  public int MCode { get { return mcode_; } }
  public string FullName { get { return string.Format("{0} - {1}", code_, name_);} }

  private static Sql.BaseObject<TransportCancelReason>.List_t items_ = null;
  public static Sql.BaseObject<TransportCancelReason>.List_t Items { get { return items_; } }
  public static bool  LoadList(IDbConnection conn, IDbTransaction tran)
  {
    items_ = new Sql.BaseObject<TransportCancelReason>.List_t();
    return Sql.BaseObject<TransportCancelReason>.LoadList(SqlMacros.QueryCommand("select * from transport_cancel_reasons", conn, tran), items_);
  }
}


/// <summary>
/// A special mark keyed by id in a static dictionary, with its name read from the row.
/// </summary>
public class SpecMark : DBItem<SpecMark>
{
  public string Name { get { return getString("name"); } }
  public SpecMark() {}

  private static DBItem<SpecMark>.Dict_t items_ = new DBItem<SpecMark>.Dict_t();
  public static SpecMark Find(uint id)
  {
    return items_.ContainsKey(id) ? items_[id] : null;
  }
  /// <summary>
  /// Gives "" for an id that has not been loaded.
  /// </summary>
  public static string FindName(uint id)
  {
    SpecMark s = Find(id);
    return null == s ? "" : s.Name;
  }
  public static DBItem<SpecMark>.Dict_t Items { get { return items_; } }
  /// <summary>
  /// Clears and refills the shared dictionary in place, so a reference taken earlier from Items
  /// sees the new content.
  /// </summary>
  public static bool Load(IDbConnection conn)
  {
    items_.Clear();
    return SpecMark.LoadDict(DB.QueryCommand("select * from specialmarks", conn, null), items_);
  }
  /// <summary>
  /// Builds a separate dictionary from two schemas and does not change items_. Names get a schema
  /// prefix, and ids from the second schema are shifted by 2000, so its id 5 becomes 2005.
  /// </summary>
  public static DBItem<SpecMark>.Dict_t LoadAll(IDbConnection conn)
  {
    DBItem<SpecMark>.Dict_t tmp = new DBItem<SpecMark>.Dict_t(); 
    string query = "select id,concat('TELBELIA: ',name) as name from telbelia.specialmarks";
    query += " union select 2000 + id,concat('PCS: ',name) as name from pss.specialmarks";
    bool bStat = SpecMark.LoadDict(DB.QueryCommand(query, conn, null), tmp);
    return tmp;
  }
}


/// <summary>
/// A case manager whose values are read through a map from member names to column names.
/// </summary>
public class CaseManager : Sql.IdObject<CaseManager>
{
  private static Dictionary<string, string> memberFields = null;
  public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
  {
    return true;
  }

  public override bool Read(IDataReader r)
  {
    return ReadMembers(r, memberFields);
  }

  /// <summary>
  /// The static constructor fills the field map before any instance can call Read.
  /// </summary>
  static CaseManager()
  {
    InitFieldNames();
  }

  public string Name { get { return getString("Name"); } }
  /// <summary>
  /// string.Format turns a null value into "", so these getters never return null.
  /// </summary>
  public string PhoneExt { get { return  string.Format("{0}",get("PhoneExt")); } }
  public string Phone { get { return  string.Format("{0}",get("Phone")); } }
  public string Fax { get { return  string.Format("{0}",get("Fax")); } }

  private static void InitFieldNames()
  {
    memberFields = new Dictionary<string,string>();  
    memberFields.Add("Name", "name");
    memberFields.Add("Phone", "phone");
    memberFields.Add("Fax", "fax");
    memberFields.Add("PhoneExt", "phoneext");
    memberFields.Add("FaxExt", "faxext");
  }

  /// <summary>
  /// Gives the column name for a member name, or "" when the member is not mapped.
  /// </summary>
  public static string FieldName(string memberName)
  {
    return memberFields.ContainsKey(memberName) ? memberFields[memberName] : "";
  }

  private static Sql.BaseObject<CaseManager>.List_t caseManagers_ = null;

  /// <summary>
  /// Replaces the list before loading, so Find searches only the latest load.
  /// </summary>
  public static bool LoadCaseManagers(IDbConnection conn, IDbTransaction tran)
  {
    caseManagers_ = new Sql.BaseObject<CaseManager>.List_t();
    return Sql.LoadList<CaseManager>(SqlMacros.QueryCommand("select * from casemanagers", conn, tran),  caseManagers_);
  }

  public static string FindName(uint id)
  {
    CaseManager cm = Find(id);
    return null == cm ? "" : cm.getString("Name");
  }

  /// <summary>
  /// Walks CaseManagers, which is null until LoadCaseManagers has run.
  /// </summary>
  public static CaseManager Find(uint id)
  {
    foreach(CaseManager cm in CaseManagers)
    {
      if(cm.id_ == id)
        return cm;
    }
    return null;
  }
  public static Sql.BaseObject<CaseManager>.List_t CaseManagers { get { return caseManagers_; } }

  public CaseManager()
  {
  }
}
