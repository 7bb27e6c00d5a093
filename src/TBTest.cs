/*
 * Represents a client's tuberculosis skin test or chest X-ray, kept in generic named fields
 * ("client", "date", "xray", "result") through the DBItem accessors. The static helpers read the
 * TBTest entries in an ItemTypedStorage, which are grouped by date. From them they build an
 * ordered list, a summary of the latest date's entries and the newest X-ray date. Load fills a
 * client item list from the whole table.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;

using CMN;
using static Client;
using DBMapper;
using Profile;
using TELBELIAHybrid;

public class TBTest : DBItem<TBTest>, IClientItem, IDateItem
{
    /// <summary>
    /// Dates are walked in ascending order. X-rays are appended, so they stay oldest-first, while
    /// other tests are inserted at the front, so they end up newest-first ahead of all X-rays. For
    /// example, tests on days 1 and 5 and an X-ray on day 3 give [day 5 test, day 1 test, day 3
    /// X-ray]. A null storage yields an empty list.
    /// </summary>
    public static DBItem<TBTest>.List_t GetSorted(ItemTypedStorage storage)
    {
        DBItem<TBTest>.List_t list = new DBItem<TBTest>.List_t();

        if (storage != null)
        {
            DateItemStorage dateStorage = storage.Get(typeof(TBTest)).DateItems;
            List<DateTime> dates = new List<DateTime>(dateStorage.Items.Keys);
            dates.Sort();

            foreach (DateTime dt in dates)
            {
                foreach (TBTest tb in dateStorage.Items[dt])
                {
                    if (tb.IsChestXRay)
                        list.Add(tb);
                    else
                        list.Insert(0, tb);
                }
            }
        }

        return list;
    }
    public static string LastInfo(ItemTypedStorage storage)
    {
        string last = "";

        if (storage != null)
        {
            DateItemStorage dateStorage = storage.Get(typeof(TBTest)).DateItems;
            List<DateTime> dates = new List<DateTime>(dateStorage.Items.Keys);

            if (dates.Count > 0)
            {
                dates.Sort();   // Ascending
                // After sorting and reversing, dates[0] is the latest date, and only that date's
                // entries are summarised.
                dates.Reverse();    // Descending
                List<string> tb = new List<string>();

                foreach (TBTest t in dateStorage.Items[dates[0]])
                {
                    string txt = t.IsChestXRay ? "X-RAY" : "TB-TEST";
                    // Any Result other than 1 is shown as "[-]".
                    txt += t.Result == 1 ? "[+]" : "[-]";
                    tb.Add(txt);
                }

                if (tb.Count > 0)
                {
                    last = DTime.ToMMddyyyy(dates[0], "/") + " " + string.Join(", ", tb.ToArray());
                }
            }
        }

        return last;
    }
    public static DateTime LastXRAY(ItemTypedStorage storage)
    {
        DateTime dt = DateTime.MinValue;

        if (storage != null)
        {
            DateItemStorage dateStorage = storage.Get(typeof(TBTest)).DateItems;
            List<DateTime> dates = new List<DateTime>(dateStorage.Items.Keys);
            List<DateTime> listxray = new List<DateTime>();

            // The loop count comes from the key collection, while indexing uses the copy in dates,
            // which was taken from the same keys.
            for (int i = 0; i < dateStorage.Items.Keys.Count; ++i)
            {
                List<IDateItem> dateItems = dateStorage.Items[dates[i]];

                foreach (TBTest tb in dateItems)
                {
                    if (tb.IsChestXRay)
                        listxray.Add(tb.Date);
                }
            }

            listxray.Sort();
            listxray.Reverse();
            // DateTime.MinValue remains when there is no X-ray.
            if (listxray.Count > 0)
                dt = listxray[0];
        }

        return dt;
    }

    public TBTest() { }

    public TBTest(uint client, DateTime date, bool xray, bool ok)
    {
        this.ClientId = client;
        this.Date = date;
        set("xray", xray ? 1 : 0);
        set("result", ok ? 1 : 0);
    }

    public DateTime Date
    {
        // The time part is dropped, so the value is always midnight.
        get { return getDate("date").Date; }
        set { set("date", new DTime(value)); }
    }

    public uint ClientId
    {
        get { return getUInt("client"); }
        set { set("client", value); }
    }

    public uint Result
    {
        get { return getUInt("result"); }
    }
    public bool IsChestXRay
    {
        get { return getBool("xray"); }
    }

    /// <summary>
    /// Reads every row of DBTable and copies the rows into items only when LoadList reports
    /// success.
    /// </summary>
    new public static bool Load(IDbConnection conn, List<IClientItem> items)
    {
        DBItem<TBTest>.List_t list = new DBItem<TBTest>.List_t();
        bool ok = LoadList(SqlMacros.QueryCommand("select * from " + DBTable, conn, null), list);

        if (ok)
        {
            foreach (IClientItem item in list)
            {
                items.Add(item);
            }
        }

        return ok;
    }
};
