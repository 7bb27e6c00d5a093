/*
 * Flattens a MIF or a CCNF record into one Info with a name, three dates and three texts, so
 * letter lists can show both kinds alike. Each Fill overwrites every Info field and keeps the
 * source record in its matching field.
 */
namespace DayCare
{
    /// <summary>
    /// One MIF or CCNF as the letter lists show it: three texts with their dates.
    /// </summary>
    public class Letter
    {
        public struct Info
        {
            public string Name;
            public DTime dd1, dd2, dd3;
            public string t1, t2, t3;
        }

        public Info info;
        public MIF MIF;
        public CCNF CCNF;

        public DTime Date { get { return info.dd3; } }

        public void Fill(MIF mif)
        {
            MIF = mif;
            info.Name = "MIF";
            // A value that is missing or is not a DTime becomes null through the as cast.
            info.dd1 = mif.get("c_date") as DTime;
            info.dd2 = mif.get("d_date") as DTime;
            info.dd3 = mif.get("date") as DTime;
            info.t1 = mif.getString("c_text");
            info.t2 = mif.getString("d_text");
            info.t3 = mif.getString("comment");
        }

        public void Fill(CCNF ccnf)
        {
            CCNF = ccnf;
            info.Name = "CCNF";
            info.dd1 = ccnf.get("c_date") as DTime;
            info.dd2 = ccnf.get("d_date") as DTime;
            info.dd3 = ccnf.get("date") as DTime;
            // The CCNF fill reads no c_text, so t1 is set empty rather than left from an earlier
            // fill.
            info.t1 = "";
            info.t2 = ccnf.getString("d_text");
            info.t3 = ccnf.getString("comment");
        }
    }
}
