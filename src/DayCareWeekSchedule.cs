/*
 * Holds a weekly day-care visit plan: two seven-character code strings indexed by DayOfWeek
 * (Sunday at 0), where a space means no visit, plus weekday limits, a monthly limit, Sunday flags
 * and a Saturday option. The text members turn plan codes into visit lengths and times through
 * Versions.Current.VisitTimes. A schedule is bound to either a ClientState or an Operation, and
 * Copy keeps that binding while duplicating the values. Load reads rows and attaches each schedule
 * to the operation whose id matches its operation column. Save writes only when an Operation is
 * attached: it updates when an id is set and inserts otherwise. The Sunday flags are stored as one
 * bit sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

public class DayCareWeekSchedule : Sql.IdObject<DayCareWeekSchedule>
{
    /// <summary>
    /// Two nulls compare equal, and a null first argument with a non-null second gives false;
    /// otherwise IsEqual decides.
    /// </summary>
    public static bool Compare(DayCareWeekSchedule s1, DayCareWeekSchedule s2)
    {
        if (s1 != null)
            return s1.IsEqual(s2);
        else
            return s2 == null;
    }


    public string Text()
    {
        return text_;
    }

    public void SetText(string t)
    {
        text_ = t;
    }
    /// <summary>
    /// Equality is by Description text, so schedules with the same plan codes, limits and day
    /// options match whatever their id, operation, text or changed flag.
    /// </summary>
    public bool IsEqual(DayCareWeekSchedule s)
    {
        if (s == null)
            return false;

        if (s.Description() == Description())
            return true;

        return false;

    }
    /// <summary>
    /// Set only by the ClientState constructor; Copy() falls back to it when no operation is
    /// attached.
    /// </summary>
    ClientState state = null;
    /// <summary>
    /// Save writes nothing unless this is set; Load sets it for rows whose operation id is in the
    /// given dictionary.
    /// </summary>
    Operation operation_ = null;
    /// <summary>
    /// Comes from the constructor or from the operation column in Read; Load uses it as the key
    /// into the operation dictionary.
    /// </summary>
    uint operId_ = 0;
    /// <summary>
    /// Only stored and returned by SetChanged and WasChanged; neither Save nor the private Copy
    /// touches it.
    /// </summary>
    bool changed_ = false;
    string text_ = "";

    /// <summary>
    /// The index comes from DayOfWeek, so Sunday is 0. A blank code gives null, otherwise the
    /// one-character code; for example, Monday with plan " 2     " returns "2".
    /// </summary>
    public string Planned(DateTime dt)
    {
        int dayIdx = (int)dt.DayOfWeek;

        return WeekPlan(dayIdx).Trim().Length == 0 ? null : WeekPlan(dayIdx);
    }

    public DayCareWeekSchedule(ClientState cs)
    {
        state = cs;
    }
    public DayCareWeekSchedule(Operation oper)
    {
        operId_ = oper == null? 0 : oper.Id;
        operation_ = oper;
    }
    public DayCareWeekSchedule()
    {
    }
    public uint OperId
    {
        get
        {
            return operId_;
        }
    }
    /// <summary>
    /// Shown in Description and persisted; nothing here checks that the minimum is not above the
    /// maximum.
    /// </summary>
    uint weekDaysMin_ = 0;
    uint weekDaysMax_ = 0;
    uint monthDaysMax_ = 0;

    bool useSunday_ = false;
    bool lastSunday_ = false;
    bool birthdaySunday_ = false;
    bool oneSunday_ = false;
    bool twoSunday_ = false;
    bool threeSunday_ = false;

    /// <summary>
    /// Read casts the stored number straight to the enum, so a value outside its members is kept as
    /// is.
    /// </summary>
    SaturdayUse saturday_ = SaturdayUse.None;

    /// <summary>
    /// One to Three are counts that DurationsPerWeek adds as extra days per month; All is 100,
    /// which puts it outside that 1 to 3 range.
    /// </summary>
    public enum SaturdayUse
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        All = 100
    }

    /// <summary>
    /// Bit values that match the sum built by UseSundayUINT and the single values used by the
    /// Sunday property.
    /// </summary>
    public enum UseSundayType
    {
        UseSunday = 1,
        LastSunday = 2,
        BirthdaySunday = 4,
        OneMonthSunday = 8,
        TwoMonthSunday = 16,
        ThreeMonthSunday = 32
    }

    /// <summary>
    /// Counts weekdays with a non-blank plan code, e.g. "  1 1  " gives "2 day(s) per week (Tue,Thu)";
    /// an empty plan gives "".
    /// </summary>
    public string DaysPerWeek
    {
        get
        {
            List<DayOfWeek> days = new List<DayOfWeek>();
            List<string> daystr = new List<string>();

            string ret = "";
            for (int i = 0; i < 7; i++)
            {
                // Indexes weekPlan_ directly, so the plan must stay seven characters; Read and the
                // field default keep it at that length.
                if(weekPlan_[i] != ' ' && !days.Contains((DayOfWeek)i)) 
                {
                    days.Add((DayOfWeek)i);
                    daystr.Add(DTime.WeekDayNames3[i]);
                }
            }
            ret = days.Count == 0 ? "" :
                        days.Count + " day(s) per week (" + string.Join(",", daystr.ToArray()) + ")";
            return ret;
        }
    }

    /// <summary>
    /// Gives the same count as DaysPerWeek without the day names, for example "2 day(s)", and ""
    /// for an empty plan.
    /// </summary>
    public string DaysPerWeekCount
    {
        get
        {
            List<DayOfWeek> days = new List<DayOfWeek>();
            List<string> daystr = new List<string>();

            string ret = "";
            for (int i = 0; i < 7; i++)
            {
                if (weekPlan_[i] != ' ' && !days.Contains((DayOfWeek)i))
                {
                    days.Add((DayOfWeek)i);
                    daystr.Add(DTime.WeekDayNames3[i]);
                }
            }
            ret = days.Count == 0 ? "" : days.Count + " day(s)";
            return ret;
        }
    }
    /// <summary>
    /// Adds up the visit length of each day whose code VisitTimes resolves, so two days of 9:00 to
    /// 14:00 give 10 hours. With full set, it also appends the extra days per month that the Sunday
    /// and Saturday options imply, each valued at one day's length.
    /// </summary>
    public string DurationsPerWeek(ClientState cs, bool full=false)
    {
        TimeSpan hours = TimeSpan.Zero;
        TimeSpan dayUnit = TimeSpan.Zero;

        bool sunday_set = false;
        bool saturday_set = false;
        for (int i = 0; i < 7; i++)
        {
            // Appending "" turns the char into a one-character string. A blank day passes " "
            // untrimmed, whereas TimesPerDay trims it first.
            TimeSpan[] sc = Versions.Current.VisitTimes(weekPlan_[i] + "", cs);
            if (sc == null)
                continue;

            hours += sc[1] - sc[0];
            // The day unit is the length of the first resolvable day, taken in Sunday-to-Saturday
            // order; it is not an average.
            if(dayUnit == TimeSpan.Zero)
                dayUnit = sc[1] - sc[0];

            if (i == 0)
                sunday_set = true;
            if (i == 6)
                saturday_set = true;
        }

        int extraDays = 0;

        // Extra Sundays count only when Sunday is not already scheduled and some day has a length.
        // Last, Birthday and One together add one day; TwoSunday adds 2 and ThreeSunday adds 3,
        // and these add up, so One plus Three gives 4. UseSunday adds nothing here.
        if (!sunday_set && dayUnit != TimeSpan.Zero)
        {
            if ((LastSunday || BirthdaySunday) || OneSunday)
                extraDays++;
            if (TwoSunday)
                extraDays += 2;
            if (ThreeSunday)
                extraDays += 3;
        }
        if(!saturday_set && dayUnit != TimeSpan.Zero)
        {
            // Saturday counts 1 to 3 add that many days; None and All (100) add nothing.
            if (Saturday > 0 && Saturday <= 3)
                extraDays += (int)Saturday;
        }




        var per = DTime.ToTime(hours) + "hr";

        if (full && extraDays > 0)
        {
            // For example, Saturday Two with a 5-hour day unit gives 2 × 5 = 10 extra hours, which
            // are appended as per month.
            TimeSpan extraTime = TimeSpan.FromHours(extraDays * dayUnit.TotalHours);
            per += " (+" + DTime.ToTime(extraTime) + "hr per month)";
        }

        return per;
    }

    /// <summary>
    /// Lists each scheduled day's visit length, e.g. "Mon - 5hr ; Wed - 5hr"; each list holds one
    /// entry because each day has one code.
    /// </summary>
    public string DurationsPerDay(ClientState cs)
    {
        Dictionary<int, List<string>> sForDays = new Dictionary<int, List<string>>();

        for (int i = 0; i < 7; i++)
        {
            TimeSpan[] sc = Versions.Current.VisitTimes(weekPlan_[i] + "", cs);
            if (sc == null)
                continue;

            // Element 0 of the VisitTimes pair is the start and element 1 the end, so the length
            // is their difference.
            var per = DTime.ToTime(sc[1] - sc[0]) + "hr";

            if (!sForDays.ContainsKey(i))
                sForDays[i] = new List<string>();

            sForDays[i].Add(per);
        }

        List<string> perday = new List<string>();

        foreach (var idx in sForDays.Keys)
        {
            perday.Add(DTime.WeekDayNames3[idx] + " - " + string.Join(" + ", sForDays[idx].ToArray()));
        }

        return string.Join(" ; ", perday.ToArray());
    }
    /// <summary>
    /// Uses the same per-day grouping as DurationsPerDay, but shows each day's start and end as
    /// AM/PM times joined by " - ".
    /// </summary>
    public string TimesPerDay(ClientState cs)
    {
        Dictionary<int, List<string>> sForDays = new Dictionary<int, List<string>>();

        for (int i = 0; i < 7; i++)
        {
            // The code is trimmed, so a blank day reaches VisitTimes as an empty string rather
            // than a space.
            string s = (weekPlan_[i] + "").Trim();
            TimeSpan[] sc = Versions.Current.VisitTimes(s, cs);
            if (sc == null)
                continue;

            if (!sForDays.ContainsKey(i))
                sForDays[i] = new List<string>();


            var per = DTime.ToPM_AM_Time(sc[0]) + " - " + DTime.ToPM_AM_Time(sc[1]);

            sForDays[i].Add(per);
        }

        List<string> perday = new List<string>();

        foreach (var idx in sForDays.Keys)
        {
            perday.Add(DTime.WeekDayNames3[idx] + " - " + string.Join(" + ", sForDays[idx].ToArray()));
        }

        return string.Join(" ; ", perday.ToArray());
    }

    /// <summary>
    /// Joins the set flags in the fixed order Last, All, Birthday, One, Two, Three. Trimming commas
    /// and spaces drops the trailing ", ", so Last plus One gives "Last, One" and no flags give "".
    /// </summary>
    public string SundaysInfo
    {
        get
        {
            string ret = LastSunday ? "Last, " : "";
            ret += this.UseSunday ? "All, " : "";
            ret += this.BirthdaySunday ? "Birthday, " : "";
            ret += this.OneSunday ? "One, " : "";
            ret += this.TwoSunday ? "Two, " : "";
            ret += this.ThreeSunday ? "Three, " : "";

            ret = ret.Trim(new char[] { ',', ' ' });

            return ret;
        }
    }
    public string SaturdaysInfo
    {
        get
        {
            // At most one comparison matches, so the result is a single word; a stored value
            // outside the enum gives "".
            string ret = saturday_ == SaturdayUse.None ? "NONE" : "";
            ret += saturday_ == SaturdayUse.All ? "ALL" : "";
            ret += saturday_ == SaturdayUse.One ? "One" : "";
            ret += saturday_ == SaturdayUse.Two ? "Two" : "";
            ret += saturday_ == SaturdayUse.Three ? "Three" : "";
            return ret;
        }
    }

	/// <summary>
	/// Builds four lines: a day header with the weekday limits, the plan codes spaced to line up
	/// under the header followed by the monthly maximum, the pss codes, then the Sunday and
	/// Saturday summaries. IsEqual compares this text.
	/// </summary>
	public string Description()
    {
        string ret = "";
        ret += " Su Mo Tu We Th Fr Sa | ";
        ret += string.Format("Week Days:{0}-{1} |", weekDaysMin_, weekDaysMax_);
        string wp = "";
        for (int i = 0; i < 7; i++)
        {
            wp += " " + weekPlan_[i] + " ";
        }
        wp += string.Format(" | Month Days:{0}  |", monthDaysMax_);

        string ps = "";
        for (int i = 0; i < 7; i++)
        {
            ps += " " + pss_[i] + " ";
        }


        string wp_sun = "Sundays: " + SundaysInfo;
        string wp_sat = "Saturdays: " + SaturdaysInfo;



        return (ret + "\n" + wp + "\n" + ps + "\n" + wp_sun + "; " + wp_sat);
    }


    /// <summary>
    /// The new instance is bound to the given operation. The private Copy transfers the plan values
    /// but not the id or the changed flag.
    /// </summary>
    public DayCareWeekSchedule Copy(Operation o)
    {
        DayCareWeekSchedule ret = null;

        ret = new DayCareWeekSchedule(o);
        Copy(ret);
        return ret;
    }
    public DayCareWeekSchedule Copy(ClientState cs)
    {
        DayCareWeekSchedule ret = null;

        ret = new DayCareWeekSchedule(cs);
        Copy(ret);
        return ret;
    }

    /// <summary>
    /// Prefers the attached operation; without one, the copy is bound to state, which may be null.
    /// </summary>
    public DayCareWeekSchedule Copy()
    {
        if (operation_ != null)
        {
            return Copy(operation_);
        }
        return Copy(state);
    }

    /// <summary>
    /// Strings are shared, but SetWeekPlan and SetPSS build new strings, so editing one copy's
    /// codes leaves the other unchanged.
    /// </summary>
    private void Copy(DayCareWeekSchedule s)
    {
        s.useSunday_= useSunday_;
        s.lastSunday_ = lastSunday_;
        s.birthdaySunday_ = birthdaySunday_;
        s.oneSunday_  = oneSunday_;
        s.twoSunday_  = twoSunday_;
        s.threeSunday_ = threeSunday_;

        s.weekDaysMax_ = weekDaysMax_;
        s.weekDaysMin_ = weekDaysMin_;
        s.weekPlan_ = weekPlan_;
        s.pss_ = pss_;
        s.monthDaysMax_ = monthDaysMax_;

        s.text_ = text_;
        s.saturday_ = saturday_;
    }

    public bool WasChanged()
    {
        return changed_;
    }
    public void SetChanged(bool b)
    {
        changed_ = b;
    }
    public ClientState State()
    {
        return state;
    }
    /// <summary>
    /// A schedule with id 0 returns true without touching the database.
    /// </summary>
    public bool Remove(IDbConnection conn, IDbTransaction tran, ref string error)
    {
        bool ret = true;

        if (id_ != 0)
        {
            ret = Sql.ExecuteOnRow(SqlMacros.QueryCommand("delete from schedule_daycare_week where id = " + id_, conn, tran), ref error);
        }
        return ret;
    }
    /// <summary>
    /// Returns false without writing when no operation is attached. After an insert it stores
    /// LAST_INSERT_ID as the id, so a later Save updates that row. The format placeholders are
    /// numbered out of order, so a column and its argument must be changed together.
    /// </summary>
    public bool Save(IDbConnection conn, IDbTransaction tran, ref string error)
    {
        string cmdstr = "";
        if (operation_ != null)
        {
            if (id_ != 0)
            {
                cmdstr = string.Format(
                      "UPDATE schedule_daycare_week set text={9}, monthDaysMax={7},weekDaysMin={0}, weekDaysMax={1}, sundayUse={2}, pss={3}, weekPlan={4}, operation={5},saturdayUse={8} WHERE id = {6}",
                    weekDaysMin_, weekDaysMax_, UseSundayUINT, SqlMacros.SqlValue(pss_), SqlMacros.SqlValue(weekPlan_), operation_.Id, id_, monthDaysMax_,(uint)saturday_, 
                    SqlMacros.SqlValue(text_));

                return Sql.ExecuteOnRow(SqlMacros.QueryCommand(cmdstr, conn, tran), ref error);
            }
            else
            {
                cmdstr = string.Format(
                     "INSERT INTO schedule_daycare_week(monthDaysMax,weekDaysMin,weekDaysMax,sundayUse,pss,weekPlan,operation,text,saturdayUse) values({6},{0},{1},{2},{3},{4},{5},{7},{8}); SELECT LAST_INSERT_ID();",
                    weekDaysMin_, weekDaysMax_, UseSundayUINT, SqlMacros.SqlValue(pss_), SqlMacros.SqlValue(weekPlan_), operation_.Id, monthDaysMax_, SqlMacros.SqlValue(text_), (uint)saturday_);

                long newId = 0;
                if (Sql.InsertRow(SqlMacros.QueryCommand(cmdstr, conn, tran), ref newId, ref error))
                {
                    id_ = (uint)newId;
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// With clientIds given, a join keeps only schedules of those clients' operations. Rows whose
    /// operation is not in result are read but not attached, and a later row for the same operation
    /// replaces the earlier Schedule.
    /// </summary>
    public static bool Load(IDbConnection conn, CMN.DBItem<Operation>.Dict_t result, List<uint> clientIds = null)
    {
            string query = "select * from schedule_daycare_week";
            if (clientIds != null)
            {
                query = "select w.* from schedule_daycare_week w inner join operations o on o.id=w.operation where o.client in (" + string.Join(",", clientIds.Select(x => x.ToString())) + ")";
            }
        Sql.BaseObject<DayCareWeekSchedule>.List_t lst = new Sql.BaseObject<DayCareWeekSchedule>.List_t();
        bool ret = Sql.BaseObject<DayCareWeekSchedule>.LoadList(CMN.DB.Select(query, conn), lst);

        if (ret)
        {
            foreach (DayCareWeekSchedule s in lst)
            {
                if (result.ContainsKey(s.OperId))
                {
                    s.operation_ = result[s.OperId];
                    result[s.OperId].Schedule = s;
                }
            }
        }
        return ret;
    }
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        return true;
    }
    /// <summary>
    /// Any exception gives false, possibly after some fields are already filled.
    /// </summary>
    public override bool Read(System.Data.IDataReader r)
    {
        try
        {
            Sql.ReadUInt(r, "operation", ref operId_);

            Sql.ReadUInt(r, "id", ref id_);
            Sql.ReadUInt(r, "weekDaysMin", ref weekDaysMin_, 0);
            Sql.ReadUInt(r, "weekDaysMax", ref weekDaysMax_, 0);
            uint sunday_temp = 0;
            Sql.ReadUInt(r, "sundayUse", ref sunday_temp, 0);
            UseSundayUINT = sunday_temp;
            Sql.ReadUInt(r, "monthDaysMax", ref monthDaysMax_, 0);
            var def = "       ";
            string wp = "";
            Sql.ReadString(r, "weekPlan", ref wp, def);
            // A plan that is not exactly seven characters is replaced by seven spaces, so per-day
            // indexing stays in range.
            weekPlan_ = wp.Length == 7 ? wp : def;
            Sql.ReadString(r, "pss", ref wp, def);
            pss_ = wp.Length == 7 ? wp : def;
            Sql.ReadString(r, "text", ref text_, "");
            // sunday_temp is reused here as the holder for the Saturday value.
            Sql.ReadUInt(r, "saturdayUse", ref sunday_temp, 0);
            saturday_ = (SaturdayUse)sunday_temp;
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    public uint Saturday
    {
        get
        {
            return (uint)saturday_;
        }
        set
        {
            saturday_ = (SaturdayUse)value;
        }
    }
    /// <summary>
    /// A single-value view. The getter reports the first set flag among All, One, Two, Three (1, 8,
    /// 16, 32) and ignores Last and Birthday. The setter sets only the matching flag and clears the
    /// other three; any other value clears all four, and Last and Birthday are left unchanged.
    /// </summary>
    public uint Sunday
    {
        get
        {
            if (useSunday_) return 1;
            if (oneSunday_) return 8;
            if (twoSunday_) return 16;
            if (threeSunday_) return 32;
            return 0;
            
        }
        set
        {
            useSunday_ = value == 1;
            oneSunday_ = value == 8;
            twoSunday_ = value == 16;
            threeSunday_ = value == 32;
        }
    }
    /// <summary>
    /// Sum of the UseSundayType bits for the set flags; Last plus Two gives 18.
    /// </summary>
    private uint UseSundayUINT
    {
        get
        {
            uint ret = 0; 
            if (useSunday_)
                ret += 1;
            if (lastSunday_)
                ret += 2;
            if (birthdaySunday_)
                ret += 4;
            if (oneSunday_)
                ret += 8;
            if (twoSunday_)
                ret += 16;
            if (threeSunday_)
                ret += 32;
            return ret;
        }
        set
        {
            // Bits above 32 are dropped, then bits are peeled from the highest down. Tracing 18:
            // Three is false; 18 ≥ 16 sets Two and leaves 2; One and Birthday are false; 2 sets
            // Last and leaves 0; Use is false.
            uint v = value % 64;
            threeSunday_ = v >= 32;
            v = v % 32;
            
            twoSunday_ = v >= 16;
            v = v % 16;
            
            oneSunday_ = v >= 8;
            v = v % 8;
            
            birthdaySunday_ = v >= 4;
            v = v % 4;
            
            lastSunday_ = v >= 2;
            v = v % 2;
            
            useSunday_ = v >= 1;
            v = v % 1;

        }
    }
    public bool ThreeSunday
    {
        get
        {
            return threeSunday_;
        }
        set
        {
            threeSunday_ = value;
        }
    }
    public bool TwoSunday
    {
        get
        {
            return twoSunday_;
        }
        set
        {
            twoSunday_ = value;
        }
    }
    public bool OneSunday
    {
        get
        {
            return oneSunday_;
        }
        set
        {
            oneSunday_ = value;
        }
    }
    public bool UseSunday
    {
        get
        {
            return useSunday_;
        }
        set
        {
            useSunday_ = value;
        }
    }
    public bool LastSunday
    {
        get
        {
            return lastSunday_;
        }
        set
        {
            lastSunday_ = value;
        }
    }
    public bool BirthdaySunday
    {
        get
        {
            return birthdaySunday_;
        }
        set
        {
            birthdaySunday_ = value;
        }
    }

    public uint MonthDaysMax
    {
        get
        {
            return monthDaysMax_;
        }
        set
        {
            monthDaysMax_ = value;
        }
    }

    /// <summary>
    /// True only when Sunday holds code 1, 2 or 3 and every other day is blank.
    /// </summary>
    public bool OnlySunday()
    {
        return weekPlan_ == "3      " || weekPlan_ == "1      " || weekPlan_ == "2      ";
    }

    /// <summary>
    /// Day 0 is Sunday; a day outside 0 to 6 throws.
    /// </summary>
    public string WeekPlan(int day)
    {
        return weekPlan_.Substring(day, 1);
    }
    public string PSS(int day)
    {
        return pss_.Substring(day, 1);
    }
    /// <summary>
    /// Only the first character of s is used, so an empty s throws; the plan string is rebuilt
    /// rather than changed in place.
    /// </summary>
    public void SetWeekPlan(int day, string s)
    {
        char[] tmp = weekPlan_.ToCharArray();
        tmp[day] = s[0];
        weekPlan_ = new string(tmp);
    }
    public void SetPSS(int day, string s)
    {
        char[] tmp = pss_.ToCharArray();
        tmp[day] = s[0];
        pss_ = new string(tmp);
    }
    public uint DaysMin
    {
        get
        {
            return weekDaysMin_;
        }
        set
        {
            weekDaysMin_ = value;
        }
    }
    public uint DaysMax
    {
        get
        {
            return weekDaysMax_;
        }
        set
        {
            weekDaysMax_ = value;
        }
    }

    /// <summary>
    /// Seven plan codes indexed by DayOfWeek, where a space means no visit; pss_ below has the same
    /// shape and holds a second code per day.
    /// </summary>
    string weekPlan_ = "       ";
    string pss_ = "       ";
}
