/*
 * Maps each comment category to a display label and loads the comments of one category from the
 * database as id/name items.
 */
namespace DataModel
{
    using System.Collections.Generic;
    using Sql;
    using System.Data;

    public class Comment
    {
        public static Dictionary<Type, string> Types
        {
            get
            {
                // The dictionary is built on first read and reused afterwards, so every caller
                // gets the same instance.
                if (types_ == null)
                {
                    types_ = new Dictionary<Comment.Type, string>();
                    types_.Add(Type.CCNF_MIF, "CCNF / MIF");
                    types_.Add(Type.ProgressNotes, "Progress Notes");
                    types_.Add(Type.APR, "APR");
                    types_.Add(Type.AssMonth, "AssMonth");
                    types_.Add(Type.CarePlan, "CarePlan");
                }
                return types_;
            }
        }

        public static bool LoadList(Type type, IDbConnection conn, IDbTransaction tran, global::Sql.BaseObject<DictItem>.List_t res)
        {
            // The enum's integer value is written straight into the query text, so ProgressNotes
            // gives type = 2. The text column is aliased to name, and rows are ordered by gr, then
            // by id.
            var sql = string.Format("select id,text as name from comments where type = {0} order by gr,id asc", (int)type);
            return global::Sql.BaseObject<DictItem>.LoadList(global::SqlMacros.QueryCommand(sql, conn, tran), res);
        }

        private static Dictionary<Type, string> types_ = null;

        public enum Type
        {
            CCNF_MIF = 1,
            ProgressNotes = 2,
            APR = 3,
            AssMonth = 4,
            CarePlan = 5,
        }
    }
}
