/*
 * Reads and writes rows of the print_records table, each tying a type and printId to a print code
 * and the current user. A record is built with the three-argument constructor and saved once with
 * Create, which keeps the generated id. The static loaders return either the newest row for a type
 * and printId, chosen by highest id, or all such rows.
 */
using System;
using System.Linq;
using CMN;
using Sql;
using System.Data;
using System.Data.SqlClient;

public class PrintRecord : Sql.IdObject<PrintRecord>
{
    public static bool LoadLastRecord(IDbConnection conn, string type, uint printId, ref PrintRecord rec)
    {
        // The uint printId is formatted into the SQL text while type is bound as @type, with null
        // sent as an empty string.
        string cmd = string.Format("select * from print_records where id in ( select max(pr.id) from print_records pr where type = @type and printId = {0})",
                        printId);
        var command = SqlMacros.QueryCommand(cmd, conn);
        var param = command.CreateParameter();
        param.ParameterName = "@type";
        param.Value = type ?? "";
        command.Parameters.Add(param);
        return LoadOne(command, ref rec);
    }

    public static bool LoadRecords(IDbConnection conn, string type, uint printId, List_t result)
    {
        // Clearing first keeps rows from an earlier call out of result.
        result.Clear();
        string cmd = string.Format("select * from print_records where type = @type and printId = {0}",
                        printId);
        var command = SqlMacros.QueryCommand(cmd, conn);
        var param = command.CreateParameter();
        param.ParameterName = "@type";
        param.Value = type ?? "";
        command.Parameters.Add(param);
        return LoadList(command, result);
    }

    public PrintRecord() {}

    public string Type { get { return getString("type"); } }
    public string PrintCode { get { return getString("printCode");  } }
    public uint PrintId { get { return getUInt("printId"); } }

    public PrintRecord(string type, uint id, string code)
    {
        set("type", type);
        // A zero id is stored as null rather than 0.
        if (id != 0) set("printId", id); else set("printId", null);
        if (code.Length > 0) set("printCode", code); else set("printCode", code);
        set("userId", User.Current.Id);
    }

    public override bool Read(IDataReader r)
    {
        return ReadAllMembers(r);
    }
    public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
    {
        return true;
    }

    public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool isOK = false;

        // Only an unsaved record inserts; after a success id_ holds the new id, so a second call
        // returns false without inserting again.
        if (id_ == 0)
        {
            string query = SqlMacros.InsertQuery("print_records", values_, "id date");
            long iid = 0;
            isOK = InsertRow(SqlMacros.QueryCommand(query, conn, tran), ref iid, ref err);
            if (isOK)
            {
                id_ = (uint)iid;
            }
        }
        return isOK;
    }

    public string UserName {get
        {
            User user = User.GetUser(getUInt("userId"));
            return user == null ? "" : user.Name;
        }
    }
    public string PrintDate { get { return DTime.ToMMddyyyyHHmmSS(get("date") as DTime, "/"); } }
}
