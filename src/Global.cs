using System;
using System.Data;
using System.Drawing;

public static class Global
{
    /// <summary>
    /// Adds a parameter; a DTime is sent as its DateTime and null as NULL.
    /// </summary>
    public static void AddParameter(IDbCommand cmd, string name, object value)
    {
        IDbDataParameter p = cmd.CreateParameter();
        p.ParameterName = name;
        p.Value = value is DTime ? ((DTime)value).Value : value ?? DBNull.Value;
        cmd.Parameters.Add(p);
    }

    /// <summary>
    /// The current user is a nurse (RN).
    /// </summary>
    public static bool HasRN { get { return User.Current != null && User.Current.HasRole("nurse"); } }

    /// <summary>
    /// Client states are built from the real (effective) operation dates.
    /// </summary>
    public static bool UseRealStates { get; set; }

    /// <summary>
    /// Cell colours of the attendance grid.
    /// </summary>
    public static class Config
    {
        public static Color PlannedBGColor { get { return Color.LightYellow; } }
        public static Color PlannedFColor { get { return Color.Black; } }
        public static Color VisitedBGColor { get { return Color.LightGreen; } }
        public static Color VisitedFColor { get { return Color.Black; } }
        public static Color CanceledBGColor { get { return Color.LightGray; } }
        public static Color CanceledFColor { get { return Color.DarkRed; } }
    }
}
