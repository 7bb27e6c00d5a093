using System;
using System.Collections.Generic;
using System.Linq;
using Sql;

namespace CMN
{
    /// <summary>
    /// A bag of named values (case-insensitive names) with typed accessors.
    /// </summary>
    public class Record : global::Sql.Sql
    {
        /// <summary>
        /// Inside every ORM class `Sql.X` means this class, which carries the Sql.Sql helpers plus
        /// the few Sql namespace types written that way in those classes.
        /// </summary>
        public class Sql : global::Sql.Sql
        {
            public class BaseObject<T> : global::Sql.BaseObject<T> where T : global::Sql.BaseObject<T>, new() { }
            public abstract class Factory<T> : global::Sql.Factory<T> { }
            public class SqlMacros : global::SqlMacros { }
        }

        protected DBValues values_ = new DBValues();
        protected uint id_ = 0;

        public Record() { }

        public uint Id { get { return id_; } set { id_ = value; } }

        public DBValues DbValues { get { return values_; } }

        public static explicit operator Dictionary<string, object>(Record r)
        {
            return r.values_;
        }

        public object this[string key]
        {
            get { return get(key); }
            set { set(key, value); }
        }

        public object get(string key)
        {
            object v;
            return values_.TryGetValue(key, out v) && v != DBNull.Value ? v : null;
        }

        public void set(string key, object value)
        {
            values_[key] = value;
        }

        public string getString(string key)
        {
            object v = get(key);
            return v == null ? "" : v.ToString();
        }

        public uint getUInt(string key)
        {
            return getUInt(key, 0);
        }

        public uint getUInt(string key, uint dflt)
        {
            object v = get(key);
            if (v is bool) return (bool)v ? 1u : 0u;
            try { return v == null || v as string == "" ? dflt : Convert.ToUInt32(v); }
            catch (Exception) { return dflt; }
        }

        public int getInt(string key)
        {
            object v = get(key);
            if (v is bool) return (bool)v ? 1 : 0;
            try { return v == null || v as string == "" ? 0 : Convert.ToInt32(v); }
            catch (Exception) { return 0; }
        }

        /// <summary>
        /// A nonzero number, true or "1" is true.
        /// </summary>
        public bool getBool(string key)
        {
            object v = get(key);
            if (v is bool) return (bool)v;
            if (v is string) return (string)v == "1" || ((string)v).ToLower() == "true";
            try { return v != null && Convert.ToDecimal(v) != 0; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// null when the value is absent or not a date.
        /// </summary>
        public DTime getDate(string key)
        {
            object v = get(key);
            if (v is DTime) return (DTime)v;
            if (v is DateTime) return new DTime((DateTime)v);
            DateTime d;
            if (v is string && DateTime.TryParse((string)v, out d)) return new DTime(d);
            return null;
        }

        /// <summary>
        /// Copies the values except those named in exclude; the id is copied only with withId.
        /// </summary>
        public static void copy(Record from, Record to, string exclude = null, bool withId = false)
        {
            global::Sql.Sql.copy(from.values_, to.values_, withId ? exclude : "id " + exclude);
            if (withId) to.id_ = from.id_;
        }

        /// <summary>
        /// The values as a plain dictionary, ready to be sent in a package.
        /// </summary>
        public object PackRecord()
        {
            return new Dictionary<string, object>(values_);
        }
    }

    public static class RecordExtensions
    {
        public static object PackTypeObjectList(this object[] list)
        {
            return list.ToList();
        }
    }
}
