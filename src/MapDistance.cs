/*
 * Stores travel information between two addresses, one row per address pair in billing.distances,
 * and caches all rows in a static dictionary keyed "address1 - address2". The Get overloads build
 * that key, either from two addresses or from a client's address plus the company's, and return
 * null when no row matches. Distances loads the cache on first access and Load replaces it.
 * LoadXml fills one record from XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml;

using Sql;
using TELBELIA.Persistence.Facade;
using Newtonsoft.Json;
using CMN;

public class MapDistance : IdObject<MapDistance> {
    public float InfoDistance {
        get {
            float f = 0;
            // Removes spaces, the words mins, mi and about, and question marks, then reads a
            // number only when exactly two pieces remain. "12.5 mi 20 mins" leaves "12.5" and "20"
            // and gives 12.5, while "about 3 mi" leaves only "3" and gives 0.
            string[] sa = Info.Split(new string[] {" ", "mins", "mi", "about", "?" }, StringSplitOptions.RemoveEmptyEntries);
            if (sa.Length == 2) {
                f = (float)CommonUtils.ToDouble(sa[0]);
            }
            return f;
        }

    }

    public override bool InitMembers(System.Data.IDbConnection conn, System.Data.IDbTransaction tran) {
        return true;
    }

    public override bool Read(IDataReader r) {
        return this.ReadAllMembers(r);
    }

    static Dictionary<string, MapDistance> info_ = null;


    public static MapDistance Get(string addr1, string addr2) {
        return Get(addr1 + " - " + addr2);
    }

    public static MapDistance Get(string k) {
        return Distances.ContainsKey(k) ? Distances[k] : null;
    }

    public bool LoadXml(XmlTextReader r) {
        Address1 = r.GetAttribute("source");
        Address2 = r.GetAttribute("dest");
        Info = r.GetAttribute("info");
        Alt1 = r.GetAttribute("alt1");
        Alt2 = r.GetAttribute("alt2");
        Alt3 = r.GetAttribute("alt3");

        // True only when both addresses are non-empty and at least one of Info and the three
        // alternates has text.
        return Address1.Length > 0 && Address2.Length > 0 && (Info + Alt1 + Alt2 + Alt3).Length > 0;
    }

    public string Address1 {
        get {
            return getString("address1");
        }
        set {
            @set("address1", value);
        }
    }

    public string Address2 {
        get {
            return getString("address2");
        }
        set {
            @set("address2", value);
        }
    }

    public string Info {
        get {
            return getString("info");
        }
        set {
            @set("info", value);
        }
    }

    public string Alt1 {
        get {
            return getString("alt1");
        }
        set {
            @set("alt1", value);
        }
    }

    public string Alt2 {
        get {
            return getString("alt2");
        }
        set {
            @set("alt2", value);
        }
    }

    public string Alt3 {
        get {
            return getString("alt3");
        }
        set {
            @set("alt3", value);
        }
    }

    public static string ClientAddress(Client c) {
        string addr = c.getString("r_address");
        string city = c.getString("r_city") ;
        string state = c.getString("r_state") ;
        string zip = c.getString("r_zip") ;
        string cty = c.CountyName;

        // A street or city that is blank after trimming spaces, commas and periods yields an empty
        // address. Otherwise the county sits between the city and the state.
        if (addr.Trim(new char[] { ' ', ',', '.' }).Length == 0)
            return "";

        if (city.Trim(new char[] { ' ', ',', '.' }).Length == 0)
            return "";

        string k = addr + ", " + city + ", " + cty + " " + state + " " + zip;
        return k;
    }

	public static string ClientKey(Client c) {
		string md = c.getString("mapaddress");
        // A stored map address, when not empty, takes the place of the one built from the
        // residence fields.
        if (md == "")
            md = MapDistance.ClientAddress(c);
		return md ;
    }

    static public string CompanyKey() {
        return Company.Current.Address + ", " + Company.Current.City + ", " + Company.Current.State + " " + Company.Current.Zip;
    }

    static public MapDistance Get(Client c) {
        // This key has to match Key character for character, including the " - " between the two
        // addresses.
        string k = ClientKey(c) + " - " + CompanyKey();
        return Get(k);
    }

    static public Dictionary<string, MapDistance> Distances {
        get {
            if (info_ == null) {
                // Load creates the dictionary before querying, so a failed load leaves it empty
                // and later reads do not retry.
                Load(DBUtils.OpenConnection);
            }

            return info_;
        }
    }

    public string Key {
        get {
            return getString("address1") + " - " + getString("address2");
        }
    }

    static public bool Load(IDbConnection conn) {
        info_ = new Dictionary<string, MapDistance>();
        BaseObject<MapDistance>.List_t l = new BaseObject<MapDistance>.List_t();
        bool ok = BaseObject<MapDistance>.LoadList(SqlMacros.QueryCommand("select * from billing.distances", conn), l);
        if (ok) {
            foreach (MapDistance d in l) {
                // Dictionary.Add throws on a second row with the same address pair.
                info_.Add(d.Key, d);
            }
        }
        return ok;
    }



    protected override string DBTable() {
        return "billing.distances";
    }


}
