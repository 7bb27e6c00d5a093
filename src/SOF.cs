/*
 * Builds a transport order form for a day-care client from the client, its current state and
 * company settings. Create fills the header fields, then walks the seven days of the week
 * schedule. It groups days with the same one-letter plan into ShiftInfo entries in Shifts, each
 * with visit times, meal flags and a first visit day. Mobilities maps the letters of MobilityCodes
 * to display names.
 */
using System;
using System.Collections.Generic;
using Sql;
using TELBELIA.DomainModel.Common;
using CMN;
using cmn = CMN.cmn;
using TELBELIA.DomainModel.DataModel;

public class SOF
{
    public static SOF Create(Client client, ClientState state, DateTime dt) 
    {
        SOF sof = new SOF();
        sof.client_ = client.Id;
        sof.Name = client.LastName + ", " + client.FirstMidName;
        // Falls back to the current user's name when the company's transport manager is null or
        // empty.
        sof.ManagerName = Company.Current.TransportManager != null && Company.Current.TransportManager.Length > 0 ? Company.Current.TransportManager : CMN.User.Current.Name;
        sof.ManagerPhone = Company.Current.Phone;
        sof.ManagerFax = Company.Current.Fax;
        sof.Email = Company.Current.EMail;
        sof.dSchedule = client.GetScheduleFromDate(state).Date;
        sof.dSigned = dt;
        DayCareWeekSchedule schedule = state.Schedule;
        if (schedule != null)
        {
            // d serves both as the index into days and as a DayOfWeek, since both count from
            // Sunday as 0.
            for (int d = 0; d < 7; d++)
            {
                string plan = schedule.WeekPlan(d);
                plan = plan.Trim();
                // Only single-character plans with visit times count as shifts; blank, longer or
                // unknown entries are skipped, so those days get no transport.
                TimeSpan[] visitTimes = plan.Length == 1 ? Versions.Current.VisitTimes(plan, state) : null;
                if (visitTimes != null)
                {
                    ShiftInfo si;
                    if (!sof.Shifts.ContainsKey(plan))
                    {
                        si = new ShiftInfo();
                        si.Shift = plan;
                        // visitTimes[0] feeds Apointment and [1] feeds Return; e.g. 9:30 and 17:15
                        // set both Breakfast (hour 9 <= 10) and Supper (hour 17 >= 17), while
                        // 11:00 to 16:45 sets neither.
                        si.Breakfast = visitTimes[0].Hours <= 10;
                        si.Supper = visitTimes[1].Hours >= 17;
                        si.Apointment = DTime.ToPM_AM_Time(visitTimes[0]);
                        si.Return = DTime.ToPM_AM_Time(visitTimes[1]);
                        sof.Shifts.Add(plan, si);
                    }
                    // Days with the same plan share one entry: "A" on Monday and Wednesday gives
                    // WeekDaysCount 2 and WeekDaysText "Mon Wed"; FirstDay is recomputed after
                    // each added day, so it reflects every day seen so far.
                    si = sof.Shifts[plan];
                    si.WeekDaysCount++;
                    si.WeekDaysText = (si.WeekDaysText + " " + days[d]).Trim();
                    si.WeekDays.Add((DayOfWeek)d);
                    si.DefaultFirstVisitDay(sof.dSigned, sof.dSchedule);
                }
            }
        }
        sof.Mobility = "A";
        sof.RoundTrip = true;
        sof.Type = Types.Renewal;
        sof.UsePublic = false;
        sof.UseNoReason = DefaultReason; 
        return sof;
    }

    public bool IsNew { get { return Type == Types.New; } }
    public bool IsRenewal { get { return Type == Types.Renewal; } }
    public bool IsChange { get { return Type == Types.Change; } }
    public enum Types
    {
        New = 1,
        Renewal = 2,
        Change = 3
    }
    public class ShiftInfo
    {
        public string Shift;
        public uint WeekDaysCount;
        public string WeekDaysText;
        public string Apointment;
        public string Return;
        public bool Breakfast = false;
        public bool Supper = false;
        public List<DayOfWeek> WeekDays = new List<DayOfWeek>();
        public DTime FirstDay = null;
        /// <summary>
        /// Counts five weekdays past the signing date, skipping Saturdays and Sundays, moves to the
        /// schedule date if that is later, then steps forward to the first day in WeekDays. Signed
        /// on a Friday, the count lands on the next Friday; with only Tuesday in WeekDays, FirstDay
        /// is the Tuesday after. WeekDays must hold at least one day, as Create ensures by adding
        /// before each call.
        /// </summary>
        public void DefaultFirstVisitDay(DateTime signed, DateTime schedule){
            
            DateTime first = signed;
            int i = 5;
            while (i > 0){
                first = first.AddDays(1);
                if (first.DayOfWeek != DayOfWeek.Saturday && first.DayOfWeek != DayOfWeek.Sunday)
                    i--;
            }

            if (schedule > first)
                first = schedule;

            while (!WeekDays.Contains(first.DayOfWeek))
                first = first.AddDays(1);
            FirstDay = new DTime(first);
        }
    }
    public void ToArchive()
    {
        string arhiv = "<SOF>";
        arhiv += "<Client>" + client_.ToString() + "</Client>";
        arhiv += "<Name>" + Name + "</Name>";
        arhiv += "</SOF>";
        
    }
    
    public uint client_ = 0;
    public string Name = "";
    public DateTime dSchedule;
    public DateTime dSigned = DateTime.Now;
    
    public string Mobility = "";
    public bool RoundTrip = true;
    
    public Types Type = Types.Renewal;
    public bool UsePublic = false;
    public string UseNoReason = "";
    
    public string ManagerName = "";
    public string ManagerPhone = "";
    public string ManagerFax = "";
    public string Email = "";
    
    public string Comment = "";
    public Dictionary<string, ShiftInfo> Shifts = new Dictionary<string, ShiftInfo>();
    
    public static string[] days = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

    public static string DefaultReason = "No public transportation is coming to Adult Care Center";

    /// <summary>
    /// Built once by pairing each letter of MobilityCodes with the name at the same position, so
    /// "A" is "Ambulatory" and "G" is "Escort"; changes to MobilityCodes are not seen once mob is
    /// set.
    /// </summary>
    public static Dictionary<string, string> Mobilities
    {
        get {
            if (mob == null)
            {
                mob = new Dictionary<string, string>();
                string[] names = 
                {
                    "Ambulatory", "W/C", "Electric Wheelchair", "Wheelchair Transferavble", "Oversized wheelchair",
                    "Stretcher", "Escort"
                };
                string codes = MobilityCodes;

                for (int n = 0; n < codes.Length; n++)
                {
                    mob.Add(codes.Substring(n, 1), names[n]);
                }
            }
            return mob;
        }
    }
    private static Dictionary<string, string> mob = null;
    public static string MobilityCodes = "ABCDEFG";

    public SOF()
    {
    }
}
