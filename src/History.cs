/*
 * Lists history entry types and gives a lookup from their numbers to their enum names.
 */
using System;
using System.Collections.Generic;

public class History
{
    public enum Types
    {
        User = 1,
        Client = 2,
        Employee = 3,
        PSSVisit = 4,
        RNVisit = 5,
        EMPVisit = 6,
        Letter = 7,
        MIF = 8,
        CCNF = 9,
        MedProfile = 10,
        MedProfileRecord = 11,
        Program = 12,
        Enroll = 13,
        CCP = 14,
        Schedule = 15,
        ScheduleLine = 16,
        Diagnosis = 17,
        DiagnosisRecord = 18,
        SP = 19
    }

    static Dictionary<uint, string> nameDict_ = null;
    public static Dictionary<uint, string> NameDict
    {
        get
        {
            // Built once on first access from every enum value, so 15 maps to "Schedule".
            if (nameDict_ == null)
            {
                nameDict_ = new Dictionary<uint, string>();
                foreach (Types t in Enum.GetValues(typeof(Types)))
                    nameDict_.Add((uint)t, t.ToString());
            }
            return nameDict_;
        }
    }
}
