/*
 * Builds a printable two-page service agreement form for each client chosen in the clients filter.
 * PreloadData reads each client's state at the filter date, derives company, contact, schedule and
 * level values, and passes them to AddData. AddData fills the page 1 and page 2 templates by key
 * and appends both pages to TemplatePages. The page layouts are parsed in the constructor from
 * fixed template strings and can be replaced from files through LoadTestTemplate or Test. The
 * value list in AddData, the page1Keys array and the keys in the template strings are matched by
 * position or by name, so a new field has to be added to all three in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVNENIA.Report
{
    /// <summary>
    /// Отчет - формы соглашения об обслуживании
    /// </summary>
    public class ServiceAgreementReport : global::TELBELIA.Report.PrintService.Common.Template.TemplateDocument, global::TELBELIA.Report.Filter.IReportWithFilters
    {
        /// <summary>
        /// Supplies the date at which each client's state, and so the schedule and level, is looked
        /// up.
        /// </summary>
        public global::TELBELIA.Report.Filter.DateFilter DateFilter { get; set; }
        /// <summary>
        /// Each selected client in this filter produces one two-page form.
        /// </summary>
        public ClientsReportFilter ClientsFilter { get; set; }

        /// <summary>
        /// Adds two pages per selected client, in the filter's order; with no clients selected
        /// nothing is added and the result is still true.
        /// </summary>
        public bool PreloadData(System.Data.IDbConnection conn = null)
        {
            var date = DateFilter.GetDate;

            foreach (var client in ClientsFilter.SelectedItems)
            {
                // The state can be null; the code below then leaves the schedule null, clears
                // every day mark and leaves all four level boxes unchecked.
                var state = client.GetState(date);
                var schedule = state == null ? null : state.Schedule;
                // The nurse is resolved from the client's "Nurse" field and printed only on page
                // 2.
                var nurseName = Nurse.FindName(client.getUInt("Nurse"));
                var admissionDate = client.GetAdmissionDate(state);

                var companyName = Company.Current.Name;
                // Joins address, state and zip with commas, for example "Address, State, Zip"; the
                // same string goes to the top and bottom of page 1.
                var companyAddress = string.Format("{0}, {1}, {2}", Company.Current.Address, Company.Current.State, Company.Current.Zip);
                var companyPhones = string.Format("Phone #{0}; Fax #{1};", Company.Current.Phone, Company.Current.Fax);
                var name = client.FullName;
                var medicaid = client.Medicaid;
                // A null date stays null, and AddData then prints an empty field.
                DateTime? refDate = client.getDate("DReferral") == null ? (DateTime?)null : client.getDate("DReferral").Value;
                DateTime? contactDate = client.getDate("DContact") == null ? (DateTime?)null : client.getDate("DContact").Value;
                DateTime? admDate = admissionDate == null ? (DateTime?)null : admissionDate.Value;
                var daysPerWeek = schedule == null ? "" : schedule.DaysPerWeekCount;
                // The duration per visit is always printed as "5:00", whatever the schedule says.
                var time = "5:00";
                // Index 0 to 6 feeds SU_DAY to SA_DAY in that order. A day is marked only when its
                // week plan still has characters after spaces and 'H' are trimmed from both ends,
                // so "H" or "  " gives false while "1" or "H2" gives true.
                var days = schedule == null ? new bool[] { false, false, false, false, false, false, false } :
                    new bool[] { schedule.WeekPlan(0).Trim(' ', 'H').Length > 0,
                                    schedule.WeekPlan(1).Trim(' ', 'H').Length > 0,
                                    schedule.WeekPlan(2).Trim(' ', 'H').Length > 0,
                                    schedule.WeekPlan(3).Trim(' ', 'H').Length > 0,
                                    schedule.WeekPlan(4).Trim(' ', 'H').Length > 0,
                                    schedule.WeekPlan(5).Trim(' ', 'H').Length > 0,
                                    schedule.WeekPlan(6).Trim(' ', 'H').Length > 0             
                    };
                // The time for every day is the fixed text "9AM-2PM" and does not come from the
                // schedule.
                var timePlan = new string[] { "9AM-2PM", "9AM-2PM", "9AM-2PM","9AM-2PM","9AM-2PM","9AM-2PM","9AM-2PM" };
                // At most one of these four flags is true, for example level 2 with a part day
                // sets only half2; a null state or any level other than 1 or 2 leaves all four
                // false.
                var full1 = state != null && state.EVNENIALevel == 1 && !state.IsPartDay;
                var half1 = state != null && state.EVNENIALevel == 1 && state.IsPartDay;
                var full2 = state != null && state.EVNENIALevel == 2 && !state.IsPartDay;
                var half2 = state != null && state.EVNENIALevel == 2 && state.IsPartDay;

                // The arguments must stay in the order of AddData's parameters, because many of
                // them share a type and a swap would still compile.
                AddData(companyName, companyAddress, companyPhones, name, medicaid, refDate, contactDate, admDate, daysPerWeek, time, days, timePlan, full1, half1, full2, half2, nurseName);
            }
            return true;
        }

        /// <summary>
        /// Returns a new array on each read, with the date filter first and the clients filter
        /// second.
        /// </summary>
        public global::TELBELIA.Report.Filter.IReportFilter[] Filters
        {
            get { return new global::TELBELIA.Report.Filter.IReportFilter[] { DateFilter, ClientsFilter }; }
        }

        public void InitFilters()
        {
        }

        public bool IsExternalExport()
        {
            return false;
        }

        public virtual bool IsSavePdf()
        {
            return true;
        }

        public void Export()
        {
        }

        /// <summary>
        /// The order of these 30 keys is the contract with AddData: value i of its data list is
        /// written to page1Keys[i]. The list must not be longer than this array, or the lookup
        /// throws. Test also uses this array to write a default layout file.
        /// </summary>
        static string[] page1Keys = {
                                    "COMPANY_NAME",
                                    "COMPANY_ADDRESS_TOP",
                                    "COMPANY_PHONE_TOP",
                                    "CLIENT_NAME",
                                    "CLIENT_MEDICAID",
                                    "REF_DATE",
                                    "CONTACT_DATE",
                                    "ADM_DATE",
                                    "DAYS_PER_WEEK",
                                    "DURATION_PER_VISIT",
                                    
                                    "SU_DAY",
                                    "MO_DAY",
                                    "TU_DAY",
                                    "WE_DAY",
                                    "TH_DAY",
                                    "FR_DAY",
                                    "SA_DAY",

                                    "SU_TIME",
                                    "MO_TIME",
                                    "TU_TIME",
                                    "WE_TIME",
                                    "TH_TIME",
                                    "FR_TIME",
                                    "SA_TIME",

                                    "FULL_1",
                                    "HALF_1",
                                    "FULL_2",
                                    "HALF_2",

                                    "COMPANY_ADDRESS_BOTTOM",
                                    "COMPANY_PHONE_BOTTOM"
                                             };

        /// <summary>
        /// Page 2 repeats the client name and adds the nurse name; AddData reaches these by index 0
        /// and 1.
        /// </summary>
        static string[] page2Keys = {
                                    "CLIENT_NAME",
                                    "NURSE_NAME"
                                    };

        /// <summary>
        /// AddData reads these layouts when it is called, so a layout replaced later affects only
        /// the pages added after that.
        /// </summary>
        public List<global::TELBELIA.Report.PrintService.Common.Template.TemplateItem> Page1Template =
            new List<global::TELBELIA.Report.PrintService.Common.Template.TemplateItem>();
        public List<global::TELBELIA.Report.PrintService.Common.Template.TemplateItem> Page2Template =
            new List<global::TELBELIA.Report.PrintService.Common.Template.TemplateItem>();

        /// <summary>
        /// Each string is a semicolon-separated list of key, location, size, font, style and size
        /// settings, parsed by TemplateItem.FromString. Each key must match an entry in page1Keys
        /// or page2Keys for SetData to place a value there.
        /// </summary>
        public ServiceAgreementReport()
        {
            // Locations are x,y pairs on the page image; fields on one printed line share a y
            // value, such as the seven day marks at 5.4 and the seven times at 5.6.
            var initTemplate = new string[] {
         "key=COMPANY_NAME;location=2,1;size=2,0.5;font=Times New Roman;font-style=Italic,Bold;font-size=16"
        ,"key=COMPANY_ADDRESS_TOP;location=2,1.3;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=12"
        ,"key=COMPANY_PHONE_TOP;location=2,1.5;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=12"
        ,"key=CLIENT_NAME;location=1.9,2.7;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=CLIENT_MEDICAID;location=6.4,2.7;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=REF_DATE;location=1.9,3.08;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=CONTACT_DATE;location=4.3,3.08;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=ADM_DATE;location=6.7,3.08;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=DAYS_PER_WEEK;location=3.2,4.9;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=DURATION_PER_VISIT;location=6.2,4.9;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"

        ,"key=SU_DAY;location=2.5,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=MO_DAY;location=3.3,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=TU_DAY;location=4.15,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=WE_DAY;location=5.2,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=TH_DAY;location=6.1,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=FR_DAY;location=6.8,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=SA_DAY;location=7.65,5.4;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"

        ,"key=SU_TIME;location=2.0,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"
        ,"key=MO_TIME;location=2.8,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"
        ,"key=TU_TIME;location=3.6,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"
        ,"key=WE_TIME;location=4.6,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"
        ,"key=TH_TIME;location=5.6,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"
        ,"key=FR_TIME;location=6.35,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"
        ,"key=SA_TIME;location=7.1,5.6;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=10"

        ,"key=FULL_1;location=3.85,6.78;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=HALF_1;location=6.24,6.78;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=FULL_2;location=3.85,7.17;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=HALF_2;location=6.29,7.17;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"

        ,"key=COMPANY_ADDRESS_BOTTOM;location=2.7,8.7;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=12"
        ,"key=COMPANY_PHONE_BOTTOM;location=2.7,8.9;size=2,0.5;font=Times New Roman;font-style=Bold;font-size=12"
            };

            var initTemplate2 = new string[] {
                 "key=CLIENT_NAME;location=3.55,8.55;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
        ,"key=NURSE_NAME;location=0.7,9.9;size=2,0.5;font=Times New Roman;font-style=Regular;font-size=12"
    };

            Page1Template = initTemplate.Select(x => global::TELBELIA.Report.PrintService.Common.Template.TemplateItem.FromString(x)).ToList();
            Page2Template = initTemplate2.Select(x => global::TELBELIA.Report.PrintService.Common.Template.TemplateItem.FromString(x)).ToList();
        }

        /// <summary>
        /// Replaces both layouts with items read by the inherited LoadTemplate.
        /// </summary>
        public void LoadTestTemplate(string page1Path, string page2Path)
        {
            Page1Template = LoadTemplate(page1Path);
            Page2Template = LoadTemplate(page2Path);
        }

        /// <summary>
        /// Builds a report, fills one set of sample data and previews it; each path argument is
        /// optional.
        /// </summary>
        public static void Test(string page1Path = null, string page2Path = null)
        {
            ServiceAgreementReport rep = new ServiceAgreementReport();

            if (!string.IsNullOrEmpty(page1Path))
            {
                // A layout file is written and loaded only when the path does not exist yet. It
                // gets one line per key, stacked at x 0 with y = i * 0.2, so key 0 lands at 0 and
                // key 5 at 1.0.
                if (!System.IO.File.Exists(page1Path))
                {
                    for (int i = 0; i < page1Keys.Length; i++)
                    {
                        System.IO.File.AppendAllLines(page1Path, new string[]{
                     string.Format("key={0};location=0,{1};size=2,0.5;font=Arial;font-style=Regular;font-size=12"
                     , page1Keys[i], i * 0.2f)
                     });
                    }
                    rep.Page1Template = rep.LoadTemplate(page1Path);
                }
            }

            if (!string.IsNullOrEmpty(page2Path))
            {
                if (!System.IO.File.Exists(page2Path))
                {
                    for (int i = 0; i < page2Keys.Length; i++)
                    {
                        System.IO.File.AppendAllLines(page2Path, new string[]{
                     string.Format("key={0};location=0,{1};size=2,0.5;font=Arial;font-style=Regular;font-size=12"
                     , page2Keys[i], i * 0.2f)
                     });
                    }
                    rep.Page2Template = rep.LoadTemplate(page2Path);
                }
            }

            // Every flag is true here so that each X mark and time field shows in the preview.
            rep.AddData(

                  "Sample Day Care Center",
                  "address of company",
                  "Phone #(000)-000-0000; Fax #(000)-000-0000;",

                  "client name",
                  "000000000000",
                  DateTime.Today,
                  DateTime.Today,
                  DateTime.Today,

                  "5 days",
                  "5:00",

                  new bool[]{
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,
                    true,   
                  },

                 new string[]{
                    "9АМ-2PM",
                    "9АМ-2PM",
                    "9АМ-2PM",
                    "9АМ-2PM",
                    "9АМ-2PM",
                    "9АМ-2PM",
                    "9АМ-2PM",   
                  },

                  true,
                  true,
                   true,
                    true,

                    "nurse name"

                );
            rep.Preview();
        }

        /// <summary>
        /// The title under which this report is listed.
        /// </summary>
        public override string Name
        {
            get
            {
                return "New Service Agreement Form (april 2016)";
            }
        }

        /// <summary>
        /// Each call appends exactly two pages. weekDays and weekTimes are read at index 0 to 6, so
        /// each needs at least seven elements, with index 0 for Sunday.
        /// </summary>
        public void AddData(
            string companyName,
            string companyAddress,
            string companyPhones,

            string name,
            string medicaid,
            DateTime? refDate,
            DateTime? contactDate,
            DateTime? admissionDate,

            string daysPerWeek,
            string timePerVisit,

            bool[] weekDays,
            string[] weekTimes,

            bool full1,
            bool half1,
            bool full2,
            bool half2,

            string nurseName

            )
        {
            // The background image is supplied through a delegate, so the resource is read only
            // when the page asks for it.
            var page = new global::TELBELIA.Report.PrintService.Common.Template.TemplatePage() { GetImage = () => EVNENIAResource.SERVICE_AGREEMENT_FORM_PAGE1_V1 };
            page.AddTemplates(Page1Template);

            // The values follow page1Keys one to one. Dates are formatted with the MM/dd/yyyy
            // pattern or left empty when null, each true flag prints "X" and each false flag
            // prints an empty string. The company address and phones are added twice, for the top
            // and bottom copies.
            var data = new List<string>()
            {
                companyName,
                companyAddress,
                companyPhones,

                name,
                medicaid,
                refDate.HasValue ? refDate.Value.ToString("MM/dd/yyyy") : "",
                contactDate.HasValue ? contactDate.Value.ToString("MM/dd/yyyy") : "",
                admissionDate.HasValue ? admissionDate.Value.ToString("MM/dd/yyyy") : "",

                daysPerWeek,
                timePerVisit,

                weekDays[0] ? "X" : "",
                weekDays[1] ? "X" : "",
                weekDays[2] ? "X" : "",
                weekDays[3] ? "X" : "",
                weekDays[4] ? "X" : "",
                weekDays[5] ? "X" : "",
                weekDays[6] ? "X" : "",

                weekTimes[0],
                weekTimes[1],
                weekTimes[2],
                weekTimes[3],
                weekTimes[4],
                weekTimes[5],
                weekTimes[6],

                full1 ? "X" : "",
                half1 ? "X" : "",
                full2 ? "X" : "",
                half2 ? "X" : "",

                companyAddress,
                companyPhones,
            };
            for (int i = 0; i < data.Count; i++)
            {
                page.SetData(data[i], page1Keys[i], false);
            }

            // Page 1 is added before page 2 so that each client's two pages stay together and in
            // order.
            TemplatePages.Add(page);

            var page2 = new global::TELBELIA.Report.PrintService.Common.Template.TemplatePage() { GetImage = () => EVNENIAResource.SERVICE_AGREEMENT_FORM_PAGE2_V1 };
            page2.AddTemplates(Page2Template);
            // Page 2 has its own template and image and only two fields, which are set directly by
            // key.
            page2.SetData(name, page2Keys[0], false);
            page2.SetData(nurseName, page2Keys[1], false);

            TemplatePages.Add(page2);
        }

        /// <summary>
        /// The explicit interface member sends a filter reset through the interface to the base
        /// document's Reset.
        /// </summary>
        void global::TELBELIA.Report.Filter.IReportWithFilters.Reset()
        {
            base.Reset();
        }
    }
}
