/*
 * Keeps a static, id-ordered cache of all rows of the msrf_types table and filters it by group.
 * LoadList must run first; until then both Items and GroupItems are empty.
 */
using System.Data;
using System.Linq;

using Sql;
using CMN;

public class MSRFType : IdObject<MSRFType>
{
    static new Sql.BaseObject<MSRFType>.List_t items_ = new Sql.BaseObject<MSRFType>.List_t();

    public uint Group
    {
        get
        {
            return getUInt("group");
        }
    }
    public string Name
    {
        get
        {
            return getString("name");
        }
    }
    /// <summary>
    /// Replaces the cache rather than appending to it, so reloading drops rows that have since been
    /// removed.
    /// </summary>
    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        items_ = new List_t();
        return LoadList(SqlMacros.QueryCommand("select * from msrf_types ORDER BY id", conn, tran), items_);
    }
    /// <summary>
    /// Returns the cached list itself, so changes a caller makes to it affect every user.
    /// </summary>
    public static List_t Items
    {
        get
        {
            return items_;
        }
    }
    /// <summary>
    /// Linear scan that returns a new list in id order. It is empty when nothing matches the group.
    /// </summary>
    public static List_t GroupItems(uint group)
    {
        List_t grp_items = new List_t();

        foreach (MSRFType i in items_)
        {
            if (i.Group == group)
                grp_items.Add(i);
        }

        return grp_items;
    }
}
