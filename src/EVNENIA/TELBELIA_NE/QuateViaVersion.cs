/*
 * Site settings for the QuateVia center, given to the Versions base. Three item methods return 0
 * and the others return fixed care item ids. VisitTimes turns shifts "1" to "3" into start and end
 * times, with part-day clients ending three hours after the start instead of five. Any other code,
 * including "V", gives null. The legend gives the same windows as text.
 */
using System;

namespace EVNENIA.TELBELIA_NE
{
    /// <summary>
    /// Site settings for this center. The values are the same as ChineseVersion, but each class
    /// holds its own copy, so a change to one does not carry over to the other.
    /// </summary>
    public class QuateViaVersion : Versions
    {
        public override uint EncouragingProperHygiene()
        {
            return 0;
        }

        public override uint WalkerAssistanceItem()
        {
            return 0;
        }

        public override uint SkinObservationItem()
        {
            return 0;
        }

        public override uint FootObservationItem()
        {
            return 0x0330;
        }

        public override uint RecordWeightCareItem()
        {
            return 0x0342;
        }

        public override uint PsOxCareItem()
        {
            return 0x4cc;
        }

        public override uint[] ReportCareItems()
        {
            // Each call returns a new array, so changing it has no effect on later calls.
            return new uint[] { 0x04cf, 0x4d0, 0x4d1 };
        }

        public override string[] Shifts()
        {
            return new string[] { "1", "2", "3" };
        }

        public override string[] AllShifts()
        {
            // Shifts plus "V"; VisitTimes has no window for "V".
            return new string[] { "1", "2", "3", "V" };
        }

        /// <summary>
        /// For example, shift "1" gives 9:00 to 14:00 for a full day and 9:00 to 12:00 for a part
        /// day. The state is read only for shifts "1" to "3", so it must be non-null there, and an
        /// unknown shift returns null.
        /// </summary>
        public override TimeSpan[] VisitTimes(string shift, ClientState state)
        {
            TimeSpan[] tsArray = new TimeSpan[] { TimeSpan.Zero, TimeSpan.Zero };

            switch (shift)
            {
                case "1":
                    tsArray[0] = new TimeSpan(9, 0, 0);
                    tsArray[1] = state.IsPartDay ? new TimeSpan(12, 0, 0) : new TimeSpan(14, 0, 0);
                    return tsArray;

                case "2":
                    tsArray[0] = new TimeSpan(10, 0, 0);
                    tsArray[1] = state.IsPartDay ? new TimeSpan(13, 0, 0) : new TimeSpan(15, 0, 0);
                    return tsArray;

                case "3":
                    tsArray[0] = new TimeSpan(12, 0, 0);
                    tsArray[1] = state.IsPartDay ? new TimeSpan(15, 0, 0) : new TimeSpan(17, 0, 0);
                    return tsArray;

            }
            // Every code other than "1", "2" or "3" ends here.
            return null;
        }

        public override string ScheduleLegend()
        {
            return "'H' - PSS, '1' - 9am-2pm, '2' - 10am-3pm, '3' - 12pm-5pm\nSundays: 'A' - All, 'L'-Last, 'B' - Birthday Party\nSaturdays: 'A' - All";
        }
    }
}
