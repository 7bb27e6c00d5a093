/*
 * Maps database rows onto objects that keep their columns in a case-insensitive value bag, and
 * writes them back by id. The static helpers of Sql run commands and turn exceptions into a false
 * or -1 result, with the message in err where they take one. BaseObject copies each reader row
 * into values_ and id_, and its LoadList runs InitMembers only after the reader is closed.
 * IdObject builds insert, update and delete statements from the value bag, keeping only names that
 * are real columns of the table; it learns those columns once per table from a schema-only query.
 * DBSave inserts while id_ is still 0 and updates otherwise, and the *Message variants show any
 * error in a message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CMN;
using MySql.Data.MySqlClient;

namespace Sql
{
    /// <summary>
    /// Column values of one row; names are case-insensitive, as in MySQL.
    /// </summary>
    public class DBValues : Dictionary<string, object>
    {
        /// <summary>
        /// Keys compare ordinally and ignore case, so "ID" and "id" are the same entry.
        /// </summary>
        public DBValues() : base(StringComparer.OrdinalIgnoreCase) { }

        public static void copy(DBValues from, DBValues to)
        {
            // Passes no exclude list, so every value of from is added to or overwrites to; entries
            // of to that are absent from from stay.
            Sql.copy(from, to, null);
        }
    }

    /// <summary>
    /// Command helpers. Not static: ORM classes inherit them, so `Sql.X(...)` and `X(...)` work there.
    /// </summary>
    public class Sql
    {
        /// <summary>
        /// Runs an insert. The new id is the command's scalar result (when it ends with a select),
        /// otherwise the connection's last insert id.
        /// </summary>
        public static bool InsertRow(IDbCommand cmd, ref long id, ref string err)
        {
            try
            {
                object o = cmd.ExecuteScalar();
                // A non-null scalar wins; otherwise a MySqlCommand supplies LastInsertedId, and
                // for any other command id keeps the value passed in. A scalar that is not numeric
                // makes Convert throw, which gives false.
                if (o != null && o != DBNull.Value) id = Convert.ToInt64(o);
                else if (cmd is MySqlCommand) id = ((MySqlCommand)cmd).LastInsertedId;
                // Success does not prove that id was set (see the previous step).
                return true;
            }
            catch (Exception e) { err = e.Message; }
            return false;
        }

        /// <summary>
        /// Runs an update or delete; no affected row is still a success.
        /// </summary>
        public static bool ExecuteOnRow(IDbCommand cmd, ref string err)
        {
            // DeleteRows gives 0 or more on success and -1 only on an exception, so an update that
            // matches no row still succeeds.
            return DeleteRows(cmd, ref err) >= 0;
        }

        /// <summary>
        /// Returns the affected row count, or -1 with err set.
        /// </summary>
        public static int DeleteRows(IDbCommand cmd, ref string err)
        {
            try
            {
                // A negative count from ExecuteNonQuery becomes 0, so -1 only ever means an
                // exception.
                return Math.Max(0, cmd.ExecuteNonQuery());
            }
            catch (Exception e) { err = e.Message; }
            return -1;
        }

        /// <summary>
        /// Fills target from the first row. With no row the result is okIfNoRow and target is unchanged.
        /// </summary>
        public static bool LoadOne<T>(IDbCommand cmd, T target, bool okIfNoRow) where T : BaseObject<T>, new()
        {
            bool found = false, ok = true;
            try
            {
                // The reader is disposed before InitMembers runs, so InitMembers can run its own
                // commands on the same connection.
                using (IDataReader r = cmd.ExecuteReader())
                {
                    // Only the first row is read; any further rows are ignored.
                    if (r.Read())
                    {
                        found = true;
                        ok = target.Read(r);
                    }
                }
                // InitMembers runs even when Read failed, and the result is false if either of
                // them failed.
                if (found) ok = target.InitMembers(cmd.Connection, cmd.Transaction) && ok;
            }
            catch (Exception) { return false; }
            // An exception gives false whatever okIfNoRow says, and no message is kept. With no
            // row and okIfNoRow true the result is true and target is untouched.
            return found ? ok : okIfNoRow;
        }

        public static bool LoadList<T>(IDbCommand cmd, List<T> list) where T : BaseObject<T>, new()
        {
            return BaseObject<T>.LoadList(cmd, list);
        }

        static object Column(IDataReader r, string col)
        {
            // A column the reader lacks makes GetOrdinal throw; the overloads with a default catch
            // that.
            return r[r.GetOrdinal(col)];
        }

        /// <summary>
        /// Without a default a missing column or NULL throws.
        /// </summary>
        public static void ReadUInt(IDataReader r, string col, ref uint v)
        {
            // NULL (DBNull) or a negative value makes Convert.ToUInt32 throw.
            v = Convert.ToUInt32(Column(r, col));
        }

        public static void ReadUInt(IDataReader r, string col, ref uint v, uint def)
        {
            // Any failure, such as a missing column, NULL or a negative number, gives def.
            try { v = Convert.ToUInt32(Column(r, col)); } catch (Exception) { v = def; }
        }

        public static void ReadInt(IDataReader r, string col, ref int v, int def)
        {
            try { v = Convert.ToInt32(Column(r, col)); } catch (Exception) { v = def; }
        }

        public static void ReadString(IDataReader r, string col, ref string v)
        {
            object o = Column(r, col);
            // DBNull.ToString() would give an empty string, so NULL is turned into an exception
            // here instead of passing as "".
            if (o == DBNull.Value) throw new InvalidCastException(col + " is NULL");
            v = o.ToString();
        }

        public static void ReadString(IDataReader r, string col, ref string v, string def)
        {
            // Catches the exception thrown for NULL or a missing column and gives def.
            try { ReadString(r, col, ref v); } catch (Exception) { v = def; }
        }

        /// <summary>
        /// NULL gives null.
        /// </summary>
        public static void ReadDTime(IDataReader r, string col, ref DTime v)
        {
            object o = Column(r, col);
            // Convert.ToDateTime accepts a DateTime value or text it can parse.
            v = o == DBNull.Value ? null : new DTime(Convert.ToDateTime(o));
        }

        /// <summary>
        /// Copies all values; exclude is a space-separated list of names to skip.
        /// </summary>
        public static void copy(DBValues from, DBValues to, string exclude)
        {
            // Splits on commas as well as spaces, and matches names ignoring case; "id, userrec"
            // skips both names.
            var skip = (exclude ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var kv in from)
                if (!skip.Contains(kv.Key, StringComparer.OrdinalIgnoreCase)) to[kv.Key] = kv.Value;
        }
    }

    /// <summary>
    /// Lets LoadList build each row itself instead of using new T() and Read; a null result from
    /// Create(r) counts as a failed row.
    /// </summary>
    public abstract class Factory<T>
    {
        public abstract T Create(IDataReader r);
        public abstract T Create();
    }

    /// <summary>
    /// Inside namespace Sql, the name SqlMacros resolves to this class, which reaches the static
    /// members of the global SqlMacros through inheritance.
    /// </summary>
    public class SqlMacros : global::SqlMacros { }

    /// <summary>
    /// A row object whose columns live in the value bag.
    /// </summary>
    public class BaseObject<T> : Record where T : BaseObject<T>, new()
    {
        public class List_t : List<T> { }
        public class Dict_t : Dictionary<uint, T> { }

        /// <summary>
        /// By default every column of the row is read into the bag.
        /// </summary>
        public virtual bool Read(IDataReader r)
        {
            return ReadAllMembers(r);
        }

        /// <summary>
        /// Runs after the reader is closed. The default has nothing to add and succeeds.
        /// </summary>
        public virtual bool InitMembers(IDbConnection conn, IDbTransaction tran)
        {
            return true;
        }

        /// <summary>
        /// Dates become DTime, non-negative integers boxed uint, NULL is null.
        /// </summary>
        static object FromDB(object o)
        {
            if (o == null || o == DBNull.Value) return null;
            if (o is DateTime) return new DTime((DateTime)o);
            // bool becomes 1u or 0u, so it reads like a tinyint flag.
            if (o is bool) return (bool)o ? 1u : 0u;
            if (o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong)
            {
                // Going through decimal lets long and ulong values be range-checked without
                // overflow. A long 5 becomes 5u, while an int -3 stays a boxed int and a ulong
                // above uint.MaxValue stays a ulong.
                decimal d = Convert.ToDecimal(o);
                if (d >= 0 && d <= uint.MaxValue) return (uint)d;
            }
            // Strings, decimals, doubles and other types pass through unchanged.
            return o;
        }

        public bool ReadAllMembers(IDataReader r)
        {
            try
            {
                // A later column whose name matches an earlier one, ignoring case, overwrites it.
                for (int i = 0; i < r.FieldCount; i++)
                    values_[r.GetName(i)] = FromDB(r.GetValue(i));
                // id_ is taken from the "id" value that was just stored.
                id_ = getUInt("id");
                return true;
            }
            catch (Exception) { }
            // Values stored before an exception stay in the bag.
            return false;
        }

        /// <summary>
        /// Stores each mapped column under its member name; "id" always goes to id_.
        /// </summary>
        public bool ReadMembers(IDataReader r, Dictionary<string, string> memberToColumn)
        {
            try
            {
                var cols = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                // Maps each column name to its ordinal, ignoring case.
                for (int i = 0; i < r.FieldCount; i++) cols[r.GetName(i)] = i;
                foreach (var kv in memberToColumn)
                    if (cols.ContainsKey(kv.Value)) values_[kv.Key] = FromDB(r.GetValue(cols[kv.Value]));
                // A NULL id gives 0. A negative id stays a boxed int, so Convert.ToUInt32 throws
                // and the result is false.
                if (cols.ContainsKey("id")) id_ = Convert.ToUInt32(FromDB(r.GetValue(cols["id"])) ?? 0u);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Appends the rows to list. InitMembers runs after the reader is closed, so it may query.
        /// </summary>
        public static bool LoadList(IDbCommand cmd, List<T> list)
        {
            return LoadList(cmd, list, null);
        }

        public static bool LoadList(IDbCommand cmd, List<T> list, Factory<T> factory)
        {
            bool ok = true;
            var rows = new List<T>();
            try
            {
                using (IDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        T t;
                        if (factory != null) t = factory.Create(r);
                        else
                        {
                            t = new T();
                            // A failed Read drops that row and makes the result false, but the
                            // remaining rows are still read.
                            if (!t.Read(r)) t = null;
                        }
                        if (t != null) rows.Add(t); else ok = false;
                    }
                }
                // Runs after the reader is disposed, so InitMembers can query on the same
                // connection.
                foreach (T t in rows)
                    ok = t.InitMembers(cmd.Connection, cmd.Transaction) && ok;
            }
            catch (Exception) { ok = false; }
            // Runs after an exception as well, so the caller gets every row read so far and a
            // false result.
            list.AddRange(rows);
            return ok;
        }

        public static bool LoadOne(IDbCommand cmd, ref T rec)
        {
            var list = new List<T>();
            bool ok = LoadList(cmd, list);
            // All rows are read and the first is taken; rec is unchanged on failure or when there
            // is no row, and the result is false in both cases.
            if (ok && list.Count > 0) rec = list[0];
            return ok && list.Count > 0;
        }
    }

    /// <summary>
    /// A row of a table with an auto-increment id: insert, update and delete by id.
    /// </summary>
    public class IdObject<T> : BaseObject<T> where T : BaseObject<T>, new()
    {
        /// <summary>
        /// Null until SetDBTable is called, unless a subclass overrides DBTable.
        /// </summary>
        string table_ = null;

        protected virtual string DBTable()
        {
            return table_;
        }

        public void SetDBTable(string table)
        {
            table_ = table;
        }

        internal virtual string TableName()
        {
            return DBTable();
        }

        /// <summary>
        /// When true, a save writes the current user and time into userrec and daterec.
        /// </summary>
        public virtual bool AddUserRec()
        {
            return false;
        }

        /// <summary>
        /// As a static field of a generic class, there is one map for each closed type
        /// IdObject&lt;T&gt;, keyed by table name ignoring case.
        /// </summary>
        static Dictionary<string, HashSet<string>> columns_ = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The real columns of the table, read once per table.
        /// </summary>
        static HashSet<string> Columns(string table, IDbConnection conn, IDbTransaction tran)
        {
            // The lock lets threads share the map; the schema query runs while the lock is held.
            lock (columns_)
            {
                if (!columns_.ContainsKey(table))
                {
                    var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // "limit 0" returns no rows, and SchemaOnly asks only for the column names.
                    var cmd = SqlMacros.QueryCommand("select * from " + table + " limit 0", conn, tran);
                    using (IDataReader r = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
                        for (int i = 0; i < r.FieldCount; i++) set.Add(r.GetName(i));
                    // Cached for the life of the process, so a column added to the table later is
                    // not seen.
                    columns_[table] = set;
                }
                return columns_[table];
            }
        }

        void StampUser()
        {
            if (!AddUserRec()) return;
            // userrec is written only when a user is current; daterec is written in every case.
            if (User.Current != null) set("userrec", User.Current.Id);
            set("daterec", DTime.Now);
        }

        static void AddParameters(IDbCommand cmd, IEnumerable<string> names, Record rec)
        {
            int i = 0;
            // Parameters are named @p0, @p1 and so on in the order of names, which matches the
            // placeholders that DBCreate and Update build with the same index.
            foreach (string n in names) Global.AddParameter(cmd, "@p" + i++, rec.get(n));
        }

        public bool DBCreate(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                // The stamp goes into the bag before the columns are filtered, so userrec and
                // daterec are written when the table has them.
                StampUser();
                string table = TableName();
                var cols = Columns(table, conn, tran);
                // Bag keys that are not real columns are dropped, and so is id, so the table
                // assigns it. Values {id, name, tmp} on columns id and name give "insert into
                // t(`name`) values(@p0)".
                var names = values_.Keys.Where(k => cols.Contains(k) && !k.Equals("id", StringComparison.OrdinalIgnoreCase)).ToList();
                string sql = "insert into " + table + "(" + string.Join(",", names.Select(n => "`" + n + "`"))
                    + ") values(" + string.Join(",", names.Select((n, i) => "@p" + i)) + ")";
                var cmd = SqlMacros.QueryCommand(sql, conn, tran);
                AddParameters(cmd, names, this);
                long id = 0;
                if (!InsertRow(cmd, ref id, ref err)) return false;
                // The new id is kept both in id_ and in the bag under "id".
                id_ = (uint)id;
                set("id", id_);
                return true;
            }
            catch (Exception e) { err = e.Message; }
            return false;
        }

        public bool DBUpdate(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            // Stamps, then writes every bag key that is a real column.
            StampUser();
            return Update(values_.Keys.ToList(), conn, tran, ref err);
        }

        bool Update(List<string> members, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            try
            {
                string table = TableName();
                var cols = Columns(table, conn, tran);
                var names = members.Where(k => cols.Contains(k) && !k.Equals("id", StringComparison.OrdinalIgnoreCase)).ToList();
                // Names [name, phone] give "update t set `name`=@p0,`phone`=@p1 where id=@id".
                string sql = "update " + table + " set " + string.Join(",", names.Select((n, i) => "`" + n + "`=@p" + i))
                    + " where id=@id";
                var cmd = SqlMacros.QueryCommand(sql, conn, tran);
                AddParameters(cmd, names, this);
                Global.AddParameter(cmd, "@id", id_);
                // An id that matches no row still counts as success.
                return ExecuteOnRow(cmd, ref err);
            }
            catch (Exception e) { err = e.Message; }
            return false;
        }

        public bool UpdateMember(IDbConnection conn, IDbTransaction tran, string member, object value, ref string err)
        {
            set(member, value);
            // Writes this one column only; userrec and daterec are not stamped here.
            return Update(new List<string> { member }, conn, tran, ref err);
        }

        public bool DBDelete(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            var cmd = SqlMacros.QueryCommand("delete from " + TableName() + " where id=@id", conn, tran);
            Global.AddParameter(cmd, "@id", id_);
            if (DeleteRows(cmd, ref err) < 0) return false;
            // Clearing the id makes a later DBSave insert the object again as a new row; the other
            // values stay in the bag.
            id_ = 0;
            values_.Remove("id");
            return true;
        }

        static bool Message(bool ok, string err)
        {
            if (!ok) MessageBox.Show(err, "Database error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ok;
        }

        /// <summary>
        /// Inserts a new row or updates the saved one.
        /// </summary>
        public bool DBSave(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            // id_ is 0 before the first save and after DBDelete.
            return id_ == 0 ? DBCreate(conn, tran, ref err) : DBUpdate(conn, tran, ref err);
        }

        /// <summary>
        /// DBSave; an error is shown to the user.
        /// </summary>
        public bool DBSaveMessage(IDbConnection conn)
        {
            string err = "";
            return Message(DBSave(conn, null, ref err), err);
        }

        /// <summary>
        /// Sets the given columns on this object and saves only them.
        /// </summary>
        public bool DBUpdateMessage(IDbConnection conn, string[] columns, object[] values)
        {
            string err = "";
            // columns and values are paired by index, so values needs at least as many entries as
            // columns.
            for (int i = 0; i < columns.Length; i++) set(columns[i], values[i]);
            var names = columns.ToList();
            // Only daterec is stamped here, not userrec as DBUpdate does.
            if (AddUserRec())
            {
                set("daterec", DTime.Now);
                names.Add("daterec");
            }
            // Writes only the given columns, plus daterec when stamped, outside any transaction.
            return Message(Update(names, conn, null, ref err), err);
        }

        public bool DBDeleteMessage(IDbConnection conn)
        {
            string err = "";
            return Message(DBDelete(conn, null, ref err), err);
        }

        public static bool LoadDict<U>(IDbCommand cmd, Dictionary<uint, U> dict) where U : BaseObject<U>, new()
        {
            var list = new List<U>();
            bool ok = BaseObject<U>.LoadList(cmd, list);
            // Keyed by Id, so a later row with the same id replaces an earlier one; rows read
            // before a failure are still added.
            foreach (U u in list) dict[u.Id] = u;
            return ok;
        }
    }
}
