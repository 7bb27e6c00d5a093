/*
 * Builds ADO.NET commands and literal MySQL text, and CMN.SqlExtensions exposes some of these and
 * one Sql helper as extension methods. QueryCommand only creates a command on the connection and
 * attaches the optional transaction. SqlValue and InsertQuery write values into the SQL text as
 * literals, not as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;

/// <summary>
/// SQL text helpers. Not static, so Sql.SqlMacros can reach the same members.
/// </summary>
public class SqlMacros
{
    public static IDbCommand QueryCommand(string sql, IDbConnection conn)
    {
        return QueryCommand(sql, conn, null);
    }

    public static IDbCommand QueryCommand(string sql, IDbConnection conn, IDbTransaction tran)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        // The command has no parameters and is not run here; a null tran means no transaction.
        cmd.Transaction = tran;
        return cmd;
    }

    /// <summary>
    /// The value as a MySQL literal: quoted and escaped text or date, a number, or NULL.
    /// </summary>
    public static string SqlValue(object o)
    {
        // A DTime is unwrapped first, so it is formatted like its DateTime value.
        if (o is DTime) o = ((DTime)o).Value;
        if (o == null || o == DBNull.Value) return "NULL";
        if (o is DateTime)
        {
            DateTime d = (DateTime)o;
            // A value at exactly midnight prints as a date alone, without a time part.
            return "'" + d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }
        if (o is bool) return (bool)o ? "1" : "0";
        // MySqlHelper.EscapeString escapes quotes and backslashes inside the text.
        if (o is string) return "'" + MySqlHelper.EscapeString((string)o) + "'";
        // The invariant culture keeps a dot as the decimal separator whatever the locale.
        return Convert.ToString(o, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "insert into table(cols) values(...)" of all values except the space-separated excluded names.
    /// </summary>
    public static string InsertQuery(string table, IDictionary<string, object> values, string exclude)
    {
        // Only spaces separate names here, unlike Sql.copy, which also splits on commas.
        var skip = (exclude ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var keys = values.Keys.Where(k => !skip.Contains(k, StringComparer.OrdinalIgnoreCase)).ToList();
        return "insert into " + table + "(" + string.Join(",", keys.Select(k => "`" + k + "`")) + ") values("
            + string.Join(",", keys.Select(k => SqlValue(values[k]))) + ")";
    }
}

namespace CMN
{
    public static class SqlExtensions
    {
        public static IDbCommand QueryCommand(this string sql, IDbConnection conn, IDbTransaction tran)
        {
            return SqlMacros.QueryCommand(sql, conn, tran);
        }

        public static string SqlValue(this DateTime d)
        {
            return SqlMacros.SqlValue(d);
        }

        public static string SqlValue(this string s)
        {
            return SqlMacros.SqlValue(s);
        }

        public static bool ExecuteOnRow(this IDbCommand cmd, ref string err)
        {
            return global::Sql.Sql.ExecuteOnRow(cmd, ref err);
        }

        public static string ToMMddyyyy(this DateTime d, string sep)
        {
            return DTime.ToMMddyyyy(d, sep);
        }
    }
}
