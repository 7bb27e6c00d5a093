/*
 * Shows the clients active on the date picked at the top of the window and opens forms for the
 * selected one. Changing the date reloads the list through ShowClients, which tags each row with
 * its Client so that SelectedClient can read it back. Menu entries pass a form factory to ShowFor,
 * which runs it only when a row is selected and shows the result modally. The service plan,
 * schedule and supervisory visit factories attach FormClosed handlers that save the data when the
 * dialog closes. The plan and visit savers rewrite the parent row and delete and recreate its
 * child rows in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EVNENIA
{
    /// <summary>
    /// The main window: the clients active on the date picked at its top. The Client menu opens the
    /// selected client's forms, the Reports menu the printed reports.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Only the day part of this value is used; see Date.
        /// </summary>
        readonly DateTimePicker date_ = new DateTimePicker { Format = DateTimePickerFormat.Short, Dock = DockStyle.Top };
        readonly ListView clients_ = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Dock = DockStyle.Fill };
        readonly MenuStrip menu_ = new MenuStrip();

        public ToolStripMenuItem ClientMenu { get; private set; }
        public ToolStripMenuItem ReportsMenu { get; private set; }

        public MainForm()
        {
            // Company.Current must already be set when the window is built.
            Text = Company.Current.Name;
            Size = new Size(700, 600);
            clients_.Columns.Add("Name", 300);
            clients_.Columns.Add("Medicaid", 150);
            clients_.Columns.Add("Program", 150);
            ClientMenu = new ToolStripMenuItem("&Client");
            ReportsMenu = new ToolStripMenuItem("&Reports");
            menu_.Items.AddRange(new ToolStripItem[] { ClientMenu, ReportsMenu });
            // The factory gets the selected client when the entry is clicked; a factory that
            // returns null shows nothing.
            ClientMenu.DropDownItems.Add("Activity participation record", null, (s, e) => ShowFor(AprForm));
            ClientMenu.DropDownItems.Add("Service plan", null, (s, e) => ShowFor(ServicePlanFormFor));
            ClientMenu.DropDownItems.Add("Weekly schedule", null, (s, e) => ShowFor(ScheduleForm));
            ClientMenu.DropDownItems.Add("Admission", null, (s, e) => ShowFor(c => new DayCare.AdmissionForm(c, c.GetState(Date))));
            ClientMenu.DropDownItems.Add("Standing order (SOF)", null, (s, e) => ShowFor(c => new DayCare.SOFForm(c, c.GetState(Date))));
            ClientMenu.DropDownItems.Add("Supervisory visits", null, (s, e) => ShowFor(SVVisitFormFor));
            menu_.Items.Add("Comments", null, (s, e) => new UI.CommentsForm(new TableFormat { Name = "comments" }).ShowDialog(this));
            // Docking follows reverse add order, so the menu takes the top edge first, the date
            // picker goes under it, and the list fills the rest.
            Controls.Add(clients_);
            Controls.Add(date_);
            Controls.Add(menu_);
            MainMenuStrip = menu_;
            // The report menu gets a delegate rather than a client, so each report reads the
            // selection at the moment it runs.
            ReportRunner.BuildMenu(ReportsMenu, () => SelectedClient);
            ClientMenu.DropDownItems.Add("MIF/CCNF letters", null, (s, e) => { if (SelectedClient != null) LettersListForm.OpenMIF_CCNFList(SelectedClient.Id); });
            ClientMenu.DropDownItems.Add("Charts", null, (s, e) => ShowFor(c => new Chart.ChartCheckForm(c, Date)));
            var day = new ToolStripMenuItem("&Day");
            // Inserted at index 1, Day sits between Client and Reports.
            menu_.Items.Insert(1, day);
            day.DropDownItems.Add("Staff on duty", null, (s, e) => ShowStaff());
            day.DropDownItems.Add("Send to transport", null, (s, e) => SendTransport());
            day.DropDownItems.Add("Scanned documents", null, (s, e) => new ScannedDocs().Show());
            day.DropDownItems.Add("Scanned transport forms", null, (s, e) => TransportScansForm().Show());
            date_.ValueChanged += (s, e) => ShowClients(date_.Value.Date);
            // ValueChanged does not fire for the initial value, so the list is filled once here.
            ShowClients(date_.Value.Date);
        }

        void ShowStaff()
        {
            var active = new List<Client>();
            // The staff form gets the visits of the single picked day (from and to are both Date)
            // and the clients active on it.
            Client.LoadActiveClients(Date, active);
            new DailyEmployeesForm(Date, global::Visit.LoadList(Date, Date, DBUtils.OpenConnection),
                active.Select(c => new global::TELBELIA.DomainModel.Common.EVNENIAClientInfo(c)).ToList()).ShowDialog();
        }

        /// <summary>
        /// The scanned transport forms of TransportImport.ScanFolder, a line each.
        /// </summary>
        public static Form TransportScansForm()
        {
            // DisplayMember "Text" shows each page by its Text property.
            var list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Text" };
            foreach (var f in new System.IO.DirectoryInfo(TransportImport.ScanFolder).GetFiles())
                list.Items.Add(new TransportImportPage(f));
            var form = new Form { Text = "Scanned transport forms" };
            form.Controls.Add(list);
            return form;
        }

        /// <summary>
        /// Sends the visits from the picked date to the date asked for.
        /// </summary>
        void SendTransport()
        {
            using (var ask = new Utils.Dialog.AskDate { Text = "Send visits from " + Date.ToShortDateString() + " to" })
            {
                // The proposed target is six days on, e.g. visits of 3 March go to 9 March by
                // default. They are sent only on OK with a date entered.
                ask.Value = Date.AddDays(6);
                if (ask.ShowDialog() == DialogResult.OK && ask.Value.HasValue)
                    SendToTransport.Send(DBUtils.DataBase, Date, ask.Value.Value);
            }
        }

        public DateTime Date
        {
            // The time of day is dropped, so every use compares whole days.
            get { return date_.Value.Date; }
            set { date_.Value = value; }
        }

        /// <summary>
        /// The client of the selected row, or null.
        /// </summary>
        public Client SelectedClient
        {
            // MultiSelect is off, so there is at most one selected row. Its Tag is the Client
            // stored by ShowClients.
            get { return clients_.SelectedItems.Count == 0 ? null : (Client)clients_.SelectedItems[0].Tag; }
        }

        public ListView ClientList { get { return clients_; } }

        void ShowFor(Func<Client, Form> make)
        {
            Form f = SelectedClient == null ? null : make(SelectedClient);
            // The form is disposed after the dialog closes, which is after its FormClosed save
            // handler has run.
            if (f != null) using (f) f.ShowDialog(this);
        }

        /// <summary>
        /// The client's activity participation record for the month of Date, with that month's visits.
        /// </summary>
        public Care.CareRecordForm AprForm(Client c)
        {
            // This gives the first of the month. For 17 March it is AddDays(-16), so 1 March, and
            // the range ends at 1 April minus one day, which is 31 March.
            DateTime from = Date.AddDays(1 - Date.Day);
            var visits = global::Visit.LoadList((int)c.Id, from, from.AddMonths(1).AddDays(-1), DBUtils.OpenConnection);
            return new Care.CareRecordForm(Date, c, visits, Care.CareRecordForm.Mode.APR);
        }

        /// <summary>
        /// The service plan in force on Date (a new one from Date if none), saved when closed with Save.
        /// </summary>
        public ServicePlanForm ServicePlanFormFor(Client c)
        {
            // A plan that has not been stored yet (Id 0) is dated Date.
            ServicePlan plan = c.GetServicePlan(Date, Date) ?? new ServicePlan(c);
            if (plan.Id == 0) plan.set("date", new DTime(Date));
            var f = new ServicePlanForm(plan, c);
            string err = "";
            f.FormClosed += (s, e) =>
            {
                if (f.DialogResult != DialogResult.OK) return;
                // The client's plans are reread only after a successful save. A failed save shows
                // err instead.
                if (SaveServicePlan(plan, ref err)) c.GetServicePlans(true); else MessageBox.Show(err);
            };
            return f;
        }

        /// <summary>
        /// Writes the plan row, then its records and care schedules anew, in one transaction.
        /// </summary>
        public static bool SaveServicePlan(ServicePlan plan, ref string err)
        {
            IDbConnection conn = DBUtils.OpenConnection;
            IDbTransaction tran = DBUtils.BeginTransaction(conn);
            // The && chain stops at the first failure. DBSave must give the plan its Id before the
            // old child rows are deleted by that Id.
            bool ok = plan.DBSave(conn, tran, ref err)
                && CCPRecordManager.Manager.DeleteByOwner(plan.Id, conn, tran, ref err) && Care.CareSchedule.DeleteByPlan(plan.Id, conn, tran, ref err);
            foreach (DataRecord r in plan.Records.Values)
            {
                CCPRecordManager.Manager.SetDBTable(r);
                r.Owner = plan.Id;
                // After a failure, ok && skips the remaining creates. Err keeps the first error,
                // though Owner is still set on each record.
                ok = ok && r.DBCreate(conn, tran, ref err);
            }
            foreach (Care.CareSchedule cs in plan.TypedCareItems.Values)
            {
                cs.set("plan", plan.Id);
                ok = ok && cs.DBCreate(conn, tran, ref err);
            }
            // Rollback also undoes the plan row and the deletions, so nothing partial is left.
            if (ok) tran.Commit(); else tran.Rollback();
            return ok;
        }

        /// <summary>
        /// The weekly schedule panel on the schedule in force on Date, saved when closed with Save.
        /// </summary>
        public Form ScheduleForm(Client c)
        {
            // With no state or no schedule on Date, a message is shown and null is returned, so
            // ShowFor opens nothing.
            ClientState state = c.GetState(Date);
            DayCareWeekSchedule sched = state == null ? null : state.Schedule;
            if (sched == null)
            {
                MessageBox.Show("No weekly schedule on " + Date.ToShortDateString());
                return null;
            }
            UI.ScheduleTable table = UI.ScheduleUIFactory.CreateTableUI(false);
            table.Dock = DockStyle.Fill;
            table.FillTable(sched);
            var f = new Form { Text = c.FullName, Size = new Size(450, 350) };
            f.Controls.Add(table);
            // The button's DialogResult closes the form as OK, and that is the only way the
            // closing handler saves.
            f.Controls.Add(new Button { Text = "Save", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK });
            string err = "";
            f.FormClosed += (s, e) =>
            {
                f.Controls.Remove(table); // the factory keeps the panel for the next form
                if (f.DialogResult != DialogResult.OK) return;
                // The schedule is saved on its own connection with no transaction.
                if (!sched.Save(DBUtils.OpenConnection, null, ref err)) MessageBox.Show(err);
                // Rereads the list, so that it and Client.Get hold the same clients with the saved
                // schedule, and selects the client again.
                ShowClients(Date);
                // ShowClients builds new rows, so the client is matched again by Id rather than by
                // reference.
                foreach (ListViewItem i in clients_.Items) i.Selected = ((Client)i.Tag).Id == c.Id;
            };
            return f;
        }

        /// <summary>
        /// The client's supervisory visit picked by date (a new date starts a new visit), saved when
        /// closed if it was changed.
        /// </summary>
        public DayCare.SVVisitEntryForm SVVisitFormFor(Client c)
        {
            DTime d;
            // Existing visit dates are offered newest first as MM/dd/yyyy, with Date proposed by
            // default.
            using (var ask = new Utils.Dialog.AskItem(c.GetSVVisits(true).OrderByDescending(v => v.Date).Select(v => DTime.ToMMddyyyy(v.Date, "/")).ToArray()))
            {
                ask.Value = DTime.ToMMddyyyy(Date, "/");
                // Cancelling leaves d null, and no form is opened.
                d = ask.ShowDialog(this) == DialogResult.OK ? DTime.fromMMddyyyy(ask.Value, "/") : null;
            }
            if (d == null) return null;
            // A date with no visit yet starts a new SVVisit for this client.
            SVVisit visit = c.GetSVVisits(false).FirstOrDefault(v => v.Date == d.Date) ?? new SVVisit { ClientId = c.Id, Date = d.Date };
            visit.LoadFields(DBUtils.OpenConnection, false);
            var f = new DayCare.SVVisitEntryForm(c, visit);
            string err = "";
            // Unchanged visits are not written.
            f.FormClosed += (s, e) => { if (f.Changed && !SaveSVVisit(visit, ref err)) MessageBox.Show(err); };
            return f;
        }

        /// <summary>
        /// Writes the visit row, then its D and S fields anew, in one transaction.
        /// </summary>
        public static bool SaveSVVisit(SVVisit v, ref string err)
        {
            IDbConnection conn = DBUtils.OpenConnection;
            IDbTransaction tran = DBUtils.BeginTransaction(conn);
            // Same pattern as SaveServicePlan: the visit's Id must exist before its D and S rows
            // are deleted and recreated.
            bool ok = v.DBSave(conn, tran, ref err)
                && SVVisit.DField.DeleteByVisit(conn, tran, v.Id, ref err) && SVVisit.SField.DeleteByVisit(conn, tran, v.Id, ref err);
            foreach (SVVisit.DField f in v.DFields.Values)
            {
                f.set("visit", v.Id);
                ok = ok && f.DBCreate(conn, tran, ref err);
            }
            foreach (SVVisit.SField f in v.SFields.Values)
            {
                f.set("visit", v.Id);
                ok = ok && f.DBCreate(conn, tran, ref err);
            }
            if (ok) tran.Commit(); else tran.Rollback();
            return ok;
        }

        public void ShowClients(DateTime day)
        {
            var list = new List<Client>();
            // On failure the message is shown, but whatever was loaded is still listed.
            if (!Client.LoadActiveClients(day, list))
                MessageBox.Show("Can't load the clients active on " + day.ToShortDateString());
            // Rows are sorted by full name, ignoring case under the current culture.
            list.Sort((a, b) => string.Compare(a.FullName, b.FullName, StringComparison.CurrentCultureIgnoreCase));
            // BeginUpdate and EndUpdate keep the list from repainting for each added row.
            clients_.BeginUpdate();
            clients_.Items.Clear();
            foreach (Client c in list)
            {
                ClientState state = c.GetState(day);
                var item = new ListViewItem(new[] { c.FullName, c.Medicaid,
                    state == null ? "" : state.ProgramName });
                item.Tag = c;
                clients_.Items.Add(item);
            }
            clients_.EndUpdate();
        }
    }
}
