using System;
using System.Collections.Generic;
using System.Data;

namespace CMN
{
    /// <summary>
    /// An id row whose table is a settable static name, one per row type.
    /// </summary>
    public class DBItem<T> : global::Sql.IdObject<T> where T : DBItem<T>, new()
    {
        /// <summary>
        /// Tables of the row types that never set DBTable themselves; any other type defaults to
        /// its class name in lower case.
        /// </summary>
        static string DefaultTable(string type)
        {
            switch (type)
            {
                case "SVVisit": return "sv_visits";
                case "DField": return "sv_visits_d";
                case "SField": return "sv_visits_s";
                case "MedProfile": return "client_medication";
                case "MedicationRecord": return "client_medication_records";
                case "SPlan": return "client_sp";
                case "TBTest": return "tb_tests";
                case "EmergencyRoom": return "emergency_rooms";
                case "SpecMark": return "specialmarks";
                case "DailyEmployee": return "daily_employees";
                case "Operation": return "operations";
                default: return type.ToLower();
            }
        }

        public static new string DBTable { get; set; } = DefaultTable(typeof(T).Name);

        internal override string TableName()
        {
            return DBTable;
        }

        public static void copy(T from, T to)
        {
            Record.copy(from, to);
        }

        public virtual void CloneFrom(T t)
        {
            Record.copy(t, this, null, true);
        }

        public virtual T Clone()
        {
            T t = new T();
            t.CloneFrom((T)this);
            return t;
        }

        public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            return DBCreate(conn, tran, ref err);
        }
    }

    public class DBRecord
    {
        /// <summary>
        /// A row of any query.
        /// </summary>
        public class Item : DBItem<Item> { }
    }
}
