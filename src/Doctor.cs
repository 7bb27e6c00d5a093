/*
 * Serves doctor records from a static list that is loaded on first use by All or GetById; Reset
 * drops the list so the next access reloads it. Read maps property names to column names through
 * memberFields, which the static constructor fills.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

public class Doctor : Sql.IdObject<Doctor>
{
    /// <summary>
    /// Uses the client's Doctor value as the id; an id not in the cached list gives null.
    /// </summary>
    public static Doctor GetByClient(Client client)
    {
        return GetById(client.getUInt("Doctor"));
    }

	public string Name 
    {
        get
        {
            return getString("Name");
        }
    }
	public string Phone
	{
		get
		{
			return getString("Phone");
		}
	}
    public string Address { get { return getString("Address"); } }
    public string PhoneExt { get { return getString("PhoneExt"); } }
    public string Fax { get { return getString("Fax"); } }
    public string FaxExt { get { return getString("FaxExt"); } }

    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        return true;
    }

    public override bool Read(System.Data.IDataReader r)
    {
        return ReadMembers(r, memberFields);
    }

    /// <summary>
    /// Keys are the names that the getString calls use, and values are the column names.
    /// </summary>
    static Dictionary<string, string> memberFields = null;

    static Doctor()
    {
        memberFields = null;

        InitFieldNames();
    }

    static Sql.BaseObject<Doctor>.List_t doctors_ = null;
    public static void Reset()
    {
        doctors_ = null;
    }

    private static void InitFieldNames()
    {
        memberFields = new Dictionary<string, string>();

        memberFields.Add("Name", "name");
        memberFields.Add("Phone", "phone");
        memberFields.Add("Fax", "fax");
        memberFields.Add("PhoneExt", "phoneext");
        memberFields.Add("FaxExt", "faxext");
        memberFields.Add("Upin", "upin");
        memberFields.Add("Address", "address");
    }

    public static List<Doctor> All
    {
        get
        {
            init();
            return doctors_;
        }
    }

    /// <summary>
    /// Loads only when the cache is null, so changes in the database are not seen until Reset is
    /// called.
    /// </summary>
    private static void init()
    {
        if (doctors_ == null)
        {
            doctors_ = new Sql.BaseObject<Doctor>.List_t();
            Sql.LoadList(SqlMacros.QueryCommand(TELBELIA.Persistence.Facade.LocalCloud.BCS.SelectQuery("doctors"), CMN.Adapt.Open, null), doctors_);
        }
    }

    public static Doctor GetById(uint id)
    {
        init();
        return doctors_.FirstOrDefault(x => x.Id == id);
    }
}
