namespace CMN
{
    /// <summary>
    /// A row of an ad hoc select, read by column name.
    /// </summary>
    public class DBObject : Sql.BaseObject<DBObject>
    {
    }
}
