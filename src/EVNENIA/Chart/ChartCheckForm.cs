/*
 * Shows, for one client, a grid of counts per chart type over twelve months starting from a chosen
 * month. The constructor builds a title column, twelve month columns and one row per loaded
 * ChartType, and tags each row with its type. Reset relabels the month headers, builds a fresh
 * ClientChart for the range and fills the cells from its statistics. Reset runs on Load and again
 * whenever the picker value changes, and the arrow buttons cause that change by moving month_.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVNENIA.Chart
{
    public class ChartCheckForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reads and writes go through the picker, so assigning this raises ValueChanged once the
        /// handler is attached; Date drops any time of day.
        /// </summary>
        private DateTime month_ { get { return dtpMonth.Value.Date; } set { dtpMonth.Value = value; } }
        /// <summary>
        /// Index of the title column, which is 0 because the columns are cleared before it is
        /// added, so Reset can address the months as cells 1 to 12.
        /// </summary>
        private int cTitle;

        private Client cl_ = null;
        private ClientChart chart_ = null;
        
        public ChartCheckForm(Client cl, DateTime month)
            : base()
        {
            InitializeComponent();
            cl_ = cl;
            // Moves the value to the 1st of its month: day 17 gives AddDays(-16). This runs before
            // the ValueChanged handler is attached, so no Reset fires here.
            month_ = month.AddDays(1 - month.Day);
            gv.Rows.Clear();
            gv.Columns.Clear();
            cTitle = gv.Columns.Add("cTitle", "Title");
            for (int i = 0; i < 12; i++)
            {
                DateTime d = month_.AddMonths(i);
                int col = gv.Columns.Add("cMonth" + i, d.ToString("MMMM, yyyy"));
                gv.Columns[col].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            // ChartType.Load runs at the first opening. The Tag lets Reset map each row back to its
            // type id.
            if (ChartType.All == null) ChartType.Load(DBUtils.OpenConnection);
            foreach (ChartType ct in ChartType.All.Values)
            {
                int r = gv.Rows.Add();
                gv[cTitle, r].Value = ct.Title;
                gv[cTitle, r].Tag = ct;
            }
            gv.Columns[cTitle].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            chart_ = new ClientChart(month_, month_.AddMonths(11), cl_);
            lblClient.Text = cl_.FullName;
            // Attached once the grid is built, so picking a month reloads it.
            dtpMonth.ValueChanged += new EventHandler(dtpMonth_ValueChanged);
        }

        private void Reset()
        {
            for(int i = 0; i < 12; i++)
            {
                DateTime d = month_.AddMonths(i);
                gv.Columns["cMonth" + i].HeaderText = d.ToString("MMMM, yyyy");
            }
            // Mono repaints no header for a HeaderText change.
            gv.Invalidate();
            chart_ = new ClientChart(month_, month_.AddMonths(11), cl_);
            // If loading fails, the month headers are already relabelled but the cells keep their
            // earlier values.
            if (chart_.LoadStatistic(DBUtils.OpenConnection))
            {
                foreach (DataGridViewRow r in gv.Rows)
                {
                    ChartType ct = r.Cells[cTitle].Tag as ChartType;
                    if (ct == null)
                        continue;
                    for (int i = 1; i <= 12; i++)
                    {
                        // Column i counts month i - 1 after the first of month_ (a day picked in
                        // the picker need not be the 1st), matching the from/to range of
                        // ClientChart.
                        int cnt = chart_.Stat.Count(chart_.From.Date.AddMonths(i - 1), ct.Id);
                        // Zero counts show as an empty cell, including types that are absent from
                        // the statistics.
                        r.Cells[i].Value = cnt == 0 ? "" : cnt.ToString();
                    }
                }
            }
        }

        private void ChartCheckForm_Load(object sender, EventArgs e)
        {
            Reset();
        }

        private void dtpMonth_ValueChanged(object sender, EventArgs e)
        {
            Reset();
        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Assigning month_ changes the picker, whose ValueChanged handler calls Reset, so no
            // explicit reload is needed here.
            month_ = month_.AddMonths(-1);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Takes the same path as the back button, but moves one month forward.
            month_ = month_.AddMonths(1);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.gv = new System.Windows.Forms.DataGridView();
			this.lblClient = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.dtpMonth = new System.Windows.Forms.DateTimePicker();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gv)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.gv, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblClient, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(597, 360);
			this.tableLayoutPanel1.TabIndex = 0;
			this.tableLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel1_Paint);
			// 
			// gv
			// 
			this.gv.AllowUserToAddRows = false;
			this.gv.AllowUserToDeleteRows = false;
			this.gv.AllowUserToResizeColumns = false;
			this.gv.AllowUserToResizeRows = false;
			this.gv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.tableLayoutPanel1.SetColumnSpan(this.gv, 2);
			this.gv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gv.Location = new System.Drawing.Point(3, 38);
			this.gv.Name = "gv";
			this.gv.Size = new System.Drawing.Size(591, 319);
			this.gv.TabIndex = 0;
			// 
			// lblClient
			// 
			this.lblClient.AutoSize = true;
			this.lblClient.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblClient.Location = new System.Drawing.Point(301, 0);
			this.lblClient.Name = "lblClient";
			this.lblClient.Size = new System.Drawing.Size(0, 24);
			this.lblClient.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.Controls.Add(this.button2);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Controls.Add(this.dtpMonth);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(292, 29);
			this.panel1.TabIndex = 3;
			// 
			// button2
			// 
			this.button2.AutoSize = true;
			this.button2.Location = new System.Drawing.Point(3, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(25, 23);
			this.button2.TabIndex = 2;
			this.button2.Text = "<";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.AutoSize = true;
			this.button1.Location = new System.Drawing.Point(153, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(23, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = ">";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// dtpMonth
			// 
			this.dtpMonth.CustomFormat = "MMMM, yyyy";
			this.dtpMonth.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpMonth.Location = new System.Drawing.Point(34, 3);
			this.dtpMonth.Name = "dtpMonth";
			this.dtpMonth.Size = new System.Drawing.Size(113, 20);
			this.dtpMonth.TabIndex = 0;
			// 
			// ChartCheckForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(597, 360);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ChartCheckForm";
			this.Text = "ChartCheckForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.ChartCheckForm_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gv)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.DataGridView gv;
        private System.Windows.Forms.Label lblClient;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.DateTimePicker dtpMonth;
        #endregion
    }
}
