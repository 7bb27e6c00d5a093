/*
 * Stores which user recorded a custom visit for a client on a given day in the visits_custom
 * table, and reads those records back. Update replaces any row for that client and date with one
 * carrying the current user's id, sending one batched command on the caller's connection and
 * transaction. LoadList returns the rows whose date lies in an inclusive range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public class CustomVisit : Sql.IdObject<CustomVisit>
{
    public uint UserId { get { return getUInt("userId"); } }
    public DateTime Date { get { return getDate("date").Date; } }
    public uint ClientId { get { return getUInt("client"); } }

    /// <summary>
    /// Returns true only when Sql.InsertRow reports success; any exception is caught and leaves the
    /// result false.
    /// </summary>
    public static bool Update(DateTime dt, uint client, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool ret = false;
        try
        {
            // Deleting first, in the same batch, makes the insert replace an earlier row for that
            // client and day instead of adding another.
            string sql = "DELETE from visits_custom where client = " + client.ToString() + " and date = " + SqlMacros.SqlValue(dt) + ";";
            sql += string.Format("INSERT INTO visits_custom(client,date,userId) values({0},{1},{2}); SELECT LAST_INSERT_ID() ;"
                , SqlMacros.SqlValue(client)
                , SqlMacros.SqlValue(dt)
                , SqlMacros.SqlValue(CMN.User.Current.Id));
            IDbCommand cmd = SqlMacros.QueryCommand(sql, conn, tran);
            long id = 0;
            ret = Sql.InsertRow(cmd, ref id, ref err);
        }
        catch (Exception)
        {
        }
        return ret;
    }

    public static List<CustomVisit> LoadList(DateTime from, DateTime to,
        IDbConnection conn)
    {
        List_t ts = new List_t();
        string sql = string.Format("select * from visits_custom where date >= {0} and date <= {1}",
            SqlMacros.SqlValue(from), SqlMacros.SqlValue(to));
        // When loading reports failure, an empty list is returned instead of whatever ts may hold.
        return LoadList(SqlMacros.QueryCommand(sql, conn, null), ts) ? ts : new List<CustomVisit>();

    }
}
