/*
 * Supplies the data behind a client service-plan form. CCPRecordManager keeps a shared, lazily
 * built cache of pick-list values per field code, merging the distinct texts stored in
 * client_sp_records with fixed option lists, and a lazily built list of form rows whose bracketed
 * names match those codes. ServicePlan is a client_sp row owned by a client; it loads its coded
 * records and care schedules on first access, resolves a field code to a display value through
 * getValue, and can copy itself with or without ids. Load reads plans and then fills in each
 * plan's DateTo, and EndDate where it is missing, per client, so that each plan ends the day
 * before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using Sql;
using DBObject = Common.DataItem;

public class CCPRecordManager : DataRecord.Manager
{
  /// <summary>
  /// Builds items_ once, and later calls do nothing while it is non-null. The dictionary is
  /// assigned before the query runs, so if the query fails it stays empty and is never retried, and
  /// Items returns empty lists for every code.
  /// </summary>
  static private void InitItems()
  {
    if (items_ == null)
    {
      items_ = new Dictionary<string, List<string>>();

      DBObject.List_t items = new DBObject.List_t();
      bool res = DBObject.LoadList(SqlMacros.QueryCommand("select distinct code,text from client_sp_records",
        DBUtils.OpenConnection, null), items);
      if (res)
      {
        string code,v;
        foreach (DBObject o in items)
        {
          code = o.getString("code");
          v = o.getString("text");
          // Groups texts by code. The query is distinct on code and text, so each list holds one
          // copy of each stored text, in the order the rows come back.
          if (!items_.ContainsKey(code)) items_[code] = new List<string>();
          items_[code].Add(v);
        }

        // Each fixed discharge text is inserted at index 0, so they end up ahead of the stored
        // texts in reverse of the order written here: the last insert comes first. No duplicate
        // check is made against the stored texts.
        if (!items_.ContainsKey("s28_1")) items_["s28_1"] = new List<string>();
        items_["s28_1"].Insert(0,"Discharge will be initiated when Client can no longer be safely maintained within the community.");
        items_["s28_1"].Insert(0,"Client will be discharged when EVNENIA services no longer meet Clients needs.");
        items_["s28_1"].Insert(0, "Per Clients CM's request Client has been discharged from EVNENIA Services due to non-attendance of more than 60 days.");

        // s18_1 to s18_3 get the four-step impairment scale at positions 0 to 3, and any stored
        // texts follow from index 4.
        for (int i = 1; i <= 3; i++)
        {
          string s = "s18_" + i;
          if (!items_.ContainsKey(s)) items_[s] = new List<string>();
          items_[s].Insert(0, "Normal");
          items_[s].Insert(1, "Minimal Impairment");
          items_[s].Insert(2, "Moderate Impairment");
          items_[s].Insert(3, "Severe Impairment");
        }

    		// i = 5, 6 and 7 are skipped, so s18_4 and s18_8 to s18_20 get the five-step
    		// assistance scale, while s18_5 to s18_7 keep only their stored texts. For example, i
    		// = 4 fills s18_4, and i = 5 hits continue.
    		for (int i = 4; i <= 20; i++)
	    	{
		    	if (i > 4 && i < 8) continue;

			    string s = "s18_" + i;
			    if (!items_.ContainsKey(s)) items_[s] = new List<string>();
			    items_[s].Insert(0, "Independent");
			    items_[s].Insert(1, "Need Supervision");
			    items_[s].Insert(2, "Need Minimal Assistance");
			    items_[s].Insert(3, "Need Moderate Assistance");
			    items_[s].Insert(4, "Dependent");
        }
      }
    }
  }

  public static List<string> Items(string code)
  {
    // Returns the cached list itself, so any change a caller makes to it changes the shared cache.
    // An unknown code yields a new empty list that is not stored.
    InitItems();
    return items_.ContainsKey(code) ? items_[code] : new List<string>();
  }

  /// <summary>
  /// Ignores a null or empty code or value, creates the list on first use, and appends the value
  /// only if it is not already present, so calling it again with the same value changes nothing.
  /// Added values land after the fixed options.
  /// </summary>
  public static void AddItem(string code, string value)
  {
    InitItems();
    if (code == null || code.Length == 0 || value == null || value.Length == 0) return;
    if (!items_.ContainsKey(code)) items_[code] = new List<string>();
    if (!items_[code].Contains(value)) items_[code].Add(value);
  }


  List<DataRecord.Field> fields_ = null;
  /// <summary>
  /// The table name given to the base manager is the one that Manager.Load reads records from in
  /// ServicePlan.LoadRecords.
  /// </summary>
  public CCPRecordManager() : base("client_sp_records") { }

  /// <summary>
  /// Single shared instance, created on first access and reused after that.
  /// </summary>
  static public CCPRecordManager Manager
  {
    get
    {
      if (mgr_ == null) mgr_ = new CCPRecordManager();
      return mgr_;
    }
  }

  /// <summary>
  /// Built on first access and cached for the life of this manager. Bracketed names such as l1,
  /// s18_1 or fb19_1_1 are the same codes that ServicePlan.getValue and Items handle.
  /// </summary>
  public List<DataRecord.Field> Fields
  {
    get
    {
      if (fields_ == null)
      {
        fields_ = new List<DataRecord.Field>();

        	fields_.Add(new DataRecord.Field(0, "General"));
        	fields_.Add(new DataRecord.Field("1. Client’s name: | [l1] |  2. Medicaid #: | [l2] "));
        	// The company name is read only when the list is first built, and the cached row keeps
        	// that text afterwards.
        	fields_.Add(new DataRecord.Field("3. Service Provider: “" + Company.Current.Name + "”"));
        	fields_.Add(new DataRecord.Field("4. Services provided: ADULT DAY CARE SERVICES"));
        	fields_.Add(new DataRecord.Field("5. Times of services: |[l5]"));
        	fields_.Add(new DataRecord.Field("6. Frequency of services: |[l6]"));
        	fields_.Add(new DataRecord.Field("7. Duration of services: |[l7]"));
        	fields_.Add(new DataRecord.Field("8. Total service hours per week: |[l8]"));
        	fields_.Add(new DataRecord.Field("9. Effective date of Service Plan:   |[l9_1] | to  | [l9_2]"));
        	fields_.Add(new DataRecord.Field("10. Date initial plan is created:    | [l10] "));
        	fields_.Add(new DataRecord.Field("11. Client’s PCP’s name:  | [s_pcp]"));
	    	  fields_.Add(new DataRecord.Field("12. Client’s Medical diagnosis: | [lst12]"));
	    	  fields_.Add(new DataRecord.Field("13. Problem"));
	    	  fields_.Add(new DataRecord.Field("a)Alteration in:| [s20_aa]"));
	    	  fields_.Add(new DataRecord.Field("a)Related to:| [s20_ar]"));
	    	  fields_.Add(new DataRecord.Field("b)Alteration in:| [s20_ba]"));
	    	  fields_.Add(new DataRecord.Field("b)Related to:| [s20_br]"));
	    	  fields_.Add(new DataRecord.Field("c)Alteration in:| [s20_ca]"));
	    	  fields_.Add(new DataRecord.Field("c)Related to:| [s20_cr]"));

        	fields_.Add(new DataRecord.Field("14.Approach, Medical monitoring"));
	        fields_.Add(new DataRecord.Field("[b20_bp] | BP | | [b20_hr] | HR"));
        	fields_.Add(new DataRecord.Field("[b20_rr] | RR | | [b20_bs] | BS"));
	        fields_.Add(new DataRecord.Field("[b20_psox] | PsOx | | [b20_w] | Weight"));
	        fields_.Add(new DataRecord.Field("[b20_t] | T"));
	
		// These s18_* codes take their options from the scales set in InitItems. Hygiene uses
		// s18_20, which falls in the assistance-scale range.
		fields_.Add(new DataRecord.Field(1, "19. Functional status/limitations:"));
		fields_.Add(new DataRecord.Field("Hearing:|     | [s18_1]"));
		fields_.Add(new DataRecord.Field("Vision:|      | [s18_2]"));
		fields_.Add(new DataRecord.Field("Speech:|      | [s18_3]"));
		fields_.Add(new DataRecord.Field("Mobility:|      | [s18_4]"));
		fields_.Add(new DataRecord.Field("Eating, chewing and swallowing:|      | [s18_5]"));
		fields_.Add(new DataRecord.Field("Breathing/Oxygen:|      | [s18_6]"));
		fields_.Add(new DataRecord.Field("Cognitive abilities:|      | [s18_7]"));
		fields_.Add(new DataRecord.Field("Grooming:|      | [s18_8]"));
		fields_.Add(new DataRecord.Field("Hygiene:|      | [s18_20]"));
		fields_.Add(new DataRecord.Field("Ability to dress upper body:|      | [s18_9]"));
		fields_.Add(new DataRecord.Field("Ability to dress lower body:|      | [s18_10]"));
		fields_.Add(new DataRecord.Field("Bathing:|      | [s18_11]"));
		fields_.Add(new DataRecord.Field("Toileting:|      | [s18_12]"));
		fields_.Add(new DataRecord.Field("Planning and preparing light meals:|      | [s18_13]"));
		fields_.Add(new DataRecord.Field("Transportation:|      | [s18_14]"));
		fields_.Add(new DataRecord.Field("Laundry:|      | [s18_15]"));
		fields_.Add(new DataRecord.Field("Housekeeping:|      | [s18_16]"));
		fields_.Add(new DataRecord.Field("Shopping:|      | [s18_17]"));
		fields_.Add(new DataRecord.Field("Ability to use telephone:|      | [s18_18]"));
		fields_.Add(new DataRecord.Field("Management of oral medications:|      | [s18_19]"));

		fields_.Add(new DataRecord.Field(2, "20.  Tasks are to be performed:"));
		fields_.Add(new DataRecord.Field("'*' - EVERY VISIT, 1 - AS NEEDED, 2 - PER CLIENT/CAREGIVER REQUEST, 3 - BY OTHER COMPANY, 4 - N/A"));
		fields_.Add(new DataRecord.Field("1. VITAL SIGNS MONITORING:"));
		fields_.Add(new DataRecord.Field("[fb19_1_1] | Blood pressure( <90/50, >200/100)"));
		fields_.Add(new DataRecord.Field("[fb19_1_2] | Temperature ( >38.0C or >100F)"));
		fields_.Add(new DataRecord.Field("[fb19_1_3] | Pulse rate (<50, >100)"));
		fields_.Add(new DataRecord.Field("[fb19_1_4] | Respiratory rate (>30) "));
		fields_.Add(new DataRecord.Field("[fb19_1_5] | Accu-check(<50, >350)"));
		fields_.Add(new DataRecord.Field("2. ELIMINATION:"));
		fields_.Add(new DataRecord.Field("[fb19_2_1] | Changing diaper (report redness/imitation/diaper rash)"));
		fields_.Add(new DataRecord.Field("[fb19_2_2] | Assisting with urinal (empty, clean, desinfect)"));
		fields_.Add(new DataRecord.Field("[fb19_2_4] | Recording date of last Bowel Movement (B.M.)"));
		fields_.Add(new DataRecord.Field("[fb19_2_5] | Reporting to RN if no BM in 3 days"));
		fields_.Add(new DataRecord.Field("3. AMBULATION AND TRANSFERS:"));
		fields_.Add(new DataRecord.Field("[fb19_3_1] | Implementing safe techniques"));
		fields_.Add(new DataRecord.Field("[fb19_3_2] | Assisting client with transfer / walking"));
		fields_.Add(new DataRecord.Field("[fb19_3_3] | Transporting client in W/C"));
		fields_.Add(new DataRecord.Field("[fb19_3_5] | Encouraging physical activity"));
		fields_.Add(new DataRecord.Field("4. PERSONAL CARE TASKS:"));
		fields_.Add(new DataRecord.Field("[fb19_4_2] | Bathing: shower"));
		fields_.Add(new DataRecord.Field("[fb19_4_4] | Grooming / shampooing hair"));
		fields_.Add(new DataRecord.Field("[fb19_4_5] | Oral hygiene: mouth / denture care"));
		fields_.Add(new DataRecord.Field("[fb19_4_6] | Skin care (report any changes in color or condition)"));
		fields_.Add(new DataRecord.Field("[fb19_4_7] | Foot care (report any changes in color or condition)"));
		fields_.Add(new DataRecord.Field("[fb19_4_8] | Nail care (never cut nails)"));
		fields_.Add(new DataRecord.Field("[fb19_4_9] | Perineal care"));
		fields_.Add(new DataRecord.Field("[fb19_4_10] | Assist with dressing"));
		fields_.Add(new DataRecord.Field("[fb19_4_11] | Assist with toileting"));
		fields_.Add(new DataRecord.Field("[fb19_4_12] | Assist with shaving"));
		fields_.Add(new DataRecord.Field("5. PROPER NUTRITION:"));
		fields_.Add(new DataRecord.Field("[fb19_5_1] | Preparing / serving meals"));
		fields_.Add(new DataRecord.Field("[fb19_5_3] | Assisting with eating / feeding"));
		fields_.Add(new DataRecord.Field("[fb19_5_4] | Encouraging fluids / proper nutrition"));
		fields_.Add(new DataRecord.Field("6. MEDICALLY RELATED TASKS:"));
		fields_.Add(new DataRecord.Field("[fb19_6_1] | Utilizing universal precautions"));
		fields_.Add(new DataRecord.Field("[fb19_6_2] | Observing / reporting changes in client’s condition"));
		fields_.Add(new DataRecord.Field("[fb19_6_3] | Providing watchful supervision and oversight"));
		fields_.Add(new DataRecord.Field("[fb19_6_4] | Reminding client to take medications"));
		fields_.Add(new DataRecord.Field("[fb19_6_5] | Assisting client with oral medications"));
		fields_.Add(new DataRecord.Field("[fb19_6_6] | Assisting with simple exercises"));
		fields_.Add(new DataRecord.Field("[fb19_6_7] | Scheduling medical appointments /  arrange medical trips"));
		fields_.Add(new DataRecord.Field("[fb19_6_8] | Accompany client on medical appointments"));
		fields_.Add(new DataRecord.Field("[fb19_6_9] | Picking up prescription / medications"));
		fields_.Add(new DataRecord.Field("[fb19_6_10] | Recording client’s weight"));
		fields_.Add(new DataRecord.Field("7. HOUSEKEEPING TASKS:"));
		fields_.Add(new DataRecord.Field("[fb19_7_1] | Vacuuming"));
		fields_.Add(new DataRecord.Field("[fb19_7_2] | Sweep (hard surface floors only)"));
		fields_.Add(new DataRecord.Field("[fb19_7_3] | Mop (hard surface floors only)"));
		fields_.Add(new DataRecord.Field("[fb19_7_4] | Dusting"));
		fields_.Add(new DataRecord.Field("[fb19_7_5] | Cleaning bathroom"));
		fields_.Add(new DataRecord.Field("[fb19_7_6] | Cleaning kitchen (clean range, defrost refrigerator if needed)"));
		fields_.Add(new DataRecord.Field("[fb19_7_7] | Emptying trash and garbage"));
		fields_.Add(new DataRecord.Field("[fb19_7_8] | Doing laundry"));
		fields_.Add(new DataRecord.Field("[fb19_7_9] | Changing linens"));
		fields_.Add(new DataRecord.Field("[fb19_7_10] | Ironing"));
		fields_.Add(new DataRecord.Field("8. OTHER TASKS:"));
		fields_.Add(new DataRecord.Field("[fb19_8_1] | Assisting with grocery shopping"));
		fields_.Add(new DataRecord.Field("[fb19_8_2] | Assisting with bill paying"));
		fields_.Add(new DataRecord.Field("[fb19_8_3] | Assisting with food stamps or other applications"));
		fields_.Add(new DataRecord.Field("[fb19_8_4] | Assisting with reading / writing / interpreting"));
		fields_.Add(new DataRecord.Field("[fb19_8_5] | Social Services"));

		fields_.Add(new DataRecord.Field(3, "21. Client’s medications: | [l13]"));

		fields_.Add(new DataRecord.Field("22. Special needs: | [s_needs]"));
		fields_.Add(new DataRecord.Field("23. DME needs: | [s15]"));
		fields_.Add(new DataRecord.Field("24. Diet: | [s16]"));
		fields_.Add(new DataRecord.Field(" | Diabetic:|[bdiet_1] | Low Sodium:|[bdiet_2] | Low Fat / Low Cholesterol:|[bdiet_3] | Renal:|[bdiet_4] | Regular:|[bdiet_5] | Other:|[bdiet_6] |"));
		fields_.Add(new DataRecord.Field("25. Nutritional needs: | [s17]"));

		fields_.Add(new DataRecord.Field("26. Specific instructions: | See Report"));

		// s28_1 offers the discharge texts that InitItems places at the front of its list.
		fields_.Add(new DataRecord.Field("28.1 Discharge Plan from CM's order: | [s28_1]"));
		fields_.Add(new DataRecord.Field("28.2 Discharge Plan from Client's/Family member info | [s28_2]"));
      }

      return fields_;
    }
  }

  /// <summary>
  /// Shared cache of option lists keyed by field code. It stays null until the first InitItems
  /// call.
  /// </summary>
  static Dictionary<string, List<string>> items_ = null;
  static CCPRecordManager mgr_ = null;
}

public class ServicePlan : DBObject
{
  /// <summary>
  /// Stored in the enddate column. It can be null, and AdjustDateTo fills it from DateTo when it
  /// is.
  /// </summary>
  public DTime EndDate
  {
    get { return getDate("enddate"); }
    set { @set("enddate", value); }
  }

  public override uint GetHistoryType() { return (uint)History.Types.SP; }
  public override int GetHistoryRefValue() { return (int)Owner; }


  /// <summary>
  /// Resolves a form field code to a display value. "care_" codes parse the rest as a care type id,
  /// so "care_12" gives 12, and return that schedule or "" when there is none; a non-numeric suffix
  /// makes Convert.ToUInt32 throw. Named codes are computed from the owning client and its state on
  /// the plan's start date. l11 and l14 return null. Any other code falls back to the stored
  /// record's value, or "" when there is no record.
  /// </summary>
  public object getValue(string member)
  {
    object value = null;
    if (member.StartsWith("care_"))
    {
      uint id = Convert.ToUInt32(member.Substring(5));
      // Going through TypedCareItems triggers the lazy load before the lookup.
      return  TypedCareItems.ContainsKey(id) ? typedCareitems_[id].Schedule : "";
    }
    
    switch (member)
    {
	case "pcp": value = @get("pcp");break;
	case "smi": value = @get("smi");break;
	case "symp": value = @get("symp");break;
      case "l1": value = Client.Get(Owner).FullName; break;
      case "l2": value = Client.Get(Owner).Medicaid; break;
      case "l5":
      {
	  // If the client has no state on the plan date, or the state has no schedule, l5, l7 and l8
	  // give "".
	  ClientState cs = Client.Get(Owner).GetState(Date.Date);
	  DayCareWeekSchedule weekSched = cs == null ? null : cs.Schedule;
	  value = weekSched == null ? "" : weekSched.TimesPerDay(cs);
	  break;
      }
      // Starts from DaysPerWeek and appends any weekend details. The Trim drops the leading ", "
      // left when only Saturday info exists, so ", Saturdays:9-3" becomes "Saturdays:9-3". Unlike
      // l5, the value stays null when there is no schedule.
      case "l6":
      {
	  ClientState cs = Client.Get(Owner).GetState(Date.Date);
	  DayCareWeekSchedule weekSched = cs == null ? null : cs.Schedule;
	  if (weekSched != null)
	  {
		value = weekSched.DaysPerWeek;
		string weekendInfo = "";
		if (weekSched.SundaysInfo.Length > 0) 
			{
				weekendInfo += "Sundays:" + weekSched.SundaysInfo;
			}
		if (weekSched.SaturdaysInfo.Length > 0) 
			{
				weekendInfo += ", Saturdays:" + weekSched.SaturdaysInfo;
			}
		
		weekendInfo = weekendInfo.Trim('\n',' ',',',':');
		if (weekendInfo.Length>0)
		{
			value += ", "+weekendInfo;
		}
	  }	
	  break;
      }
      case "l7":
      {
	  ClientState cs = Client.Get(Owner).GetState(Date.Date);
	  DayCareWeekSchedule weekSched = cs == null ? null : cs.Schedule;
          value = weekSched == null ? "" : weekSched.DurationsPerDay(cs);
	  break;
      }
      case "l8":
      {
	  ClientState cs = Client.Get(Owner).GetState(Date.Date);
	  DayCareWeekSchedule weekSched = cs == null ? null : cs.Schedule;
          value = weekSched == null ? "" : weekSched.DurationsPerWeek(cs, true);
	  break;
      }
      case "l9_1": value = DTime.ToMMddyyyy(Date,"/"); break;
      case "l9_2": value = DTime.ToMMddyyyy(EndDate,"/"); break;
      // The admission date depends on the client's state on the plan date, and cs is passed on
      // even when it is null.
      case "l10":
      {
	  ClientState cs = Client.Get(Owner).GetState(Date.Date);
	  value = DTime.ToMMddyyyy(Client.Get(Owner).GetAdmissionDate(cs), "/");
	  break;
      }
      case "l11":
	break;
      // Gives an array of diagnosis names rather than a string, and stays null when the client has
      // no state on the plan date.
      case "lst12":
	{
	  ClientState cs = Client.Get(Owner).GetState(Date.Date);
	  if (cs != null)
	  {
		  value = Client.Get(Owner).ICDCodesFullNames(cs, Date.Date).ToArray();
	  }
	}
	break;
      // Always returns this fixed text; no stored record is consulted.
      case "l13":
	  value = "see Medication Profile";
	break;
      case "l14":
	break;
      default: 
        // Comment codes always return "" and never reach a record lookup.
        if (member.StartsWith("cmnt_s")) return "";
        // Record runs InitRecords, so the first lookup loads the plan's records.
        DataRecord rec = Record(member);
        value = rec == null ? "" : rec.AsObject;
      break;
    }
    return value;
  }





/// <summary>
/// Copies column values except the excluded one, then adds copies of every record and care
/// schedule. Entries with the same code or type id are replaced, and others already present stay.
/// The first AddRecord runs InitRecords after the column copy, so it loads stored records using
/// whatever Id the plan holds at that point.
/// </summary>
public void CopyFrom(ServicePlan plan,string exclude=null)
{
	copy(plan.DbValues, DbValues,exclude);
	foreach(DataRecord r in plan.Records.Values)
	{
		AddRecord(r.Copy());
	}
	
	foreach(Care.CareSchedule r in plan.TypedCareItems.Values)
	{
		TypedCareItems[r.TypeId] = r.Copy();
	}

}

/// <summary>
/// With withID false, the id column is skipped, and each copied record and schedule has its Id,
/// Owner and plan link reset to 0, so the copy is no longer tied to the source's rows. With true,
/// all ids are kept.
/// </summary>
public ServicePlan Copy(bool withID)
{
	ServicePlan retval = new ServicePlan();
	retval.CopyFrom(this,withID?null:"id");
	if (!withID)
	{
	foreach(DataRecord r in retval.Records.Values)
	{
		r.Id = 0;
		r.Owner = 0;
	}

      foreach(Care.CareSchedule r in retval.TypedCareItems.Values)
      {
		r.Id = 0;
		r.@set("plan",0);
      }
	}
	return retval;
}


  


  protected override string DBTable() { return "client_sp"; }
  protected override string f_owner { get { return "client"; } }

  /// <summary>
  /// Keyed by care type id, and filled by LoadRecords or SetRecord.
  /// </summary>
  Sql.BaseObject<Care.CareSchedule>.Dict_t typedCareitems_ = new BaseObject<Care.CareSchedule>.Dict_t();

  /// <summary>
  /// True only after both the record load and the care schedule load succeed.
  /// </summary>
  bool loaded_ = false;
  /// <summary>
  /// Null means not yet initialised. InitRecords creates the dictionary and then loads it.
  /// </summary>
  DataRecord.CodeDict_t records_ = null;

  public ServicePlan() { }
  public ServicePlan(Client c) { Owner = c.Id; }

  public bool Loaded { get { return loaded_; } }

  /// <summary>
  /// Requires records_ to exist already, as InitRecords ensures. Both collections are cleared
  /// first, so a failed load can leave partial data with Loaded false. Care schedules load only if
  /// the records loaded, and only that load receives tran.
  /// </summary>
  public bool LoadRecords(IDbConnection conn, IDbTransaction tran)
  {
    loaded_ = false;
    records_.Clear();
    typedCareitems_.Clear();
    bool res = CCPRecordManager.Manager.Load(Id, conn, records_);
    res = res && Care.CareSchedule.Load(Id, conn, tran, typedCareitems_);
    if (res)
    {
      loaded_ = true;
    }

    return res;
  }

  /// <summary>
  /// Orders plans by start date, and a plan whose start equals one already added is left
  /// unadjusted. Each plan except the last ends the day before the next starts, so starts of Jan 1
  /// and Apr 1 give the first a DateTo of Mar 31. The last plan with no DateTo takes EndDate, or
  /// start plus 12 months if EndDate is also missing, so Apr 1 gives Apr 1 of the next year. A
  /// DateTo earlier than EndDate is moved out to EndDate.
  /// </summary>
  public static void AdjustDateTo(ServicePlan[] plans)
  {
    SortedList<System.DateTime, ServicePlan> sl = new SortedList<System.DateTime, ServicePlan>();
    foreach (ServicePlan sp in plans) if (!sl.ContainsKey(sp.Date.Value)) sl.Add(sp.Date.Value, sp);
    for (int i = 0; i < sl.Count; i++)
    {
      System.DateTime date = sl.Keys[i];
      if (i < sl.Count - 1)
      {
	sl[date].DateTo = new DTime(sl.Keys[i + 1].AddDays(-1));
      }
      else if (sl[date].DateTo == null)
      {
	sl[date].DateTo = sl[date].EndDate != null ? new DTime(sl[date].EndDate.Date) : new DTime(date.AddMonths(12));
      }
      else if (sl[date].EndDate != null)
      {
        if (sl[date].DateTo.Date < sl[date].EndDate.Date) 
        {
		sl[date].DateTo = new DTime(sl[date].EndDate.Date);
	}
      }

      // A missing EndDate copies the DateTo just worked out.
      if (sl[date].EndDate == null)
      {
        sl[date].EndDate = new DTime(sl[date].DateTo.Date);
      }

    }
  }

  /// <summary>
  /// A clientId of 0 loads every plan, and any other value adds a filter on the client column. The
  /// list is cleared even when the load fails. Dates are adjusted per owner group, so plans of
  /// different clients never affect each other.
  /// </summary>
  static public bool Load(IDbConnection conn, List<ServicePlan> plans, uint clientId)
  {
    plans.Clear();
    string q = "select * from client_sp";
    if (clientId != 0) q += " where client = " + clientId;
    List_t items = new List_t();
    bool res = LoadList(SqlMacros.QueryCommand(q, conn, null), items, new Factory());
    if (res)
    {
      plans.AddRange(items.Select(x => (ServicePlan)x));
      foreach (var g in plans.GroupBy(x => x.Owner))
      {
        AdjustDateTo(g.ToArray());
      }
    }

    return res;
  }


   /// <summary>
   /// Picks the plan with the latest start on or before date. Because the test uses &lt;=, a tie
   /// goes to the later item in storage order. With extended set and no match, it falls back to
   /// items[0] when that item starts after date; items[0] is the first in storage order.
   /// </summary>
   static public  ServicePlan  ItemOnDate(System.DateTime date,
      Common.DataItemMultiStorage storage, bool extended)
  {
    ServicePlan item = null;
    List<Common.DataItem> items = storage.GetItems(typeof(CCP));
    foreach (ServicePlan i in items)
   {
      // Only the date part of the plan's start is compared, so with date = Mar 5 10:00 a plan
      // starting Mar 5 qualifies.
      if(i.Date.Date>date)
      {
        continue;
      }
      if (item == null || item.Date.Date <= i.Date.Date)
      {
        item = i;
      }
    }

    if (extended && item == null && items.Count > 0 && items[0].Date.Date>date)
    {
      item = items[0] as ServicePlan;
    }
    return item;
  }


  /// <summary>
  /// Loads on first access. records_ is non-null afterwards even if the load failed, so the load is
  /// not tried again.
  /// </summary>
  void InitRecords() { if (records_ == null) { records_ = new DataRecord.CodeDict_t(); LoadRecords(DBUtils.OpenConnection, null); } }
  public void AddRecord(DataRecord rec) { InitRecords(); if (rec != null) { records_[rec.Code] = rec; } }

  /// <summary>
  /// Changes are made in memory only. For care_ codes a CareSchedule is created on demand for that
  /// type id, and a value that is not a string sets its Schedule to null. Other codes create a
  /// DataRecord with an empty first argument and the code, then assign the value.
  /// </summary>
  public void SetRecord(string code, object value)
  {
    InitRecords();
    if (code.StartsWith("care_"))
    {
      uint id = Convert.ToUInt32(code.Substring(5));
      if (!typedCareitems_.ContainsKey(id))
      {
		typedCareitems_[id] = new Care.CareSchedule(id);
      }
      	typedCareitems_[id].Schedule = value as string;
    }
    else
    {
      	if (!records_.ContainsKey(code)) 
	{
		records_[code] = new DataRecord("",code);
	}
	records_[code].AsObject = value; 
    }
  }

  public DataRecord Record(string code) { InitRecords(); return records_.ContainsKey(code) ? records_[code] : null; }
  /// <summary>
  /// Gives "" when there is no record for the code.
  /// </summary>
  public string RecordValue(string code) { DataRecord r = Record(code); return r == null ? "" : r.Value; }

  public Sql.BaseObject<Care.CareSchedule>.Dict_t TypedCareItems { get { InitRecords(); return typedCareitems_; } }
  public DataRecord.CodeDict_t Records { get { InitRecords(); return records_; } }


  public class Factory : Sql.Factory<DBObject>
  {
    /// <summary>
    /// Used by Load. Returns null when Read fails for the current row.
    /// </summary>
    public override DBObject Create(IDataReader r) { ServicePlan sp = new ServicePlan(); return sp.Read(r) ? sp : null; }
    public override DBObject Create() { return new ServicePlan(); }
  }
}
