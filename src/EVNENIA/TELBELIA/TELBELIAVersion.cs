/*
 * Supplies fixed TELBELIA values for the overridden Versions members: numeric care item ids, shift
 * codes, visit hours per shift and the schedule legend text. Every method returns constants or
 * values built from them, and none of them keeps state.
 */
using System;

namespace EVNENIA.TELBELIA
{
    /// <summary>
    /// Site settings for TELBELIA: care item numbers, shift codes, visit hours and the schedule
    /// legend.
    /// </summary>
    public class TELBELIAVersion : Versions
    {
        public override uint EncouragingProperHygiene()
        {
            return 1232;
        }

        public override uint SkinObservationItem()
        {
            return 815;
        }

        public override uint WalkerAssistanceItem()
        {
            return 806;
        }

        public override uint FootObservationItem()
        {
            return 816;
        }

        public override uint RecordWeightCareItem()
        {
            return 834;
        }

        public override uint PsOxCareItem()
        {
            return 1229;
        }

        public override uint[] ReportCareItems()
        {
            // A new array is built on each call, so a caller's changes never reach later calls.
            return new uint[] { 1226, 1227, 1228 };
        }

        public override string[] Shifts()
        {
            return new string[] { "1", "2", "3", "4" };
        }

        public override string[] AllShifts()
        {
            // Adds "V" to the Shifts list; VisitTimes has no case for it and returns null.
            return new string[] { "1", "2", "3", "4", "V" };
        }

        public override TimeSpan[] VisitTimes(string shift, ClientState state)
        {
            // The result is [start, end]. A part-day state ends three hours after the start,
            // otherwise five: shift "2" gives 10:00-13:00 or 10:00-15:00.
            TimeSpan[] times = new TimeSpan[] {TimeSpan.Zero, TimeSpan.Zero};
            switch(shift)
            {
                case "1":
                    times[0] = new TimeSpan(9, 0, 0);
                    times[1] = state.IsPartDay ? new TimeSpan(12, 0, 0) : new TimeSpan(14, 0, 0);
                    break;
                case "2":
                    times[0] = new TimeSpan(10, 0, 0);
                    times[1] = state.IsPartDay ? new TimeSpan(13, 0, 0) : new TimeSpan(15, 0, 0);
                    break;
                case "3":
                    times[0] = new TimeSpan(12, 0, 0);
                    times[1] = state.IsPartDay ? new TimeSpan(15, 0, 0) : new TimeSpan(17, 0, 0);
                    break;
                case "4":
                    times[0] = new TimeSpan(13, 0, 0);
                    times[1] = state.IsPartDay ? new TimeSpan(16, 0, 0) : new TimeSpan(18, 0, 0);
                    break;
                // Any other code, including "V", yields null, and state is read only for shifts 1
                // to 4.
                default:
                    times = null;
                    break;
            }
            return times;
        }

        public override string ScheduleLegend()
        {
            // The hours here repeat the full-day windows of VisitTimes by hand, so a change to one
            // needs the same change in the other; the lines are separated by \n.
            return "'H' - PSS, '1' - 9am-2pm, '2' - 10am-3pm, '3' - 12pm-5pm,'4' - 1pm-6pm" + "\n" + 
                   "Sundays: 'A' - All, 'L'-Last, 'B' - Birthday Party" + "\n" +
                   "Saturdays: 'A' - All";
        }
    }
}
