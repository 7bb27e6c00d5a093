/*
 * Static wrappers under CMN names that pass straight through to SqlMacros and DBUtils, plus an
 * invariant-culture number parser. Code written against these names reaches the shared SQL helpers
 * and connection without a transaction of its own.
 */
using System;
using System.Data;
using System.Globalization;

namespace CMN
{
    public static class DB
    {
        public static class Format
        {
            /// <summary>
            /// The value as a SQL literal.
            /// </summary>
            public static string Value(object o)
            {
                return SqlMacros.SqlValue(o);
            }
        }

        /// <summary>
        /// Same as QueryCommand with no transaction.
        /// </summary>
        public static IDbCommand Select(string sql, IDbConnection conn)
        {
            return SqlMacros.QueryCommand(sql, conn, null);
        }

        public static IDbCommand QueryCommand(string sql, IDbConnection conn, IDbTransaction tran = null)
        {
            return SqlMacros.QueryCommand(sql, conn, tran);
        }

        public static IDbTransaction BeginTransaction(IDbConnection conn)
        {
            return DBUtils.BeginTransaction(conn);
        }
    }

    public static class Adapt
    {
        public static IDbConnection Open { get { return DBUtils.OpenConnection; } }
    }

    public static class CommonUtils
    {
        /// <summary>
        /// 0 for text that is not a number.
        /// </summary>
        public static double ToDouble(string s)
        {
            double d;
            // Parses with the invariant culture, so "1.5" is 1.5 on any machine locale.
            // NumberStyles.Float has no thousands separator, so "1,5" is not a number and gives 0.
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }
    }

    /// <summary>
    /// Named by using aliases only.
    /// </summary>
    public static class cmn { }
}
