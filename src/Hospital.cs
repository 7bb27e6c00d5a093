/*
 * Holds hospital dictionary items in a static list that LoadList replaces as a whole; the list is
 * empty until the first load.
 */
using System.Data;
using System.Linq;

public class Hospital:DataModel.DictItem
{

    static Sql.BaseObject<DataModel.DictItem>.List_t items_=new Sql.BaseObject<DataModel.DictItem>.List_t();
    public static Sql.BaseObject<DataModel.DictItem>.List_t Items
    {
        get
        {
            return items_;
        }
    }

    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        items_ = new Sql.BaseObject<DataModel.DictItem>.List_t();
        return Sql.BaseObject<DataModel.DictItem>.LoadList(
            SqlMacros.QueryCommand("select * from hospital", conn, tran),
            items_
        );
    }
}
