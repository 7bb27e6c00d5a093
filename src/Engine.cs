using System;
using System.Globalization;

/// <summary>
/// Site dates kept in table settings.
/// </summary>
public static class Engine
{
    /// <summary>
    /// Setting StartBosnian (yyyy-MM-dd); DateTime.MaxValue when it is not set.
    /// </summary>
    public static DateTime StartBosnian
    {
        get
        {
            DateTime d;
            return DateTime.TryParseExact(SettingValue.Get("StartBosnian"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MaxValue;
        }
    }
}
