using System;
using System.Collections.Generic;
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
        readonly DateTimePicker date_ = new DateTimePicker { Format = DateTimePickerFormat.Short, Dock = DockStyle.Top };
        readonly ListView clients_ = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Dock = DockStyle.Fill };
        readonly MenuStrip menu_ = new MenuStrip();

        public ToolStripMenuItem ClientMenu { get; private set; }
        public ToolStripMenuItem ReportsMenu { get; private set; }

        public MainForm()
        {
            Text = Company.Current.Name;
            Size = new Size(700, 600);
            clients_.Columns.Add("Name", 300);
            clients_.Columns.Add("Medicaid", 150);
            clients_.Columns.Add("Program", 150);
            ClientMenu = new ToolStripMenuItem("&Client");
            ReportsMenu = new ToolStripMenuItem("&Reports");
            menu_.Items.AddRange(new ToolStripItem[] { ClientMenu, ReportsMenu });
            Controls.Add(clients_);
            Controls.Add(date_);
            Controls.Add(menu_);
            MainMenuStrip = menu_;
            ReportRunner.BuildMenu(ReportsMenu, () => SelectedClient);
            ForClient("MIF/CCNF letters...", c => LettersListForm.OpenMIF_CCNFList(c.Id));
            ForClient("Charts...", c => new Chart.ChartCheckForm(c, Date).Show());
            var day = new ToolStripMenuItem("&Day");
            menu_.Items.Insert(1, day);
            day.DropDownItems.Add("Staff on duty...", null, (s, e) => ShowStaff());
            day.DropDownItems.Add("Send to transport...", null, (s, e) => SendTransport());
            day.DropDownItems.Add("Scanned documents...", null, (s, e) => new ScannedDocs().Show());
            date_.ValueChanged += (s, e) => ShowClients(date_.Value.Date);
            ShowClients(date_.Value.Date);
        }

        /// <summary>
        /// Adds a Client menu item that runs for the selected client.
        /// </summary>
        public void ForClient(string text, Action<Client> open)
        {
            ClientMenu.DropDownItems.Add(text, null, (s, e) =>
            {
                if (SelectedClient == null)
                    MessageBox.Show("Select a client first.");
                else
                    open(SelectedClient);
            });
        }

        void ShowStaff()
        {
            var active = new List<Client>();
            Client.LoadActiveClients(Date, active);
            new DailyEmployeesForm(Date, global::Visit.LoadList(Date, Date, DBUtils.OpenConnection),
                active.Select(c => new global::TELBELIA.DomainModel.Common.EVNENIAClientInfo(c)).ToList()).ShowDialog();
        }

        /// <summary>
        /// Sends the visits from the picked date to the date asked for.
        /// </summary>
        void SendTransport()
        {
            using (var ask = new Utils.Dialog.AskDate { Text = "Send visits from " + Date.ToShortDateString() + " to" })
            {
                ask.Value = Date.AddDays(6);
                if (ask.ShowDialog() == DialogResult.OK && ask.Value.HasValue)
                    SendToTransport.Send(DBUtils.DataBase, Date, ask.Value.Value);
            }
        }

        public DateTime Date
        {
            get { return date_.Value.Date; }
            set { date_.Value = value; }
        }

        /// <summary>
        /// The client of the selected row, or null.
        /// </summary>
        public Client SelectedClient
        {
            get { return clients_.SelectedItems.Count == 0 ? null : (Client)clients_.SelectedItems[0].Tag; }
        }

        public ListView ClientList { get { return clients_; } }

        public void ShowClients(DateTime day)
        {
            var list = new List<Client>();
            if (!Client.LoadActiveClients(day, list))
                MessageBox.Show("Can't load the clients active on " + day.ToShortDateString());
            list.Sort((a, b) => string.Compare(a.FullName, b.FullName, StringComparison.CurrentCultureIgnoreCase));
            clients_.BeginUpdate();
            clients_.Items.Clear();
            foreach (Client c in list)
            {
                ClientState state = c.GetState(day);
                var item = new ListViewItem(new[] { c.FullName, c.Medicaid,
                    state == null || state.Program == null ? "" : state.Program.Name });
                item.Tag = c;
                clients_.Items.Add(item);
            }
            clients_.EndUpdate();
        }
    }
}
