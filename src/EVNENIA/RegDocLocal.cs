/*
 * Connects client lookups to the RegDoc checker framework and supplies three checkers that flag
 * clients whose latest document of a given code has a date field that is missing or close to its
 * limit. Checkers() sets the shared static delegates and returns fresh checker instances. Each
 * checker's Load keeps one document set per client, and Check decides whether a document is
 * reported and fills in its description. Init sets the table names used for document types and
 * documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RegDoc.Searcher;
using RemoteUserFacade = global::TELBELIA.Persistence.Facade.Cloud.Common.RemoteUserFacade;
using TELBELIA.DomainModel.Cloud.Common;
using System.Data;
using CMN;
using DataModel;

namespace EVNENIA
{
    public class RegDocLocal
    {
        /// <summary>
        /// Returns "???" when no client has this id.
        /// </summary>
        public static string ClientName(uint id)
        {
            var c = Client.Get(id);
            return c == null ? "???" : c.FullName;
        }
        /// <summary>
        /// An unknown client counts as inactive; activity is tested over the single day dt to dt.
        /// </summary>
        public static bool ClientIsActive(uint id, DateTime dt)
        {
            var c = Client.Get(id);
            return c != null && c.IsActive(dt, dt);
        }
        /// <summary>
        /// Gives the program name of the client's state on dt, or "???" when the client or that
        /// state is missing.
        /// </summary>
        public static string ClientSource(uint id, DateTime dt)
        {
            var c = Client.Get(id);
            var s = c == null ? null : c.GetState(dt);
            return s == null ? "???" : s.ProgramName;
        }
        /// <summary>
        /// Only a missing client gives "???"; otherwise the case manager's name is read directly.
        /// </summary>
        public static string ClientCaseManager(uint id)
        {
            var c = Client.Get(id);
            return c == null ? "???" : c.CaseManager.Name;
        }

        /// <summary>
        /// Each client delegate is assigned only if it is still null, so one set elsewhere is kept.
        /// The cloud connection getter is replaced on every call and reads ConnectToCloud each time
        /// it is invoked.
        /// </summary>
        public static Checker[] Checkers()
        {
            if (Checker.ClientName == null) Checker.ClientName = ClientName;
            if (Checker.ClientSource == null) Checker.ClientSource = ClientSource;
            if (Checker.ClientCaseManager == null) Checker.ClientCaseManager = ClientCaseManager;
            if (Checker.ClientIsActive == null) Checker.ClientIsActive = ClientIsActive;
            Checker.GetCloudConnection = () => global::TELBELIA.Environment.ConnectToCloud;
            var a = new List<Checker>();
            a.Add(new AppendixFExpired());
            a.Add(new CarePathExpired());
            a.Add(new MemberVersionExpired());
            return a.ToArray();
        }

        public static void Init()
        {
            RegDoc.DocType.DBTable = "regdoc_types";
            RegDoc.Document.DBTable = "regdocs";
        }

        /// <summary>
        /// Copies the document types that RegDoc.DocType.Packages returns for the subgroup into an
        /// array.
        /// </summary>
        public static RegDoc.DocType[] Packages(uint client, RegDoc.DocType.SubGroup subgroup) {
            var c = Client.Get(client);
            var docs = new RegDoc.DocType.List_t();
            foreach (var a in RegDoc.DocType.Packages(subgroup))
            {
                docs.Add(a);
            }
            return docs.ToArray();
        }
        /// <summary>
        /// Reports a client when the "certified" date is missing or falls within the next 45 days.
        /// </summary>
        private class AppendixFExpired : Checker
        {
            public override RemoteUserFacade.ExpiredIncomingFormReportType ReportType { get { return RemoteUserFacade.ExpiredIncomingFormReportType.EXPIRED_APPENDIX_F; } }
            public override ExpiredFormFieldType DayType { get { return ExpiredFormFieldType.APPENDIX_F; } }
            public override string DateField { get { return "certified"; } }
            public override int Days { get { return 45; } }
            public AppendixFExpired() : base("Appendix F certification will expired less then 45 days", "app_f") { }
            /// <summary>
            /// For each client only the entry under the last key of its inner dictionary is added,
            /// and that entry is treated as the most recent set of documents.
            /// </summary>
            public override bool Load(IDbConnection conn, RegDoc.Document.List_t result)
            {
                var clientDocs = new RegDoc.Document.ClientDict_t();
                var loaded = RegDoc.Document.LoadDocuments(conn, clientDocs, new string[] { code_ });
                if (loaded)
                {
                    foreach (uint clientId in clientDocs.Keys)
                    {
                        var recent = clientDocs[clientId].Keys.Last();
                        result.AddRange(clientDocs[clientId][recent]);
                    }
                }
                return loaded;
            }
            public override bool Check(RegDoc.Document doc, ref string description)
            {
                // Documents of any other type are never reported by this checker.
                if (doc.DocumentType.Code != code_) return false;
                var ft = doc.DocumentType.FieldTypes.ContainsKey(DateField) ? doc.DocumentType.FieldTypes[DateField] : null;
                // The field must exist on the document type and have type "date"; otherwise
                // nothing is reported.
                if (ft == null || ft.Type != "date") return false;
                // If today is day D, then dt is D+45. A certified date of D+30 falls before dt and
                // is reported as expiring, while D+60 is not reported. Clients inactive on D+45
                // are skipped.
                var dt = DateTime.Today.AddDays(Days);
                if (ClientIsActive != null && !ClientIsActive(doc.ClientId, dt)) return false;
                CMN.DTime d = doc.Data.getDate(DateField);
                if (d == null || d.Date < dt)
                {
                    description = d != null ? "'" + ft.Title + "' will expire " + CMN.DTime.ToMMddyyyy(d) : "'" + ft.Title + "' not inputed ";
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reports a document whose "pcp_date" is still empty once more than 90 days have passed
        /// since the document was received. A filled-in date is never reported.
        /// </summary>
        private class CarePathExpired : Checker
        {
            public override RemoteUserFacade.ExpiredIncomingFormReportType ReportType { get { return RemoteUserFacade.ExpiredIncomingFormReportType.EXPIRED_CARE_PATH; } }
            public override ExpiredFormFieldType DayType { get { return ExpiredFormFieldType.CARE_PATH; } }
            public override string DateField { get { return "pcp_date"; } }
            public override int Days { get { return 90; } }
            public CarePathExpired() : base("PCP Signature in Care Path due in 90 days", "care_path") { }
            public override bool Load(IDbConnection conn, RegDoc.Document.List_t result)
            {
                var clientDocs = new RegDoc.Document.ClientDict_t();
                var loaded = RegDoc.Document.LoadDocuments(conn, clientDocs, new string[] { code_ });
                if (loaded)
                {
                    foreach (uint clientId in clientDocs.Keys)
                    {
                        var recent = clientDocs[clientId].Keys.Last();
                        result.AddRange(clientDocs[clientId][recent]);
                    }
                }
                return loaded;
            }
            public override bool Check(RegDoc.Document doc, ref string description)
            {
                if (doc.DocumentType.Code != code_) return false;
                var ft = doc.DocumentType.FieldTypes.ContainsKey(DateField) ? doc.DocumentType.FieldTypes[DateField] : null;
                if (ft == null || ft.Type != "date") return false;
                // If the document was received on day R, dt is R+90. Activity is checked on R+90,
                // and an empty date is first reported on R+91.
                var dt = doc.Received.AddDays(90);
                if (ClientIsActive != null && !ClientIsActive(doc.ClientId, dt)) return false;
                CMN.DTime d = doc.Data.getDate(DateField);
                if (d == null && DateTime.Now.Date > dt)
                {
                    // The description gives the received date, not the due date.
                    description = "'" + ft.Title + "' due after " + CMN.DTime.ToMMddyyyy(doc.Received);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Applies the same rule as CarePathExpired to the "member_date" field: the document is
        /// reported when that field is still empty more than 90 days after receipt.
        /// </summary>
        private class MemberVersionExpired : Checker
        {
            public override RemoteUserFacade.ExpiredIncomingFormReportType ReportType { get { return RemoteUserFacade.ExpiredIncomingFormReportType.EXPIRED_MEMBER_VERSION; } }
            public override ExpiredFormFieldType DayType { get { return ExpiredFormFieldType.CARE_PATH; } }
            public override int Days { get { return 90; } }
            public override string DateField { get { return "member_date"; } }
            public MemberVersionExpired() : base("Client's Signature in Member Version due in 90 days", "member_version") { }
            public override bool Load(IDbConnection conn, RegDoc.Document.List_t result)
            {
                var clientDocs = new RegDoc.Document.ClientDict_t();
                var loaded = RegDoc.Document.LoadDocuments(conn, clientDocs, new string[] { code_ });
                if (loaded)
                {
                    foreach (uint clientId in clientDocs.Keys)
                    {
                        var recent = clientDocs[clientId].Keys.Last();
                        result.AddRange(clientDocs[clientId][recent]);
                    }
                }
                return loaded;
            }
            public override bool Check(RegDoc.Document doc, ref string description)
            {
                if (doc.DocumentType.Code != code_) return false;
                var ft = doc.DocumentType.FieldTypes.ContainsKey(DateField) ? doc.DocumentType.FieldTypes[DateField] : null;
                if (ft == null || ft.Type != "date") return false;
                var dt = doc.Received.AddDays(90);
                if (ClientIsActive != null && !ClientIsActive(doc.ClientId, dt)) return false;
                CMN.DTime d = doc.Data.getDate(DateField);
                if (d == null && DateTime.Now.Date > dt)
                {
                    description = "'" + ft.Title + "' due after " + CMN.DTime.ToMMddyyyy(doc.Received);
                    return true;
                }
                return false;
            }
        }
        public enum DocTypes
        {
            ReevalUnihealth = 1,
            ReevalFaith = 2
        }
    }

}
