/*
 * Stores medication entries (name, dose, route, comment and a control flag) as rows tied to an
 * owner id, and loads or deletes them in bulk by owner. Values live in the base item's named
 * fields: the constructor writes them and the read-only properties read them back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;

using MySql.Data;
using Newtonsoft.Json;

using CenterCareCore;

public class MedicationRecord : CMN.DBItem<MedicationRecord>
{
    /// <summary>
    /// An owner of 0 returns success without running a query. Any non-negative row count counts as
    /// success, so deleting zero rows still returns true.
    /// </summary>
    public static bool DeleteByOwner( uint owner, IDbConnection conn, IDbTransaction tran, ref string err ) {
        if (owner == 0) return true;
        string qry = "delete from  " + DBTable + " where owner = " + owner;
        return Sql.DeleteRows( SqlMacros.QueryCommand(qry, conn, tran), ref err ) >= 0;
    }

    public MedicationRecord Copy() {
        var cp = new MedicationRecord();
        copy(this, cp);
        return cp;
    }

    public MedicationRecord() { }

    /// <summary>
    /// The control flag is stored as 1 or 0, and Control reads it back through getBool.
    /// </summary>
    public MedicationRecord(string name, string dose, string route, string comment, bool control)
    {
        set("name", name);
        set("dose", dose);
        set("route", route);
        set("comment", comment);
        set("control", control ? 1 : 0);
    }
    
    public string Name { get { return getString("name"); } }
    public string Comment { get { return getString("comment"); } }
    public bool Control { get { return getBool("control"); } }

    public uint OwnerId { get { return getUInt("owner"); } }
    
    public string Dose { get { return getString("dose"); } }
    public string Route { get { return getString("route"); } }
    /// <summary>
    /// The caller's list is cleared first, so an empty profileIds returns true with an empty list
    /// and runs no query. Rows are appended only when LoadList succeeds.
    /// </summary>
    public static bool Load(System.Data.IDbConnection conn, List<MedicationRecord> list, List<uint> profileIds)
    {
        list.Clear();
        string qry = "select * from " + DBTable;
        if (profileIds.Count == 0) return true;
        qry += " where owner in (" + string.Join(",",profileIds. Select(x=>x.ToString()) ) + ")";

        var lst = new List_t();
        var ret = LoadList(SqlMacros.QueryCommand(qry, conn), lst);
        if (ret)
        {
            list.AddRange(lst);
        }
        return ret;

    }
}
