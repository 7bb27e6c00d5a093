/*
 * Represents emergency-room visits as per-client database records whose fields are read and
 * written by name, with static helpers for reading them. Get and GetSorted flatten date-keyed
 * buckets from a typed storage into one list in ascending date order. LastInfo summarizes only the
 * latest date's visits. Load reads the whole table and appends its rows to a shared client item
 * list.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using ADReg;
using Runner;
using CMN;
using DDB;
using DTM;
using DEMO;

using Profile;
using static Client;

public class EmergencyRoom : DBItem<EmergencyRoom>, IClientItem, IDateItem {
  public static List_t Get(ItemTypedStorage storage, DateTime from, DateTime to) {
    var res = new List_t();
    if(storage != null) {
      // Only buckets dated between from and to come back, and each date key can hold several
      // visits.
      DateItemStorage.Dict_t dict = storage.Get(typeof(EmergencyRoom)).DateItems.Get(from, to);
      List<DateTime> keys = dict.Keys.ToList();
      // Sorting the keys makes the result ascend by date instead of following the dictionary's own
      // order.
      keys.Sort();
      foreach(var key in keys) {
        foreach(EmergencyRoom er in dict[key])
          res.Add(er);
      }	
    }
    return res;
  }
  public static List_t GetSorted(ItemTypedStorage storage) {
    var res = new List_t();
    if(storage != null) {
      var its = storage.Get(typeof(EmergencyRoom)).DateItems;
      List<DateTime> keys = its.Items.Keys.ToList();
      keys.Sort();
      foreach(var key in keys) {
        foreach(EmergencyRoom item in its.Items[key])
          res.Add(item);
      }
    }
    return res;
  }
  public static string LastInfo(ItemTypedStorage storage) {
    string res = "";
    if(storage != null) {
      var its = storage.Get(typeof(EmergencyRoom)).DateItems;
      List<DateTime> keys = its.Items.Keys.ToList();
      if(keys.Count > 0) {
        keys.Sort();
        // After the descending sort, keys[0] is the latest date, so two visits on that day give
        // "A[date], B[date]".
        keys.Reverse();
        foreach(EmergencyRoom er in its.Items[keys[0]]) {
          if(res.Length > 0)
            res += ", ";
          res += er.Hospital + "[" + er.Date.ToMMddyyyy("/") + "]";
        }
      }
    }
    return res;
  }
  public EmergencyRoom() { }
  public EmergencyRoom(uint client, DateTime date, string hospital, string notes) {
    this.Date = date;
    this.ClientId = client;
    this["hospital"] = hospital;
    this["notes"] = notes;
  }
  public DateTime Date { get { return getDate("date").Date; } set { this["date"] = new DTime(value); } }
  public uint ClientId { get { return getUInt("client"); } set { this["client"] = value; } }
  public string Notes { get { return getString("notes"); } }
  public string Hospital { get { return getString("hospital"); } }
  public static bool Load(IDbConnection conn, List<IClientItem> items) {
    var res = new List_t();
    bool ok = LoadList(SqlMacros.QueryCommand("select * from " + DBTable, conn, null), res);
    // Rows are added only if the load succeeded, so a failed load leaves items unchanged.
    if(ok) {
      foreach(EmergencyRoom er in res)
        items.Add(er);
    }
    return ok;
  }
}
