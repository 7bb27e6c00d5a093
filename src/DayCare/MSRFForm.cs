/*
 * Shows and edits one client's monthly MSRF record in a table whose layout is read from an XML
 * file and built by a DateFieldTable. On load the form builds the table, wires its get and set
 * events and buttons, fills the header from the client's state at the working date, and copies the
 * previous month's notes into a suggestion map. The table reads note values through the getter
 * handlers, which show a previous-month value in blue when the current note lacks one. It pushes
 * edits through the setter handlers, which save each member in its own database transaction.
 * blockSignals_ must stay set while the table is filled, so those setters do not write back the
 * values just loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

// DayCare.Sql and DayCare.Care do not exist: Sql and Care are global namespaces
using Utils;
using Utils.Dialog;

using Report = Reports;

namespace DayCare
{
    /// <summary>
    /// Holds the MSRF, client, visits and date passed in, and names every table member as
    /// code_member, such as n1_comment, which NoteCode and MemberKey split apart.
    /// </summary>
    public class MSRFForm : DayCareForm
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Working date. It picks the client state for the header and care plan, the month of
        /// visits offered for note dates and, one month back, the month whose notes become
        /// suggestions; ChangeDate_Click may replace it.
        /// </summary>
        private DateTime dt_;
        /// <summary>
        /// Suggestions from last month, keyed like table members; empty strings mean none.
        /// tbl_GetValueMember reads them and UpdateNoteMember compares against them.
        /// </summary>
        private Dictionary<string, string> previous = new Dictionary<string, string>();
        private void InitForm()
        {            
            blockSignals_ = true;
            tableFormat = new TableLayoutFormat();
            // Events and header fields are set only when the XML layout loads and the table
            // builds; otherwise the scroll settings below still apply to an empty table.
            if (LoadTableFormat() && tbl.Make(tableFormat, table, DBUtils.OpenConnection))
            {
                MakeEvents();
                {
                    ((TextBox)tbl.@get("teClientName")).Text = client_.FullName;
                    // The state is null when the client has none at dt_; the level text and
                    // critical-code list then fall back to nothing.
                    ClientState c = client_.GetState(dt_);
                    ((TextBox)tbl.@get("teLOC")).Text = "EVNENIA" + (c != null ? c.EVNENIALevelName : "");
                    ((Button)tbl.@get("btnDate")).Text = DTime.ToMMddyyyy(dt_, "/");

                    if (c != null)
                    {
                        Label label = tbl.@get("info") as Label;
                        if (label != null)
                        {
                            label.ForeColor = Color.Red;
                            {
                                List<string> a = new List<string>();
                                // The setting is split on commas and spaces with empty entries
                                // dropped, so "A1, B2" gives A1 and B2.
                                a.AddRange(SettingValue.Get("criticalcodes").Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries));
                                foreach (ClientICD i in c.Codes)
                                {
                                    bool critical = false;
                                    // A code counts as critical when it starts with any listed
                                    // prefix; with the list above, code B27 matches B2 and its
                                    // full name is appended.
                                    foreach (string s in a)
                                    {
                                        if (i.Code.StartsWith(s)) { critical = true; }
                                    }
                                    if (critical)
                                    {
                                        // Names are joined by "; " after any text the label
                                        // already had.
                                        if (label.Text.Length > 0) label.Text += "; ";
                                        label.Text += i.FullName;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            table.AutoScroll = true;
            // Hiding the horizontal bar leaves the table scrolling vertically only.
            table.HorizontalScroll.Visible = false;
            // Released only after all header fields are set.
            blockSignals_ = false;
        }

        public MSRFForm(DateTime dt, Client c, MSRF msrf, List<Visit> visits)
        {
            InitializeComponent();
            // blockSignals to prevent dispataching events (not needed yet)
            blockSignals_ = true;
            client_ = c;
            visitList_ = visits;
            msrf_ = msrf;
            // The title shows last name, first and middle name, then the MSRF month and year
            // joined by a slash.
            this.Text = string.Format("{0} {1}  MSRFForm {2}", c.LastName, c.FirstMidName, string.Format("{0}/{1}",msrf_.Month,msrf_.Year));
            // The table is not built here; InitForm runs from MSRFForm_Load, so tbl is usable only
            // after the form loads.
            dt_ = dt;
            
        }

        /// <summary>
        /// Copies the dates and texts stored on a MIF into a Letter.Info and renders them through
        /// ExportMIFCCNF.
        /// </summary>
        private void ExportMIF(TableLayoutPanel tlp, MIF mif)
        {
            // Declared without new, so each field must be assigned before info is passed on.
            Letter.Info info;

            info.Name = "MIF";
            info.dd1 = mif.@get("c_date") as DTime;
            info.dd2 = mif.@get("d_date") as DTime;
            info.dd3 = mif.@get("date")   as DTime;
            info.t1 = mif.getString("c_text");
            info.t2 = mif.getString("d_text");
            info.t3 = mif.getString("comment");
            ExportMIFCCNF(tlp, info);
        }

        /// <summary>
        /// Appends four rows to tlp. The first three are change, discharge and comment rows, each
        /// with a caption, a read-only 600 by 100 multiline box and a date. The last is a 5-pixel
        /// green divider across all three columns.
        /// </summary>
        private void ExportMIFCCNF(TableLayoutPanel tlp, Letter.Info info){
            
            Label l = new Label();
            l.Dock = System.Windows.Forms.DockStyle.Fill;
            l.Text = "Change Explanation";

            Label l2 = new Label();
            l2.Dock = System.Windows.Forms.DockStyle.Fill;
            l2.Text = "Discharge Reason";

            Label l3 = new Label();
            l3.Dock = System.Windows.Forms.DockStyle.Fill;
            l3.Text = info.Name + " Comments";

            TextBox tb1 = new TextBox();
            tb1.Dock = System.Windows.Forms.DockStyle.Fill;
            tb1.MinimumSize = new System.Drawing.Size(600, 100);
            tb1.MaximumSize = new System.Drawing.Size(600, 100);
            tb1.ReadOnly = true;
            tb1.Text = info.t1;
            tb1.Multiline = true;
            
            TextBox tb2 = new TextBox();
            tb2.Dock = System.Windows.Forms.DockStyle.Fill;
            tb2.MinimumSize = new System.Drawing.Size(600, 100);
            tb2.MaximumSize = new System.Drawing.Size(600, 100);
            tb2.ReadOnly = true;
            tb2.Text = info.t2;
            tb2.Multiline = true;
            
            TextBox tb3 = new TextBox();
            tb3.Dock = System.Windows.Forms.DockStyle.Fill;
            tb3.MinimumSize = new System.Drawing.Size(600, 100);
            tb3.MaximumSize = new System.Drawing.Size(600, 100);
            tb3.ReadOnly = true;
            tb3.Text = info.t3;
            tb3.Multiline = true;

            Label l_1 = new Label();
            l_1.Dock = System.Windows.Forms.DockStyle.Fill;
            l_1.Text = DTime.ToMMddyyyy(info.dd1, "/");
         
            Label l_2 = new Label();
            l_2.Dock = System.Windows.Forms.DockStyle.Fill;
            l_2.Text = DTime.ToMMddyyyy(info.dd2, "/");

            Label l_3 = new Label();
            l_3.Dock = System.Windows.Forms.DockStyle.Fill;
            l_3.Text = DTime.ToMMddyyyy(info.dd3, "/");


            // RowCount grows first, so the new row index is the last one: a panel with 2 rows
            // becomes 3, and the controls go to row 2.
            tlp.RowCount += 1;
            int row2Add = tlp.RowCount - 1;
            tlp.Controls.Add(l, 0, row2Add);
            tlp.Controls.Add(tb1, 1, row2Add);
            tlp.Controls.Add(l_1, 2, row2Add);
            // The fixed 105-pixel height fits the 100-pixel text box.
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 105));

            tlp.RowCount += 1;
            row2Add = tlp.RowCount - 1;           
            tlp.Controls.Add(l2, 0, row2Add);
            tlp.Controls.Add(tb2, 1, row2Add);
            tlp.Controls.Add(l_2, 2, row2Add);
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 105));

            tlp.RowCount += 1;
            row2Add = tlp.RowCount - 1;
            tlp.Controls.Add(l3, 0, row2Add);
            tlp.Controls.Add(tb3, 1, row2Add);
            tlp.Controls.Add(l_3, 2, row2Add);
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 105));

            tlp.RowCount += 1;
            row2Add = tlp.RowCount - 1;
              
             Label l4 = new Label();
             l4.Dock = System.Windows.Forms.DockStyle.Fill;
             l4.BackColor = Color.Green;
             l4.MaximumSize = new Size(0, 5);

             // Added without a cell position, so the panel places it in the next free cell of the
             // new row, and the span widens it over all columns.
             tlp.Controls.Add(l4);
            tlp.SetColumnSpan(l4, 3);            
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 5));
        }
        /// <summary>
        /// Same as ExportMIF, but no change text is read, so t1 stays empty and its box is blank.
        /// </summary>
        private void ExportCCNF(TableLayoutPanel tlp, CCNF mif)
        {
            Letter.Info info;

            info.Name = "CCNF";
            info.dd1 = mif.@get("c_date") as DTime;
            info.dd2 = mif.@get("d_date") as DTime;
            info.dd3 = mif.@get("date") as DTime;
            info.t1 = "";
            info.t2 = mif.getString("d_text");
            info.t3 = mif.getString("comment");
            ExportMIFCCNF(tlp, info);
        }

        /// <summary>
        /// Saves one member of one note and reports whether the table may keep the new value; a
        /// failure shows the error text in a message box.
        /// </summary>
        bool UpdateNoteMember(string code, string member, object value)
        {
            bool res = false;            
            // A zero user value is accepted without touching the database.
            if (member == "user" && ((uint)value) == 0) return true;
            IDbConnection cnn = DBUtils.OpenConnection;
            IDbTransaction tran = DBUtils.BeginTransaction(cnn);
            string error = "";
            MSRF.Note newNote = new MSRF.Note();
            TextBox text = null;
            // A text box is looked up only for members that have a suggestion, since only those
            // can be showing blue.
            if (previous.ContainsKey(code + "_" + member))
            {
                text = tbl.MemberIndex[code + "_" + member] as TextBox;
            }
            // The box still shows last month's suggestion unchanged. Nothing is saved and the
            // empty transaction is committed, yet the value is accepted.
            if (text != null && text.ForeColor == Color.Blue && text.Text == previous[code + "_" + member])
            {
                res = true;
                tran.Commit();
            }
            else
            {
                // An edited suggestion turns dark red and is then saved like any other value.
                if (text != null && text.ForeColor == Color.Blue && text.Text != previous[code + "_" + member])
                {
                    text.ForeColor = Color.DarkRed;
                }
                if (msrf_.UpdateNote(cnn, tran, code, member, value, ref error, ref newNote))
                {                
                    tran.Commit();
                    res = true;
                    if (newNote != null)
                    {
                        // A note returned by the save replaces or adds the cached note for the
                        // code, so later getters read it.
                        msrf_.Notes[code] = newNote;
                    }
                         
                    // Refilling every member with the code_ prefix redraws the whole note from the
                    // cache.
                    tbl.FillMembers(code + "_");            
                }
                else
                {
                    // On failure nothing is kept, and the error text set by UpdateNote is shown
                    // below.
                    tran.Rollback();
                    res = false;                    
                }
            }
            if (!res)
            {
                MessageBox.Show(error);
            }
            return res;
        }

        /// <summary>
        /// Splits a member name on underscores: "n3_bp" gives "n3", and a name without an
        /// underscore gives an empty code.
        /// </summary>
        string NoteCode(string member) { string ret = ""; string[] seg = member.Split(new char[] { '_' }); if (seg.Length > 1) { ret = seg[0]; } return ret; }
        /// <summary>
        /// Returns only the second segment, so "n3_bp" gives "bp" and "n3_c_date" gives "c".
        /// </summary>
        string MemberKey(string member) { string ret = ""; string[] seg = member.Split(new char[] { '_' }); if (seg.Length > 1) { ret = seg[1]; } return ret; }

        /// <summary>
        /// Supplies a note member's value to the table; members whose code is not in MSRF.Codes are
        /// left untouched.
        /// </summary>
        void tbl_GetValueMember(object sender, DateFieldTable.GetValueArgs e)
        {            
            string code = NoteCode(e.Member);
            if (MSRF.Codes.Contains(code))
            {
                MSRF.Note note = msrf_.Notes.ContainsKey(code) ? msrf_.Notes[code] : null;

                // A non-empty suggestion wins when the note is missing or its member is empty, and
                // the box turns blue to mark it. Otherwise the stored value is used, or null when
                // there is no note.
                if (previous.ContainsKey(e.Member) && previous[e.Member].Length > 0 && (note == null || note.getString(MemberKey(e.Member)).Length == 0))
                {
                    e.Value = previous[e.Member];
                    TextBox text = tbl.MemberIndex[e.Member] as TextBox;
                    if (text != null) { text.ForeColor = Color.Blue; }
                }
                else
                {                    
                    e.Value = note == null ? null : note.@get(MemberKey(e.Member));
                }
            }
        }

        /// <summary>
        /// While signals are live, every named change is first marked cancelled. It is kept only
        /// for MSRF codes whose save succeeds. An empty member name or blocked signals leave
        /// e.Cancel as the table set it.
        /// </summary>
        void tbl_SetValueMember(object sender, DateFieldTable.SetValueArgs e)
        {
            if (e.Member.Length > 0 && !blockSignals_)
            {
                e.Cancel = true; string code = NoteCode(e.Member);                
                if (MSRF.Codes.Contains(code)) { e.Cancel = !UpdateNoteMember(code, MemberKey(e.Member), e.NewValue); }                
            }
        }

        /// <summary>
        /// Must run after tbl.Make, since every control is looked up by name in the built table.
        /// </summary>
        private void MakeEvents()
        {            
            tbl.SetValueMember += new DateFieldTable.SetValueEvent(tbl_SetValueMember);
            tbl.GetValueMember += new DateFieldTable.GetValueEvent(tbl_GetValueMember);
            tbl.SetDateMember += new DateFieldTable.SetDateEvent(tbl_SetDateMember);
            tbl.GetDateMember += new DateFieldTable.GetDateEvent(tbl_GetDateMember);
            tbl.ClickButtonMember += new DateFieldTable.ClickButton(tbl_ClickButtonMember);
            // Gives the second layout column 80 percent of the width.
            table.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 80);
            
            ComboBox cob = (ComboBox)tbl.@get("cobComments");
            // Binds to the Id and Name properties of the comment items loaded in MSRFForm_Load.
            cob.ValueMember = "Id";
            cob.DisplayMember = "Name";
            
            foreach (string code in MSRF.Codes)
            {
                Button button = tbl.@get("btnAddComment_" + code) as Button;
                // The code stored in Tag tells the shared AddComment and RemoveRecord handlers
                // which note the button belongs to.
                if (button != null) { button.Click += new EventHandler(AddComment); button.Tag = code; }
                
                button = tbl.@get("btnRemove_" + code) as Button;
                if (button != null) { button.Click += new EventHandler(RemoveRecord); button.Tag = code; }
            }
            tbl.@get("btnMedProfile").Click += new EventHandler(MedProfile_Click);
            tbl.@get("btnICD9").Click += new EventHandler(ICD9_Click);
            tbl.@get("btnMIFCCNFList").Click += new EventHandler(MIFCCNF_Click);
            tbl.@get("btnDate").Click += new EventHandler(ChangeDate_Click);
            tbl.@get("btnMedicalTasks").Click += new EventHandler(MedicalTasks_Click);
            
            Button bp = (Button)tbl.@get("btnPrint");            
            // The image is read from print.gif in the working directory; the Bitmap constructor
            // throws if the file is absent.
            bp.Image = new Bitmap("print.gif");
            bp.Text = "";
            bp.Click += new EventHandler(btnPrint_Click);

            Button bs = (Button)tbl.@get("btnSpell");
            bs.Click += new EventHandler(btnSpell_Click);

            table.RowStyles.Clear();
        }

        private void MedicalTasks_Click(object sender, EventArgs e)
        {
            // Opens the care record form in MSRF mode for the same date, client and visits, and
            // hands it this MSRF.
            Care.CareRecordForm form = new Care.CareRecordForm(dt_, client_, visitList_, Care.CareRecordForm.Mode.MSRF);
            form.msrf = msrf_;
            form.ShowDialog();
        }

        /// <summary>
        /// Handles a date button on a note. It lists the client's visits in dt_'s month and year so
        /// one can be picked, or lets a custom date be chosen.
        /// </summary>
        void tbl_ClickButtonMember(object sender, DateFieldTable.ClickButtonArgs e)
        {
            string code = NoteCode(e.Member);
            if (MSRF.Codes.Contains(code) && e.Member.EndsWith("_date")){
                MSRF.Note note = msrf_.Notes.ContainsKey(code)? msrf_.Notes[code] : null;
                TextBox text = null;
                // With no note yet, the comment box is remembered only when it already has text;
                // it is then nudged after a date is chosen.
                if (note == null) { text = tbl.@get("teComment_"+code) as TextBox; if (text==null || text.Text.Length==0) { text = null; } }
                IDbConnection cnn = DBUtils.OpenConnection;
                // The client id, month and year are numbers formatted into the query text; visits
                // come back ordered by date.
                string qr = string.Format("select * from client_visits where client = {0} and month(date)={1} and year(date)={2} order by date", client_.Id, dt_.Month, dt_.Year);

                Sql.BaseObject<Visit>.List_t vl = new Sql.BaseObject<Visit>.List_t();
                bool res = Sql.BaseObject<Visit>.LoadList(SqlMacros.QueryCommand(qr, cnn, null), vl);

                if (res)
                {
                    Form f = new Form();
                    ListBox lb = new ListBox();
                    FlowLayoutPanel fl = new FlowLayoutPanel();
                    f.Controls.Add(lb);
                    lb.Dock = DockStyle.Fill;
                    f.Controls.Add(fl);
                    fl.Dock = DockStyle.Bottom;
                    lb.DisplayMember = "ShiftDate";
                    List<DateTime> weeks = new List<DateTime>();
                    foreach (Visit v in vl)
                    {
                        DateTime dtw;  
                        // Backs up to the Sunday of the visit's week, since DayOfWeek counts
                        // Sunday as 0; a Wednesday visit moves back 3 days.
                        dtw = v.Date.AddDays(-(int)v.Date.DayOfWeek);
                        if (!weeks.Contains(dtw))
                        {
                            // A dashed separator starts each new week after the first; because the
                            // list is date-ordered, each week appears in one run.
                            if (weeks.Count > 0) { lb.Items.Add("--------------"); }
                            weeks.Add(dtw);
                        }
                        lb.Items.Add(v);
                        // Preselects the visit on the note's current date, if there is one.
                        if (note != null && v.Date == note.Date.Date)
                        {
                            lb.SelectedItem = v;
                        }
                    }

                    Button b;

                    b = new Button(); b.DialogResult = DialogResult.OK;
                    fl.Controls.Add(b); b.Text = "Ok";b.Height = 26;
                    
                    b = new Button(); b.DialogResult = DialogResult.Cancel;
                    fl.Controls.Add(b); b.Text = "Cancel"; b.Height = 26;

                    b = new Button(); b.DialogResult = DialogResult.Abort;
                    // Abort serves as the result of the Custom Date button.
                    fl.Controls.Add(b); b.Text = "Custom Date"; b.Height = 26;
                   
                    DialogResult result = f.ShowDialog();

                    if (result == DialogResult.OK){
                        // process OK
                        Visit v = lb.SelectedItem as Visit;
                        // A selected separator string is not a Visit, so nothing changes in that
                        // case.
                        if (v != null)
                        {
                            // Clearing CancelFieldUpdate lets the table store NewValue.
                            e.CancelFieldUpdate = false;
                            e.NewValue = new DTime(v.Date);

                            if (text != null)
                            {
                                // Adding a space, then passing focus through the comment box to
                                // the add button, matches the focus steps AddComment uses.
                                text.Text += " ";
                                text.Focus();
                                tbl.@get("btnAddComment_" + code).Focus();                                
                            }
                        }
                    }
                    else if (result == DialogResult.Abort)
                    {                        
                        AskDate f1 = new AskDate();
                        // The custom date dialog starts at dt_.
                        f1.Date = new DTime(dt_);                        
                        if (f1.ShowDialog() == DialogResult.OK)
                        {
                            e.CancelFieldUpdate = false;
                            e.NewValue = f1.Date;
                            if (text != null)
                            {
                                text.Text += " ";
                                text.Focus();
                                tbl.@get("btnAddComment_" + code).Focus();
                            }
                        }
                    }                        
                }
            }
        }

        /// <summary>
        /// Moves the working date and refreshes the date button and level text; note values and
        /// suggestions are not reloaded.
        /// </summary>
        private void ChangeDate_Click(object sender, EventArgs e)
        {            
             AskDate f = new AskDate();
             f.Date = new DTime(dt_);
             if (f.ShowDialog() == DialogResult.OK)
             {
                 dt_ = f.Date.Date;
                 ((Button)tbl.@get("btnDate")).Text = DTime.ToMMddyyyy(dt_, "/");

                 // The level box now shows the program and level names of the new state, blank
                 // when there is no state.
                 ClientState s = client_.GetState(dt_);
                 string level = s != null ? s.LevelName : "";
                 string program = s != null ? s.ProgramName : "";

                 ((TextBox)tbl.@get("teLOC")).Text = program + " " + level;

             }                          
        }


        private void btnPrint_Click(object sender, EventArgs e)
        {                       
            // Builds the report from the in-memory client, MSRF and visits, so unsaved box text is
            // not included.
            Report.MSRFReport rep = new Report.MSRFReport(client_, msrf_, visitList_);
            rep.Preview();
        }

        private void btnSpell_Click(object sender, EventArgs e)
        {
            // Only codes n1 to n9 that already have a note are checked.
            for (int i = 1; i <= 9; i++)
            {
                string code = "n" + i;
                if (msrf_.Notes.ContainsKey(code))
                {                    
                    TextBox tb = tbl.@get("teComment_" + code) as TextBox;
                    if (tb != null)
                    {
                        string oldText = tb.Text;
                        ASpellChecker engine = new ASpellChecker(tb);
                        engine.Check();
                        // Capture it if changed
                        if (oldText != tb.Text)
                        {
                            // Handing the changed box to the table records the corrected text;
                            // unchanged boxes are left alone.
                            tbl.CaptureText(tb);
                        }
                    }
                }
            }
        }

        private void MedProfile_Click(object sender, EventArgs e)
        {            
            MedProfileForm f = new MedProfileForm(client_);
            f.ShowDialog();
        }

        private void ICD9_Click(object sender, EventArgs e)
        {            
            // Opens the care plan of the client state at dt_, or explains that none exists.
            ClientState s = client_.GetState(dt_);
            CCP ccp = s == null ? null : s.CCP;
            if (ccp == null)
            {
                MessageBox.Show("You don't have Client Care Plan for this date");
            }
            else
            {
                CCPForm f = new CCPForm(client_, ccp);
                f.ShowDialog();
            }                     
        }

        private void MIFCCNF_Click(object sender, EventArgs e)
        {
            LettersListForm.OpenMIF_CCNFList(client_.Id);
        }

        /// <summary>
        /// Supplies a date member from the cached note. It gives null when the note or value is
        /// missing, or when the value is not a DTime.
        /// </summary>
        void tbl_GetDateMember(object sender, DateFieldTable.GetDateArgs e)
        {            
            if (e.Member.Length > 0)
            {
                string code = NoteCode(e.Member);
                if (MSRF.Codes.Contains(code))
                {
                    MSRF.Note note = msrf_.Notes.ContainsKey(code)? msrf_.Notes[code]:null;
                    e.date = note == null ? null : note.@get(MemberKey(e.Member)) as DTime;                    
                }
            }
        }

        /// <summary>
        /// Saves a date change unless signals are blocked. Unlike the value setter, it does not
        /// check the code against MSRF.Codes. The change is cancelled when the save fails.
        /// </summary>
        void tbl_SetDateMember(object sender, DateFieldTable.SetDateArgs e)
        {            
            if (e.Member.Length > 0 && !blockSignals_)
            {
                string code = NoteCode(e.Member);
                e.Cancel = !UpdateNoteMember(code, MemberKey(e.Member), e.NewValue);
            }
        }

        /// <summary>
        /// Appends the combo box text, on a new line, to the comment box of the button's code.
        /// </summary>
        private void AddComment(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                string s = b.Tag as string;
                if (s != null)
                {
                    TextBox tb = tbl.@get("teComment_" + s) as TextBox;
                    string text = tb.Text = tb.Text + "\n" + ((ComboBox)tbl.@get("cobComments")).Text;
                    // Trimming newlines keeps an empty box from starting with a blank line: ""
                    // plus a newline plus "Stable" becomes "Stable".
                    tb.Text = text.Trim(new char[] { '\n' });
                    tb.Focus();
                    tbl.@get("btnAddComment_" + s).Focus();
                }
            }
        }

        /// <summary>
        /// Deletes the note for the button's code in its own transaction. On success the note's
        /// members are refilled; otherwise the error is shown.
        /// </summary>
        private void RemoveRecord(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                string s = b.Tag as string;
                if (s != null)
                {
                    bool res = false;
                    IDbConnection cnn = DBUtils.OpenConnection;
                    IDbTransaction tran = cnn.BeginTransaction();
                    string error = "";
                    res = msrf_.RemoveNote(cnn, tran, s, ref error);

                    if (res)
                    {
                        tran.Commit();
                        tbl.FillMembers(s + "_");
                    }
                    else
                    {
                        tran.Rollback();
                        MessageBox.Show(error);
                    }
                }
            }
        }

        /// <summary>
        /// The monthly record being edited; its Notes dictionary is the cache the table reads from.
        /// </summary>
        private MSRF msrf_ = null;
        private List<Visit> visitList_ = null;
        /// <summary>
        /// While true, the set handlers ignore table changes, so filling the table does not save.
        /// </summary>
        bool blockSignals_ = false;
        Client client_ = null;

        private Dictionary<string, string> comments_ = new Dictionary<string, string>();
        private Dictionary<string, string> values_ = new Dictionary<string, string>();
        TableLayoutFormat tableFormat = null;

        /// <summary>
        /// Built from the XML layout in InitForm; controls are looked up by name through get.
        /// </summary>
        DateFieldTable tbl = new DateFieldTable();

        /// <summary>
        /// Vital-sign member keys whose previous-month values become suggestions.
        /// </summary>
        string[] vitalMembers = new string[]{"tt","bp","rr","hr","bg","psox","bw"};

        // load table layout format
        private bool LoadTableFormat()
        {
            // A relative path, so the file is looked up in the working directory.
            string xmlSource = "msrfform.xml";

            if (System.IO.File.Exists(xmlSource))
            {
                string buf = System.IO.File.ReadAllText(xmlSource);
                XmlTextReader tr = new XmlTextReader(buf, XmlNodeType.Document, null);
                // With no resolver, external resources referenced by the XML are not fetched.
                tr.XmlResolver = null;
                while (tr.Read())
                {
                    // The first TABLE element whose format loads ends the search; if it fails to
                    // load, later TABLE elements are tried.
                    if (tr.Name.ToUpper() == "TABLE" && tr.NodeType == XmlNodeType.Element) // root element
                    {                        
                        if (tableFormat.LoadXml(tr)) { return true; }
                    }
                }
            }
            // Reached when the file is missing or no TABLE element loads.
            return false;
        }

        /// <summary>
        /// Builds the form, binds comment options and collects last month's suggestions before the
        /// table's first fill.
        /// </summary>
        private void MSRFForm_Load(object sender, EventArgs e)
        {
            blockSignals_ = true;
            InitForm();
            IDbConnection cnn = DBUtils.OpenConnection;

            ComboBox comments = tbl.@get("cobComments") as ComboBox;
            Sql.BaseObject<DataModel.DictItem>.List_t options = new Sql.BaseObject<DataModel.DictItem>.List_t();
            if (DataModel.Comment.LoadList(DataModel.Comment.Type.ProgressNotes, cnn, null, options))
            {
                comments.DataSource = options;
            }
            // Leaves no comment preselected; if loading fails, the combo stays unbound.
            comments.SelectedIndex = -1;
            // AddMonths crosses years, so a working date in January gives December of the year
            // before.
            DateTime    previousMonth = dt_.AddMonths(-1);
            MSRF        previousMSRF = new MSRF((uint)previousMonth.Month, (uint)previousMonth.Year, client_.Id);

            // Without a saved previous month, the suggestion map stays empty and no blue values
            // appear.
            bool        previousExist = previousMSRF.Load(cnn, null);

            // Suggestions are keyed "n1_comment", "n1_tt" and so on for codes n1 to n9 and the
            // vital-sign members in vitalMembers; a missing note stores empty strings, which the
            // getter treats as no suggestion.
            if (previousExist)
            {
                for (int i = 1; i <= 9; ++i)
                {
                    string      code = "n" + i;

                    MSRF.Note   previous = previousMSRF.Notes.ContainsKey(code) ? previousMSRF.Notes[code] : null;

                    this.previous[code + "_comment"] = previous == null ? "" : previous.Comment;

                    foreach (string member in vitalMembers)
                    {
                        this.previous[code + "_" + member] = 
                            previous == null ? "" : previous.getString(member);
                    }                    
                }
            }
            
            // InitForm cleared the flag, so it is set again to keep FillMembers from saving what
            // it loads.
            blockSignals_ = true;
            tbl.FillMembers();      
            blockSignals_ = false;
        }

        private void MSRFForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void MSRFForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void MSRFForm_Resize(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        #region Windows Form Designer generated code

        private TableLayoutPanel table;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.table = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // table
            // 
            this.table.AutoSize = true;
            this.table.ColumnCount = 1;
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.Location = new System.Drawing.Point(0, 0);
            this.table.Name = "table";
            this.table.RowCount = 1;
            this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 523F));
            this.table.Size = new System.Drawing.Size(1184, 523);
            this.table.TabIndex = 0;
            // 
            // MSRFForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 523);
            this.Controls.Add(this.table);
            this.MaximumSize = new System.Drawing.Size(1200, 1000);
            this.Name = "MSRFForm";
            this.Text = "MSRFForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MSRFForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MSRFForm_FormClosed);
            this.Load += new System.EventHandler(this.MSRFForm_Load);
            this.Resize += new System.EventHandler(this.MSRFForm_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
