namespace TELBELIA
{
    /// <summary>
    /// Paths of the scanned forms some reports print over, in the Forms folder beside the program.
    /// </summary>
    public static class BigImage
    {
        public static readonly string Income1 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Forms", "Income1.jpg");
        public static readonly string Income2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Forms", "Income2.jpg");
    }
}
