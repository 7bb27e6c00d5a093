using System;
using System.Globalization;

namespace CMN
{
    /// <summary>
    /// A date read from or written to the database; a null DTime stands for a NULL date.
    /// </summary>
    public class DTime
    {
        public DTime(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; private set; }

        /// <summary>
        /// The day, without the time.
        /// </summary>
        public DateTime Date { get { return Value.Date; } }

        public static DTime Now { get { return new DTime(DateTime.Now); } }

        public static string[] Months = CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;
        public static string[] WeekDayNames3 = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        public static string ToMMddyyyy(DateTime d, string sep = "/")
        {
            return d.ToString("MM'" + sep + "'dd'" + sep + "'yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "" for null.
        /// </summary>
        public static string ToMMddyyyy(DTime d, string sep = "/")
        {
            return d == null ? "" : ToMMddyyyy(d.Value, sep);
        }

        public static string ToMMddyy(DateTime d, string sep)
        {
            return d.ToString("MM'" + sep + "'dd'" + sep + "'yy", CultureInfo.InvariantCulture);
        }

        public static string ToMMddyyyyHHmmSS(DTime d, string sep)
        {
            return d == null ? "" : ToMMddyyyy(d.Value, sep) + d.Value.ToString(" HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A time of day as "9:30 AM".
        /// </summary>
        public static string ToPM_AM_Time(TimeSpan t)
        {
            return DateTime.Today.Add(t).ToString("h:mm tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Hours as a number, e.g. "5" or "5.5".
        /// </summary>
        public static string ToTime(TimeSpan t)
        {
            return t.TotalHours.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// null when the text is not a date.
        /// </summary>
        public static DTime fromMMddyyyy(string s, string sep)
        {
            DateTime d;
            string f = "M'" + sep + "'d'" + sep + "'yyyy";
            return DateTime.TryParseExact((s ?? "").Trim(), f, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? new DTime(d) : null;
        }

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static bool IsBetween(DateTime d, DateTime from, DateTime to)
        {
            return d >= from && d <= to;
        }

        public static bool HasIntersection(DateTime a1, DateTime a2, DateTime b1, DateTime b2)
        {
            return a1 <= b2 && b1 <= a2;
        }
    }
}
