/*
 * Shows a client's admission checklist as a two-column table of labels and radio-button groups,
 * and writes each choice back to the client's admission field as soon as it is made. The
 * constructor runs Fill once, which lays out the rows from the client's stored admission string.
 * Every radio button shares rb_CheckedChanged, which decodes the button's Tag into an item index
 * and an answer, edits a freshly parsed Admission, and saves it in its own transaction. A print
 * button opens an admission report preview for the same client and state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DayCare
{
    public class AdmissionForm : DayCareForm
    {
        private TableLayoutPanel table;

        /// <summary>
        /// Both are set by the constructor before Fill, which dereferences client_ and passes
        /// state_ on.
        /// </summary>
        private Client client_ = null;
        private ClientState state_ = null;

        private System.ComponentModel.IContainer components = null;

        public AdmissionForm(Client client, ClientState state)
        {
            client_ = client;
            state_ = state;

            InitializeComponent();
           
            // Must come after InitializeComponent, which creates table.
            Fill();
        }

        private void Fill()
        {
            table.ColumnCount = 2;
            table.RowCount = 1;

            Label l = new Label();
            l.Text = "ADMISSION DATE:";
            l.AutoSize = true;
            l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            table.Controls.Add(l, 0, 0);

            l = new Label();
            l.Text = DTime.ToMMddyyyy(client_.GetAdmissionDate(state_),"/");
            l.AutoSize = true;
            l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            table.Controls.Add(l, 1, 0);


            // RowCount is raised before each row is added, so RowCount - 1 is always the new row's
            // index.
            table.RowCount++;

            l = new Label();
            l.Text = "CLIENT'S NAME:";
            l.AutoSize = true;
            table.Controls.Add(l, 0, table.RowCount - 1);

            l = new Label();
            l.Text = client_.FullName;
            l.AutoSize = true;
            l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            table.Controls.Add(l, 1, table.RowCount - 1);

            // Parsed once here to set the initial buttons; Checks is indexed by item number n.
            Admission a = new Admission(client_.getString("admission"));

            for (int n = 0; n < Admission.Count; n++)
            {
                table.RowCount++;
                l = new Label();
                // Items after index 2 are indented so they sit under the REMARKS heading added
                // after item 2.
                l.Text = (n > 2 ? "                   " : "") +  Admission.Titles[n];
                l.AutoSize = true;
                l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                table.Controls.Add(l, 0, table.RowCount - 1);

                // Item 1 is answered Good/Fair/Poor; every other item is answered Yes/No.
                if (n == 1)
                {
                    FlowLayoutPanel p = new FlowLayoutPanel();
                    p.FlowDirection = FlowDirection.LeftToRight;
                    p.Dock = DockStyle.Fill;
                    p.AutoSize = true;
                    p.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                    RadioButton r1 = new RadioButton();
                    r1.Text = "Good";
                    // Tags take the form "<item>_<answer>", which rb_CheckedChanged splits on '_';
                    // for example, "1_G" means item 1, answer G.
                    r1.Tag = "1_G";
                    r1.CheckedChanged += new EventHandler(rb_CheckedChanged);

                    RadioButton r2 = new RadioButton();
                    r2.Text = "Fair";
                    r2.Tag = "1_F";
                    r2.CheckedChanged += new EventHandler(rb_CheckedChanged);

                    RadioButton r3 = new RadioButton();
                    r3.Text = "Poor";
                    r3.Tag = "1_P";
                    r3.CheckedChanged += new EventHandler(rb_CheckedChanged);

                    p.Controls.Add(r1); p.Controls.Add(r2); p.Controls.Add(r3);
                    table.Controls.Add(p, 1, table.RowCount - 1);

                    // The handlers are already attached, so checking the stored answer here fires
                    // rb_CheckedChanged and writes that same value back.
                    r1.Checked = a.Checks[1] == "G";
                    r2.Checked = a.Checks[1] == "F";
                    r3.Checked = a.Checks[1] == "P";
                }
                else
                {
                    FlowLayoutPanel p = new FlowLayoutPanel();
                    p.FlowDirection = FlowDirection.LeftToRight;
                    p.Dock = DockStyle.Fill;
                    p.AutoSize = true;
                    p.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                    RadioButton r1 = new RadioButton();
                    r1.Text = "Yes";
                    r1.Tag = n.ToString() + "_Y";
                    r1.CheckedChanged += new EventHandler(rb_CheckedChanged);

                    RadioButton r2 = new RadioButton();
                    r2.Text = "No";
                    r2.Tag = n.ToString() + "_N";
                    r2.CheckedChanged += new EventHandler(rb_CheckedChanged);
                    p.Controls.Add(r1); p.Controls.Add(r2);
                    table.Controls.Add(p, 1, table.RowCount - 1);

                    r1.Checked = a.Checks[n] == "Y";
                    r2.Checked = a.Checks[n] == "N";
                }                
                
                // Fixed rows are added after item 0 (a service type) and after item 2 (a REMARKS
                // label with an empty value cell).
                if (n == 0)
                {
                    table.RowCount++;
                    l = new Label();
                    l.Text = "TYPE OF SERVICES:";
                    l.AutoSize = true;
                    table.Controls.Add(l, 0, table.RowCount - 1);

                    l = new Label();
                    l.Text = "Adult Day Health Services";
                    l.AutoSize = true;
                    table.Controls.Add(l, 1, table.RowCount - 1);

                }
                else if (n == 2)
                {
                    table.RowCount++;
                    l = new Label();
                    l.Text = "REMARKS:";
                    l.AutoSize = true;
                    table.Controls.Add(l, 0, table.RowCount - 1);

                }
            }

            table.RowCount++;
            Button b = new Button();
            // The image path is relative, so print.gif is resolved against the process's current
            // directory.
            b.Image = new System.Drawing.Bitmap("print.gif");
            b.Text = "";
            b.Height = 26;
            b.Width = 26;
            b.Click += new EventHandler(btn_Click);
            table.Controls.Add(b, 0, table.RowCount - 1);
        }
        private void btn_Click(object sender, EventArgs e)
        {
            EVNENIA.Report.Tool1.AdmissionReport r = new EVNENIA.Report.Tool1.AdmissionReport(client_,state_);
            r.Preview();
        }
        /// <summary>
        /// The handler fires for both the button being unchecked and the one being checked; only
        /// the checked one saves.
        /// </summary>
        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton r = sender as RadioButton;
            if (r != null)
            {
                String[] a = (r.Tag as string).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

                if (r.Checked)
                {
                    // For example, the Tag "3_Y" gives a = {"3","Y"}, which sets Checks[3] to "Y".
                    int n = Convert.ToInt32(a[0]);

                    // Parsed again from the client rather than reusing the Admission built in
                    // Fill.
                    Admission adm = new Admission(client_.getString("admission"));
                    adm.Checks[n] = a[1];
                    IDbConnection conn = DBUtils.OpenConnection;
                    IDbTransaction tran = DBUtils.BeginTransaction(conn);
                  
                    string err = "";
                    bool ok = false;

                    // Commits when the update succeeds; otherwise rolls back and shows the error
                    // text.
                    if (client_.UpdateMember(conn, tran, "admission", adm.AsString(), ref err))
                    {
                        tran.Commit();
                        ok = true;
                    }
                    else
                    {
                        tran.Rollback();
                        ok = false;
                    }
                    if (!ok)
                    {
                        MessageBox.Show(err);
                    }
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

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
            this.table.ColumnCount = 2;
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.Location = new System.Drawing.Point(0, 0);
            this.table.Name = "table";
            this.table.RowCount = 1;
            this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.table.Size = new System.Drawing.Size(892, 621);
            this.table.TabIndex = 0;
            // 
            // AdmissionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 621);
            this.Controls.Add(this.table);
            this.Name = "AdmissionForm";
            this.Text = "AdmissionForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
