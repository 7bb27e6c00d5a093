using System;
using System.Data;
using MySql.Data.MySqlClient;

/// <summary>
/// The program's connection to the main database.
/// </summary>
public static class DBUtils
{
    public static string ConnectionString { get; set; }

    static MySqlConnection connection_ = null;
    static string opened_ = null;

    /// <summary>
    /// One shared open connection, reopened when it was closed; callers do not dispose it.
    /// </summary>
    public static IDbConnection OpenConnection
    {
        get
        {
            if (connection_ == null || opened_ != ConnectionString)
            {
                if (connection_ != null) connection_.Dispose();
                connection_ = new MySqlConnection(ConnectionString);
                opened_ = ConnectionString;
            }
            if (connection_.State != ConnectionState.Open)
            {
                connection_.Close();
                connection_.Open();
            }
            return connection_;
        }
    }

    public static IDbTransaction BeginTransaction(IDbConnection conn)
    {
        return conn.BeginTransaction();
    }

    /// <summary>
    /// The database named in the connection string (also the company id).
    /// </summary>
    public static string DataBase
    {
        get { return new MySqlConnectionStringBuilder(ConnectionString).Database; }
    }
}

/// <summary>
/// Connections to the billing database on the same server.
/// </summary>
public static class BillingDBUtils
{
    public static IDbConnection OpenBillingConnection
    {
        get
        {
            var b = new MySqlConnectionStringBuilder(DBUtils.ConnectionString) { Database = "billing" };
            var conn = new MySqlConnection(b.ConnectionString);
            conn.Open();
            return conn;
        }
    }

    public static void CloseBillingConnection(IDbConnection conn)
    {
        if (conn != null) conn.Dispose();
    }
}
