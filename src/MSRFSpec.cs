/*
 * Works out, for one client and the month named by an MSRF, on which days each care type counts as
 * marked. The constructor gathers per-day data into private dictionaries: weight and oxygen
 * reading dates from non-PSS supervisory visits plus the MSRF's own lists, diet care type ids
 * carried forward from visit to visit, and the service plan in force on each day. Marked then
 * checks a care type and a day against that data. Lookups use whole dates, so callers must pass
 * days at midnight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CMN;
using Care;
using DBMapper;
using Sql;
using Y2015Defs;

public class MSRFSpec
{
    private MSRF msrf_ = null;
    private Client client_ = null;
    private BaseObject<CareType>.List_t usedTypes_ = new BaseObject<CareType>.List_t();
    private CareRecord.TypedDateDict_t usedRecords_ = new CareRecord.TypedDateDict_t();
    /// <summary>
    /// Diet care type ids per day of the month, filled only from the first covered visit date
    /// onward.
    /// </summary>
    private Dictionary<DateTime, List<uint>> DietDates = new Dictionary<DateTime, List<uint>>();
    public List<DateTime> WeightDates = new List<DateTime>();
    public List<DateTime> PsOxDates = new List<DateTime>();
    /// <summary>
    /// Service plan in force on each day of the month; where plans overlap, the one later in the
    /// list wins.
    /// </summary>
    private Dictionary<DateTime, ServicePlan> splans_ = new Dictionary<DateTime, ServicePlan>();

    public MSRFSpec(Client c, MSRF msrf, BaseObject<CareType>.List_t usedTypes, CareRecord.TypedDateDict_t usedRecords)
    {
        msrf_ = msrf;
        client_ = c;
        usedTypes_ = usedTypes;
        usedRecords_ = usedRecords;

        DateTime startMonth = new DateTime((int)msrf_.Year, (int)msrf_.Month, 1);
        // Last day of the month at midnight, found by moving to the first of the next month and
        // stepping back one day.
        DateTime endMonth = startMonth.AddMonths(1).AddDays(-1);

        foreach (SVVisit sv in client_.GetSVVisits(startMonth, endMonth))
        {
            if (sv.IsPSS == false)  //PSS Nurse has the vitals recorded on behalf of the PD Nurse
            {
                if (sv.getString("vital7").Length > 0)
                    WeightDates.Add(sv.Date);
                if (sv.getString("vital6").Length > 0)
                    PsOxDates.Add(sv.Date);
            }
        }

        //search the diet items
        List<SVVisit> svList = client_.GetSVVisits(false).Where(sv => sv.IsPSS == false && sv.Date >= startMonth && sv.Date <= endMonth).ToList();
        // The latest visit before the month carries its diet settings into the first days of the
        // month, until the first visit inside the month.
        SVVisit sv2 = client_.GetSVVisits(false).OrderBy(x=>x.Date).LastOrDefault(sv => sv.Date < startMonth);
        Dictionary<DateTime, SVVisit> svDict = new Dictionary<DateTime, SVVisit>();
        if (sv2 != null)
            svDict[sv2.Date] = sv2;
        // Keyed by date, so an in-month visit on the same date replaces an earlier entry.
        foreach (SVVisit sv1 in svList)
            svDict[sv1.Date] = sv1;
        List<DateTime> dateList = svDict.Keys.ToList<DateTime>();
        dateList.Sort();
        for (int i = 0; i < dateList.Count; i++)
        {
            SVVisit sv = svDict[dateList[i]];
            // Each visit covers days up to the day before the next visit. For visits on the 5th
            // and 12th, the first covers the 5th to the 11th and the second covers the 12th to
            // month end.
            DateTime stop = (i == dateList.Count - 1) ? endMonth : svDict[dateList[i + 1]].Date.AddDays(-1);
            for (DateTime dt = startMonth; dt <= stop; dt = dt.AddDays(1))
            {
                // The loop starts at the first of the month, so this keeps only the days on or
                // after the visit itself.
                if (dt >= sv.Date)
                {
                    DietDates[dt] = new List<uint>();
                    //load dietary fields
                    sv.LoadFields(DBUtils.OpenConnection, false);
                    foreach (string key in SVVisit.Diets.Keys)
                    {
                        bool d = sv.DFields.ContainsKey(key) && sv.DFields[key].Value == 1;
                        // Keys are expected as "diet_N". For "diet_3" the id is 3 + 1002 = 1005,
                        // and ids above 5 are skipped. A suffix that is not a number makes Convert
                        // throw.
                        uint typeId = Convert.ToUInt32(key.Replace("diet_", ""));
                        if (typeId > 5)
                            continue;
                        typeId += 1002;

                        if (d)
                            DietDates[dt].Add(typeId);
                        else
                            DietDates[dt].Remove(typeId);
                    }
                }
            }
        }


        // Appended without de-duplication. Only Contains is used later, so repeats do no harm.
        WeightDates.AddRange(msrf_.WeightDates);
        PsOxDates.AddRange(msrf_.OxyhenDates);


        List<ServicePlan> spList = new List<ServicePlan>();
        foreach (ServicePlan sp in client_.GetServicePlans(false))
        {
            if (sp != null)
            {
                if (DTime.HasIntersection(sp.Date.Date, sp.DateTo.Date, startMonth, endMonth))
                    spList.Add(sp);
            }
        }
        foreach (ServicePlan sp in spList)
        {
            // Clamps the plan's span to the month, so only days of this month get an entry.
            DateTime startDt = (sp.Date.Date >= startMonth) ? sp.Date.Date : startMonth;
            DateTime endDt = (sp.DateTo.Date <= endMonth) ? sp.DateTo.Date : endMonth;
            for (DateTime dt = startDt; dt <= endDt; dt = dt.AddDays(1))
            {
                splans_[dt] = sp;
            }
        }

    }
    /// <summary>
    /// Returns true at the first rule that matches, tried in this order: the type's global schedule
    /// is "*", the day's service plan schedules the type as "*", one of the always-marked items or
    /// meal types, weight or oxygen items on a day with a reading, or a diet id listed for that
    /// day.
    /// </summary>
    public bool Marked(Care.CareType ct, DateTime dt)
    {
        bool ret = false;
        // An exact key match is needed, so a day with a time part finds no plan.
        ServicePlan splan = splans_.ContainsKey(dt) ? splans_[dt] : null;
        bool isPredefined = splan != null && splan.TypedCareItems.ContainsKey(ct.Id) && splan.TypedCareItems[ct.Id].Schedule == "*";
        if (Care.CareType.Items[ct.Id].Schedule == "*")
            return true;
        else if (ret == false && isPredefined)
            return true;
        else if (ct.Id == Versions.Current.EncouragingProperHygiene() )
            return true;
        else if (ct.Id == Versions.Current.RecordWeightCareItem() && WeightDates.Contains(dt))
            return true;
        else if (ct.Id == Versions.Current.FootObservationItem())
            return true;
        else if (ct.Id == Versions.Current.PsOxCareItem() && PsOxDates.Contains(dt))
            return true;
        else if (ct.Id == (uint)Care.CareType.IDs.MealsOnSite || ct.Id == (uint)Care.CareType.IDs.MealsSnack)
            return true;
        else if (DietDates.ContainsKey(dt) && DietDates[dt].Contains(ct.Id))
            return true;
        else
            return false;
    }

}
