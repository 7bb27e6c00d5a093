/*
 * Builds an editing page for one supervisory visit from an XML layout, binds its controls to the
 * SVVisit record and its client, and writes edits back as the user makes them. The constructor
 * stores the client and visit, then InitForm loads the layout (PSS or standard file), lets
 * DateFieldTable create the named controls, wires value/date callbacks and buttons through
 * MakeEvents, builds the grid of coded fields, and fills everything while blockSignals_ suppresses
 * write-back. Coded grid fields are tagged by first letter: "b" checkboxes store 0/1, "d" buttons
 * cycle 0–3 shown as images, and "s" text boxes store strings, all through SetDField/SetSField.
 * Every accepted edit sets Changed, which callers can read after the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CMN;
using CommonReport;
using DataModel;
using ZENSALIXApplication.FaceSheet8;
using ZENSALIXApplication.SVISIT2;
using Sql;
using Utils;
using Utils.Dialog;
using Utils.Report;

namespace DayCare {
   /// <summary>
   /// View and edit supervisory visit records
   /// </summary>
   public class SVVisitEntryForm : DayCareForm {
      /// <summary>
      /// Members starting with these prefixes have the form "field:value"; a control is on when the
      /// stored D field equals the value after the colon, and writing it stores to the part before
      /// the colon.
      /// </summary>
      private static List<string> DCheckPrefixes = new List<string> { "hyg_", "diet_", "mental_" };
      /// <summary>
      /// Matched by prefix, so any member beginning with one of these strings is treated as a
      /// numeric D field (missing reads as 0).
      /// </summary>
      private static List<string> DFieldPrefixes = new List<string> { "c13_mental", "c13_func", "c13_med", "c13_t_reg", "c13_m_reg", "c14_ask", "c15_ask", "c16_ask", "c17_ask", "c18_ask", "c13_skin", "c13_lmob" };
      /// <summary>
      /// Unlike the other two lists, matched by exact name through Contains, not by prefix.
      /// </summary>
      private static List<string> SFieldPrefixes = new List<string> { "c13_c_mental", "c13_c_func", "c13_c_med", "c13_c_t_reg", "c13_c_m_reg", "c14_c", "c15_c", "c16_c", "c17_c", "c18_c", "c13_c_skin", "c13_c_lmob" };

      /// <summary>
      /// Chooses the layout file in LoadTableFormat and the visibility of controls in the "pssS"
      /// group.
      /// </summary>
      public bool pssMode_;
      /// <summary>
      /// While true, tbl_SetValueMember and tbl_SetDateMember ignore incoming values, so filling
      /// controls from the record does not write back or set Changed.
      /// </summary>
      bool blockSignals_ = false;
      Client client_ = null;
      TableLayoutFormat tableFormat = null;
      /// <summary>
      /// Holds the controls created from the layout by name and raises the get/set callbacks wired
      /// in MakeEvents.
      /// </summary>
      DateFieldTable tbl = new DateFieldTable();
      SVVisit svisit_ = null;
      /// <summary>
      /// Set true on every accepted edit and on a changed comment at closing; nothing in this form
      /// resets it.
      /// </summary>
      public bool Changed = false;
      /// <summary>
      /// Cache for the plan property; stays null until first access.
      /// </summary>
      ServicePlan sp_ = null;
      /// <summary>
      /// Every control created in MakeFieldTable, including labels; FillFieldMembers walks this
      /// list and skips controls whose Tag is not a non-empty string.
      /// </summary>
      List<Control> controls_ = new List<Control>();
      private TableLayoutPanel table;

      /// <summary>
      /// Signals are blocked before InitForm so nothing written while the page is built reaches the
      /// record; the title shows the visit date as MM/dd/yyyy.
      /// </summary>
      public SVVisitEntryForm(Client c, SVVisit svisit) {
         InitializeComponent();
         blockSignals_ = true;
         client_ = c;
         pssMode_ = svisit.IsPSS;
         this.Text = string.Format("{0} {1}  Supervisory Visit {2}", c.LastName, c.FirstMidName, svisit.Date.ToString("MM/dd/yyyy"));
         svisit_ = svisit;
         InitForm();
      }

      /// <summary>
      /// If the layout file cannot be loaded or Make fails, no handlers are wired and no values are
      /// filled, but scrolling and grid sizing still run.
      /// </summary>
      void InitForm() {
         tableFormat = new TableLayoutFormat();

         //Start by loading the xml description of the page to build
         if (LoadTableFormat() && tbl.Make(tableFormat, table, DBUtils.OpenConnection)) {
            // MakeEvents clears blockSignals_ at its end, so the next line blocks again before the
            // fill.
            MakeEvents();
            blockSignals_ = true;

            // Runs after the callbacks are wired so layout controls are filled from the handlers
            // in this form.
            tbl.FillMembers();
            // The dynamic grid controls live only in controls_, so they are filled separately from
            // the layout controls.
            FillFieldMembers();
            // Sets the initial visibility of the assistance-level panel from the freshly filled
            // radio button.
            RefreshALevelControls();

            blockSignals_ = false;

         }

         table.AutoScroll = true;
         table.HorizontalScroll.Visible = false;
         ResizeFieldTable();
      }

      /// <summary>
      /// Lazily loads the client's service plan using the visit date as both start and end; a null
      /// result is not cached, so the lookup repeats on the next access.
      /// </summary>
      private ServicePlan plan {
         get {
            if (sp_ == null) {
               sp_ = client_.GetServicePlan(svisit_.Date, svisit_.Date);
            }
            return sp_;
         }
      }

      //Prepare member/control interactions
      void MakeEvents() {
         // Wires every handler before any values are filled; named layout controls other than
         // btnMSRF are used without null checks, so the layout is expected to define them.
         blockSignals_ = true;

         //setup event handlers
         tbl.SetValueMember += new DateFieldTable.SetValueEvent(tbl_SetValueMember);
         tbl.GetValueMember += new DateFieldTable.GetValueEvent(tbl_GetValueMember);
         tbl.SetDateMember += new DateFieldTable.SetDateEvent(tbl_SetDateMember);
         tbl.GetDateMember += new DateFieldTable.GetDateEvent(tbl_GetDateMember);

         //Handle changes that control lift-through
         (tbl.get("rbALevel2") as RadioButton).CheckedChanged += new EventHandler(SVisitForm_RB_ALEVEL1_CheckedChanged);


         // Binds the comment combo to the DictItem Id and Name; its data source is set later in
         // SVisitForm_Load.
         ComboBox c = tbl.get("cobComments") as ComboBox;
         c.ValueMember = "Id";
         c.DisplayMember = "Name";
         tbl.get("btnAddComment").Click += new EventHandler(AddComment);

         tbl.get("btnMedProfile").Click += new EventHandler(MedProfile_Click);

         tbl.get("btnICD10").Click += new EventHandler(ICD10_Click);

         // Builds the coded-field grid here so controls_ is populated before InitForm calls
         // FillFieldMembers.
         MakeFieldTable();

         Button btn = tbl.get("btnPrint") as Button;
         // The print icon is read from a file relative to the working directory.
         btn.Image = new Bitmap("print.gif");
         btn.Text = "";
         btn.Click += new EventHandler(btnPrint_Click);

         btn = tbl.get("btnSpell") as Button;
         btn.Click += new EventHandler(btnSpell_Click);

         btn = tbl.get("btnViewLetters") as Button;
         btn.Click += new EventHandler(btnViewLetters_Click);

         // btnMSRF is optional in the layout, so its handler is attached only when present.
         btn = tbl.get("btnMSRF") as Button;
         if (btn != null)
            btn.Click += new EventHandler(btnMSRF_Click);

         // Controls in the "pssS" group are visible only for PSS visits.
         tbl.GetControls("pssS").ForEach(ctrl => ctrl.Visible = pssMode_);

         blockSignals_ = false;
      }

      /// <summary>
      /// Lays the grid out as four pairs of an auto-sized title column and a 30-pixel key column,
      /// then a 1-pixel trailing column, with every row fixed at 30 pixels; it runs at start-up and
      /// on each resize.
      /// </summary>
      private void ResizeFieldTable() {
         TableLayoutPanel tblFields = tbl.get("tblFields") as TableLayoutPanel;
         if (tblFields != null) {
            // The grid is hidden while its styles are cleared and re-added, and shown again at the
            // end.
            tblFields.Visible = false;
            float bw = 30;
            tblFields.ColumnStyles.Clear();
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, bw));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, bw));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, bw));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, bw));
            tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 1));


            tblFields.RowStyles.Clear();
            for (int i = 0; i < tblFields.RowCount; ++i) {
               tblFields.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            }
            tblFields.Visible = true;
         }
      }

      /// <summary>
      /// Places each SVVisit title into tblFields column-major: 22 rows per column pair, title in
      /// the even column and its key control in the next one. For example, the 23rd title wraps to
      /// row 0, column 2, and the 45th to row 0, column 4.
      /// </summary>
      void MakeFieldTable() {
         //fill DFieldTableLayout
         TableLayoutPanel DFieldTable = tbl.get("tblFields") as TableLayoutPanel;
         if (DFieldTable != null) {
            // Caps the surrounding container at 1000 by 2000 pixels.
            DFieldTable.Parent.MaximumSize = new Size(1000, 2000);
            DFieldTable.ColumnCount = 8;
            DFieldTable.RowCount = 22;
            DFieldTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            DFieldTable.Parent.Margin = new Padding(10);


            int row = 0;
            int col = 0;

            foreach (SVVisit.Title f in SVVisit.Titles) {
               TableLayoutPanel subtable = null;
               // Titles with several items get a one-row nested table so the items sit side by
               // side in one cell.
               if (f.Items.Count > 1) {
                  subtable = new TableLayoutPanel();
                  subtable.BorderStyle = BorderStyle.None;
                  subtable.ColumnStyles.Clear();
                  DFieldTable.Controls.Add(subtable, col, row);
               }

               List<Control> controls = new List<Control>();
               foreach (string e in f.Items) {
                  // Item codes: "[bNN]" becomes a checkbox, "[s214]" a date button, any other
                  // "[sNN]" a text box, and anything else a plain label; brackets are stripped for
                  // the Tag, so "[b12]" is tagged "b12".
                  if (e.StartsWith("[b") && e.EndsWith("]")) {
                     CheckBox b = new CheckBox();
                     b.AutoSize = true;
                     b.Tag = e.Substring(1, e.Length - 2);
                     controls.Add(b);
                     b.CheckedChanged += new EventHandler(B_Changed);
                  }
                  else if (e.StartsWith("[s") && e.EndsWith("]")) {
                     // Only s214 is edited as a date, through Date214_click.
                     if (e == "[s214]") {
                        Button s = new Button();
                        controls.Add(s);
                        s.Tag = e.Substring(1, e.Length - 2);
                        s.Click += new EventHandler(Date214_click);
                     }
                     else {
                        TextBox s = new TextBox();
                        s.Tag = e.Substring(1, e.Length - 2);
                        controls.Add(s);
                        // Text is committed on Leave, and on Enter through TextField_KeyUp.
                        s.Leave += new EventHandler(S_Changed);
                        s.KeyUp += new KeyEventHandler(TextField_KeyUp);
                     }
                  }
                  else {
                     Label l = new Label();
                     l.Text = e;
                     l.AutoSize = true;
                     controls.Add(l);
                  }
               }
               // With no nested table the title has at most one item, so only the first control
               // goes straight into the grid cell; a title with no items leaves its cell empty.
               int i = 0;
               foreach (var c in controls) {
                  if (subtable == null) {
                     DFieldTable.Controls.Add(c, col, row);
                     break;
                  }
                  subtable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                  subtable.Controls.Add(c, i++, 0);
               }
               controls_.AddRange(controls);

               // The key column gets a checkbox for "b" keys, a cycling image button for "d" keys,
               // and a gray filler label when the title has no key.
               if (f.Key != null && f.Key.Length > 0) {
                  if (f.Key.StartsWith("b")) {
                     CheckBox b = new CheckBox();
                     b.Tag = f.Key;
                     DFieldTable.Controls.Add(b, col + 1, row);
                     b.Dock = DockStyle.Fill;
                     controls_.Add(b);
                     b.CheckedChanged += new EventHandler(B_Changed);
                  }
                  else if (f.Key.StartsWith("d")) {
                     Button b = new Button();
                     // Kept to 25 by 25 pixels so the state image fits the 30-pixel row.
                     b.MaximumSize = new Size(25, 25);
                     b.FlatStyle = FlatStyle.Flat;
                     b.TextAlign = ContentAlignment.TopCenter;
                     b.Font = new Font("Tahoma", 9.0f, FontStyle.Bold);
                     b.Tag = f.Key;
                     b.Dock = DockStyle.Fill;
                     DFieldTable.Controls.Add(b, col + 1, row);
                     controls_.Add(b);
                     b.FlatAppearance.BorderColor = Color.LightGray;
                     b.Click += new EventHandler(D_Click);
                  }

               }
               else {
                  Label l = new Label();
                  l.BackColor = Color.LightGray;
                  l.Dock = DockStyle.Fill;
                  DFieldTable.Controls.Add(l, col + 1, row);
               }

               //move on
               ++row;
               // After 22 rows the next title starts at the top of the next column pair.
               if (row >= DFieldTable.RowCount) {
                  row = 0;
                  col += 2;
               }
            }
         }
      }

      /// <summary>
      /// Opens a date picker seeded from the button text parsed as MM/dd/yyyy, or today when it
      /// does not parse; the chosen date is stored back as an MM/dd/yyyy string, and the button
      /// text only changes if SetSField accepts it.
      /// </summary>
      void Date214_click(object sender, EventArgs e) {
         Button b = sender as Button;
         if (b != null) {
            //date format 02/14/2013
            AskDate askdate = new AskDate();            
            askdate.UseEmpty = true;
            DTime d = DTime.fromMMddyyyy(b.Text, "/");
            if (d != null)
               askdate.Date = d;
            else
               askdate.Date = new DTime(DateTime.Now.Date);
            if (askdate.ShowDialog() == DialogResult.OK) {
               if (svisit_.SetSField(b.Tag as string, DTime.ToMMddyyyy(askdate.Date, "/"))) {
                  b.Text = DTime.ToMMddyyyy(askdate.Date, "/");
                  Changed = true;
               }
            }
         }
      }

      /// <summary>
      /// Pressing Enter commits the text at once, the same way leaving the box does.
      /// </summary>
      void TextField_KeyUp(object sender, KeyEventArgs e) {
         if (e.KeyCode == Keys.Return) {
            S_Changed(sender, e);
         }
      }
      /// <summary>
      /// Shows a D field state: 1 minus image, 2 plus image, 3 combined image; any other value,
      /// including 0, disposes and removes the image. Each call loads a new bitmap from the working
      /// directory.
      /// </summary>
      private void RefreshDButton(Button box, uint val) {
         if (box != null) {
            switch (val) {
               case 1:
                  box.Image = new Bitmap("minus.jpg");
                  box.ImageAlign = ContentAlignment.MiddleLeft;
                  break;
               case 2:
                  box.Image = new Bitmap("plus.jpg");
                  box.ImageAlign = ContentAlignment.MiddleLeft;
                  break;
               case 3:
                  box.Image = new Bitmap("pm.jpg");
                  box.ImageAlign = ContentAlignment.MiddleLeft;
                  break;
               default:
                  if (box.Image != null) {
                     box.Image.Dispose();
                     box.Image = null;
                  }
                  break;
            }
         }
      }
      /// <summary>
      /// Advances the stored state by one modulo 4, so 0→1→2→3→0; a field missing from DFields
      /// counts as 0, so its first click gives 1. The image updates only when SetDField accepts the
      /// value.
      /// </summary>
      void D_Click(object sender, EventArgs e) {
         Button box = sender as Button;
         if (box != null && box.Tag != null) {
            string member = box.Tag as string;
            if (member.Length > 0) {
               uint val = (uint)(svisit_.DFields.ContainsKey(member) ? svisit_.DFields[member].Value : 0);
               val = (val + 1) % 4;
               if (svisit_.SetDField(member, val)) {
                  Changed = true;
                  RefreshDButton(box, val);
               }
            }
         }
      }
      /// <summary>
      /// Writes a checkbox as 1 or 0 and keeps the box in step only when the write succeeds.
      /// </summary>
      void B_Changed(object sender, EventArgs e) {
         CheckBox box = sender as CheckBox;
         if (box != null && box.Tag != null) {
            string member = box.Tag as string;
            if (member.Length > 0) {
               uint val = (uint)(box.Checked ? 1 : 0);
               // b115 and b116 are stored as opposites: checking b115 stores b115=1 and b116=0,
               // unchecking it stores b115=0 and b116=1. The partner box is then refreshed from
               // the record; its CheckedChanged re-enters here with values that already match, so
               // the pair settles.
               if (member == "b115" || member == "b116") {
                  //special case b115, b116 are mutually exclusive
                  string other = (member == "b115" ? "b116" : "b115");
                  if (svisit_.SetDField(member, val) && svisit_.SetDField(other, 1 - val)) {
                     box.Checked = (val == 1);
                     Changed = true;
                     FillFieldMembers(other);
                  }
               }
               else {
                  if (svisit_.SetDField(member, val)) {
                     box.Checked = (val == 1);
                     Changed = true;
                  }
               }
            }
         }
      }
      /// <summary>
      /// Stores the box text as an S field and marks the form changed when SetSField accepts it.
      /// </summary>
      void S_Changed(object sender, EventArgs e) {
         TextBox box = sender as TextBox;
         if (box != null && box.Tag != null) {
            string member = box.Tag as string;
            if (member.Length > 0) {
               string val = box.Text;
               if (svisit_.SetSField(member, val)) {
                  box.Text = val;
                  Changed = true;
               }
            }
         }
      }
      private void FillFieldMembers() {
         FillFieldMembers("");
      }

      //fill in the controls for field members
      //if start parameter given, only members beginning with string are filled
      private void FillFieldMembers(string start) {
         try {
            foreach (Control c in controls_) {
               string member = c.Tag as string;
               if (member != null && member.Length > 0) {
                  if (start.Length > 0 && !member.StartsWith(start)) continue;

                  if (member.StartsWith("b")) {
                     CheckBox p = c as CheckBox;
                     if (p != null) {
                        // Only a stored value of exactly 1 checks the box; missing or any other
                        // value leaves it clear.
                        p.Checked = (svisit_.DFields.ContainsKey(member) ? svisit_.DFields[member].Value == 1 : false);
                     }
                  }
                  else if (member.StartsWith("s")) {
                     if (member == "s214") {
                        Button b = c as Button;
                        if (b != null) {
                           b.Text = (svisit_.SFields.ContainsKey(member) ? svisit_.SFields[member].Value : "");
                        }
                     }
                     else {
                        TextBox p = c as TextBox;
                        if (p != null) {
                           p.Text = (svisit_.SFields.ContainsKey(member) ? svisit_.SFields[member].Value : "");
                        }
                     }
                  }
                  else if (member.StartsWith("d")) {
                     Button b = c as Button;
                     // A missing D field shows as state 0, which clears the button image.
                     uint val = (uint)(svisit_.DFields.ContainsKey(member) ? svisit_.DFields[member].Value : 0);

                     RefreshDButton(b, val);
                  }
               }
            }
         }
         catch (Exception) {
         }

      }
      /// <summary>
      /// Writes one client member inside its own transaction, committing on success and rolling
      /// back otherwise; the client's error text is shown only on failure. This saves to the
      /// database immediately, separately from the visit record.
      /// </summary>
      private bool UpdateClientMember(string member, object value) {
         bool success = false;
         IDbConnection db_ = DBUtils.OpenConnection;
         IDbTransaction trans = DBUtils.BeginTransaction(db_);
         string msg_ = "";
         if (client_.UpdateMember(db_, trans, member, value, ref msg_)) {
            trans.Commit();
            success = true;
         }
         else {
            trans.Rollback();
            success = false;
         }
         if (!success) {
            MessageBox.Show(msg_);
         }
         return success;
      }

      void MedProfile_Click(object sender, EventArgs e) {
         MedProfileForm m = new MedProfileForm(client_);
         m.ShowDialog();
      }

      /// <summary>
      /// Shows the ICD-10 codes of the client's state on the visit date; nothing opens when no
      /// state exists, and the dialog result is not used.
      /// </summary>
      void ICD10_Click(object sender, EventArgs e) {
         ClientState s = client_.GetState(svisit_.Date);
         if (s == null)
            return;
         ICD10Form d = new ICD10Form(s.ICD10Codes, true);
         var result = d.ShowDialog();
      }
      // Gets a GUI value (drawn from display member)
      void tbl_GetValueMember(object sender, DateFieldTable.GetValueArgs e) {
         if (e.Member.Length > 0) {
            // Diet plan items come from the service plan: the first 7 characters form the plan
            // key, so "bdiet_3x" looks up "bdiet_3", and the value is true when the plan holds
            // "1".
            if (e.Member.StartsWith("bdiet_")) {
               string small = e.Member.Substring(0, 7);
               ServicePlan p = plan;
               if (p != null) {
                  e.Value = (plan.RecordValue(small) == "1");
               }
            }
            else if (e.Member == "svcopy") {
               e.Value = "Reset All Data";
            }
            else if (e.Member == "LOC") {
               ClientState s = client_.GetState(svisit_.Date);
               if (s != null) {
                  e.Value = s.LevelName;
               }
            }
            else if (e.Member == "allergies") {
               e.Value = client_.get(e.Member);
            }
            else if (e.Member == "ClientName") {
               e.Value = string.Format("{0} {1}", client_.LastName, client_.FirstMidName);
            }
            else if (e.Member == "ClientNurse") {
               // When the visit has no nurse yet, the client's assigned nurse is copied into the
               // visit while reading, without setting Changed.
               if (svisit_.NurseId == 0)
                  svisit_.NurseId = client_.getUInt("Nurse");
               e.Value = svisit_.NurseId;
            }
            else if (IsDCheck(e.Member)) {
               // Splits at the first colon, for example "hyg_bath:2" gives value "2" and field
               // "hyg_bath", and shows true when the stored number prints as "2".
               string value = e.Member.Substring(e.Member.IndexOf(":") + 1);
               string fld = e.Member.Substring(0, e.Member.Length - value.Length - 1);
               e.Value = (svisit_.DFields.ContainsKey(fld) && svisit_.DFields[fld].Value.ToString() == value);
            }
            else if (IsDField(e.Member)) {
               string member = e.Member;
               e.Value = (uint)(svisit_.DFields.ContainsKey(member) ? svisit_.DFields[member].Value : 0);
            }
            else if (IsSField(e.Member)) {
               string member = e.Member;
               e.Value = (svisit_.SFields.ContainsKey(member) ? svisit_.SFields[member].Value : "");
            }
            else {
               e.Value = ((Record)svisit_).get(e.Member);
            }
         }
      }
      bool IsDCheck(string member) {
         foreach (string prefix in DCheckPrefixes) {
            if (member.StartsWith(prefix)) return true;
         }
         return false;
      }
      bool IsDField(string member) {
         foreach (string prefix in DFieldPrefixes) {
            if (member.StartsWith(prefix)) return true;
         }
         return false;
      }
      bool IsSField(string member) {
         return SFieldPrefixes.Contains(member);
      }
      //Handle wanted changes in GUI
      void tbl_SetValueMember(object sender, DateFieldTable.SetValueArgs e) {
         if (e.Member.Length > 0 && !blockSignals_) {
            e.Cancel = true;
            if (e.Member == "allergies") {
               // Allergies are saved straight to the client in the database instead of into the
               // visit.
               e.Cancel = !UpdateClientMember(e.Member, e.NewValue);
            }
            else if (e.Member == "ClientNurse") {
               svisit_.NurseId = Convert.ToUInt32(e.NewValue);
               e.Cancel = false;
            }
            else if (IsDCheck(e.Member)) {
               string value = e.Member.Substring(e.Member.IndexOf(":") + 1);
               string fld = e.Member.Substring(0, e.Member.Length - value.Length - 1);
               // The new value goes to the field before the colon, as in the read path.
               e.Cancel = !svisit_.SetDField(fld, e.NewValue);
            }
            else if (IsDField(e.Member)) {
               string member = e.Member;
               e.Cancel = !svisit_.SetDField(member, e.NewValue);
            }
            else if (IsSField(e.Member)) {
               string member = e.Member;
               e.Cancel = !svisit_.SetSField(member, e.NewValue);
            }
            else {
               ((Dictionary<string, object>)svisit_)[e.Member] = e.NewValue;
               e.Cancel = false;
            }
            if (!e.Cancel)
               Changed = true;
         }
      }

      /// <summary>
      /// LastFollowUp comes from the client's operations; other date members are read from the
      /// visit and become null when the stored value is not a DTime.
      /// </summary>
      private void tbl_GetDateMember(object sender, DateFieldTable.GetDateArgs e) {
         if (e.Member == "LastFollowUp") {
            e.date = client_.GetLastFollowUp;
         }
         else if (e.Member.Length > 0) {
            e.date = ((Record)svisit_).get(e.Member) as DTime;
         }
      }

      /// <summary>
      /// Setting LastFollowUp creates a follow-up operation (date without time, sort 1) only when
      /// the new date is later than the current last one or none exists, then reloads the client's
      /// operations so the new date is read back. An equal, earlier or null date writes nothing,
      /// and Cancel keeps the value it arrived with.
      /// </summary>
      private void tbl_SetDateMember(object sender, DateFieldTable.SetDateArgs e) {
         if (e.Member.Length > 0 && !blockSignals_) {
            if (e.Member == "LastFollowUp") {
               DTime last = client_.GetLastFollowUp;
               if (e.NewValue != null && (last == null || e.NewValue.Date > last.Date)) {
                  Operation o = new Operation(Operation.Type.FollowUp, client_.Id);
                  o.Date = e.NewValue.Date.Date;
                  ((Record)o).set("sort", 1);
                  IDbConnection db_ = DBUtils.OpenConnection;
                  IDbTransaction trans = DBUtils.BeginTransaction(db_);
                  string msg_ = "";
                  if (o.Create(db_, trans, ref msg_)) {
                     trans.Commit();
                     client_.LoadOperations(db_, null);
                     e.Cancel = false;
                     Changed = true;
                  }
                  else {
                     trans.Rollback();
                     MessageBox.Show(msg_);
                  }
               }
            }
            else {
               ((Dictionary<string, object>)svisit_)[e.Member] = e.NewValue;
               e.Cancel = false;
               Changed = true;
            }
         }
      }
      //misc event handling and gui setup
      void RefreshALevelControls() {
         tbl.get("tblALevelNeeded").Parent.Visible = (tbl.get("rbALevel2") as RadioButton).Checked;
      }
      void SVisitForm_RB_ALEVEL1_CheckedChanged(object sender, EventArgs e) {
         RefreshALevelControls();
      }
      /// <summary>
      /// Opens a print preview of the report for this client and visit.
      /// </summary>
      private void btnPrint_Click(object sender, EventArgs e) {
         new Reports.SVVisitReport(client_, svisit_).Preview(); // was empty: the button printed nothing
      }

      /// <summary>
      /// Appends the selected stock comment after two spaces, then trims newlines and spaces from
      /// both ends and collapses double spaces, so "Good" plus "Stable" becomes "Good Stable";
      /// focus then passes through the comment box and back to the button.
      /// </summary>
      private void AddComment(object sender, EventArgs e) {
         string val = ((tbl.get("teComment") as TextBox).Text += "  " + (tbl.get("cobComments") as ComboBox).Text);
         (tbl.get("teComment") as TextBox).Text = val.Trim(new char[] { '\n', ' ' }).Replace("  ", " ");
         tbl.get("teComment").Focus();
         tbl.get("btnAddComment").Focus();
      }

      /// <summary>
      /// Picks the layout file by mode, reads it from the working directory and scans for TABLE
      /// elements; the first one LoadXml accepts is used, and false is returned when the file is
      /// missing or no table loads. External resources are not resolved because the resolver is
      /// null.
      /// </summary>
      private bool LoadTableFormat() {
         string fname = "";

         if (pssMode_)
            fname = "pss_svisitform.xml";
         else
            fname = "svisitform.xml";

         //Load the .xml file describing the layout with a generic XmlTextReader
         if (File.Exists(fname)) {
            string xml = File.ReadAllText(fname);
            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, null);
            reader.XmlResolver = null;
            while (reader.Read()) {
               if ((reader.Name.ToUpper() == "TABLE") && (reader.NodeType == XmlNodeType.Element)) {
                  if (tableFormat.LoadXml(reader)) {
                     return true;
                  }
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Fills the comment combo with the AssMonth comment list; SelectedIndex -1 leaves nothing
      /// preselected whether or not the list loaded.
      /// </summary>
      private void SVisitForm_Load(object sender, EventArgs e) {
         IDbConnection db = DBUtils.OpenConnection;
         ComboBox c = tbl.get("cobComments") as ComboBox;
         BaseObject<DictItem>.List_t cList = new BaseObject<DictItem>.List_t();
         if (DataModel.Comment.LoadList(DataModel.Comment.Type.AssMonth, db, null, cList)) {
            c.DataSource = cList;
         }
         c.SelectedIndex = -1;
      }

      private void SVisitForm_FormClosed(object sender, FormClosedEventArgs e) {
      }


      /// <summary>
      /// Moving focus to teLOC makes the focused control lose focus, so a grid text box commits
      /// through its Leave handler. The comment box is then compared with the text the table last
      /// recorded and captured if it differs.
      /// </summary>
      private void SVisitForm_FormClosing(object sender, FormClosingEventArgs e) {
         tbl.get("teLOC").Focus();
         TextBox box = null;
         box = tbl.get("teComment") as TextBox;
         string old = tbl.OldTextValue(box);
         if (old != box.Text) {
            tbl.CaptureText(box);
            Changed = true;
         }
      }

      /// <summary>
      /// Reapplies the fixed grid column and row styles each time the form is resized.
      /// </summary>
      private void SVisitForm_Resize(object sender, EventArgs e) {
         ResizeFieldTable();
      }

      /// <summary>
      /// Runs the spell checker on the visit comment box.
      /// </summary>
      private void btnSpell_Click(object sender, EventArgs e) {
         TextBox box = null;
         box = tbl.get("teComment") as TextBox;
         ASpellChecker sp = new ASpellChecker(box);
         sp.Check();
      }

      /// <summary>
      /// Opens the letters list for this client.
      /// </summary>
      private void btnViewLetters_Click(object sender, EventArgs e) {
         LettersListForm.OpenMIF_CCNFList(client_.Id);
      }
      /// <summary>
      /// Loads the MSRF for the visit's month and year; when found, Global.UseRealStates is forced
      /// true while the dialog is open and its earlier value restored afterwards, otherwise an
      /// error message is shown.
      /// </summary>
      private void btnMSRF_Click(object sender, EventArgs e) {
         DateTime d = svisit_.Date;
         MSRF msrf = new MSRF((uint)d.Month, (uint)d.Year, svisit_.ClientId);
         IDbConnection db_ = DBUtils.OpenConnection;
         bool found = msrf.Load(db_, null);
         if (found) {
            bool oldReal = Global.UseRealStates;
            Global.UseRealStates = true;

            // The MSRF is monthly, so the visits of the whole month of d are loaded (was d to d).
            List<Visit> l = (Visit.LoadList((int)client_.Id, new DateTime(d.Year, d.Month, 1), new DateTime(d.Year, d.Month, 1).AddMonths(1).AddDays(-1), CMN.Adapt.Open));

            MSRFForm f = new MSRFForm(d, client_, msrf, l);
            f.ShowDialog();

            Global.UseRealStates = oldReal;
         }
         else {
            MessageBox.Show("error");
         }
      }
      #region [Designer] 

      /// <summary>
      /// Designer container disposed in Dispose; nothing in this form adds to it.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Creates the single layout table that DateFieldTable fills, docked to the whole form, and
      /// wires the Load, FormClosed, FormClosing and Resize handlers.
      /// </summary>
      private void InitializeComponent() {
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
         this.table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 766F));
         this.table.Size = new System.Drawing.Size(1192, 746);
         this.table.TabIndex = 0;
         // 
         // SVVisitEntryForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.ClientSize = new System.Drawing.Size(1192, 746);
         this.Controls.Add(this.table);
         this.Name = "SVVisitEntryForm";
         this.Text = "SVVisitEntryForm";
         this.Load += new System.EventHandler(this.SVisitForm_Load);
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SVisitForm_FormClosed);
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SVisitForm_FormClosing);
         this.Resize += new System.EventHandler(this.SVisitForm_Resize);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion
   }
}
