/*
 * Shows one client's care records for one calendar month as a grid, with a row per care type, a
 * column per day, and a visit row above that colours each day by visit status. The constructor
 * fixes the month and the mode (APR or MSRF). The Load handler then builds the columns and rows,
 * adds this month's change notices to the title, and calls FillAPRRecords, which clears the grid
 * and fills it with the monthly note, the stored records and computed marks. Key presses and
 * double clicks on a day cell write or delete a CareRecord, and the cell Tag and usedRecords keep
 * the grid and the report data in step. In APR mode a second tab edits the monthly note, tracks
 * unsaved edits through the Save button, and browses the notes of neighbouring months, while
 * blockSignals_ keeps handlers idle during filling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Care;
using CMN;
using DataModel;
using Reports;
using Sql;
using Utils;
using Utils.Dialog;

namespace Care
{
    public partial class CareRecordForm : Form
    {
        /// <summary>
        /// dateFrom_ and dateTo_ are the first and last day of the month that holds the
        /// constructor's date, and every day column of the grid lies between them.
        /// </summary>
        private DateTime dateFrom_;
        private DateTime dateTo_;
        /// <summary>
        /// Keeps the date exactly as passed in, and FillAPRRecords hands it to APRMonthly.Get along
        /// with the month's year and month.
        /// </summary>
        private DateTime createDate_;

        /// <summary>
        /// The mode sets which status letters are accepted, which care types get rows, which record
        /// group is read and written, and which report prints.
        /// </summary>
        public enum Mode { APR, MSRF };
        private Client client_ = null;
        private APRMonthly aprM_ = null;
        private List<Visit> visitList_ = null;
        /// <summary>
        /// Maps a child care type id to its grid row. Parent rows are not in it, so FillCareRecord
        /// and ClearAPRRecord ignore records whose type has no row.
        /// </summary>
        private Dictionary<UInt32, int> RowTypes = new Dictionary<UInt32,int>();
        /// <summary>
        /// Nothing in this class assigns it. It is read when the form loads, to build MSRFSpec, and
        /// when printing in MSRF mode.
        /// </summary>
        public MSRF msrf = null;
        private MSRFSpec msrfSpec_ = null;
        private APRSpec aprSpec_ = null;
        /// <summary>
        /// HeaderRow holds the day numbers and VisitRow the visit states, and the editing handlers
        /// accept only rows below VisitRow.
        /// </summary>
        private int HeaderRow = 0;
        private int VisitRow = 0;
        private CareRecordForm.Mode mode_ = Mode.APR;
        private CareRecord.Group ugroup { get { return mode_ == Mode.APR ? CareRecord.Group.APR : CareRecord.Group.Medical; } } // MSRF marks are the medical group that APR mode reads

        /// <summary>
        /// Set in Load when any skin, diagnosis, medication or nurse-reported change falls in the
        /// month, and it decides whether the staff-notification group gets rows.
        /// </summary>
        private bool notification = false;
        private bool loseweight = false;
        private ServicePlan splan_ = null;

        /// <summary>
        /// usedTypes collects each parent and child type that got a row, and usedRecords collects
        /// the stored records placed on the grid. Both are handed to the spec objects and to the
        /// reports.
        /// </summary>
        private BaseObject<CareType>.List_t usedTypes = new BaseObject<CareType>.List_t();
        private CareRecord.TypedDateDict_t usedRecords = new CareRecord.TypedDateDict_t();

        /// <summary>
        /// Column hcol shows the service-plan schedule and column ncol shows the care type name, so
        /// the day columns start at ncol + 1.
        /// </summary>
        private int hcol = 0, ncol = 1;
        /// <summary>
        /// The month shown in the note browser, which is separate from the grid's month.
        /// </summary>
        private DateTime currentMonth;
        /// <summary>
        /// blockSignals_ is set here and cleared only at the end of Load, so events raised while
        /// controls are filled do nothing.
        /// </summary>
        public CareRecordForm(DateTime date, Client c, List<Visit> visits, Mode m)
        {
            InitializeComponent();
            mode_ = m;
            createDate_ = date;
            blockSignals_ = true;
            client_ = c;
            // For a date on day 17, AddDays(1 - 17) steps back 16 days to day 1, and adding a
            // month and then subtracting a day gives the last day of that same month.
            dateFrom_ = date.AddDays(1 - date.Day);
            dateTo_ = dateFrom_.AddMonths(1).AddDays(-1);
            this.Text = string.Format("{0} {1} {2}-{3}", c.LastName, c.FirstMidName, DTime.ToMMddyyyy(dateFrom_, "/"), DTime.ToMMddyyyy(dateTo_, "/"));
            // These are set before FillAPRRecords assigns the comment list as DataSource.
            cobComments.ValueMember = "Id"; cobComments.DisplayMember = "Name";
            visitList_ = visits;
            // Column headers are hidden because the first grid row carries the day numbers
            // instead.
            gvTable.ColumnHeadersVisible = false;

            // The note browser starts one month before the grid's month, so by default it shows
            // the previous month's note.
            currentMonth = dateFrom_.Date.AddMonths(-1);

            switch (mode_)
            {
                case Mode.APR:
                    tab.TabPages[0].Text = "ACTIVITY PARTICIPATION RECORD";
                    lblTitle.Text = "DOUBLE CLICK TO SWITCH BETWEEN STATES: ' '- NONE, 'A'- Active, 'P' - Passive, 'R' - Refused, 'U' - Unable";
                    break;
                case Mode.MSRF:
                    tab.TabPages[0].Text = "MEDICAL ACTIVITY RECORD";
                    lblTitle.Text = "DOUBLE CLICK TO SWITCH BETWEEN STATES: ' '- NONE, 'X'- DONE";
                    break;
            }
            // Other modes drop the Monthly Note tab, so its controls are never shown there.
            if (mode_ != Mode.APR) tab.TabPages.Remove(phMonthlyNote);
        }

        /// <summary>
        /// With ncol = 1, day 1 maps to column 2 and day 15 to column 16.
        /// </summary>
        private int ColumnByDate(DateTime dt)
        {
            return ncol + 1 + (dt.Date - dateFrom_.Date).Days;
        }

        /// <summary>
        /// This is the inverse of ColumnByDate, so column 2 gives dateFrom_ and column 16 gives
        /// dateFrom_ plus 14 days.
        /// </summary>
        private DateTime DateByColumn(int col)
        {
            return dateFrom_.AddDays(col - ncol - 1);
        }

        /// <summary>
        /// The order of steps matters here: the columns and rows, RowTypes and the spec objects
        /// must all exist before FillAPRRecords and FillSpecRecords write into the cells.
        /// </summary>
        private void DailyActivityForm_Load(object sender, EventArgs e)
        {
            gvTable.RowHeadersVisible = false;

            // i follows each user's position so the current user can be preselected. If the
            // current user is not in the list, nothing is selected and new records are created
            // with a null user.
            int i = -1;
            foreach (var u in User.GetUsers(DBUtils.OpenConnection, null))
            {
                i++;
                cobUsers.Items.Add(u);
                if (u.Id == User.Current.Id)
                {
                    cobUsers.SelectedIndex = i;
                }
            }
            cobUsers.DisplayMember = "Name";
            // Only users with the "super" role may choose which user new records are stored under.
            if (!User.Current.HasRole("super"))
            {
                cobUsers.Enabled = false;
            }

            // Each lookup returns the last date a field was recorded up to dateTo_, and the checks
            // below keep a date only when it falls inside this month.
            DTime skin = SVVisit.LoadLastFieldDDate(dateTo_, "c13_skin", 1, client_.Id);
            DTime m_reg = SVVisit.LoadLastFieldDDate(dateTo_, "c13_m_reg", 1, client_.Id);
            DateTime[] medchanges = MedProfile.ChangesInInterval(dateFrom_, dateTo_, client_.Id);
            DTime diagnosis = ClientICD.LoadLastChangeDate(dateFrom_, dateTo_, client_.Id);
            Dictionary<string, DTime> diets = new Dictionary<string, DTime>();
            splan_ = client_.GetServicePlan(dateFrom_, dateTo_);

            // Only diet_1 through diet_5 are looked up, and a diet date outside the month is reset
            // to null so its row is hidden.
            for (uint n = 1u; n <= 5u; n++)
            {
                var dietname = "diet_" + n;
                diets[dietname] = SVVisit.LoadLastFieldDDate(dateTo_, dietname, 1, client_.Id);
                if (diets[dietname] != null && !DTime.IsBetween(diets[dietname].Date, dateFrom_, dateTo_))
                {
                    diets[dietname] = null;
                }
            }


            // A date outside the month is set to null, so the later code tests only for null to
            // know whether a change happened this month.
            if (m_reg != null && DTime.IsBetween(m_reg.Date, dateFrom_, dateTo_)) notification = true;
            else m_reg = null;
            if (skin != null && DTime.IsBetween(skin.Date, dateFrom_, dateTo_)) notification = true;
            else skin = null;
            if (diagnosis != null && DTime.IsBetween(diagnosis.Date, dateFrom_, dateTo_)) notification = true;
            else diagnosis = null;

            List<string> notif = new List<string>();
            if (skin != null) notif.Add("Skin Integrity Changed on " + DTime.ToMMddyyyy(skin, "/"));
            if (medchanges.Length > 0)
            {
                notification = true;
                List<string> medl = new List<string>();
                foreach (DateTime dt in medchanges) medl.Add(DTime.ToMMddyyyy(dt, "/"));
                notif.Add("Medication Regimen Changed on " + String.Join(", ", medl.ToArray()));
            }
            if (diagnosis != null) notif.Add("Diagnosis Changed on " + DTime.ToMMddyyyy(diagnosis, "/"));
            // The nurse's report is left out when the profile has exactly one change and it is on
            // the same day. For example, a single profile change and an m_reg on the same date
            // give only the "Medication Regimen Changed" line.
            if ((m_reg != null) && !(medchanges != null && medchanges.Length == 1 && medchanges[0] == m_reg.Date)) notif.Add("Nurse Reported about Medication Regimen Changes " + DTime.ToMMddyyyy(m_reg, "/"));

            // APR mode reads the Medical group, which is the group MSRF marks are written to. It
            // lists the days on which each of the first three report care items has status "X".
            if (mode_ == Mode.APR)
            {
                BaseObject<CareRecord>.List_t recs = new BaseObject<CareRecord>.List_t();
                bool ret = CareRecord.LoadListByClient(CareRecord.Group.Medical, DBUtils.OpenConnection, null, dateFrom_, dateTo_, client_.Id, recs);
                // Index 0, 1 and 2 line up with ReportCareItems()[0], [1] and [2], and the labels
                // below call them condition, skin and foot.
                List<string>[] confused = new List<string>[3] { new List<string>(), new List<string>(), new List<string>() };
                foreach (CareRecord rec in recs)
                {
                    if (rec.TypeId == Versions.Current.ReportCareItems()[0] && rec.Status == "X") confused[0].Add(DTime.ToMMddyy(rec.Date, "/"));
                    if (rec.TypeId == Versions.Current.ReportCareItems()[1] && rec.Status == "X") confused[1].Add(DTime.ToMMddyy(rec.Date, "/"));
                    if (rec.TypeId == Versions.Current.ReportCareItems()[2] && rec.Status == "X") confused[2].Add(DTime.ToMMddyy(rec.Date, "/"));
                }
                List<string> confchanges = new List<string>();
                if (confused[0].Count > 0) confchanges.Add(" condition(" + string.Join(", ", confused[0].ToArray()) + ")");
                if (confused[1].Count > 0) confchanges.Add(" skin(" + string.Join(", ", confused[1].ToArray()) + ")");
                if (confused[2].Count > 0) confchanges.Add(" foot(" + string.Join(", ", confused[2].ToArray()) + ")");
                if (confchanges.Count > 0)
                {
                    notif.Add("Nurse Reported about changes of " + String.Join(", ", confchanges.ToArray()));
                }
            }

            if (notif.Count > 0)
            {
                // The notices go under the instructions already placed in the title by the
                // constructor, and the whole title turns red.
                lblTitle.Text += "\n" + string.Join("\n", notif.ToArray());
                lblTitle.ForeColor = Color.Red;
            }
            // This first column (hcol) is frozen, uses a font 2 points smaller, and sizes itself
            // to fit the schedule names.
            DataGridViewColumn cl = new DataGridViewTextBoxColumn();
            cl.ReadOnly = true;
            cl.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            cl.Resizable = DataGridViewTriState.False;
            cl.Frozen = true;
            Font baseFont = gvTable.Font;
            cl.DefaultCellStyle.Font = new Font(baseFont.FontFamily, baseFont.Size - 2);
            gvTable.Columns.Add(cl);

            cl = new DataGridViewTextBoxColumn();
            cl.ReadOnly = true;
            cl.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            cl.Resizable = DataGridViewTriState.True;
            cl.Frozen = true;
            gvTable.Columns.Add(cl);
            cl.Width = 200;


            // This is the first row added, so its index is 0, which is why the loop below writes
            // day numbers straight into Rows[0].
            int rowNumber = gvTable.Rows.Add();
            gvTable.Rows[rowNumber].Cells[ncol].Value = "";
            gvTable.Rows[rowNumber].ReadOnly = true;
            HeaderRow = rowNumber;

            // One 23-pixel column is added per day of the month, and Saturday and Sunday are
            // shaded pink in the header row.
            for (DateTime date = dateFrom_; date <= dateTo_; date = date.AddDays(1))
            {
                cl = new DataGridViewTextBoxColumn();
                cl.Width = 23; cl.MinimumWidth = 23;
                cl.ReadOnly = true;
                cl.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                gvTable.Columns.Add(cl);
                cl.HeaderText = date.Day.ToString();
                gvTable.Rows[0].Cells[ColumnByDate(date)].Value = date.Day.ToString();
                gvTable.Rows[0].Frozen = true;
                if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                {
                    gvTable.Rows[0].Cells[ColumnByDate(date)].Style.BackColor = Color.Pink;
                }
            }

            Font f = gvTable.Font;
            f = new Font(f.FontFamily, f.Size + 2, FontStyle.Bold, f.Unit, f.GdiCharSet);

            // The visit row is bold and frozen, and ClearTable later fills its cells from the
            // visit list.
            rowNumber = gvTable.Rows.Add();
            gvTable.Rows[rowNumber].Cells[ncol].Value = "VISIT";
            gvTable.Rows[rowNumber].ReadOnly = true;
            gvTable.Rows[rowNumber].DefaultCellStyle.Font = f;
            gvTable.Rows[rowNumber].Frozen = true;
            VisitRow = rowNumber;

            // RowTypes, usedTypes and usedRecords are emptied so that a fresh build does not mix
            // with earlier contents.
            RowTypes.Clear();

            usedTypes.Clear(); usedRecords.Clear();
            // A parent gets a row only if at least one child passes the filters and the parent
            // itself has an entry for the current mode.
            foreach (CareType parent in CareType.Parents)
            {
                // The staff-notification group is skipped entirely when no change fell in the
                // month.
                if (parent.Id == (uint)CareType.IDs.StaffNotification && !notification) continue;
                var list = new BaseObject<CareType>.List_t();
                foreach (CareType ct in CareType.ChildrenOf(parent.Id))
                {
                    if (parent.Id == (uint)CareType.IDs.StaffNotification)
                    {
                        if (ct.SV == "c13_skin" && skin == null) continue;
                        // The m_reg row is kept when the nurse reported a change or the profile changed.
                        if (ct.SV == "c13_m_reg" && m_reg == null && medchanges.Length == 0) continue;
                        if (ct.SV == "diag" && diagnosis == null) continue;
                    }
                    else if (parent.Id == (uint)CareType.IDs.Meals)
                    {
                        // This branch covers the children of 1000 (meals). Only diet rows
                        // with a change this month are kept. The diets dictionary holds only
                        // diet_1 to diet_5, so any other diet_ name would throw.
                        if (ct.SV.StartsWith("diet_") && diets[ct.SV] == null)
                            continue;

                    }
                    else
                    {

                        // Children of other parents are shown only if they have an entry for the
                        // current mode. Staff-notification and meal children skip this check but
                        // still depend on their parent's entry.
                        if (mode_ == Mode.APR && ct.Apr.Length == 0) continue;
                        if (mode_ == Mode.MSRF && ct.MSRF.Length == 0) continue;
                    }

                    list.Add(ct);
                }

                if (list.Count == 0) continue;

                switch (mode_)
                {
                    case Mode.APR: if (parent.Apr.Length == 0) continue; break;
                    case Mode.MSRF: if (parent.MSRF.Length == 0) continue; break;
                }

                // The parent row gets no Tag, so key presses and double clicks on it return
                // without acting.
                rowNumber = gvTable.Rows.Add();
                gvTable.Rows[rowNumber].Cells[ncol].Value = parent.Name;
                usedTypes.Add(parent);

                f = gvTable.Font;

                foreach (CareType ct in list)
                {
                    rowNumber = gvTable.Rows.Add();
                    gvTable.Rows[rowNumber].Cells[ncol].Value = ct.Name;
                    gvTable.Rows[rowNumber].Tag = ct;
                    // The schedule sets the colours of the hcol cell: "*" gives dark green with
                    // white, "1" yellow with red, and "2" dark red with yellow. Any other value
                    // keeps the colours read from the row's header cell.
                    if (splan_ != null && splan_.TypedCareItems.ContainsKey(ct.Id))
                    {
                        var c1 = gvTable.Rows[rowNumber].HeaderCell.Style.BackColor;
                        var c2 = gvTable.Rows[rowNumber].HeaderCell.Style.ForeColor;
                        switch (splan_.TypedCareItems[ct.Id].Schedule)
                        {
                            case "*":
                                c1 = Color.DarkGreen; c2 = Color.White;
                                break;
                            case "1":
                                c1 = Color.Yellow; c2 = Color.Red;
                                break;
                            case "2":
                                c1 = Color.DarkRed; c2 = Color.Yellow;
                                break;

                        }


                        gvTable.Rows[rowNumber].Cells[hcol].Style.BackColor = c1;
                        gvTable.Rows[rowNumber].Cells[hcol].Style.ForeColor = c2;
                        gvTable.Rows[rowNumber].Cells[hcol].Value = CareType.ScheduleNameShort(splan_.TypedCareItems[ct.Id].Schedule);
                    }
                    // Dictionary.Add throws on a repeated key, so a care type id may appear under
                    // only one parent.
                    RowTypes.Add(ct.Id, rowNumber);
                    usedTypes.Add(ct);
                }
            }
            lblDiagnosis.Text = "";
            // The ICD names come from the client's state on the diagnosis-change date when there
            // is one, and otherwise on today's date. They are joined with "; " separators.
            ClientState s = client_.GetState(diagnosis != null ? diagnosis.Date : DateTime.Now);
            if (s != null)
            {
                List<string> l = new List<string>();
                List<string> sl = client_.ICDCodesFullNames(s, s.From.Date);
                foreach (string v in sl)
                {
                    lblDiagnosis.Text += v + "; ";
                }
            }

            // Exactly one spec object is built for the mode in use. It must exist before
            // FillAPRRecords runs, because FillSpecRecords calls Marked and Status on it.
            msrfSpec_ = mode_ == Mode.MSRF ? new MSRFSpec(client_, this.msrf, usedTypes, usedRecords) : null;
            aprSpec_ = mode_ == Mode.APR ? new APRSpec(client_, dateFrom_, usedTypes, usedRecords) : null;
            
            FillAPRRecords();
            RefreshCurrentMonth();
            // Cleared last, so the checkbox and text changes made by FillAPRMonthly during load do
            // not turn on the Save button.
            blockSignals_ = false;
        }

        /// <summary>
        /// A key on a day cell below the visit row either sets or deletes the record there. Space
        /// deletes the record, and a valid status letter creates or updates one.
        /// </summary>
        private void gvTable_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!blockSignals_)
            {
                int ccol = gvTable.CurrentCell.ColumnIndex;
                int crow = gvTable.CurrentCell.RowIndex;
                if (ccol > ncol && crow > this.VisitRow)
                {
                    CareType cct = (gvTable.Rows[crow].Tag as CareType);
                    if (cct == null) return;

                    DataGridViewCell cell = gvTable.Rows[crow].Cells[ccol];
                    CareRecord rec = cell.Tag as CareRecord;
                    string cand = "";
                    if (mode_ == Mode.APR) cand = "APRU"; 
                    else if (mode_ == Mode.MSRF) cand = "X"; 

                    // The key is upper-cased, so 'a' counts as 'A'. Letters not in the mode's list
                    // ("APRU" or "X") are ignored.
                    string kc = e.KeyChar.ToString().ToUpper();
                    if (kc == " ")
                    {
                        DeleteCareRecord(rec);
                    }
                    else if (cand.Contains(kc))
                    {
                        // The new record is only kept in memory at first. It is written only if
                        // the visit on its date has status Visited, and otherwise the key does
                        // nothing.
                        if (rec == null) rec = new CareRecord(cct.Id, DateByColumn(ccol), client_.Id, kc, ugroup, cobUsers.SelectedItem as User);
                        Visit v = visitList_.FirstOrDefault(x => x.Date == rec.Date);
                        if (v == null || v.Status != Visit.Statuses.Visited) return;
                        SetCareRecord(rec, kc, cobUsers.SelectedItem as User);
                    }
                }
            }
        }

        /// <summary>
        /// A double click cycles the status of a cell. In APR mode it goes empty → A → P → R → U →
        /// empty, and in MSRF mode it goes empty → X → empty.
        /// </summary>
        private void gvTable_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (!blockSignals_)
            {                
                if (e.ColumnIndex > ncol && e.RowIndex > this.VisitRow)
                {
                    CareType ct = (gvTable.Rows[e.RowIndex].Tag as CareType);
                    if (ct == null) return;

                    DataGridViewCell cell = gvTable.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    CareRecord rec = cell.Tag as CareRecord;
                    string stlist = "";
                    string current = "";
                    if (mode_ == Mode.APR) {stlist = "APRU"; current = rec == null ? "" : rec.Status;}
                    else if (mode_ == Mode.MSRF) { stlist =  "X"; current = rec == null ? "" : rec.Status; }
                    // For example, a current status of "U" gives IndexOf 3, then 4, which reaches
                    // the length of "APRU", so idx becomes -1 and the record is deleted. A status
                    // not in the list gives -1 + 1 = 0, which is "A".
                    int idx = current == "" ? -1 : stlist.IndexOf(current);
                    idx++; if (idx >= stlist.Length) idx = -1;
                    if (idx == -1)
                    {
                        DeleteCareRecord(rec);
                    }
                    else
                    {
                        string stnext = stlist.Substring(idx, 1);
                        if (rec == null) rec = new CareRecord(ct.Id, DateByColumn(e.ColumnIndex), client_.Id, stnext, ugroup, cobUsers.SelectedItem as User);
                        // An existing record keeps its own date, so the visit check uses that date
                        // and not the clicked column.
                        Visit v = visitList_.FirstOrDefault(x => x.Date == rec.Date);
                        if (v == null || v.Status != Visit.Statuses.Visited) return;
                        SetCareRecord(rec, stnext, cobUsers.SelectedItem as User);
                    }
                }
            }
        }

        /// <summary>
        /// An empty cell has no record, so nothing happens for it. The grid cell and usedRecords
        /// are cleared only after the database delete reports success.
        /// </summary>
        private void DeleteCareRecord(CareRecord rec)
        {
            if (rec != null)
            {
                if (rec.DBDeleteMessage(DBUtils.OpenConnection))
                {
                    ClearAPRRecord(rec);
                }
            }
        }

        private void SetCareRecord(CareRecord rec, string status, User us)
        {
            if (rec != null)
            {
                // A record that already has an id is updated in its status and userrec columns. A
                // new record is inserted whole. With no user selected, userrec is stored as NULL.
                bool c = rec.Id > 0
                    ? rec.DBUpdateMessage(DBUtils.OpenConnection, new string[] { "status", "userrec" }, new object[] { status, (us == null ? (object)null : us.Id) })
                    : rec.DBSaveMessage(DBUtils.OpenConnection);
                // Only a successful write stamps daterec with the current time and redraws the
                // cell from the record.
                if (c)
                {
                    rec.set("daterec", DTime.Now);
                    FillCareRecord(rec);
                }
            }
        }

        /// <summary>
        /// Rebuilds the colours of each day column from the visits. A day is coloured only when it
        /// has a visit, the client's state that day is active, and the visit's shift is not "V".
        /// </summary>
        private void ClearTable()
        {
            Font f = gvTable.Font;
            f = new Font(f.FontFamily, f.Size + 1, FontStyle.Bold, f.Unit, f.GdiCharSet);

            for (DateTime date = dateFrom_; date <= dateTo_; date = date.AddDays(1))
            {
                int scol = ColumnByDate(date);
                DataGridViewCell cell = gvTable.Rows[VisitRow].Cells[scol];
                Visit v = visitList_.FirstOrDefault(x => x.Date == date.Date);
                Color back = Color.White, text = Color.Black;
                string txt = "";

                ClientState cs = client_.GetState(date.Date);
                if (v != null && cs!= null && cs.IsActive && v.Shift != "V")
                {
                    switch (v.Status)
                    {
                        // Planned shows a yellow "A", Visited a light-green "A" in red, and
                        // Cancelled a grey "-". Days with any other visit state stay white and
                        // empty.
                        case Visit.Statuses.Planned: back = Color.Yellow; txt = "A"; break;
                        case Visit.Statuses.Visited: back = Color.LightGreen; text = Color.Red; txt = "A"; break;
                        case Visit.Statuses.Cancelled: back = Color.LightGray; text = Color.Black; txt = "-"; break;
                        default: break;
                    }
                }

                cell.Value = txt;
                cell.Style.BackColor = back;
                cell.Style.ForeColor = text;

                // The care rows in that day's column are emptied and take the visit cell's
                // colours.
                for (int row = VisitRow + 1; row < gvTable.RowCount; row++)
                {
                    gvTable.Rows[row].Cells[scol].Value =  "";
                    gvTable.Rows[row].Cells[scol].Style.BackColor = back;
                    gvTable.Rows[row].Cells[scol].Style.ForeColor = text;
                }
            }
        }

        /// <summary>
        /// Puts computed marks only into empty cells on visited days. Because it runs after the
        /// stored records are placed, stored records win over computed ones.
        /// </summary>
        private void FillSpecRecords()
        {
            foreach (uint cid in RowTypes.Keys)
            {
                int row = RowTypes[cid];
                CareType ct = CareType.Items[cid];

                for (DateTime date = dateFrom_; date <= dateTo_; date = date.AddDays(1))
                {
                    int col = ColumnByDate(date);
                    DataGridViewCell cell = gvTable.Rows[row].Cells[col];
                    Visit v = visitList_.FirstOrDefault(x => x.Date == date.Date);
                    // Computed marks get no Tag, so a later key press or double click on such a
                    // cell creates a new record there.
                    if (v != null && (cell.Value == null || cell.Value == "") && v.Status == Visit.Statuses.Visited)
                    {
                        if (mode_ == Mode.MSRF)
                        {
                            bool mark = msrfSpec_.Marked(ct, date.Date);
                            if (mark) { cell.Value = "X"; cell.Style.ForeColor = Color.Blue; }
                        }
                        else if ( mode_ == Mode.APR)
                        {
                            // In APR mode a marked day shows a blue "A", and any other day gets
                            // whatever text aprSpec_.Status returns, in the cell's default colour.
                            if (aprSpec_.Marked(ct, date.Date)) { cell.Value = "A"; cell.Style.ForeColor = Color.Blue; }
                            else
                            {
                                cell.Value = aprSpec_.Status(ct, date.Date);
                            }
                        }
                    }
                }
            }
        }   

        /// <summary>
        /// Stored records and computed marks are filled only when the monthly record can be
        /// obtained. The list of stock comments is loaded in every case.
        /// </summary>
        private void FillAPRRecords()
        {
            ClearTable();
            IDbConnection cn = DBUtils.OpenConnection;
            if (APRMonthly.Get(ref aprM_, (uint)dateFrom_.Year, (uint)dateFrom_.Date.Month, client_.Id, createDate_, cn, null) && aprM_ != null)
            {
                FillAPRMonthly(aprM_);

                BaseObject<CareRecord>.List_t rlist = new BaseObject<CareRecord>.List_t();
                CareRecord.LoadListByClient(ugroup, cn, null, dateFrom_, dateTo_, client_.Id, rlist);
                foreach (CareRecord rec in rlist)
                {
                    // Records dated on a day without a visit are not shown.
                    Visit v = visitList_.FirstOrDefault(x => x.Date == rec.Date);
                    if (v == null) continue;
                    FillCareRecord(rec);
                }
                FillSpecRecords();
            }

            BaseObject<DictItem>.List_t clist = new BaseObject<DictItem>.List_t();
            if (Comment.LoadList(Comment.Type.APR, cn, null, clist))
            {
                cobComments.DataSource = clist;
            }
            // Leaves the comment box with nothing selected. During Load this raises no append,
            // because blockSignals_ is still set.
            cobComments.SelectedIndex = -1;
        }

        private void FillCareRecord(CareRecord rec)
        {
            if (RowTypes.ContainsKey(rec.TypeId))
            {
                int row = RowTypes[rec.TypeId];
                int col = ColumnByDate(rec.Date);
                DataGridViewCell cell = gvTable.Rows[row].Cells[col];
                cell.Value = rec.Status;
                cell.Tag = rec;
                if (!usedRecords.ContainsKey(rec.TypeId)) usedRecords[rec.TypeId] = new Dictionary<DateTime,CareRecord>();
                // Only the first record for each type and date goes into usedRecords, and a later
                // record for the same slot shows in the cell but does not replace it.
                if (!usedRecords[rec.TypeId].ContainsKey(rec.Date)) usedRecords[rec.TypeId][rec.Date] = rec;
            }
        }

        private void ClearAPRRecord(CareRecord rec)
        {
            if (RowTypes.ContainsKey(rec.TypeId))
            {
                int row = RowTypes[rec.TypeId];
                int col = ColumnByDate(rec.Date);
                DataGridViewCell cell = gvTable.Rows[row].Cells[col];
                cell.Value = "";
                cell.Tag = null;
                // Removing the record from usedRecords keeps the reports from printing a deleted
                // mark.
                if (usedRecords.ContainsKey(rec.TypeId) && usedRecords[rec.TypeId].ContainsKey(rec.Date)) usedRecords[rec.TypeId].Remove(rec.Date);
            }
        }

        /// <summary>
        /// While true, the grid, comment, radio and text handlers do nothing.
        /// </summary>
        private bool blockSignals_ = false;

        /// <summary>
        /// Resets every note control first, so a null record leaves the tab blank.
        /// </summary>
        private void FillAPRMonthly(APRMonthly aprm)
        {
            teMNComment.Text = "";
            chkDeclined.Checked = false;
            chkImproved.Checked = false;
            chkMaintained.Checked = false;
            btnDate.Text = "";
            if (aprm != null)
            {
                teMNComment.Text = aprm.Comment;
                chkDeclined.Checked = aprm.Declined;
                chkImproved.Checked = aprm.Improved;
                chkMaintained.Checked = aprm.Maintained;
                btnDate.Text = DTime.ToMMddyyyy(aprm.Date, "/");
            }
        }

        private void cobComments_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!blockSignals_)
            {
                DictItem com = cobComments.SelectedItem as DictItem;
                if (com != null)
                {
                    // The stock comment's name is appended to the note. Resetting the index raises
                    // the event again with no selected item, and that second call does nothing.
                    teMNComment.Text += com.Name;
                    cobComments.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// All four radio buttons share this handler. It marks the note as changed only when a
        /// monthly record has been loaded.
        /// </summary>
        private void chkMaintained_CheckedChanged(object sender, EventArgs e)
        {
            if (!blockSignals_)
            {
                if (aprM_ != null)
                {
                    ActivateAPRSave();
                }
            }
        }

        private void ActivateAPRSave()
        {
            // An enabled Save button is the unsaved-changes flag that CareRecordForm_FormClosing
            // checks.
            btnSave.Text = "Data was changed - press me for save";
            btnSave.BackColor = Color.Red;
            btnSave.Enabled = true;
        }

        private void DeactivateAPRSave()
        {
            btnSave.Text = "Save";
            btnSave.BackColor = SystemColors.Control;
            btnSave.Enabled = false;
        }

        private void teMNComment_TextChanged(object sender, EventArgs e)
        {
            if (!blockSignals_)
            {
                if (aprM_ != null)
                {
                    ActivateAPRSave();
                }
            }
        }

        /// <summary>
        /// Copies the controls into aprM_ and writes it inside one transaction, updating when Id is
        /// nonzero and creating otherwise. It returns false on failure, and returns true when there
        /// is no monthly record at all.
        /// </summary>
        private bool SaveNote()
        {
            bool ret = true;
            if (aprM_ != null)
            {
                aprM_.Fill(chkMaintained.Checked, chkImproved.Checked, chkDeclined.Checked, teMNComment.Text);
                IDbConnection cn = DBUtils.OpenConnection;
                var tr = DBUtils.BeginTransaction(cn);
                string msg = "";
                ret = false;
                if (aprM_.Id != 0)
                {
                    ret = aprM_.Update(cn, tr, ref msg);
                }
                else
                {
                    ret = aprM_.Create(cn, tr, ref msg);
                }
                if (ret)
                {
                    // Only a commit resets the Save button, so a failed save keeps the changes
                    // flagged as unsaved.
                    tr.Commit(); DeactivateAPRSave();
                }
                else
                {
                    tr.Rollback(); MessageBox.Show(msg);
                }
            }
            return ret;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveNote();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (mode_ == Mode.APR)
            {
                // This runs only in APR mode. Printing is refused while the monthly record is
                // missing or the note is empty.
                if (aprM_ == null || aprM_.Comment.Length == 0)
                {
                    MessageBox.Show("Monthly Note is Empty");
                }
                else
                {
                    var report = new CareAPRReport(client_, aprM_, visitList_, this.usedTypes,this.usedRecords);
                    report.Preview();
                }
            }
            else if (mode_ == Mode.MSRF)
            {
                CareMSRFReport report = new CareMSRFReport(client_, msrf, visitList_, this.usedTypes, this.usedRecords);
                report.Preview();
            }
        }

        private void btnDate_Click(object sender, EventArgs e)
        {
            // The dialog opens on the record's current date. Cancelling leaves the date and the
            // Save button as they were.
            AskDate ad = new AskDate();
            ad.Value = aprM_.Date;
            if (ad.ShowDialog() == DialogResult.OK)
            {
                aprM_.Date = ad.Value.Value;
                btnDate.Text = DTime.ToMMddyyyy(aprM_.Date, "/");
                ActivateAPRSave();
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // The checker works on the note text box itself.
            ASpellChecker sc = new ASpellChecker(teMNComment);
            sc.Check();
        }

        /// <summary>
        /// Runs three queries, for the month before, the month shown and the month after. A
        /// navigation button is enabled only when its neighbouring month has a stored note.
        /// </summary>
        private void RefreshCurrentMonth()
        {
            // Months is indexed by month - 1. For a January currentMonth, AddMonths(-1) gives
            // December of the year before, so the year changes too.
            lblLookMonth.Text = string.Format("{0} {1}", DTime.Months[currentMonth.Month - 1], currentMonth.Year);
            DateTime prior = currentMonth.AddMonths(-1);
            DateTime next = currentMonth.AddMonths(1);
            IDbConnection cn = DBUtils.OpenConnection;
            APRMonthly aprPrior = new APRMonthly();
            APRMonthly aprNext = new APRMonthly();
            APRMonthly aprThis = new APRMonthly();
            string sql = string.Format("select * from apr_monthly where year = {0} and month = {1} and client = {2}", prior.Year, prior.Month, client_.Id);
            bool ret =  Sql.Sql.LoadOne<APRMonthly>(SqlMacros.QueryCommand(sql, cn, null), aprPrior, false);
            if (!ret) { aprPrior = null; }
            sql = string.Format("select * from apr_monthly where year = {0} and month = {1} and client = {2}", next.Year, next.Month, client_.Id);
            ret = Sql.Sql.LoadOne<APRMonthly>(SqlMacros.QueryCommand(sql, cn, null), aprNext, false);
            if (!ret) { aprNext = null; }
            sql = string.Format("select * from apr_monthly where year = {0} and month = {1} and client = {2}", currentMonth.Year, currentMonth.Month, client_.Id);
            ret = Sql.Sql.LoadOne<APRMonthly>(SqlMacros.QueryCommand(sql, cn, null), aprThis, false);
            if (!ret) { aprThis = null; }

            btnPrior.Text = string.Format("<<Go to {0} {1}", DTime.Months[prior.Month - 1], prior.Year);
            btnNext.Text = string.Format("Go to {0} {1}>>", DTime.Months[next.Month - 1], next.Year);

            btnPrior.Enabled = aprPrior != null;
            btnNext.Enabled = aprNext != null;

            // Shows the note date and its trimmed comment, or an empty box when the shown month
            // has no note.
            lblText.Text = aprThis != null ? DTime.ToMMddyyyy(aprThis.Date, "/") + ":\n" + aprThis.Comment.Trim() : "";
        }

        private void btnPrior_Click(object sender, EventArgs e)
        {
            // Stepping is possible only toward a month with a note, since RefreshCurrentMonth
            // disables the button otherwise.
            currentMonth = currentMonth.AddMonths(-1);
            RefreshCurrentMonth();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            currentMonth = currentMonth.AddMonths(1);
            RefreshCurrentMonth();
        }

        private void CareRecordForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing with unsaved note edits saves them first, and a failed save cancels the
            // close so the edits stay on screen.
            if (btnSave.Enabled)
            {
                if (!SaveNote())
                {
                    e.Cancel = true;
                }
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {

        }

        private void button3_Click_1(object sender, EventArgs e)
        {

        }

        private void btnCriticalICD_Click(object sender, EventArgs e)
        {
            // Opens the value prompt for the "criticalcodes" setting.
            SettingValue.AskValue("criticalcodes");
        }
    }
}
