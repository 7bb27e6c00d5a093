/*
 * Caches the marital dictionary items, loaded on the first Items read through the LocalCloud.BCS
 * query. Reset drops the cache so that the next read loads them again.
 */
using Sql;
using DataModel;
using TELBELIA.Persistence.Facade;

public class Marital : DataModel.DictItem {
    public static void Reset() {
        items_ = null;
    }

    public static BaseObject<DictItem>.List_t Items {
        get {
            init();
            return items_;
        }
    }

    static private void init() {
        if (items_ == null) {
            items_ = new BaseObject<DictItem>.List_t();
            BaseObject<DictItem>.LoadList(SqlMacros.QueryCommand(
                LocalCloud.BCS.SelectQuery("marital"),
                CMN.Adapt.Open), 
                    items_);
        }
    }

    static private BaseObject<DictItem>.List_t items_ = null;
}
