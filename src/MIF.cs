using System.Collections.Generic;
using System.Data;

/// <summary>
/// SOURCE Member Information Form of a client (table mif). The nine Change/FYI boxes are kept as
/// one "checks" string, a '1' per ticked box.
/// </summary>
public class MIF : Sql.IdObject<MIF>
{
    public static string[] CheckTitles = { "Hospitalized", "Nursing Home Admission", "Change in Condition",
        "Change of Address/Phone", "Change of Caregiver", "Service Suspended", "Service Resumed", "Deceased", "Other" };

    public bool CCheck(int i)
    {
        string s = getString("checks");
        return i < s.Length && s[i] == '1';
    }

    protected override string DBTable()
    {
        return "mif";
    }

    public static bool LoadFullList(IDbConnection conn, IDbTransaction tran, uint client, List<MIF> list)
    {
        var cmd = SqlMacros.QueryCommand("select * from mif where client = @client order by date desc", conn, tran);
        Global.AddParameter(cmd, "@client", client);
        return LoadList(cmd, list);
    }
}
