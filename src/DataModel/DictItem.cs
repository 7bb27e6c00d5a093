using System.Linq;

namespace DataModel
{
    /// <summary>
    /// An id and name row of a lookup list.
    /// </summary>
    public class DictItem : Sql.IdObject<DictItem>
    {
        public string Name { get { return getString("name"); } }

        /// <summary>
        /// An item that is not in the database.
        /// </summary>
        public static DictItem Special(uint id, string name)
        {
            var i = new DictItem();
            i.Id = id;
            i.set("id", id);
            i.set("name", name);
            return i;
        }

        /// <summary>
        /// null when no item has the id.
        /// </summary>
        public static DictItem FindItem(uint id, List_t items)
        {
            return items.FirstOrDefault(i => i.Id == id);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
