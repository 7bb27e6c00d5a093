using System.Collections.Generic;
using System.Data;

/// <summary>
/// Community Care Notification, Form 6500, of a client (table ccnf). "type" is a 1-based index into
/// TypeNames; the status change boxes are kept as one "checks" string, a '1' per ticked box.
/// </summary>
public class CCNF : Sql.IdObject<CCNF>
{
    public static string[] TypeNames = { "Initial", "Status Change", "Discharge", "Complaint/Concern", "Response" };

    public static string[] CheckTitles = { "Hospitalized", "Nursing Home Admission", "Change in Condition",
        "Change of Address/Phone", "Change of Caregiver", "Service Suspended", "Service Resumed", "Deceased", "Other" };

    public bool CCheck(int i)
    {
        string s = getString("checks");
        return i < s.Length && s[i] == '1';
    }

    protected override string DBTable()
    {
        return "ccnf";
    }

    public static bool LoadFullList(IDbConnection conn, IDbTransaction tran, uint client, List<CCNF> list)
    {
        var cmd = SqlMacros.QueryCommand("select * from ccnf where client = @client order by date desc", conn, tran);
        Global.AddParameter(cmd, "@client", client);
        return LoadList(cmd, list);
    }
}
