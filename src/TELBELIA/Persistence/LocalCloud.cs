namespace TELBELIA.Persistence.Facade
{
    /// <summary>
    /// Maps the logical names of the shared data onto the main database.
    /// </summary>
    public static class LocalCloud
    {
        public static class BCS
        {
            public static string DBTable(string name) { return name; }
            public static string SelectQuery(string name) { return "select * from " + DBTable(name); }
        }
    }
}
