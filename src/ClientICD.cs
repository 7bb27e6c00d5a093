/*
 * Links client records to ICD diagnosis codes and stores those links per operation in the
 * client_codes table. ICDCode keeps a process-wide cache of the icd9 table keyed by code text.
 * Each ClientICD row is read first and then resolved against that cache in InitMembers, so Code,
 * Description and FullName work only after that step has succeeded. Load attaches the rows of each
 * operation to operations already present in a dictionary. SaveByOperation, LoadListByOperation
 * and RemoveByOperation write, read and delete the rows of one operation.
 */
using System;
using System.Collections.Generic;
using TELBELIA.DomainModel.Common;
using TELBELIA.Persistence.Common;
using Common;
using CMN;
using DB = CMN.DB;
using System.Data;
using System.Linq;

/// <summary>
/// One client_codes row: the owning operation, its sort position, the client, the code text and a
/// billing flag, plus the ICDCode it resolves to.
/// </summary>
public class ClientICD : Sql.IdObject<ClientICD>
{
    /// <summary>
    /// Rows whose operation is not a key in result are read but dropped. Sorting by oper and then
    /// sort keeps each operation's Codes list in sort order. A null clientIds loads rows for every
    /// client. Returns false when the list load fails, and then nothing is attached.
    /// </summary>
    public static bool Load(IDbConnection conn, Operation.Dict_t result, List<uint> clientIds = null)
    {
        string q = "select * from client_codes ";
        if (clientIds != null)
            q    += " where client in (" 
                 +  string.Join(",", clientIds.Select(x => x.ToString()))
                 +  ")";

        q += " order by oper, sort asc";

        List_t list = new List_t();
        bool ok = Sql.BaseObject<ClientICD>.LoadList(DB.Select(q, conn), list);
        if (ok)
            foreach (ClientICD cc in list)
                if (result.ContainsKey(cc.OperId))
                    result[cc.OperId].Codes.Add(cc);

        return ok;
    }

    /// <summary>
    /// Latest effective date, in [from, to], of one client's operations of the single type fixed by
    /// the fourth format argument. The effective date is realdate when present and date otherwise,
    /// and the range test uses that same choice. Returns null when no row matches, because max
    /// gives SQL NULL.
    /// </summary>
    public static DTime LoadLastChangeDate(DateTime from, DateTime to, uint client)
    {
        string query = "select max(date) from (select " +
                       "case when o.realdate is null then o.date "+
                       "else o.realdate end as date " +
                       "from " + TELBELIA.Persistence.Facade.LocalCloud.BCS.DBTable("operations") + " o " +
                       "where o.oper = {3} AND o.client={0} and " +
                       "(o.realdate is null and o.date >={2} and o.date <={1} or o.realdate>={2} and o.realdate <= {1})) t";

        // Placeholder mapping: {0} client, {1} upper bound to, {2} lower bound from, {3} operation
        // type.
        query = string.Format(query, client, to.SqlValue(), from.SqlValue(), 19);
        
        var res = SqlMacros.QueryCommand(query, DBUtils.OpenConnection).ExecuteScalar();
        return res != null && res != DBNull.Value ? new DTime(Convert.ToDateTime(res)) : null;
    }

    /// <summary>
    /// Resolved code. It stays null until FillCode finds the stored code text in the ICDCode cache,
    /// or until the constructor sets it.
    /// </summary>
    ICDCode code_ = null;

    public ClientICD() { }

    public void FillCode(IDbConnection conn, IDbTransaction tran)
    {
        code_ = ICDCode.Get(conn, tran, getString("code"));
    }

    /// <summary>
    /// Builds an unsaved row from an already resolved code, storing the code text and the billing
    /// flag as 1 or 0 in the record fields that SaveByOperation writes.
    /// </summary>
    public ClientICD(ICDCode c, bool billing)
    {
        code_ = null;
        code_ = c;
        set("billing", billing ? 1 : 0);
        set("code", c.Code);
    }

    public bool Billing { get { return getBool("billing"); } }

    public ICDCode OriginalCode { get { return code_; } }

    /// <summary>
    /// Code, Description and FullName dereference code_, so they need a resolved code first.
    /// </summary>
    public string Code { get { return code_.Code; } }
    public string Description { get { return code_.Description; } }
    /// <summary>
    /// Billing codes get a leading "+": code "X1" with description "Fever" gives "+X1 - Fever".
    /// </summary>
    public string FullName { get { return (Billing? "+": "")+ code_.FullName; } }

    public override bool Read(System.Data.IDataReader r)
    {
        return ReadAllMembers(r);
    }

    /// <summary>
    /// Runs after Read. A row whose code is not in the icd9 cache makes this return false.
    /// </summary>
    public override bool InitMembers(System.Data.IDbConnection conn, System.Data.IDbTransaction tran)
    {
        FillCode(conn, tran);
        return code_ != null;
    }

    /// <summary>
    /// Only the code text goes in as a command parameter. The other values are formatted into the
    /// SQL. The new row id that InsertRow returns is not passed back, and the result is only the
    /// success flag.
    /// </summary>
    public bool SaveByOperation(uint operation, uint sort, uint client, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        string query = string.Format("insert into client_codes(oper,sort,client,code,billing) values({0},{1},{2},@code,{3});" + " SELECT LAST_INSERT_ID();",
            operation,sort,client,getUInt("billing"));

        IDbCommand cmd = SqlMacros.QueryCommand(query,conn,tran);
        IDbDataParameter codeParam = cmd.CreateParameter();
        codeParam.ParameterName = "@code";
        codeParam.Value = getString("code");
        cmd.Parameters.Add(codeParam);

        long id = 0;
        bool ok = Sql.InsertRow(cmd, ref id, ref err);
        return ok;
    }

    public uint OperId { get { return getUInt("oper"); } }
}



/// <summary>
/// One icd9 dictionary entry (id, code, description), plus static helpers that cache the whole
/// table and manage client_codes rows per operation.
/// </summary>
public class ICDCode : Sql.IdObject<ICDCode>
{
    /// <summary>
    /// Opens an external lookup page for the code through the shell's default handler for the URL.
    /// </summary>
    public static void OpenOnSite(string code)
    {
        string query = string.Format("http://www.findacode.com/code.php?set=ICD9&c={0}", code);
        System.Diagnostics.Process.Start(query);
    }
    string code_ = "";
    public string Code
    {
        get { return code_; }
        set { code_ = value; }
    }

    string description_ = "";

    public string Description
    {
        get { return description_; }
        set { description_ = value; }
    }

    public string FullName { get { return string.Format("{0} - {1}", Code, Description); } }


    /// <summary>
    /// Any exception while reading columns is swallowed and reported as false.
    /// </summary>
    public override bool Read(System.Data.IDataReader r)
    {
        try
        {
            Sql.ReadUInt(r, "id", ref id_);
            Sql.ReadString(r, "code", ref code_);
            Sql.ReadString(r, "description", ref description_,"");
            return true;
        }
        catch (Exception)
        {
        }

        return false;
    }

    public override bool InitMembers(System.Data.IDbConnection conn, System.Data.IDbTransaction tran)
    {
        return true;
    }


    /// <summary>
    /// Cache of the icd9 table keyed by code text. It is null until the first successful LoadCodes.
    /// </summary>
    static Dictionary<string,ICDCode> codes_ = null;
    /// <summary>
    /// The first call loads the table. Later calls reuse the cache until LoadCodes runs again.
    /// Returns null for an unknown code.
    /// </summary>
    public static ICDCode Get(IDbConnection conn, IDbTransaction tran, string code)
    {
        if (codes_ == null)
            LoadCodes(conn, tran);
        return codes_.ContainsKey(code) ? codes_[code] : null;
    }

    /// <summary>
    /// The cache is cleared before loading, so a failed load leaves it null. Duplicate code values
    /// in icd9 would make Dictionary.Add throw.
    /// </summary>
    public static bool LoadCodes(IDbConnection conn, IDbTransaction tran)
    {
        codes_ = null;
        var list = new List_t();

        if (Sql.BaseObject<ICDCode>.LoadList(SqlMacros.QueryCommand("select * from icd9", conn, tran), list))
        {
            codes_ = new Dictionary<string,ICDCode>();
            foreach (var c in list) codes_.Add(c.Code, c);
            return true;
        }

        return false;
    }

    public static Dictionary<string,ICDCode> Codes { get { return codes_; } }

    /// <summary>
    /// Appends the ClientICD rows of one operation to results in sort order. These rows are not
    /// attached to an Operation, unlike in ClientICD.Load.
    /// </summary>
    public static bool LoadListByOperation(IDbConnection conn, IDbTransaction tran, uint oper, Sql.BaseObject<ClientICD>.List_t results)
    {
        IDbCommand cmd = SqlMacros.QueryCommand(string.Format("select * from client_codes cc where cc.oper = {0} order by cc.sort asc", oper), conn, tran);
        return Sql.BaseObject<ClientICD>.LoadList(cmd, results);
    }

    /// <summary>
    /// Deletes every client_codes row of the operation, whatever the client.
    /// </summary>
    public static bool RemoveByOperation(uint operation, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        IDbCommand cmd = SqlMacros.QueryCommand(string.Format("delete from client_codes where oper = {0}",operation), conn, tran);
        return Sql.ExecuteOnRow(cmd, ref err);
    }

}
