/*
 * Loads, deletes and creates APR marks in apr_records through the shared id-row base. Loading
 * selects by visit and deleting by row id. Creating writes whatever values were already set on the
 * row. Each call runs on the caller's connection and transaction.
 */
using System.Data;

/// <summary>
/// One APR mark given at a visit (table apr_records).
/// </summary>
public class APRRecord : Sql.IdObject<APRRecord>
{
    protected override string DBTable() { return "apr_records"; }

    public uint APR { get { return getUInt("apr"); } }
    /// <summary>
    /// Looks the id up in User's cached user list on every read, and gives null when no user has
    /// that id.
    /// </summary>
    public CMN.User User { get { return CMN.User.GetUser(getUInt("user")); } }
    public DTime Date { get { return getDate("date"); } }

    public static bool LoadListByVisit(uint visit, IDbConnection conn, IDbTransaction tran, List_t result)
    {
        IDbCommand cmd = SqlMacros.QueryCommand("select * from apr_records where visit = @visit", conn, tran);
        Global.AddParameter(cmd, "@visit", visit);
        return LoadList(cmd, result);
    }

    public static bool Delete(uint id, IDbConnection conn, IDbTransaction tran, ref string err)
    {
        IDbCommand cmd = SqlMacros.QueryCommand("delete from apr_records where id = @id", conn, tran);
        Global.AddParameter(cmd, "@id", id);
        return Sql.ExecuteOnRow(cmd, ref err);
    }

    public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        return DBCreate(conn, tran, ref err);
    }
}
