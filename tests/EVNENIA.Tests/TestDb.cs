using System;
using System.Data;

/// <summary>
/// The test database (EVNENIA_TEST_DB, else the local one) as the program's connection, and SQL run
/// on it with its arguments bound as @p0, @p1, ...
/// </summary>
static class TestDb
{
    public static readonly string Connection = Environment.GetEnvironmentVariable("EVNENIA_TEST_DB")
        ?? "server=127.0.0.1;port=3306;database=telbelia_ah;uid=evnenia;pwd=evnenia;";

    public static IDbCommand Command(string sql, params object[] args)
    {
        DBUtils.ConnectionString = Connection;
        IDbCommand cmd = SqlMacros.QueryCommand(sql, DBUtils.OpenConnection);
        for (int i = 0; i < args.Length; i++)
            Global.AddParameter(cmd, "@p" + i, args[i]);
        return cmd;
    }

    public static object Scalar(string sql, params object[] args)
    {
        return Command(sql, args).ExecuteScalar();
    }

    /// <summary>
    /// Runs the statements and returns the last insert id.
    /// </summary>
    public static long Run(string sql, params object[] args)
    {
        return Convert.ToInt64(Scalar(sql + "; select last_insert_id();", args));
    }

    /// <summary>
    /// A name no other test run uses, for the rows a test puts in.
    /// </summary>
    public static string Tag(string prefix)
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
