/*
 * Builds a printable one-page authorization form for each client, with text fields placed over a
 * background image. The text fields are the client's name and birth date and the current company's
 * name and address. PreloadData walks the clients selected in ClientsFilter and calls AddData for
 * each one. AddData builds a page from the current Page1Template and fills its fields by pairing
 * page1Keys with values in the same order. Page1Template starts from the layout strings in the
 * constructor and can be replaced from a file (LoadTestTemplate, Test) before pages are added.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using EVNENIA.EVNENIADatasets;
using TELBELIA.Report.Filter;
using TELBELIA.Report.PrintService.Common;
using TELBELIA.Report.PrintService.Common.Template;

namespace EVNENIA.Report
{
    public class AuthorizationForReleaseOfInformation : TemplateDocument, IReportWithFilters
    {
        public ClientsReportFilter ClientsFilter { get; set; }

        /// <summary>
        /// Adds one page to TemplatePages per selected client, in selection order. ClientsFilter
        /// must be assigned first. The conn argument is not read, and the method returns true
        /// whatever was added.
        /// </summary>
        public bool PreloadData(System.Data.IDbConnection conn = null)
        {
            foreach (var client in ClientsFilter.SelectedItems)
            {
                AddData(client.FullName, client.BirthDate);
            }
            return true;
        }

        public IReportFilter[] Filters => new IReportFilter[] { ClientsFilter };

        /// <summary>
        /// Each AddData call copies this layout into a new page, so replace it before adding pages
        /// that should use a different layout.
        /// </summary>
        public List<TemplateItem> Page1Template = new List<TemplateItem>();
        public void InitFilters()
        {
        }
        public bool IsExternalExport()
        {
            return false;
        }

        public virtual bool IsSavePdf()
        {
            return false;
        }
        public void Export()
        {
        }
        public void LoadTestTemplate(string page1Path)
        {
            Page1Template = LoadTemplate(page1Path);
        }
        public AuthorizationForReleaseOfInformation()
        {
            // The key in each string must match an entry in page1Keys, because AddData fills
            // fields by key.
            var strings = new[]
            {
                "key=CLIENT_NAME;location=4.5,0.45;size=2,0.4;font=Times New Roman;font-style=Bold;font-size=15",
                "key=CLIENT_DATE_BIRTH;location=4.5,0.8;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=13",
                "key=COMPANY_NAME;location=3.5,2.48;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=13",
                "key=LOCATION_ADDRESS;location=3.5,2.82;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=13"
            };
            Page1Template = strings.Select(x => TemplateItem.FromString(x)).ToList();
        }
        public override string Name => "Authorization for release of information";

        /// <summary>
        /// The order is significant: AddData pairs page1data[i] with page1Keys[i], so index 0 takes
        /// the client name and index 3 the address.
        /// </summary>
        private static string[] page1Keys = new string[] { "CLIENT_NAME", "CLIENT_DATE_BIRTH", "COMPANY_NAME", "LOCATION_ADDRESS" };
        /// <summary>
        /// Creates a default template file when the path does not exist, then loads it, adds one
        /// page with placeholder values and previews it.
        /// </summary>
        public static void Test(string page1Path)
        {
            if (!File.Exists(page1Path))
            {
                for (int i = 0; i < page1Keys.Length; i++)
                {
                    // Each key gets its own line, stacked 0.2 apart vertically: the key at index 2
                    // is written with location 0,0.4.
                    File.AppendAllLines(page1Path, new[]
                    {
                        $"key={page1Keys[i]};location=0,{i * 0.2f};size=2,0.5;font=Arial;font-style=Regular;font-size=12"
                    });
                }
            }
            var rep = new AuthorizationForReleaseOfInformation();
            rep.Page1Template = rep.LoadTemplate(page1Path);
            rep.AddData("client name", "client date birth");
            rep.Preview();
        }
        /// <summary>
        /// Values come from the parameters and from Company.Current, so every page repeats the same
        /// company details.
        /// </summary>
        public void AddData(string clientName, string clientDateBirth)
        {
            var page1 = new TemplatePage
            {
                Image = EVNENIAResource.Authorization_for_release_of_information
            };
            page1.AddTemplates(Page1Template);
            var companyName = Company.Current.Name;
            // Joined as "Address, City, State Zip", with a space and no comma between state and
            // zip.
            var locationAddress = Company.Current.Address + ", " + Company.Current.City + ", " + Company.Current.State + " " + Company.Current.Zip;
            var page1data = new List<string>()
            {
                clientName, clientDateBirth, companyName, locationAddress
            };

            // page1data has the same four entries as page1Keys, so the shared index stays in
            // range.
            for (var i = 0; i < page1data.Count; i++)
            {
                page1.SetData(page1data[i], page1Keys[i]);
            }
            TemplatePages.Add(page1);
        }
    }
}
