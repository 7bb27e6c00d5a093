/*
 * Holds the schedule code chosen for one care type within a plan, stored in the care_schedule
 * table. Load reads all rows of a plan into a dictionary keyed by care type, DeleteByPlan removes
 * them, and Copy clones the stored values into a new object.
 */
using System.Data;

using Sql;

#nullable enable



namespace Care
{
    public class CareSchedule : IdObject<CareSchedule>
    {
        public CareSchedule Copy()
        {
            CareSchedule result = new CareSchedule(TypeId);
            // All stored values, including type, are copied over the ones set by the constructor.
            DBValues.copy(DbValues, result.DbValues);
            return result;
        }
        public static bool DeleteByPlan(
            uint plan,
            IDbConnection conn,
            IDbTransaction tran,
            ref string err)
        {
            // Plan 0 deletes nothing and counts as success.
            if (plan == 0)
                return true;
            string q = "delete from care_schedule where plan = " + plan;
            // Any count of zero or more counts as success, so a plan with no rows still succeeds.
            return DeleteRows(SqlMacros.QueryCommand(q, conn, tran), ref err) >= 0;
        }

        public CareSchedule()
        {

        }

        public CareSchedule(
            uint type)
        {
            set("type", type);
        }

        public uint TypeId
        {
            get { return getUInt("type"); }
        }

        public string Schedule
        {
            get { return getString("schedule"); }
            set { set("schedule", value); }
        }

        protected override string DBTable()
        {
            return "care_schedule";
        }

        public static bool Load(
            uint plan,
            IDbConnection conn,
            IDbTransaction tran,
            Dict_t result)
        {
            List_t l = new List_t();
            bool ok = LoadList(SqlMacros.QueryCommand("select * from care_schedule where plan = " + plan, conn, tran), l);
            if (ok)
                foreach (CareSchedule c in l)
                    result[c.TypeId] = c;

            return ok;
        }
    }
}
