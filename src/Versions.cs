/*
 * Current chooses one subclass from the company's facility string on first access and caches it.
 * An unmatched facility leaves the cache null, so Current returns null and the check runs again on
 * the next access.
 */
using System;

public abstract class Versions
{
    protected Versions()
    { }
    
    static Versions cur_ = null;
    public static Versions Current
    {
        get
        {
            if (cur_ == null)
            {
                if (Company.Current.Facility == "telbelia" || Company.Current.Facility == "telbelia_bo")
                { cur_ = new EVNENIA.TELBELIA.TELBELIAVersion(); }
                else if (Company.Current.Facility == "telbelia_ah")
                { cur_ = new EVNENIA.TELBELIA_AH.LANVONIXVersion(); }
                else if (Company.Current.Facility == "telbelia_ne")
                { cur_ = new EVNENIA.TELBELIA_NE.QuateViaVersion(); }
                else if (Company.Current.Facility == "telbelia_chi")
                { cur_ = new EVNENIA.TELBELIA_CHI.ChineseVersion(); }
                else if (Company.Current.Facility == "telbelia_cl")
                { cur_ = new EVNENIA.TELBELIA_CL.ClarkstonVersion(); }
            }
            return cur_;
        }
    }


    /// <summary>
    /// Each subclass supplies its own care item ids, shift names, visit times per shift and legend
    /// text.
    /// </summary>
    public abstract uint EncouragingProperHygiene();
    public abstract uint FootObservationItem();
    public abstract uint SkinObservationItem();
    public abstract uint WalkerAssistanceItem();
    public abstract uint RecordWeightCareItem();
    public abstract uint PsOxCareItem();

    public abstract uint[] ReportCareItems();

    public abstract string[] AllShifts();
    public abstract string[] Shifts();
    /// <summary>
    /// DayCareWeekSchedule passes a plan code here, treats null as no visit, and reads element 0 as
    /// the start and element 1 as the end.
    /// </summary>
    public abstract TimeSpan[] VisitTimes(string shift, ClientState state);
    public abstract string ScheduleLegend();
}
