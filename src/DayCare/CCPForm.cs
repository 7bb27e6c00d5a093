/*
 * A Windows Forms window that shows and edits one client's care plan in a table of controls laid
 * out from an XML file. The constructor stores the client and plan and builds the panel, then
 * InitForm loads the layout, has the DateFieldTable create the controls, wires its get and set
 * events and fills them. Get handlers route each field name to the plan, the client or the checks
 * string. Set handlers write each edit to the database at once through Save. The blockSignals flag
 * makes the set handlers ignore changes while events are being wired.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Reports; // was DayCare.Reports, which does not exist: CCPReport is in Reports

using Common;
using DayCareLib;

namespace DayCare
{
    /// <summary>
    /// Client's Care Plan report form
    /// </summary>
    public class CCPForm : DayCareForm
    {
        /// <summary>
        /// Filled by LoadTableFormat, then handed to tbl.Make to lay out controls inside table.
        /// </summary>
        TableLayoutFormat tableFormat = null;
        TableLayoutPanel table;
        DateFieldTable tbl = new DateFieldTable();
        Client client_ = null;
        CCP ccp_ = null;
        bool readOnly_ = false;
        /// <summary>
        /// While true, both set handlers ignore incoming changes; MakeEvents raises it during
        /// wiring.
        /// </summary>
        bool blockSignals = false;
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Client">Client</param>
        public CCPForm( Client client, CCP ccp )
            :
            this (client, ccp, false)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Client">Client</param>
        public CCPForm( Client client, CCP ccp, bool ro )
        {
            client_ = client;
            // A missing plan forces read-only mode, so the read-only layout is loaded and nothing
            // is written.
            readOnly_ = ro || ccp == null;
            ccp_ = ccp;
            // Must run before InitForm, because tbl.Make fills the panel that InitializeComponent
            // creates.
            InitializeComponent();
            InitForm();
        }

        /// <summary>
        /// Form initialization
        /// </summary>
        private void InitForm()
        {   // CCP Form creation

            tableFormat = new TableLayoutFormat();
            // Make runs only when the layout loaded; if either step fails, no events are wired and
            // the form stays empty.
            if (LoadTableFormat() && tbl.Make(tableFormat, table, DBUtils.OpenConnection))
            {
                MakeEvents();
                // Runs after MakeEvents, so the get handlers are attached when the table asks for
                // values.
                tbl.FillMembers();
                FillDates();
            }
        }

        /// <summary>
        /// Выбор дат плана и заполнение данными планирования на эти даты
        /// </summary>
        private void FillDates()
        {
            if (ccp_ != null)
            {
                DTime fd = ccp_.DFrom;
                TextBox lstDiag = tbl.get("lstDiagnosis") as TextBox;
                // Cleared first, so calls after each edit don't append the diagnosis lines twice.
                lstDiag.Text = "";
                if (fd != null)
                {
                    DTime td = ccp_.get("dTo") as DTime;
                    // With no end date, the plan ends one year after its start; by AddYears, a
                    // start on 29 February ends on 28 February.
                    if (td == null)
                        td = new DTime(fd.Date.AddYears(1));
                    // Stored only on the in-memory plan, so FillMembers("dTo") can show it.
                    ccp_.set("dTo", td);
                    tbl.FillMembers("dTo");
                    // Level of care and diagnoses come from the client's state on the plan start
                    // date, not today.
                    ClientState st = client_.GetState(fd.Date);
                    if (st != null)
                    {
                        (tbl.get("teLOC") as TextBox).Text = st.LevelName;
                        foreach (ClientICD cod in st.Codes)
                            lstDiag.Text += cod.Code + " - " + cod.Description + "\r\n";
                    }
                }
            }
        }

        /// <summary>
        /// Получить дату по имени
        /// </summary>
        private void tbl_GetDateMember(object sender, DateFieldTable.GetDateArgs e)
        {
            if (ccp_ != null)
            {
                // With no plan or an empty name, e.date keeps whatever the table gave it.
                if (e.Member.Length > 0)
                {
                    if (e.Member == "dFrom")
                    {
                        e.date = ccp_.DFrom;
                    }
                    else if (e.Member.StartsWith("Client."))
                    {
                        // Takes the text after the first dot, so "Client.X" reads member X of the
                        // client.
                        string cm = e.Member.Substring(e.Member.IndexOf(".") + 1);
                        e.date = client_.get(cm) as DTime;
                    }
                    else
                    {
                        e.date = ccp_.get(e.Member) as DTime;
                    }
                }
            }
        }
        /// <summary>
        /// Установить дату по имени
        /// </summary>
        private void tbl_SetDateMember(object sender, DateFieldTable.SetDateArgs e)
        {
            // Cancel keeps the table's value unless a write succeeds; a failed Save returns
            // without clearing it.
            if (e.Member.Length > 0 && !blockSignals)
            {
                if (e.Member == "dFrom")
                {
                    e.Cancel = false;
                    // The start date is set on the plan object; a non-null start then saves an end
                    // date one year later, replacing any earlier one.
                    ccp_.DFrom = e.NewValue;
                    if (ccp_.DFrom != null)
                    {
                        Save("dTo", new DTime(ccp_.DFrom.Date.AddYears(1)));
                    }
                }
                else if (!Save(e.Member, e.NewValue))
                    return;
                e.Cancel = false;
                // Refilling after each accepted change updates the end date, level of care and
                // diagnoses to match the start date.
                FillDates();
            }
        }

        /// <summary>
        /// Получить значение по имени
        /// </summary>
        private void tbl_GetValueMember(object sender, DateFieldTable.GetValueArgs e)
        {
            if (e.Member.Length > 0)
            {
                // dFrom gets no value here; the date handler supplies it.
                if (e.Member == "dFrom")
                {
                }
                else if (e.Member.StartsWith("checks:"))
                {
                    string cm = e.Member.Substring(e.Member.IndexOf(":") + 1);
                    string ss = ccp_ == null ? null : ccp_.getString("checks");
                    // checks keeps one character per ticked box: "checks:A" is true only when the
                    // stored string contains "A", and keys longer than one character always read
                    // false.
                    e.Value = (ss != null && cm.Length == 1 && ss.Contains(cm));
                }
                else if (e.Member.StartsWith("Client."))
                {
                    string cm = e.Member.Substring(e.Member.IndexOf(".") + 1);
                    if (cm == "Diagnosis")
                    {
                        string dgn = "";
                        // Uses the client's current state and today's date, and ends each line
                        // with "\r" only, unlike FillDates, which uses "\r\n".
                        foreach (var cod in client_.ICDCodes(client_.GetState(DateTime.Now), DateTime.Today))
                        {
                            dgn += cod.Key + " - " + cod.Value + "\r";
                        }
                        e.Value = dgn;
                    }
                    else if (cm == "DAdmission")
                    {
                        e.Value = client_.GetAdmissionDate(client_.GetState(DateTime.Now));
                    }
                    else
                        e.Value = client_.get(cm);
                }
                else if (ccp_ != null)
                {
                    // Plain names read plan members; with no plan the value is left unset.
                    e.Value = ccp_.get(e.Member);
                }
            }
        }

        /// <summary>
        /// Установить значение по имени
        /// </summary>
        private void tbl_SetValueMember(object sender, DateFieldTable.SetValueArgs e)
        {
            // With no plan, every edit is refused.
            if (ccp_ == null)
            {
                e.Cancel = true;
            }
            else if (e.Member.Length > 0 && !blockSignals)
            {
                // Cancel starts true, so any path without a successful save rejects the change,
                // including a check box whose state already matches.
                e.Cancel = true;
                if (e.Member.StartsWith("checks:"))
                {
                    string cm = e.Member.Substring(e.Member.IndexOf(":") + 1);
                    string ss = ccp_.getString("checks");
                    if (ss == null)
                        ss = "";
                    // NewValue is unboxed as uint, so the table must pass the check state as a
                    // uint; 1 means ticked.
                    bool isChecked = (uint)e.NewValue == 1;
                    bool WasChecked = ss.Contains(cm);
                    if (isChecked && !WasChecked)
                    {
                        ss += cm;
                        e.Cancel = !Save("checks", ss);
                    }
                    else if (!isChecked && WasChecked)
                    {
                        // Unticking removes the first match of the key, e.g. "ABC" without "B"
                        // becomes "AC".
                        ss = ss.Remove(ss.IndexOf(cm), 1);
                        e.Cancel = !Save("checks", ss);
                    }
                }
                else
                {
                    e.Cancel = !Save(e.Member, e.NewValue);
                }

            }
        }

        /// <summary>
        /// Writes one plan member to client_ccp at once (the form used to change only the object
        /// in memory, and nothing saved it); a failure is shown and leaves the field unchanged.
        /// </summary>
        bool Save(string member, object value)
        {
            // UpdateMember fills err on failure; it is shown to the user, and false makes callers
            // cancel the edit.
            string err = "";
            if (ccp_.UpdateMember(DBUtils.OpenConnection, null, member, value, ref err))
                return true;
            MessageBox.Show(err);
            return false;
        }

        void MakeEvents()
        {
            // Set handlers ignore any change raised while controls are set up here.
            blockSignals = true;
            tbl.SetValueMember += new DateFieldTable.SetValueEvent(tbl_SetValueMember);
            tbl.GetValueMember += new DateFieldTable.GetValueEvent(tbl_GetValueMember);
            tbl.GetDateMember += new DateFieldTable.GetDateEvent(tbl_GetDateMember);
            tbl.SetDateMember += new DateFieldTable.SetDateEvent(tbl_SetDateMember);
            // ValueMember and DisplayMember name properties of the list that CCPForm_Load assigns.
            ComboBox cob = tbl.get("cobAdd") as ComboBox;
            cob.ValueMember = "Id";
            cob.DisplayMember = "Name";
            tbl.get("btnAdd").Click += new EventHandler(AddComment);
            Button btn = tbl.get("btnPrint") as Button;
            // The image path is relative to the current directory; if the file is missing, the
            // Bitmap constructor throws.
            btn.Image = new Bitmap("print.gif");
            btn.Text = "";
            btn.Click += new EventHandler(btnPrint_Click);

            blockSignals = false;
        }

        /// <summary>
        /// Print report
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The report uses the current client and plan objects; the cast to the engine type
            // gives access to Preview.
            CCPReport rep = new CCPReport(client_, ccp_);
            ((EVNENIA.Report.EVNENIAReportEngine)rep).Preview();
        }
        /// <summary>
        /// Добавить выбранный из списка комментарий в текстовое поле
        /// </summary>
        private void AddComment(object sender, EventArgs e)
        {
            (tbl.get("teAdd") as TextBox).Text += (tbl.get("cobAdd") as ComboBox).Text;
            // Focus enters the text box and moves back to the button after its text changes.
            tbl.get("teAdd").Focus();
            tbl.get("btnAdd").Focus();
        }

        /// <summary>
        /// Загрузка формы из файла формата
        /// </summary>
        /// <returns></returns>
        private bool LoadTableFormat()
        {
            // Read-only mode uses its own layout file; both paths are relative to the current
            // directory.
            string tForm = readOnly_ ? "ccpformreadonly.xml" : "ccpform.xml";
            if (File.Exists(tForm))
            {
                string str = File.ReadAllText(tForm);
                XmlTextReader rd = new XmlTextReader(str, XmlNodeType.Document, null);
                // A null resolver stops the reader from fetching external resources named in the
                // document.
                rd.XmlResolver = null;
                while (rd.Read())
                {
                    // The first TABLE element that LoadXml accepts wins; if one fails, scanning
                    // continues to later TABLE elements.
                    if (rd.Name.ToUpper() == "TABLE" && rd.NodeType == XmlNodeType.Element)
                    {
                        if (tableFormat.LoadXml(rd))
                        {
                            Text = "Client's Care Plan";
                            return true;
                        }
                    }
                }
            }
            // A missing file or no loadable TABLE returns false, so InitForm builds nothing.
            return false;
        }

        private void CCPForm_Load(object sender, EventArgs e)
        {
            IDbConnection dc = DBUtils.OpenConnection;
            ComboBox cob = tbl.get("cobAdd") as ComboBox;
            Sql.BaseObject<DataModel.DictItem>.List_t comms = new Sql.BaseObject<DataModel.DictItem>.List_t();
            // If the care-plan comments fail to load, the combo has no source; SelectedIndex -1
            // leaves nothing selected either way.
            if (DataModel.Comment.LoadList(DataModel.Comment.Type.CarePlan, dc, null, comms))
            {
                cob.DataSource = comms;
            }
            cob.SelectedIndex = -1;
        }

        private void CCPForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Moves focus off whichever field is being edited before the form closes.
            tbl.get("teLOC").Focus();
        }

        /// <summary>
        /// Disposes the components container when one is set, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A single full-size cell fills the form; tbl.Make adds the real controls later.
        /// </summary>
        private void InitializeComponent()
        {
            table = new TableLayoutPanel();
            SuspendLayout();
            table.ColumnCount = 1;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            table.Dock = DockStyle.Fill;
            table.Location = new Point(0, 0);
            table.Name = "table";
            table.RowCount = 1;
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            table.Size = new Size(823, 497);
            table.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(823, 497);
            Controls.Add(table);
            Name = "CCPForm";
            Text = "CCPForm";
            Load += new EventHandler(CCPForm_Load);
            FormClosing += new FormClosingEventHandler(CCPForm_FormClosing);
            ResumeLayout(false);
        }
    }
}
