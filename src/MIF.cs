using System.Collections.Generic;
using System.Data;

/// <summary>
/// A letter of a client whose nine Change/FYI boxes are kept as one "checks" string, a '1' per
/// ticked box.
/// </summary>
public abstract class CheckedLetter<T> : Sql.IdObject<T> where T : CheckedLetter<T>, new()
{
    public static string[] CheckTitles = { "Hospitalized", "Nursing Home Admission", "Change in Condition",
        "Change of Address/Phone", "Change of Caregiver", "Service Suspended", "Service Resumed", "Deceased", "Other" };

    public bool CCheck(int i)
    {
        string s = getString("checks");
        return i < s.Length && s[i] == '1';
    }

    public static bool LoadFullList(IDbConnection conn, IDbTransaction tran, uint client, List<T> list)
    {
        var cmd = SqlMacros.QueryCommand("select * from " + new T().DBTable() + " where client = @client order by date desc", conn, tran);
        Global.AddParameter(cmd, "@client", client);
        return LoadList(cmd, list);
    }
}

/// <summary>
/// SOURCE Member Information Form of a client (table mif).
/// </summary>
public class MIF : CheckedLetter<MIF>
{
    protected override string DBTable()
    {
        return "mif";
    }
}
