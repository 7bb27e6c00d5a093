/*
 * Keeps a static cache of every nurse row and looks nurses up by id with a linear scan. LoadList
 * must run first. Until then, or for unknown ids, FindName returns an empty string and Find
 * returns null. NullNurse builds a placeholder with id 0 that is never added to the cache.
 */
using System.Data;

using CMN;
using Sql;

public class Nurse : IdObject<Nurse>
{
    static new BaseObject<Nurse>.List_t nurses_ = new BaseObject<Nurse>.List_t();

    /// <summary>
    /// Returns the name of the first nurse whose id matches.
    /// </summary>
    public static string FindName(uint id)
    {
        foreach (Nurse n in nurses_)
        {
            if (n.Id == id)
                return n.Name;
        }
        return "";
    }
    public static Nurse Find(uint id)
    {
        foreach (Nurse n in nurses_)
        {
            if (n.Id == id)
                return n;
        }
        return null;
    }
    public static BaseObject<Nurse>.List_t Nurses
    {
        get
        {
            return nurses_;
        }
    }
    /// <summary>
    /// Swaps in a fresh list before loading, so a reload does not duplicate entries.
    /// </summary>
    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        nurses_ = new List_t();
        return LoadList(SqlMacros.QueryCommand("select * from nurse", conn, tran), nurses_);
    }
    /// <summary>
    /// Nothing beyond the read columns needs loading, so this just reports success.
    /// </summary>
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        return true;
    }
    public override bool Read(System.Data.IDataReader r){ return ReadAllMembers(r); }

    public string Name
    {
        get
        {
            return getString("name");
        }
    }
    public uint UserId
    {
        get
        {
            return getUInt("userId");
        }
    }
    /// <summary>
    /// The caller chooses the display name, and the id is fixed at 0.
    /// </summary>
    public static Nurse NullNurse(string name)
    {
        Nurse n = new Nurse();
        n.id_ = 0;
        n.set("name", name);
        return n;
    }

    public Nurse() { }

}
