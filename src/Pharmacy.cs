using System.Linq;

/// <summary>
/// A row of table pharmacy.
/// </summary>
public class Pharmacy : Sql.IdObject<Pharmacy>
{
    static List_t items_ = null;

    public string Name { get { return getString("name"); } }
    public string Phone { get { return getString("phone"); } }
    public string PhoneExt { get { return getString("phoneext"); } }
    public string Fax { get { return getString("fax"); } }
    public string FaxExt { get { return getString("faxext"); } }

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
