/*
 * Overrides the settings inherited from TELBELIAVersion for the Clarkston site: care item ids,
 * shift codes, visit windows and the schedule legend. Its PsOx id and report item ids differ from
 * those of the other site classes. VisitTimes also has a case "4", 13:00 to 18:00, even though
 * Shifts, AllShifts and the legend list only "1", "2", "3" and "V".
 */
using System;

namespace EVNENIA.TELBELIA_CL
{
    public class ClarkstonVersion : EVNENIA.TELBELIA.TELBELIAVersion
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
            return 0x04cd;
        }

        public override uint[] ReportCareItems()
        {
            // Each call returns a new array, holding ids in a different range from the other
            // sites.
            return new uint[] { 0x04ca, 0x04cb, 0x04cc };
        }

        public override string[] Shifts()
        {
            return new string[] { "1", "2", "3" };
        }

        public override string[] AllShifts()
        {
            // "V" has no visit window; VisitTimes returns null for it.
            return new string[] { "1", "2", "3", "V" };
        }

        /// <summary>
        /// Returns start and end for shifts "1" to "4", ending three hours after the start for a
        /// part-day client and five hours after for a full day, so shift "4" gives 13:00 to 16:00
        /// or 13:00 to 18:00. The state is read only for those codes, and a null state there
        /// throws.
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

                case "4":
                    tsArray[0] = new TimeSpan(13, 0, 0);
                    tsArray[1] = state.IsPartDay ? new TimeSpan(16, 0, 0) : new TimeSpan(18, 0, 0);
                    return tsArray;
            }
            // Reached for "V" or any other unknown code.
            return null;
        }

        public override string ScheduleLegend()
        {
            return "'H' - PSS, '1' - 9am-2pm, '2' - 10am-3pm, '3' - 12pm-5pm\nSundays: 'A' - All, 'L'-Last, 'B' - Birthday Party\nSaturdays: 'A' - All";
        }
    }
}
