/*
 * Collects per-month counts for one client across all chart types within an optional date range.
 * The constructor widens the range to whole months. LoadStatistic joins each type's query into one
 * union, runs it and files every returned row in MonthlyStatistic by month and type. Callers read
 * Stat after LoadStatistic returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMN;

namespace EVNENIA.Chart
{
    public class ClientChart
    {
        #region Properties

        /// <summary>
        /// Keys are midnight on the 1st of a month, and each maps a type id to its count.
        /// </summary>
        public class MonthlyStatistic : SortedList<DateTime, Dictionary<uint, int>>
        {
            public void Add(int year, int month, uint type, int count)
            {
                var dt = new DateTime(year, month, 1);
                if (!ContainsKey(dt)) this[dt] = new Dictionary<uint, int>();
                // A repeated month and type overwrites the earlier count instead of adding to it.
                this[dt][type] = count;
            }
            public int Count(int year, int month, uint type)
            {
                return Count(new DateTime(year, month, 1), type);
            }
            public int Count(DateTime dt, uint type)
            {
                // Returns 0 for an unknown month or type; dt must match a key exactly, so a date
                // that is not midnight on the 1st finds nothing.
                return ContainsKey(dt) && this[dt].ContainsKey(type) ? this[dt][type] : 0;
            }
        }

        public DTime From { get { return from_; } }
        public DTime To { get { return to_; } }
        public Client Client { get { return client_; } }

        #endregion

        #region Members

        private DTime from_ = null;
        private DTime to_ = null;
        private Client client_ = null;


        private MonthlyStatistic stat_ = new MonthlyStatistic();

        #endregion

        #region Constructor and initializers

        public ClientChart(Client client)
            : this(null, null, client)
        {
        }

        public ClientChart(DateTime from, DateTime to, Client client)
            : this(new DTime(from), new DTime(to), client)
        {
        }

        public ClientChart(DateTime to, Client client)
            : this(null, new DTime(to), client)
        {
        }

        private ClientChart(DTime from, DTime to, Client client)
        {
            from_ = from;
            to_ = to;
            // from becomes the 1st of its month: day 17 gives AddDays(-16).
            if (from_ != null) from_ = new DTime(from_.Date.AddDays(1 - from_.Date.Day));
            // to becomes the last day of its month: for day 17 of a 30-day month, it moves back to
            // the 1st, forward one month, then one day back, which gives the 30th.
            if (to_ != null) to_ = new DTime(to_.Date.AddDays(1 - to_.Date.Day).AddMonths(1).AddDays(-1));
            client_ = client;
        }

        #endregion

        #region Methods

        public bool LoadStatistic(System.Data.IDbConnection conn)
        {
            // Cleared first so that a reload never mixes in counts from an earlier range.
            stat_.Clear();
            List<string> parts = new List<string>();
            foreach (ChartType ct in ChartType.All.Values)
            {
                string sql = ct.SelectStatisticSQL(from_, to_, client_);
                if (sql == "") continue;
                parts.Add(sql);
            }
            // One query serves all types, and the type column in each part tells their rows apart.
            string q = string.Join(" union ", parts.ToArray());

            DBItem<DBRecord.Item>.List_t list = new DBItem<DBRecord.Item>.List_t();
            bool r = DBItem<DBRecord.Item>.LoadList(DB.Select(q, conn), list);
            

            if (r)
            {
                foreach (DBRecord.Item rec in list)
                {
                    int cnt = rec.getInt("cnt");
                    int m = rec.getInt("m");
                    int y = rec.getInt("y");
                    uint type = rec.getUInt("type");
                    stat_.Add(y, m, type, cnt);
                }
            }
            return r;
        }

        public MonthlyStatistic Stat
        {
            get
            {
                return stat_;
            }
        }

        #endregion
    }
}
