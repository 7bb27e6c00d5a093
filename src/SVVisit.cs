/*
 * Holds a visit record stored through DBItem, with two child tables of per-visit fields: numeric
 * DFields and text SFields, each keyed by a member name. Visit rows are read by Load or
 * LoadLastPSSVisit; LoadFields then fills the two field dictionaries once and caches them until
 * forced. SetDField and SetSField change fields only in memory, and Delete removes both child
 * tables before the visit row. ToJSON flattens the base columns, the fields and hygiene items from
 * the client's service plan into one quoted-object string. Static catalogs (Diets, Hygienes,
 * MentalStatus, Titles) are built lazily on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Sql;
using CMN;
using cmn = CMN.cmn;
using Repository.Classes;


public class SVVisit : DBItem<SVVisit> 
{
    // check fields prefixes, when they are used, they are added with "1" proper value
    public static List<string> DCheckPrefixes = new List<string>() { "hyg_", "diet_", "mental_" };
    /// just value
    public static List<string> DFieldPrefixes = new List<string>() 
    {
        "c13_mental", "c13_func", "c13_med", "c13_t_reg", "c13_m_reg",
        "c14_ask", "c15_ask", "c16_ask", "c17_ask", "c18_ask", "c13_skin", "c13_lmob"
    };
    // fields 
    public static List<string> SFieldPrefixes = new List<string>() 
    {
        "c13_c_mental", "c13_c_func", "c13_c_med", "c13_c_t_reg", "c13_c_m_reg",
        "c14_c", "c15_c", "c16_c", "c17_c", "c18_c", "c13_c_skin", "c13_c_lmob"
    };
    /// <summary>
    /// Stored as 1-based numbers; ToJSON sends each one less, so a stored 3 becomes "2".
    /// </summary>
    public static string[] UIntFields = new string[] {"general", "activityLevel", "assistanceNeeded"};
    /// <summary>
    /// Sent by ToJSON as raw strings, in this order, ahead of all other fields.
    /// </summary>
    public static string[] GeneralFields = new string[] {"vital1", "vital2", "vital3", "vital4", 
        "vital5", "vital6", "vital7", "comments", "signature", "signDate"};

    /// <summary>
    /// Returns the latest non-PSS visit date for the client on or before d that has a DField row
    /// with member code and exactly the given value, or null when there is none.
    /// </summary>
    public static DTime LoadLastFieldDDate(DateTime d, string code, int value, uint client){
        string sql = "select max(sv.date) as date " + 
        " from sv_visits sv inner join sv_visits_d d on d.visit = sv.id " +
        " where d.value = {0} and d.member={1} and sv.client={2} and sv.date <= {3} and sv.isPSS = 0";
        sql = String.Format(sql, value, SqlMacros.SqlValue(code), client, SqlMacros.SqlValue(d));
        object o = Sql.SqlMacros.QueryCommand(sql, DBUtils.OpenConnection, null).ExecuteScalar();
        // max over no matching rows yields NULL, which arrives as DBNull and becomes a null DTime.
        o = o == DBNull.Value ? null : new DTime((DateTime)o);
        return o as DTime;
    }
    

    /// <summary>
    /// Diets, Hygienes and MentalStatus are each built once on first access; their keys use the
    /// diet_, hyg_ and mental_ prefixes listed in DCheckPrefixes.
    /// </summary>
    public static Dictionary<string, string> Diets
    {
        get
        {
            if (diets_ == null)
            {
                diets_ = new Dictionary<string, string>();
                diets_.Add("diet_1", "Diabetic");
                diets_.Add("diet_2", "Low Sodium");
                diets_.Add("diet_3", "Low Fat / Low Cholesterol");
                diets_.Add("diet_4", "Renal");
                diets_.Add("diet_5", "Regular");
                diets_.Add("diet_6", "Other");
            }
            return diets_;
        }
    }
    private static Dictionary<string, string> diets_ = null;

    public static Dictionary<string, string> Hygienes
    {
        get
        {
            if (hyg_ == null)
            {
                hyg_ = new Dictionary<string, string>();
                hyg_.Add("hyg_1", "Toileting");
                hyg_.Add("hyg_2", "Bathing");
                hyg_.Add("hyg_3", "Oral Hygiene");
                hyg_.Add("hyg_4", "Dressing");
                hyg_.Add("hyg_5", "Eating");
            }
            return hyg_;
        }
    }
    private static Dictionary<string, string> hyg_ = null;

    public static Dictionary<string, string> MentalStatus
    {
        get
        {
            if (mentals_ == null)
            {
                mentals_ = new Dictionary<string, string>();
                mentals_.Add("mental_1", "Alert");
                mentals_.Add("mental_2", "Oriented");
                mentals_.Add("mental_3", "Disoriented");
                mentals_.Add("mental_4", "Forgetful");
                mentals_.Add("mental_5", "Depressed");
                mentals_.Add("mental_6", "Anxious");
                mentals_.Add("mental_7", "Agitated");
                mentals_.Add("mental_8", "Other");
            }
            return mentals_;
        }
    }
    private static Dictionary<string, string> mentals_ = null;

    /// <summary>
    /// One line of the Titles list: its text split at every comma into Items, plus an optional Key;
    /// an empty text gives a single empty item.
    /// </summary>
    public class Title
    {
        public List<string> Items { get { return items; } }
        private List<string> items = new List<string>();
        public string Key = null;
        public Title(string text, string key) 
        { 
            items = new List<string>( text.Split(new char[] { ',' }) );
            Key = key;
        }
        public Title(string text)
            : this(text, null)
        { 
        }
    }
    private static List<Title> titles = null;
    /// <summary>
    /// Built once in a fixed order that is also the order of the list; entries without a key are
    /// headings or text-only lines.
    /// </summary>
    public static List<Title> Titles
    {
        get
        {
            if (titles == null)
            {
                titles = new List<Title>();

                titles.Add(new Title("1. CARDIOVASCULAR"));

                titles.Add(new Title("Heart rhythm:"));               
                titles.Add(new Title("   Regular rhythm", "b103"));
                titles.Add(new Title("   Irregular rhythm", "d104"));

                titles.Add(new Title("Chest pain:", "d105"));
                titles.Add(new Title("Edema:", "d106"));
                titles.Add(new Title("   Type:"));
                titles.Add(new Title("      Pitting", "d108"));
                titles.Add(new Title("      Non-pitting", "d109"));
                titles.Add(new Title("   Location and Size:"));
                titles.Add(new Title("      Generalized", "d111"));
                titles.Add(new Title("      Local:", "d112"));

                // Splits into five items: "     RUE(", "[b113a]", ")  LUE(", "[b113b]" and ")", so
                // each bracketed token stands alone in Items.
                titles.Add(new Title("     RUE(,[b113a],)  LUE(,[b113b],)", "d113"));
                titles.Add(new Title("     RLE(,[b114a],)  LLE(,[b114b],)", "d114"));

                titles.Add(new Title("Cap refill:   <  3 seconds", "b115"));
                titles.Add(new Title("Cap refill:   >  3 seconds", "b116"));

                titles.Add(new Title("2. RESPIRATORY"));
                titles.Add(new Title("Lung sounds:,[s118]", "d118"));
                titles.Add(new Title("[s119]"));
                titles.Add(new Title("Dyspnea / SOB", "d120"));
                titles.Add(new Title("   With exertion", "d121"));
                titles.Add(new Title("   Without exertion", "d122"));
                titles.Add(new Title("Oxygen:,[s201]", "d201"));
                titles.Add(new Title("[s202]"));
                titles.Add(new Title("Cough:"));
                titles.Add(new Title("   Productive", "d204"));
                titles.Add(new Title("   Non-productive", "d205"));
                titles.Add(new Title(""));

                titles.Add(new Title("3. GI"));
                titles.Add(new Title("Indigestion ,[b208a], / Heartburn ,[b208b]", "d208"));
                titles.Add(new Title("Nausea ,[b209a],/ Vomiting ,[b209b]", "d209"));
                titles.Add(new Title("Appetite", "d210"));
                titles.Add(new Title("Flatus", "d211"));
                titles.Add(new Title("Diarrhea", "d212"));

                titles.Add(new Title("Constipation", "d213"));
                titles.Add(new Title("Date of last BM:,[s214]"));

                titles.Add(new Title(""));

                titles.Add(new Title("4. GU"));
                titles.Add(new Title("Burning pain", "d217"));
                titles.Add(new Title("Retention", "d218"));
                titles.Add(new Title("Frequency", "d219"));
                titles.Add(new Title("Urgency", "d220"));
                titles.Add(new Title("Nocturia,[s221]", "d221"));
                titles.Add(new Title("Incontinence", "d222"));

                titles.Add(new Title("5. MOBILITY"));
                titles.Add(new Title("Poor balance", "d302"));
                titles.Add(new Title("Unsteady gait", "d303"));
                titles.Add(new Title("Ambulation,[s304]", "d304"));
                titles.Add(new Title("Chair bound", "d305"));
                titles.Add(new Title("Paralysis,[s306]", "d306"));
                titles.Add(new Title("Amputation,[s307]", "d307"));
                titles.Add(new Title("Cast,[s308]", "d308"));
                titles.Add(new Title("Supportive devices:,[s309]", "d309"));
                titles.Add(new Title("[s310]"));

                titles.Add(new Title("6. SKIN"));

                titles.Add(new Title("Integrity"));

                titles.Add(new Title("   Lesion,[s313]", "d313"));
                titles.Add(new Title("   Bruises,[s314]", "d314"));
                titles.Add(new Title("   Scars,[s315]", "d315"));
                titles.Add(new Title("   Stasis Ulcer,[s316]", "d316"));
                titles.Add(new Title("   Rash,[s317]", "d317"));
                titles.Add(new Title("   Burn", "d318"));
                titles.Add(new Title("   Other:,[s319]", "d319"));

                titles.Add(new Title(""));

                titles.Add(new Title("7. MUSCULOSCELETAL"));
                titles.Add(new Title("Weakness", "d322"));
                titles.Add(new Title("Joint Pain:,[s401]", "d401"));
                titles.Add(new Title("Tenderness,[s402]", "d402"));
                titles.Add(new Title("Swollen Joints:,[s403]", "d403"));
                titles.Add(new Title("Stiffness,[s404]", "d404"));
                titles.Add(new Title("Leg cramps", "d405"));
                titles.Add(new Title("Numbness,[s406]", "d406"));

                titles.Add(new Title("ROM:"));
                titles.Add(new Title("      RUE(,[b408a],)  LUE(,[b408b],)", "d408"));
                titles.Add(new Title("      RLE(,[b409a],)  LLE(,[b409b],)", "d409"));

                titles.Add(new Title(""));

                titles.Add(new Title("8. NERVOUS  SYSTEM"));
                titles.Add(new Title("Headache", "d412"));
                titles.Add(new Title("Vertigo(,[b413a],)  Dizziness(,[b413b],)", "d413"));
                titles.Add(new Title("Tinnitus,[s414]", "d414"));
                titles.Add(new Title("Tremors,[s415]", "d415"));
                titles.Add(new Title("Unequal grasp:,[s416]", "d416"));
                titles.Add(new Title("Aphasia ,[b417a],/ Inarticulate speech ,[b417b]", "d417"));

                titles.Add(new Title(""));

                titles.Add(new Title("9. PSYCHOSOCIAL"));
                titles.Add(new Title("Coping ability", "d420"));
                titles.Add(new Title("Delaved grieving reaction", "d421"));
                titles.Add(new Title("", "d422"));
            }
            return titles;
        }
    }
    
    /// <summary>
    /// Clears this visit's own dictionaries and fills them with a Clone of each field from t,
    /// copies loaded_ so the copy counts as loaded when t was, and lets base.CloneFrom copy the row
    /// columns.
    /// </summary>
    public override void CloneFrom(SVVisit t){
        dfields_.Clear();
        foreach (DField f in t.dfields_.Values)
            dfields_.Add(f.Key, f.Clone());
        sfields_.Clear();
        foreach (SField f in t.sfields_.Values)
            sfields_.Add(f.Key, f.Clone());
        loaded_ = t.loaded_;
        base.CloneFrom(t);
    }
    public override SVVisit Clone(){
        SVVisit v = new SVVisit();
        v.CloneFrom(this);
        return v;
    }

    // Loads from DB all visits 
    //
    public static bool Load(IDbConnection conn, List<SVVisit> visits, uint client = 0) 
    {
        // The target list is cleared first, so after a failed load it stays empty; client 0 means
        // no client filter.
        visits.Clear();
        SVVisit.List_t loaded = new SVVisit.List_t();
        string sql = "select * from " + DBTable;
        if (client != 0) sql += " where client = " + client;
        bool result = LoadList(Sql.SqlMacros.QueryCommand(sql, conn, null), loaded);
        if (result)
        {
            visits.AddRange(loaded);
        }
        return result;
    }

    // Load last PSS visit from client
    public SVVisit LoadLastPSSVisit(IDbConnection conn, uint client, DateTime dt)
    {
        // Picks the most recent visit flagged isPSS on or before dt; FirstOrDefault returns null
        // when no row matches.
        SVVisit.List_t loaded = new SVVisit.List_t();
        string sql = String.Format("select * from {0} where client = {1} and isPSS = 1 and date <= {2} order by date desc limit 1",
            DBTable, client, SqlMacros.SqlValue(dt));
        bool result = LoadList(SqlMacros.QueryCommand(sql, conn, null), loaded);
        return loaded.FirstOrDefault();
    }

    # region Base fields

    /// <summary>
    /// Date of visit
    /// </summary>
    public DateTime Date 
    {
        // The time part is dropped on read, while the setter stores the full value.
        get { return getDate("date").Date; }
        set { @set("date", new DTime(value)); }
    }
    /// <summary>
    /// True if this visit for calculate PSS
    /// </summary>
    public bool IsPSS 
    {
        get { return getBool("isPSS"); }
        set { @set("isPSS", value); }
    }

    /// <summary>
    /// ClientId
    /// </summary>
    public uint ClientId 
    {
        get { return getUInt("client"); }
        set { @set("client", value); }
    }
    public uint UserRecord 
    {
        get { return getUInt("userrecord"); }
        set { @set("userrecord", value); }
    }
    public DTime DateRecord 
    {
        get { return getDate("daterecord"); }
        set { @set("daterecord", value); }
    }
    public uint NurseId 
    {
        get { return getUInt("nurse"); }
        set 
        {
            // Zero is written as null, so the nurse column holds no id instead of 0.
            if (value == 0) @set("nurse", null);
            else @set("nurse", value);
        }
    }
    public string PSSSchedule { get { return getString("pssSchedule"); } set { @set("pssSchedule", value); } }
    public uint PSSSaturdays { get { return getUInt("pssSaturdays"); } set { @set("pssSaturdays", value); } }

    # endregion

    /// <summary>
    /// Removes DFields, then SFields, then the visit row, all on the same connection and
    /// transaction; each step runs only when the previous one succeeded, and err is passed to every
    /// step. A visit with Id 0 was never stored, so the result stays false.
    /// </summary>
    public bool Delete(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool result = false;
        if (Id != 0)
        {
            result = DField.DeleteByVisit(conn, tran, Id, ref err);
            result = result ? SField.DeleteByVisit(conn, tran, Id, ref err) : result;
            result = result ? DBDelete(conn, tran, ref err) : result;
        }
        return result;
    }

    /// <summary>
    /// Missing keys read as "", 0 and false; BValue is true only for a stored value of exactly 1,
    /// so 2 reads as false.
    /// </summary>
    public string SValue(string key)
    {
        return sfields_.ContainsKey(key) ? sfields_[key].Value : "";
    }
    public uint DValue(string key)
    {
        return (uint)(dfields_.ContainsKey(key) ? dfields_[key].Value : 0);
    }
    public bool BValue(string key)
    {
        return dfields_.ContainsKey(key) && dfields_[key].Value == 1;
    }

    public Dictionary<string, DField> DFields { get { return dfields_; } }
    public Dictionary<string, SField> SFields { get { return sfields_; } }

    /// <summary>
    /// Accepts only a boxed uint or int, so a long or a numeric string returns false; a negative
    /// int makes Convert.ToUInt32 throw OverflowException. A new field takes this visit's current
    /// Id, so for an unsaved visit it holds 0. An existing field is updated in place.
    /// </summary>
    public bool SetDField(string key, object value)
    {
        if (value == null) return false;
        if (value.GetType() != typeof(uint) && value.GetType() != typeof(int)) return false;
        value = Convert.ToUInt32(value);
        if (key == null || key.Length == 0)
        {
            return false;
        }
        DField f = dfields_.ContainsKey(key) ? dfields_[key] : null;
        if (f == null)
        {
            f = new DField(Id, (uint)value, key);
            dfields_[key] = f;
        }
        else
        {
            f.Value = Convert.ToUInt32(value);
        }
        return true;
    }
    /// <summary>
    /// Text counterpart of SetDField: only a string value is accepted, a null or empty key returns
    /// false, and an existing field is updated in place.
    /// </summary>
    public bool SetSField(string key, object value)
    {
        if (value == null) return false;
        if (value.GetType() != typeof(string)) return false;
        string s = value as string;
        if (key == null || key.Length == 0)
        {
            return false;
        }
        SField f = sfields_.ContainsKey(key) ? sfields_[key] : null;
        if (f == null)
        {
            f = new SField(Id, s, key);
            sfields_[key] = f;
        }
        else
        {
            f.Value = s;
        }
        return true;
    }

    private bool loaded_ = false;
    public bool Loaded { get { return loaded_; } }

    /// <summary>
    /// Reads both field tables once and keeps them until force clears the flag. The dictionaries
    /// are replaced, not cleared, so references taken earlier from DFields or SFields keep the old
    /// contents. Returns true only when this call read both tables; a call that finds the fields
    /// already loaded returns false. With Id 0 nothing is read and loaded_ stays false, so the next
    /// call tries again.
    /// </summary>
    public bool LoadFields(IDbConnection conn, bool force)
    {
        bool result = false;
        if (force) loaded_ = false;
        if (!loaded_)
        {
            dfields_ = new Dictionary<string, DField>();
            sfields_ = new Dictionary<string, SField>();
            if (Id != 0)
            {
                result = DField.Load(conn, Id, dfields_);
                // SFields are read only when the DField load succeeded.
                result = result ? SField.Load(conn, Id, sfields_) : result;
            }
            loaded_ = result;
        }
        return result;
    }

    /// <summary>
    /// Prefix match, so any member starting with "c13_mental" counts; IsSField instead needs the
    /// exact name in SFieldPrefixes.
    /// </summary>
    public static bool IsDField(string member)
    {
        foreach (string prefix in DFieldPrefixes)
        {
            if (member.StartsWith(prefix))
                return true;
        }
        return false;
    }
    public static bool IsSField(string member)
    {
        return SFieldPrefixes.Contains(member);
    }
    
    /// fields
    private Dictionary<string, DField> dfields_ = new Dictionary<string, DField>();
    private Dictionary<string, SField> sfields_ = new Dictionary<string, SField>();

    /// <summary>
    /// One row of the numeric field table, tied to a visit by its visit column and named by its
    /// member column.
    /// </summary>
    public class DField : DBItem<DField>
    {
        public DField(uint svisit, uint value, string key)
        {
            @set("visit", svisit);
            @set("value", value);
            @set("member", key);
        }
        public DField()
        {
        }
       
        public uint Visit { get { return getUInt("visit"); } }
        public string Key { get { return getString("member"); } }
        public uint Value { get { return getUInt("value"); } set { @set("value", value); } }
        public bool AsBool { get { return Value == 1; } }
   

        /// <summary>
        /// Succeeds when the delete reports zero or more rows, so a visit without field rows still
        /// counts as done.
        /// </summary>
        public static bool DeleteByVisit(IDbConnection conn, IDbTransaction tran, uint visit, ref string err)
        {
            string sql = "delete from " + DBTable + " where visit = " + visit;
            return Sql.DeleteRows(Sql.SqlMacros.QueryCommand(sql, conn, tran), ref err) >= 0;
        }

        /// <summary>
        /// Adds the rows to result keyed by member, so a second row with the same member makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public static bool Load(IDbConnection conn, uint visit, Dictionary<string, DField> result) 
        {
            DField.List_t fs = new DField.List_t();
            bool r = LoadList(Sql.SqlMacros.QueryCommand("select * from " + DBTable + " where visit = " + visit, conn, null), fs);
            if (r) {
                foreach (DField f in fs)
                {
                    result.Add(f.Key, f);
                }
            }
            return r;
        }
    }

    /// <summary>
    /// Same columns as DField, but value holds a string.
    /// </summary>
    public class SField : DBItem<SField>
    {
        public SField(uint svisit, string value, string key)
        {
            @set("visit", svisit);
            @set("value", value);
            @set("member", key);
        }
        public uint Visit { get { return getUInt("visit"); } }
        public string Key { get { return getString("member"); } }
        public string Value { get { return getString("value"); } set { @set("value", value); } }

        public SField()
        {
        }

        public static bool DeleteByVisit(IDbConnection conn, IDbTransaction tran, uint visit, ref string err)
        {
            string sql = "delete from " + DBTable + " where visit = " + visit;
            return Sql.DeleteRows(Sql.SqlMacros.QueryCommand(sql, conn, tran), ref err) >= 0;
        }

        public static bool Load(IDbConnection conn, uint visit, Dictionary<string, SField> result)
        {

            SField.List_t fs = new SField.List_t();
            bool r = LoadList(Sql.SqlMacros.QueryCommand("select * from " + DBTable + " where visit = " + visit, conn, null), fs);
            if (r)
            {
                foreach (SField f in fs){
                    result.Add(f.Key, f);
                }
            }
            return r;
        }
    }

    /// <summary>
    /// Joins 'name':'value' pairs inside braces using single quotes. Order: GeneralFields,
    /// UIntFields, datePCP, the nurse name, SFields, DFields, then hygiene entries from the service
    /// plan.
    /// </summary>
    public string ToJSON()
    {
        string result = "{";
        List<string> items = new List<string>();

        foreach (string field in GeneralFields)
            items.Add(FieldToJSON(field, getString(field)));

        foreach (string field in UIntFields)
            items.Add(FieldToJSON(field, (getUInt(field) - 1).ToString()));

        string datePCP = "datePCP";
        // datePCP goes through DTime.ToMMddyyyy with "/" as separator.
        items.Add(FieldToJSON(datePCP, DTime.ToMMddyyyy(getDate(datePCP), "/")));

        items.Add(FieldToJSON("nurse", Nurse.FindName(NurseId)));
        
        items.AddRange(SFields.Select(field => FieldToJSON(field.Key, field.Value.Value)));

        foreach (var field in DFields)
        {
            // Members matching DFieldPrefixes are 1-based like UIntFields and sent one less; other
            // DFields are sent as stored.
            if (IsDField(field.Key))
                items.Add(FieldToJSON(field.Key, (field.Value.Value - 1).ToString()));
            else
                items.Add(FieldToJSON(field.Key, field.Value.Value.ToString()));
        }
        //
        // hygiene from careplan
        //
        Client client = Client.Get(ClientId);
        // The service plan is looked up for the single visit date; a missing client or plan adds
        // no hygiene entries.
        DateTime visitDate = Date;
        if (client != null)
        {
            ServicePlan plan = client.GetServicePlan(visitDate, visitDate);
            Dictionary<string, uint> schedule = new Dictionary<string, uint>();
            if (plan != null)
            {
                foreach (var care in plan.TypedCareItems.Values)
                {
                    // Each care item whose type's SV code starts with hyg_ and whose schedule is
                    // non-empty and not "4" is added under that code with value "1".
                    if (Care.CareType.Items[care.TypeId].SV.StartsWith("hyg_") && care.Schedule.Length > 0 && care.Schedule != "4")
                    {
                        items.Add(FieldToJSON(Care.CareType.Items[care.TypeId].SV, "1"));
                    }
                }
            }
        }
        result += string.Join(",", items);
        result += "}";

        return result;
    }

    private string FieldToJSON(string name, string value)
    {
        // Single quotes in values are doubled and null becomes an empty string; names are inserted
        // unchanged.
        return string.Format("'{0}':'{1}'", name, value == null ? "" : value.Replace("'", "''"));
    }
}
