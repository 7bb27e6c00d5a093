/*
 * Holds company settings loaded from settings.xml into a static dictionary keyed by company id.
 * Current picks an entry by the active database name and falls back to built-in defaults. Init
 * must run before the lookups return loaded data, and it also rebuilds SOFLocation.Locations from
 * the same entries. County and Group are static dictionary lists: County loads lazily on first
 * access, and Group only when LoadList is called.
 */
using System.Collections.Generic;
using System.Linq;
using CMN;
using System.Xml;
using DataModel;
using System.Text.RegularExpressions;
using Sql;
using System.Data;
using General;
using System.IO;
using TELBELIA.DomainModel.Common;
using TELBELIA.DomainModel.Cloud.EVNENIA;

#region Company

public class Company
{
	/// <summary>
	/// Both return null when settings.xml had no company with that id.
	/// </summary>
	public static Company SELRABEX { get { return companies_.FirstOrDefault(x => x.Key == "selrabex").Value; } }
	public static Company PSS { get { return companies_.FirstOrDefault(x => x.Key == "pss").Value; } }

	/// <summary>
	/// Builds a new snapshot on each access, so changing it does not change the Company.
	/// </summary>
	public CompanyInfo Info
	{
		get { return new CompanyInfo
		{
			Name = Name,
			Address = Address,
			City = City,
			State = State,
			Zip = Zip,
			Phone = Phone,
			Fax = Fax,
			EMail = EMail,
			TransportManager = TransportManager,
			TransportManagerPhone = TransportManagerPhone,
			Facility = Facility,
			Id = Id
		}; }
	}

    public string Phone = "(555)010-0100";
    public string Fax = "(555)010-0101";
    public string Address = "100 Example Street Suite 1";
    public string City = "Sampletown";
    public string State = "GA";
    public string Zip = "00000";
    public string Facility = "telbelia_ah";
    public string TransportManager = "";
    public string EMail = "";
    public string TransportManagerPhone = "";
	public string IsHidden;

    string id_ = "";
    string name_ = "Sample Community Center, INC.";

    public static Company Current
    {
        // An unknown database name gives a fresh default instance on every call, so changes made
        // to it are not kept.
        get { 
            return companies_.ContainsKey(DBUtils.DataBase) ?
                companies_[DBUtils.DataBase] : new Company();
        }
    }

    static Dictionary<string, Company> companies_ = new Dictionary<string, Company>();

    public static Dictionary<string, Company> Companies
    {
        get { return companies_; }
    }

    public string Name { 
        get { return name_; }
        set { name_ = value;}
    }

    public string Id
    {
        get { return id_; }
    }

    /// <summary>
    /// Clears the dictionary first. A missing settings.xml in the working directory leaves no
    /// companies and an empty Locations list. A repeated id overwrites the earlier element. An
    /// attribute absent from an element becomes null and replaces the field's default.
    /// </summary>
    public static void Init()
    {
        companies_.Clear();
        string fpath = "settings.xml";
        if (File.Exists(fpath))
        {
            XmlTextReader r = new XmlTextReader(File.ReadAllText(fpath), XmlNodeType.Element, null);
            // A null resolver stops the reader from fetching external entities or DTDs.
            r.XmlResolver = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == "Company")
                {
                    string cid = r.GetAttribute("id");
                    Company c = new Company();
                    companies_[cid] = c;
                    c.id_       = cid;
                    // The facility name is always the company id for loaded companies.
                    c.Facility  = cid;
                    c.name_     = r.GetAttribute("name");
                    c.Phone     = r.GetAttribute("phone");
                    c.Fax       = r.GetAttribute("fax");
                    c.Address   = r.GetAttribute("address");
                    c.City      = r.GetAttribute("city");
                    c.State     = r.GetAttribute("state");
                    c.Zip       = r.GetAttribute("zip");
                    c.TransportManager = r.GetAttribute("transport_manager");
                    c.TransportManagerPhone = r.GetAttribute("transport_manager_phone");
                    c.EMail     = r.GetAttribute("email");
                    c.IsHidden  = r.GetAttribute("hidden");
                }
            }
        }

        //инициализация дефолтных сайтов 
        SOFLocation.Locations = Companies.Select(c => new SOFLocation
        {
            Address = c.Value.Address,
            City = c.Value.City,
            State = c.Value.State,
            Zip = c.Value.Zip,
            Name = c.Value.Name,
            Phone = c.Value.Phone,
            Facility = c.Value.Facility
        }).ToList();
    }

    public Company() { }
}

#endregion

/// <summary>
/// County list loaded once from the county table and cached until Reset.
/// </summary>
public class County : DataModel.DictItem
{
    static Sql.BaseObject<DataModel.DictItem>.List_t items_ = null;

    public static void Reset()
    {
        items_ = null;
    }
    public static Sql.BaseObject<DataModel.DictItem>.List_t Items
    {
        get
        {
            init();
            return items_;
        }
    }

    /// <summary>
    /// The list is created before loading, so a failed load leaves it empty and cached, and no
    /// retry happens until Reset.
    /// </summary>
    static void init()
    {
        if (items_ == null)
        {
            items_ = new Sql.BaseObject<DataModel.DictItem>.List_t();
            Sql.BaseObject<DataModel.DictItem>.LoadList(SqlMacros.QueryCommand(TELBELIA.Persistence.Facade.LocalCloud.BCS.SelectQuery("county"), CMN.Adapt.Open), items_);
        }
    }
}

public class Group : DataModel.DictItem
{
    public enum Ids : int 
    {
        Russian = 1,
        Bosnian = 2,
        Turkish = 3,
        NepaliBhutanee = 4,
        Vietnamese = 5,
        Korean = 6,
        Chinese = 7
    }

    /// <summary>
    /// Empty until LoadList runs.
    /// </summary>
    static Sql.BaseObject<DataModel.DictItem>.List_t items_ = new Sql.BaseObject<DataModel.DictItem>.List_t();
    public static Sql.BaseObject<DataModel.DictItem>.List_t Items
    {
        get
        {
            return items_;
        }
    }

    /// <summary>
    /// Replaces the list object, so references taken earlier from Items keep the old contents.
    /// </summary>
    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        items_ = new Sql.BaseObject<DataModel.DictItem>.List_t();
        return Sql.BaseObject<DataModel.DictItem>.LoadList(SqlMacros.QueryCommand("select id,name from groups", conn,tran), items_);
    }
}
