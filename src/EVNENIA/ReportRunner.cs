/*
 * Builds the Reports menu from a static list of entries that the static constructor fills. Each
 * entry, when chosen, makes a Job: filter controls plus a Build function. Run shows the filters in
 * a dialog through Ask, then calls Prepare, which runs Build against the same connection, and
 * finally previews or exports the result. Ask must come before Prepare, because Build and
 * PreloadData read the values the user picked. Three helpers register entries: T and R for reports
 * that take the filter array, and D for reports that the entry builds from data it loads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EVNENIA.Report;
using Reports;
using TELBELIA.DomainModel.Common;
using TELBELIA.Report.Filter;

namespace EVNENIA
{
    /// <summary>
    /// The Reports menu of the main window. Choosing an entry creates the report with the filters
    /// its PreloadData reads, shows them in one dialog, loads the data and previews the report. A
    /// report whose constructor takes data is built by the entry from the filters instead.
    /// </summary>
    public static class ReportRunner
    {
        /// <summary>
        /// Each flag asks MakeFilters for one filter. The dialog lists the filters in the order
        /// MakeFilters adds them, not in flag order, so F.Clients | F.Date shows the date first and
        /// the clients second.
        /// </summary>
        [Flags]
        public enum F { None = 0, Date = 1, Clients = 2, Month = 4, Interval = 8, Programs = 16, Location = 32, Group = 64, Doctor = 128 }

        public class Job
        {
            /// <summary>
            /// The controls that Ask lays out, one labelled row per filter. Build reads these same
            /// objects after the dialog closes.
            /// </summary>
            public IReportFilter[] Filters;
            /// <summary>
            /// Adds an Export button to the dialog. Only Preload sets it, so only jobs whose Report
            /// is an IReportWithFilters can be exported.
            /// </summary>
            public bool CanExport;
            /// <summary>
            /// Runs after the dialog. It returns null when loading fails or when the user cancels a
            /// dialog opened inside it.
            /// </summary>
            public Func<IDbConnection, object> Build;
            public object Report;

            /// <summary>
            /// Loads the data for the chosen filter values. False when the load failed or the user
            /// cancelled a dialog on the way.
            /// </summary>
            public bool Prepare(IDbConnection conn)
            {
                // Report is overwritten on every call, so a failed Prepare leaves it null.
                Report = Build(conn);
                return Report != null;
            }
        }

        /// <summary>
        /// Menu is the submenu caption used for grouping. Create is called each time the item is
        /// clicked, so the filters start fresh (from today) on every run.
        /// </summary>
        public class Entry
        {
            public string Menu, Title;
            /// <summary>
            /// The Client argument is the client selected in the main window at click time, or
            /// null.
            /// </summary>
            public Func<IDbConnection, Client, Job> Create;
        }

        /// <summary>
        /// Filled by the static constructor, which runs before BuildMenu can read it.
        /// </summary>
        public static readonly List<Entry> Entries = new List<Entry>();

        /// <summary>
        /// Adds the report entries, in submenus by what they ask for, to the given menu. The client
        /// selected in the main window starts selected in a client filter.
        /// </summary>
        public static void BuildMenu(ToolStripMenuItem menu, Func<Client> selectedClient)
        {
            // GroupBy keeps keys in order of first appearance, so the submenus follow the order in
            // which the static constructor registers entries.
            foreach (var group in Entries.GroupBy(x => x.Menu))
            {
                var sub = new ToolStripMenuItem(group.Key);
                foreach (var e in group)
                {
                    // Each handler captures its own entry and calls selectedClient only when
                    // clicked. The client passed in is therefore the one selected at that moment,
                    // not when the menu was built.
                    var entry = e;
                    sub.DropDownItems.Add(entry.Title, null, (s, a) => Run(entry, selectedClient()));
                }
                menu.DropDownItems.Add(sub);
            }
        }

        static void Run(Entry entry, Client selected)
        {
            // One connection serves both Create (the lookup queries in MakeFilters) and Prepare.
            IDbConnection conn = DBUtils.OpenConnection;
            var job = entry.Create(conn, selected);
            var answer = Ask(entry.Title, job);
            // A cancelled dialog or a failed load ends the run with nothing shown.
            if (answer == DialogResult.Cancel || !job.Prepare(conn))
                return;
            // Yes comes only from the Export button, which Ask adds only when CanExport is set.
            // Preload is the only place that sets it, and its Report is the IReportWithFilters
            // itself, so the cast matches.
            if (answer == DialogResult.Yes)
                ((IReportWithFilters)job.Report).Export();
            else if (job.Report is IReportWithFilters)
                ((IReportWithFilters)job.Report).Preview();
            else
                ((Common.Report.Tool3.Document)job.Report).Preview();
        }

        /// <summary>
        /// OK to preview, Yes to export, Cancel. A job with no filters is not asked.
        /// </summary>
        static DialogResult Ask(string title, Job job)
        {
            // Entries registered with F.None go straight to Prepare and preview.
            if (job.Filters.Length == 0)
                return DialogResult.OK;
            using (var form = new Form { Text = title, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterParent })
            {
                // With two columns, each label and its filter control share one row.
                var panel = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
                foreach (var f in job.Filters)
                {
                    panel.Controls.Add(new Label { Text = f.Caption, AutoSize = true });
                    panel.Controls.Add(f.Control);
                }
                var ok = new Button { Text = "Preview", DialogResult = DialogResult.OK };
                var buttons = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
                buttons.Controls.Add(ok);
                if (job.CanExport)
                    buttons.Controls.Add(new Button { Text = "Export", DialogResult = DialogResult.Yes });
                buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
                var all = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
                all.Controls.Add(panel);
                all.Controls.Add(buttons);
                form.Controls.Add(all);
                // Enter previews. Closing the window with its close box returns Cancel, just like
                // the Cancel button.
                form.AcceptButton = ok;
                return form.ShowDialog();
            }
        }

        static IReportFilter[] MakeFilters(F f, IDbConnection conn, Client selected)
        {
            // The interval runs from the first of the current month to today. On the 17th,
            // AddDays(1 - 17) moves back 16 days to the 1st.
            var today = DateTime.Today;
            var list = new List<IReportFilter>();
            if (f.HasFlag(F.Date)) list.Add(new DateFilter(today));
            if (f.HasFlag(F.Month)) list.Add(new MonthFilter(today));
            if (f.HasFlag(F.Interval)) list.Add(new IntervalFilter(today.AddDays(1 - today.Day), today));
            if (f.HasFlag(F.Clients))
            {
                // Every client is offered. If a client is selected in the main window, it is
                // preselected by matching Id; otherwise SelectedItems is left as the filter sets
                // it.
                var clients = new ClientsReportFilter { AllItems = Client.AllClients() };
                if (selected != null) clients.SelectedItems = clients.AllItems.Where(x => x.Id == selected.Id).ToList();
                list.Add(clients);
            }
            if (f.HasFlag(F.Programs))
            {
                // All programs start selected.
                var programs = new ProgramsReportFilter { AllItems = Billing.MedicaidProvider.All.Values.ToList() };
                programs.SelectedItems = programs.AllItems.ToList();
                list.Add(programs);
            }
            if (f.HasFlag(F.Location)) list.Add(new LocationReportFilter { AllItems = Dict("select id,name from locations order by name", conn) });
            // The group filter is added only when Group.LoadList succeeds. Otherwise the report
            // gets its filters without one.
            if (f.HasFlag(F.Group) && Group.LoadList(conn, null)) list.Add(new ClientGroupReportFilter { AllItems = Group.Items });
            if (f.HasFlag(F.Doctor)) list.Add(new DoctorReportFilter { AllItems = Dict("select id,name from doctors order by name", conn) });
            return list.ToArray();
        }

        /// <summary>
        /// Loads the id and name rows of the query into a list of DictItem, for the location and
        /// doctor filters.
        /// </summary>
        static List<DataModel.DictItem> Dict(string sql, IDbConnection conn)
        {
            var items = new Sql.BaseObject<DataModel.DictItem>.List_t();
            Sql.BaseObject<DataModel.DictItem>.LoadList(SqlMacros.QueryCommand(sql, conn), items);
            return items;
        }

        /// <summary>
        /// Throws if no filter of type T is present. Every caller asks only for a type whose flag
        /// its entry sets.
        /// </summary>
        static T Get<T>(IReportFilter[] filters)
        {
            return filters.OfType<T>().First();
        }

        /// <summary>
        /// The chosen day, or the first day of the chosen month.
        /// </summary>
        static DateTime Day(IReportFilter[] filters)
        {
            // Date filters come before month filters, so a job with both would use the date. The
            // call throws when neither is present; every entry that calls Day sets F.Date or
            // F.Month.
            return filters.OfType<DateFilter>().Select(x => x.GetDate).Concat(filters.OfType<MonthFilter>().Select(x => x.GetDate)).First();
        }

        static List<EVNENIAClientInfo> Infos(IEnumerable<Client> clients)
        {
            return clients.Select(x => new EVNENIAClientInfo(x)).ToList();
        }

        /// <summary>
        /// Build returns the report itself when PreloadData succeeds and null otherwise. The
        /// filters shown are the report's own Filters.
        /// </summary>
        static Job Preload(IReportWithFilters r)
        {
            return new Job { Filters = r.Filters, CanExport = r.IsExternalExport(), Build = c => r.PreloadData(c) ? r : null };
        }

        /// <summary>
        /// A report that reads the filters it is given in PreloadData.
        /// </summary>
        static void T(string menu, string title, F f, Func<IReportFilter[], IReportWithFilters> make)
        {
            // The filters are made in Create, before the dialog, and passed to make, so the report
            // holds the very objects the user edits. PreloadData later reads the chosen values
            // from them.
            Entries.Add(new Entry { Menu = menu, Title = title, Create = (conn, sel) => Preload(make(MakeFilters(f, conn, sel))) });
        }

        /// <summary>
        /// For reports made by a parameterless factory; SetFilters hands them the filter array.
        /// </summary>
        static void R(string menu, string title, F f, Func<PrintReportWithFilter> make)
        {
            T(menu, title, f, filters =>
            {
                var r = make();
                r.SetFilters(filters);
                return r;
            });
        }

        /// <summary>
        /// A report built from data the entry loads for the chosen filters; null when the user
        /// cancels on the way.
        /// </summary>
        static void D(string menu, string title, F f, Func<IReportFilter[], IDbConnection, object> make)
        {
            // The filter array is kept in the closure so that Build can read it after the dialog.
            // CanExport stays false, so no Export button is shown.
            Entries.Add(new Entry { Menu = menu, Title = title, Create = (conn, sel) =>
            {
                var filters = MakeFilters(f, conn, sel);
                return new Job { Filters = filters, Build = c => make(filters, c) };
            } });
        }

        /// <summary>
        /// The month's visits and the clients of the groups picked in AttendanceFilterForm, with the
        /// programs picked there.
        /// </summary>
        static void Attendance(string title, Func<DateTime, List<EVNENIAClientInfo>, List<global::Visit>, List<uint>, object> make)
        {
            D("Month", title, F.Month, (filters, c) =>
            {
                // Visits cover the whole month. For m on 1 March, m.AddMonths(1) is 1 April and
                // AddDays(-1) makes it 31 March.
                var m = Day(filters);
                var set = new ClientSetFilter();
                // A second dialog opens after the filter dialog. Cancelling it returns null, so
                // Prepare fails and Run returns.
                using (var form = new AttendanceFilterForm(set))
                    if (form.ShowDialog() != DialogResult.OK)
                        return null;
                // Only clients whose GroupId is among the groups picked in the form are passed on.
                return make(m, Infos(Client.AllClients().Where(x => set.GroupIds.Contains(x.GroupId))), global::Visit.LoadList(m, m.AddMonths(1).AddDays(-1), c), set.ProgramIds);
            });
        }

        static ReportRunner()
        {
            // The four submenu captions. The order in which each is first used sets the order of
            // the submenus.
            const string date = "Clients on a date", cl = "Forms for clients", month = "Month", other = "Other";
            R(date, "CCSP service orders", F.Date, () => new CCSPFollowUpReport());
            R(date, "Clients by case manager", F.Date, () => new ClientsByCaseManager());
            R(date, "Clients by county", F.Date, () => new ClientsByCounty());
            R(date, "Clients by ICD codes", F.Date, () => new ClientsByICD1());
            R(date, "Clients by medication", F.Date, () => new ClientsByMedication1());
            R(date, "Clients' diagnoses", F.Date, () => new ClientsDiagnosisList());
            R(date, "Clients' eligibility", F.Date, () => new ClientsEligibility());
            R(date, "Clients for drivers", F.Date, () => new ClientsForDrivers(false));
            R(date, "Clients by addresses", F.Date, () => new ClientsForDrivers(true));
            R(date, "Clients by addresses on weekdays", F.Date, () => new ClientsForDriversOnWeek());
            R(date, "Clients' phones", F.Date, () => new ClientsPhoneList());
            R(date, "Chest X-ray", F.Date, () => new ClientsXRAYList());
            R(date, "Full client list", F.Date, () => new FullClientList());
            R(date, "Member version (level of care)", F.Date, () => new LevelOfCareReport());
            R(date, "Casey letter", F.Date, () => new PeggyLetter());
            R(date, "Weekly visits", F.Date, () => new PeriodReport());
            R(date, "Transport", F.Date, () => new TransportReport());
            R(date, "Clients' week schedule", F.Date | F.Group, () => new ClientsSchedule());
            R(date, "Clients by location", F.Date | F.Location, () => new ClientsByLocation());
            R(date, "Clients by doctor", F.Date | F.Doctor, () => new ClientsByDoctor());
            // Visits are loaded for the chosen day alone, since the start and end are both Day(f).
            D(date, "Sign list", F.Date, (f, c) => new SignList1(global::Visit.LoadList(Day(f), Day(f), c), Infos(Client.AllClients()), Day(f)));
            D(date, "Food list", F.Date, (f, c) => new FoodList(Day(f)));
            D(date, "Trip cancellation", F.Date, (f, c) => new TripCancellationReport(Day(f), Common.Letter.LoadForDate(Day(f), c)));

            R(cl, "Addendum to swimming pool policy", F.Clients, () => new AddendumToSwimmingPoolPolicy());
            R(cl, "Advance directive checklist", F.Clients, () => new AdvanceDirectiveChecklist());
            R(cl, "Bill of rights", F.Clients, () => new BillOfRight());
            R(cl, "Chart check list", F.Clients, () => new ChartCheckList());
            R(cl, "Consent to photograph", F.Clients, () => new ConsentPhotograph());
            R(cl, "Consent to treatment", F.Clients, () => new ConsentTreatmentReport());
            R(cl, "Designating a representative", F.Clients, () => new DesignatingARepresentative());
            R(cl, "HIPAA notice", F.Clients, () => new HIPAANotice());
            R(cl, "Investigation of complaints", F.Clients, () => new InvestigationOfComplaints());
            R(cl, "Participant consent form (version 1)", F.Clients, () => new ParticipantConsentForm(1));
            R(cl, "Participant consent form (version 2)", F.Clients, () => new ParticipantConsentForm(2));
            R(cl, "Request for TB test results", F.Clients, () => new TbTest());
            R(cl, "Request for TB test results (any doctor)", F.Clients, () => new TbTest(true));
            T(cl, "Authorization for release of information", F.Clients, f => new AuthorizationForReleaseOfInformation { ClientsFilter = Get<ClientsReportFilter>(f) });
            R(cl, "Cost share collection policy", F.Clients | F.Date, () => new CostShareCollection());
            R(cl, "Income form", F.Clients | F.Date, () => new IncomeForm());
            R(cl, "Personnel code of ethics", F.Clients | F.Date, () => new PersonnelCodeOfethics(false));
            R(cl, "Personnel code of ethics (Russian)", F.Clients | F.Date, () => new PersonnelCodeOfethics(true));
            R(cl, "Schedule", F.Clients | F.Date, () => new Schedule());
            R(cl, "Schedule changes", F.Clients, () => new ScheduleChanges(false));
            R(cl, "Schedule changes (from date)", F.Clients | F.Date, () => new ScheduleChanges(true));
            R(cl, "Service agreement", F.Clients | F.Date, () => new ServiceAgreement(false));
            R(cl, "Service agreement (Russian)", F.Clients | F.Date, () => new ServiceAgreement(true));
            T(cl, "New service agreement form", F.Clients | F.Date, f => new ServiceAgreementReport { DateFilter = Get<DateFilter>(f), ClientsFilter = Get<ClientsReportFilter>(f) });
            R(cl, "Swimming pool participation policy", F.Clients | F.Date, () => new SwimmingPoolParticipationPolicy(false));
            R(cl, "Swimming pool participation policy with PCP", F.Clients | F.Date, () => new SwimmingPoolParticipationPolicy(true));
            R(cl, "Vote form", F.Clients | F.Date, () => new VoteForm());
            R(cl, "SOF report", F.Clients | F.Date | F.Group, () => new SOFReport.Starter(Company.Current, true));
            D(cl, "Subscription modification form", F.Clients | F.Date, (f, c) => new SubscriptionModificationForm(Day(f), Infos(Get<ClientsReportFilter>(f).SelectedItems)));
            D(cl, "Subscription notification form", F.Clients | F.Date, (f, c) => new SubscriptionNotificationForm(Day(f), Infos(Get<ClientsReportFilter>(f).SelectedItems)));

            R(month, "Doctor appointments", F.Month, () => new AppointmentReport());
            R(month, "Birthdays (by name)", F.Month, () => new ClientsBirthdays(false));
            R(month, "Birthdays (by day)", F.Month, () => new ClientsBirthdays(true));
            R(month, "Driver's monthly report", F.Month, () => new DriverMonthlyReport());
            R(month, "Admitted in the month", F.Month, () => new MonthAdmittedClients());
            R(month, "Roster form", F.Month, () => new RosterForm());
            R(month, "Monthly report", F.Month | F.Programs, () => new MonthlyReport());
            R(month, "Discharges", F.Interval, () => new DischargeReport());
            R(month, "Enrollments", F.Interval, () => new EnrollReport());
            // Uses the same month window as Attendance: from the chosen month's date to the day
            // before the same date a month later.
            D(month, "Visit shift statistic", F.Month, (f, c) => new VisitShiftReport(Day(f).Year, Day(f).Month, Infos(Client.AllClients()), global::Visit.LoadList(Day(f), Day(f).AddMonths(1).AddDays(-1), c)));
            D(month, "Visits statistic", F.Month, (f, c) => new VisitStatReport(Day(f).Year, Day(f).Month, Infos(Client.AllClients()), global::Visit.LoadList(Day(f), Day(f).AddMonths(1).AddDays(-1), c)));
            D(month, "Full transport report", F.Month, (f, c) => new FullTransportReport(Day(f)));
            Attendance("Attendance", (m, clients, visits, programs) => new AttendanceReport(m.Year, m.Month, clients, visits, programs));
            Attendance("Standing order attendance verification", (m, clients, visits, programs) => new AttendanceSoutheastrans(m.Year, m.Month, clients, visits, programs));

            // The information sheet of the client selected in the main window, as of the chosen date.
            Entries.Add(new Entry { Menu = other, Title = "Client information", Create = (conn, sel) =>
            {
                var filters = MakeFilters(F.Date, conn, sel);
                // The date is asked even when no client is selected; Build then returns null and
                // nothing is shown.
                return new Job { Filters = filters, Build = c => sel == null ? null : new ClientInformation(sel, sel.GetState(Day(filters))) };
            } });
            R(other, "Allergies", F.None, () => new AllergiesReport());
            R(other, "EVNENIA level 2", F.None, () => new EVNENIALevel2Report());
            R(other, "Client emergency information", F.None, () => new ClientListEmergencyInformation());
            R(other, "Vital signs", F.None, () => new VitalSignsReport.Starter());
            R(other, "Blank supervisory visit form", F.None, () => new SVPCSFormGenerator.BlankReport());
            R(other, "Renew SOF information", F.None, () => new RenewSOFReport());
            // With F.None, Ask returns OK at once, so the file dialog is the only prompt.
            // Cancelling it returns null.
            D(other, "Two lines report (broker file)", F.None, (f, c) =>
            {
                using (var dlg = new OpenFileDialog { Filter = "Tab files|*.txt;*.tab|All files|*.*" })
                {
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return null;
                    var data = new TabFileTable();
                    data.Load(dlg.FileName);
                    return new TwoLineReport(data);
                }
            });
        }
    }
}
