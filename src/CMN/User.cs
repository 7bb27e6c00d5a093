using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CMN
{
    /// <summary>
    /// A program user, from table users.
    /// </summary>
    public class User : global::Sql.IdObject<User>
    {
        public static User Current { get; set; }

        static List_t users_ = null;

        public string Name { get { return getString("name"); } }
        public string Login { get { return getString("login"); } }
        public string Email { get { return getString("email"); } }
        public string Initials { get { return getString("initials"); } }
        public bool HasDeveloper { get { return getBool("developer"); } }

        /// <summary>
        /// roles holds comma-separated role names.
        /// </summary>
        public bool HasRole(string role)
        {
            return getString("roles").Split(',').Any(r => r.Trim().Equals(role, StringComparison.OrdinalIgnoreCase));
        }

        public static IEnumerable<User> GetUsers(IDbConnection conn, IDbTransaction tran)
        {
            var list = new List_t();
            if (LoadList(SqlMacros.QueryCommand("select * from users order by name", conn, tran), list))
                users_ = list;
            return list;
        }

        /// <summary>
        /// null for an unknown id.
        /// </summary>
        public static User GetUser(uint id)
        {
            if (users_ == null) GetUsers(DBUtils.OpenConnection, null);
            return users_ == null ? null : users_.FirstOrDefault(u => u.Id == id);
        }

        /// <summary>
        /// Makes the user with this login the current one; false if there is none.
        /// </summary>
        public static bool SetCurrent(IDbConnection conn, string login)
        {
            Current = GetUsers(conn, null).FirstOrDefault(u => u.Login.Equals(login ?? "", StringComparison.OrdinalIgnoreCase));
            return Current != null;
        }
    }
}
