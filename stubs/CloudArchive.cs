// Stand-in for the cloud document archive (TELBELIA.Persistence.Facade.Cloud.Common), a server that
// cannot be had. Filed PDFs and the e-signatures they ask for are kept in a local folder named by
// the appSettings key "CloudArchiveFolder"; a user's stored signature is the file
// signatures/<user name>.png in that folder.
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace TELBELIA.Persistence.Facade.Cloud.Common
{
    public class CreateFileRequest
    {
        public string FormCode { get; set; }
        public string Title { get; set; }
        public string Medicaid { get; set; }
        public string Username { get; set; }
        public string UserEMail { get; set; }
        public string DepartmentKey { get; set; }
        public DateTime EffectiveDate { get; set; }
        public int PageCount { get; set; }
    }

    public static class CloudFileFacade
    {
        public static string Folder
        {
            get { return ConfigurationManager.AppSettings["CloudArchiveFolder"] ?? "CloudArchive"; }
        }

        /// <summary>
        /// Files the PDF with its request and the signatures it asks for; returns the PDF's path.
        /// </summary>
        public static string CreateFile(CreateFileRequest request, byte[] pdf, string[] signatures)
        {
            Directory.CreateDirectory(Folder);
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + " " + request.FormCode + " " + request.Title;
            name = new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            string path = Path.GetFullPath(Path.Combine(Folder, name + ".pdf"));
            File.WriteAllBytes(path, pdf);
            File.WriteAllLines(Path.ChangeExtension(path, ".txt"), new[] {
                "FormCode: " + request.FormCode, "Title: " + request.Title, "Medicaid: " + request.Medicaid,
                "User: " + request.Username + " <" + request.UserEMail + ">", "Department: " + request.DepartmentKey,
                "EffectiveDate: " + request.EffectiveDate.ToString("yyyy-MM-dd"), "PageCount: " + request.PageCount
            }.Concat(signatures.Select(s => "Signature: " + s)));
            return path;
        }
    }

    public static class RemoteUserFacade
    {
        /// <summary>The current user's stored signature image, or null when there is none.</summary>
        public static byte[] CurrentUserSignature
        {
            get
            {
                string file = Path.Combine(CloudFileFacade.Folder, "signatures", CMN.User.Current.Name + ".png");
                return File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
        }
    }
}
