using System;
using System.Collections.Generic;
using System.Linq;

namespace Profile
{
    public interface IDateItem
    {
        DateTime Date { get; }
    }

    public interface IDateToItem
    {
        DTime DateTo { get; set; }
    }

    /// <summary>
    /// Marks items of which one per date is meant.
    /// </summary>
    public interface IDateUniqueItem { }

    /// <summary>
    /// Items grouped by their date (day).
    /// </summary>
    public class DateItemStorage
    {
        public class Dict_t : Dictionary<DateTime, List<IDateItem>> { }

        public Dict_t Items { get; } = new Dict_t();

        public void Add(IDateItem item)
        {
            DateTime d = item.Date.Date;
            if (!Items.ContainsKey(d)) Items[d] = new List<IDateItem>();
            Items[d].Add(item);
        }

        /// <summary>
        /// The dates from..to, both included.
        /// </summary>
        public Dict_t Get(DateTime from, DateTime to)
        {
            var res = new Dict_t();
            foreach (var kv in Items.Where(kv => kv.Key >= from.Date && kv.Key <= to.Date)) res[kv.Key] = kv.Value;
            return res;
        }
    }

    /// <summary>
    /// A client's items kept by item type.
    /// </summary>
    public class ItemTypedStorage
    {
        public class Storage
        {
            public List<object> Items { get; } = new List<object>();
            public DateItemStorage DateItems { get; } = new DateItemStorage();
        }

        Dictionary<Type, Storage> storages_ = new Dictionary<Type, Storage>();

        /// <summary>
        /// An empty storage for a type that has no items.
        /// </summary>
        public Storage Get(Type t)
        {
            if (!storages_.ContainsKey(t)) storages_[t] = new Storage();
            return storages_[t];
        }

        public void Remove(Type t)
        {
            storages_.Remove(t);
        }

        public void AddItem(object item)
        {
            Storage s = Get(item.GetType());
            s.Items.Add(item);
            if (item is IDateItem) s.DateItems.Add((IDateItem)item);
        }
    }
}
