using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A dated row that belongs to an owner row (column f_owner); DateTo is worked out, not stored.
    /// </summary>
    public class DataItem : Sql.IdObject<DataItem>
    {
        DTime dateTo_ = null;

        protected virtual string f_owner { get { return "owner"; } }

        public uint Owner
        {
            get { return getUInt(f_owner); }
            set { set(f_owner, value); }
        }

        public DTime Date { get { return getDate("date"); } }

        public DTime DateTo
        {
            get { return dateTo_; }
            set { dateTo_ = value; }
        }

        public virtual uint GetHistoryType() { return 0; }
        public virtual int GetHistoryRefValue() { return 0; }
    }

    /// <summary>
    /// Data items kept by their type.
    /// </summary>
    public class DataItemMultiStorage : Dictionary<Type, List<DataItem>>
    {
        public List<DataItem> GetItems(Type t)
        {
            List<DataItem> l;
            return TryGetValue(t, out l) ? l : new List<DataItem>();
        }
    }
}
