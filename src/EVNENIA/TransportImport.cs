/*
 * Holds static import state: the scan folder path read from configuration, and two maps of
 * before-visit and after-visit form files keyed by string, both empty at start.
 */
using System.Collections.Generic;
using System.IO;
using DataModel;
using Junction;
using CMN;
using System.Windows;

namespace EVNENIA
{
    public class TransportImport
    {

        /// <summary>
        /// This is read once at type initialization and is null if the ScanFolder setting is
        /// absent.
        /// </summary>
        public static string ScanFolder = System.Configuration.ConfigurationManager.AppSettings["ScanFolder"];

        public static Dictionary<string, System.IO.FileInfo> BeforeVisitForms = new Dictionary<string, FileInfo>();
        public static Dictionary<string, System.IO.FileInfo> AfterVisitForms= new Dictionary<string, FileInfo>();

    }
}
