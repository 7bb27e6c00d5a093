/*
 * Loads medication profiles and their medication records. Load reads the profiles, then reads all
 * their records in one call and hands each profile its own. The properties map to named columns
 * through the base record's getters and setters. ChangesInInterval lists the distinct dates on
 * which a client's medication rows were recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMN;
using DBMapper;


public class MedProfile : CMN.DBItem<MedProfile>
{
    /// <summary>
    /// BETWEEN includes both bounds. Returns an empty array when the query fails or nothing
    /// matches.
    /// </summary>
    public static DateTime[] ChangesInInterval(DateTime from, DateTime to, uint client)
    {
        List<DateTime> res = new List<DateTime>();
        string query = "select distinct date " +
                       " from client_medication where client={0} and date between {1} and {2}";
        query = string.Format(query, client, CMN.DB.Format.Value(from), CMN.DB.Format.Value(to));
        CMN.DBItem<DBRecord.Item>.List_t list = new CMN.DBItem<DBRecord.Item>.List_t();
        if (CMN.DBItem<DBRecord.Item>.LoadList(CMN.DB.Select(query, DBUtils.OpenConnection), list))
        {
            foreach (DBRecord.Item i in list) res.Add(i.getDate("date").Date);
        }
        return res.ToArray();
    }

    CMN.DBItem<MedicationRecord>.List_t records_ = new CMN.DBItem<MedicationRecord>.List_t();
    public CMN.DBItem<MedicationRecord>.List_t Records
    {
        get { return records_; }
    }

    /// <summary>
    /// Groups records by "name, dose, route", sorts the group keys, and keeps the original order
    /// within each group. The same medication at two doses forms two adjacent groups.
    /// </summary>
    public CMN.DBItem<MedicationRecord>.List_t SortedRecords
    {
        get
        {
            CMN.DBItem<MedicationRecord>.List_t res = new CMN.DBItem<MedicationRecord>.List_t();
            Dictionary<string, CMN.DBItem<MedicationRecord>.List_t> byMed = new Dictionary<string, CMN.DBItem<MedicationRecord>.List_t>(); 
            foreach (MedicationRecord r in records_)
            {
                string ind = r.Name + ", " + r.Dose + ", " + r.Route;
                if (!byMed.ContainsKey(ind)) byMed[ind] = new CMN.DBItem<MedicationRecord>.List_t();
                byMed[ind].Add(r);
            }
            List<string> keyList = new List<string>(byMed.Keys);
            keyList.Sort();
            foreach (string key in keyList) res.AddRange(byMed[key]);
            return res;
        }
    }

    public MedProfile() { }

    /// <summary>
    /// items is cleared first. clientId 0 loads every profile. When loading the records fails,
    /// items still holds the profiles with no records and the result is false.
    /// </summary>
    public static bool Load(System.Data.IDbConnection conn, List<MedProfile> items, uint clientId = 0)
    {
        items.Clear();
        string query = "select * from " + DBItem<MedProfile>.DBTable;
        if (clientId != 0) query += " where client = " + clientId; 

        DBItem<MedProfile>.List_t prList = new DBItem<MedProfile>.List_t();
        bool res = DBItem<MedProfile>.LoadList(SqlMacros.QueryCommand(query, conn), prList);
        if (res)
        {
            items.AddRange(prList);

            List<MedicationRecord> records = new List<MedicationRecord>();
            res = MedicationRecord.Load(conn, records, items.Select(x => x.Id).ToList());
            if (res)
            {
                foreach (MedProfile it in items)
                {
                    // Each profile gets only the records whose OwnerId equals its Id, ordered by
                    // name.
                    it.records_.AddRange(records.Where(x => x.OwnerId == it.Id).OrderBy(x => x.Name));
                }
            }
        }
        return res;
    }

    string f_time { get { return "daterecord"; } }
    string f_user { get { return "userrecord"; } }
    string f_owner { get { return "client"; } }
    string f_date { get { return "date"; } }

    public DateTime Date
    {
        // Returns the date part only, dropping any stored time.
        get { return getDate(f_date).Date; }
        set { set(f_date, new DTime(value)); }
    }

    public uint ClientId
    {
        get { return getUInt(f_owner); }
        set { set(f_owner, value); }
    }

    public uint UserRecord
    {
        get { return getUInt(f_user); }
        set { set(f_user, value); }
    }

    public CMN.DTime Time
    {
        get { return getDate(f_time); }
        set { set(f_time, value); }
    }

}
