using System.Linq;

/// <summary>
/// A row of table pharmacy.
/// </summary>
public class Pharmacy : Sql.IdObject<Pharmacy>
{
    static List_t items_ = null;

    /// <summary>
    /// The list is read once; null when no pharmacy has the id.
    /// </summary>
    public static Pharmacy Find(uint id)
    {
        if (items_ == null)
        {
            items_ = new List_t();
            LoadList(SqlMacros.QueryCommand("select * from pharmacy", DBUtils.OpenConnection), items_);
        }
        return items_.FirstOrDefault(p => p.Id == id);
    }
}
