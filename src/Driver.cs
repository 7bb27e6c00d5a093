/*
 * Keeps driver records in a static list that LoadList replaces as a whole. Find scans that list by
 * id or by code and returns null when nothing matches. Before LoadList runs the list is empty, so
 * every Find returns null.
 */
using System.Linq;
using System.Data;

public class Driver : Sql.IdObject<Driver>
{
    static Sql.BaseObject<Driver>.List_t drivers_ = new Sql.BaseObject<Driver>.List_t();

    public static Driver Find(uint id)
    {
        foreach (Driver driver in drivers_)
        {
            if (driver.Id == id)
                return driver;
        }
        return null;
    }
    public static Driver Find(string code)
    {
        foreach (Driver driver in drivers_)
        {
            if (driver.Code == code)
                return driver;
        }
        return null;
    }
    public static Sql.BaseObject<Driver>.List_t Drivers
    {
        get
        {
            return drivers_;
        }
    }
    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        drivers_ = new Sql.BaseObject<Driver>.List_t();
        return Sql.BaseObject<Driver>.LoadList(
            SqlMacros.QueryCommand("select * from drivers", conn, tran),
            drivers_
        );
    }

    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        return true;
    }
    public override bool Read(System.Data.IDataReader r)
    {
        return ReadAllMembers(r);
    }

    public string Name
    {
        get
        {
            return getString("name");
        }
    }
    public string Initials
    {
        get
        {
            return getString("initials");
        }
    }
    public string Code
    {
        get
        {
            return getString("code");
        }
    }

    /// <summary>
    /// With a code of 7, this gives "7 - " followed by the name; an empty code gives just the name.
    /// </summary>
    public string FullName // for display purposes
    {
        get { return Code != "" ? Code + " - " + Name : Name; }
    }
    /// <summary>
    /// Builds a placeholder with id 0 and the given name that is not added to the list; its code is
    /// never set.
    /// </summary>
    public static Driver NullDriver(string name)
    {
        Driver ret = new Driver();
        ret.id_ = 0;
        ret.set("name", name);
        return ret;
    }
}
