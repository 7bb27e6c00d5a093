using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace EVNENIA
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // settings.xml and the form layouts are read from the working directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string err = "";
            if (!Start(ConfigurationManager.AppSettings["ConnectionString"], ConfigurationManager.AppSettings["User"], ref err))
            {
                MessageBox.Show(err, "EVNENIA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Opens the database, reads the company list, makes the configured user current and loads
        /// the lookup lists that the rest of the program expects to be loaded.
        /// </summary>
        public static bool Start(string connectionString, string login, ref string err)
        {
            try
            {
                DBUtils.ConnectionString = connectionString;
                IDbConnection conn = DBUtils.OpenConnection;
                Company.Init();
                if (!CMN.User.SetCurrent(conn, login))
                {
                    err = "Unknown user: " + login;
                    return false;
                }
                // The lookup lists that the forms and reports read without loading them.
                if (SettingValue.Load(conn) && Nurse.LoadList(conn, null) && Driver.LoadList(conn, null)
                    && Hospital.LoadList(conn, null) && Group.LoadList(conn, null) && global::Transport.LoadList(conn, null)
                    && CaseManager.LoadCaseManagers(conn, null) && CancelReason.LoadList(conn, null)
                    && TransportCancelReason.LoadList(conn, null) && MSRFType.LoadList(conn, null)
                    && APRType.LoadList(conn, null) && SpecMark.Load(conn) && ICDCode.LoadCodes(conn, null))
                    return true;
                err = "Can't load the lookup lists";
                return false;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }
    }
}
