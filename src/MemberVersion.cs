/*
 * Keeps an in-memory index of member version entries by client id, then year, then code. Load
 * clears the index and fills it from two queries over the operations table and then from the
 * member_versions table; it also adds a derived CP entry for each F5588 row. Add keeps the first
 * entry for a given client, year and code. Get returns null when any of the three keys is missing.
 */
using System.Collections.Generic;
using System.Data;

using Sql;
using TELBELIA.Persistence.Facade;

public class MemberVersion : IdObject<MemberVersion> {

    public string Code {
        get {
            return getString("code");
        }
    }

    public DTime Date {
        get {
            return getDate("date");
        }
    }

    public string Text {
        get {
            return getString("text");
        }
    }

    public uint Year {
        get {
            return getUInt("year");
        }
    }

    public uint ClientId {
        get {
            return getUInt("client");
        }
    }

    
    public class CodeDict_t : Dictionary<string, MemberVersion> { }
    public class YearDict_t : Dictionary<uint, CodeDict_t> { }
    public class ClientDict_t : Dictionary<uint, YearDict_t> { }

    static ClientDict_t cd_ = new ClientDict_t();

    static public void Remove(MemberVersion mv) {
        // Removes only the code entry; the client and year dictionaries stay even when they become
        // empty.
        if (cd_.ContainsKey(mv.ClientId) && cd_[mv.ClientId].ContainsKey(mv.Year) && cd_[mv.ClientId][mv.Year].ContainsKey(mv.Code)) {
            cd_[mv.ClientId][mv.Year].Remove(mv.Code);
        }
    }

    static public void Add(MemberVersion mv) {
        if (!cd_.ContainsKey(mv.ClientId))
            cd_[mv.ClientId] = new YearDict_t();

        if (!cd_[mv.ClientId].ContainsKey(mv.Year))
            cd_[mv.ClientId][mv.Year] = new CodeDict_t();

        // A later entry with the same keys is ignored, so rows loaded earlier win.
        if (!cd_[mv.ClientId][mv.Year].ContainsKey(mv.Code))
            cd_[mv.ClientId][mv.Year][mv.Code] = mv;
    }

    static public MemberVersion Get(uint client, uint year, string code) {
        YearDict_t yd = cd_.ContainsKey(client) ? cd_[client] : null;
        if (yd != null) {
            CodeDict_t cd = yd.ContainsKey(year) ? yd[year] : null;
            if (cd != null) {
                return cd.ContainsKey(code) ? cd[code] : null;
            }
        }

        return null;
    }

    public override bool Read(IDataReader r) {
        return this.ReadAllMembers(r);
    }

    public override bool InitMembers(IDbConnection conn, IDbTransaction tran) {
        return true;
    }

    protected override string DBTable() {
        return "member_versions";
    }

    static public bool Load(IDbConnection conn) {
        cd_.Clear();

        BaseObject<MemberVersion>.List_t l = new BaseObject<MemberVersion>.List_t();

        // Rows come ordered by date, so the first MV of each client and year is the one kept.
        // Level values 1 to 4 become the texts 1, 2C, 2F and 3, which are the names LevelOfCare
        // gives to SOURCE levels 1 to 4.
        string q = "select 0 as id, o.client,year(o.date) as year,o.date,'MV' as code, case o.level when 1 then '1' when 2 then '2C' when 3 then '2F' when 4 then '3' else '' end as text from " + LocalCloud.BCS.DBTable("operations") + " o where o.oper = 8 order by o.date";
        bool ok = BaseObject<MemberVersion>.LoadList(SqlMacros.QueryCommand(q, conn), l);
        q = "select 0 as id, o.client,year(o.date) as year,o.date,'F5588' as code, '' as text from " + LocalCloud.BCS.DBTable("operations") + " o where o.oper = 18 order by o.date";
        ok = BaseObject<MemberVersion>.LoadList(SqlMacros.QueryCommand(q, conn), l);

        // ok takes each LoadList result in turn, so the returned value is that of this last query.
        // These rows come after the operations rows and lose to them on equal keys.
        ok = BaseObject<MemberVersion>.LoadList(SqlMacros.QueryCommand("select * from member_versions", conn), l);

        foreach (MemberVersion mv in l) {
            Add(mv);
            // All MV rows from the first query are in the list before any F5588 row, so the lookup
            // finds that year's MV if there is one. Otherwise the CP entry gets no text.
            if (mv.Id == 0 && mv.Code == "F5588") {
                MemberVersion cp = new MemberVersion();
                cp.@set("client", mv.ClientId);
                cp.@set("code", "CP");
                cp.@set("date", mv.Date);
                cp.@set("year", mv.Year);
                MemberVersion mmv = Get(mv.ClientId, mv.Year, "MV");
                if (mmv != null)
                    cp.@set("text", mmv.Text);
                Add(cp);

            }
        }
        return ok;

    }

}
