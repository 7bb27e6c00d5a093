/*
 * Models the chart types read from evnenia_chart_types and the statistics query each one supplies.
 * Load reads every row, and Create turns each row into a subclass chosen by its id, storing it in
 * the static All dictionary keyed by id. ClientChart asks each type for SQL: only the Medicaid
 * eligibility type returns a query, and the general type is skipped.
 */
using CMN;

namespace EVNENIA.Chart
{
    public class GeneralChartType : ChartType
    {
        public GeneralChartType(CMN.Record rec)
            : base(rec)
        { }
    }
    
    public class MedicaidEligibilityChartType : ChartType
    {
        public MedicaidEligibilityChartType(CMN.Record rec)
            : base(rec)
        { }

        public override string SelectStatisticSQL(DTime from, DTime to, Client client)
        {
            // Each row carries the type id, a count, and the month and year of eligibilitydate,
            // which are the columns ClientChart.LoadStatistic reads; rows are filtered on the
            // client's medicaid value.
            string sql = "select {3} as type, count(*) as cnt, month(eligibilitydate) as m, year(eligibilitydate) as y from telbelia_local.commonclient where medicaid = {0} {1} {2} group by month(eligibilitydate), year(eligibilitydate)";
            // A null from or to drops that bound, so a ClientChart built without dates counts
            // across all eligibility dates.
            sql = string.Format(sql, DB.Format.Value(client.Medicaid), from == null ? "" : " and eligibilitydate >= " + DB.Format.Value(from), to == null ? "" : " and eligibilitydate <= " + DB.Format.Value(to), Id);
            return sql;
        }
    }

    public class ChartType : DBItem<ChartType>
    {
        #region Enums

        /// <summary>
        /// These values are row ids in evnenia_chart_types, and Create switches on them.
        /// </summary>
        public enum IDs : int
        {
            None = 0,
            MedicaidEligibility = 35,
            ClientPicture = 38,
        }

        #endregion

        #region ISQL Members

        /// <summary>
        /// An empty string means the type has no statistic, and LoadStatistic leaves such types out
        /// of its union.
        /// </summary>
        public virtual string SelectStatisticSQL(DTime from, DTime to, Client client)
        {
            return "";
        }
        public string Title { get { return getString("title"); } }

        #endregion

        #region Constructor and initializers

        public ChartType()
        {
        }

        protected ChartType(CMN.Record rec)
        {
            CMN.Record.copy(rec, this, null, true);
        }

        private static ChartType Create(DBRecord.Item it)
        {
            ChartType item = null;
            // Only MedicaidEligibility has its own class; ClientPicture and every unlisted id
            // become GeneralChartType.
            switch ((IDs)it.Id)
            {
                case IDs.MedicaidEligibility:
                    {
                        item = new MedicaidEligibilityChartType(it);
                        break;
                    }
                default:
                    {
                        item = new GeneralChartType(it);
                        break;
                    }
            }
            return item;
        }

        public static bool Load(System.Data.IDbConnection conn)
        {
            DBTable = "evnenia_chart_types";
            // all_ is replaced before the query runs, so after a failed load All is an empty
            // dictionary rather than null.
            all_ = new Dict_t();
            DBItem<DBRecord.Item>.Dict_t list = new DBItem<DBRecord.Item>.Dict_t();
            bool r = DBItem<DBRecord.Item>.LoadDict(DB.Select("select * from " + DBTable, conn), list);
            if (r)
            {
                foreach (uint id in list.Keys)
                {
                    all_[id] = Create(list[id]);
                }
            }
            return r;
        }

        #endregion

        #region Static members
        /// <summary>
        /// Null until Load has run.
        /// </summary>
        public static DBItem<ChartType>.Dict_t All { get { return all_; } }
        static Dict_t all_ = null;
        #endregion
    }
}
