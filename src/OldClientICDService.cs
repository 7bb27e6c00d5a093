/*
 * Returns the latest effective date of one client's operations with oper 19 within a range, or
 * null if there are none.
 */
using System;
using TELBELIA.DomainModel;
using TELBELIA.Persistence;

public static class OldClientICDService
{
    public static DTime LoadLastChangeDate(DateTime from, DateTime to, uint client)
    {
        DTime ret;
        // The effective date is realdate when set, else date, and the range check uses that same
        // column, inclusive at both ends.
        string sql = "select max(date) from (select case when o.realdate is null then o.date else o.realdate end as date from " + TELBELIA.Persistence.Facade.LocalCloud.BCS.DBTable("operations") + " o where o.oper = {3} AND o.client={0} and (o.realdate is null and o.date >={2} and o.date <={1} or o.realdate>={2} and o.realdate <= {1})) t";
        // Placeholders map as {0}=client, {1}=to, {2}=from, {3}=19.
        sql = string.Format(sql, client, SqlMacros.SqlValue(to), SqlMacros.SqlValue(from), 19);
        using (System.Data.IDbCommand c = SqlMacros.QueryCommand(sql, DBUtils.OpenConnection, null))
        {
            object date = c.ExecuteScalar();
            // MAX over no matching rows returns a single NULL, which maps to a null result.
            ret = date != null && date != DBNull.Value ? new DTime(Convert.ToDateTime(date)) : null;
        }
        return ret;
    }
}
