using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Care;
using DataModel;
using Reports;
using Sql;
using Utils;
using Utils.Dialog;
using CMN;

namespace Care
{
    public partial class CareRecordForm
	{
		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.phMonthlyNote = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.chkDeclined = new System.Windows.Forms.RadioButton();
            this.chkMaintained = new System.Windows.Forms.RadioButton();
            this.chkImproved = new System.Windows.Forms.RadioButton();
            this.btnDate = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.cobComments = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblLookMonth = new System.Windows.Forms.Label();
            this.btnPrior = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.teMNComment = new System.Windows.Forms.TextBox();
            this.lblText = new System.Windows.Forms.TextBox();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.cobUsers = new System.Windows.Forms.ComboBox();
            this.gvTable = new System.Windows.Forms.DataGridView();
            this.tab = new System.Windows.Forms.TabControl();
            this.lblDiagnosis = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnCriticalICD = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.phMonthlyNote.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvTable)).BeginInit();
            this.tab.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1046F));
            this.tableLayoutPanel1.Controls.Add(this.button1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCriticalICD, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.tab, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTitle, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblDiagnosis, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(961, 566);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // button1
            // 
            this.button1.Image = global::EVNENIA.Properties.Resources.print;
            this.button1.Location = new System.Drawing.Point(3, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(24, 26);
            this.button1.TabIndex = 9;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnCriticalICD: edits setting "criticalcodes"; its handler had no control
            // 
            this.btnCriticalICD.AutoSize = true;
            this.btnCriticalICD.Name = "btnCriticalICD";
            this.btnCriticalICD.Text = "Critical ICD";
            this.btnCriticalICD.Click += new System.EventHandler(this.btnCriticalICD_Click);
            // 
            // phMonthlyNote
            // 
            this.phMonthlyNote.Controls.Add(this.lblText);
            this.phMonthlyNote.Controls.Add(this.teMNComment);
            this.phMonthlyNote.Controls.Add(this.panel2);
            this.phMonthlyNote.Controls.Add(this.btnSave);
            this.phMonthlyNote.Controls.Add(this.cobComments);
            this.phMonthlyNote.Controls.Add(this.panel1);
            this.phMonthlyNote.Location = new System.Drawing.Point(4, 22);
            this.phMonthlyNote.Name = "phMonthlyNote";
            this.phMonthlyNote.Padding = new System.Windows.Forms.Padding(3);
            this.phMonthlyNote.Size = new System.Drawing.Size(1082, 525);
            this.phMonthlyNote.TabIndex = 1;
            this.phMonthlyNote.Text = "Monthly Note";
            this.phMonthlyNote.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.radioButton1);
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.btnDate);
            this.panel1.Controls.Add(this.chkImproved);
            this.panel1.Controls.Add(this.chkMaintained);
            this.panel1.Controls.Add(this.chkDeclined);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1076, 32);
            this.panel1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(225, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Overall Level of Participation for current month";
            // 
            // chkDeclined
            // 
            this.chkDeclined.AutoSize = true;
            this.chkDeclined.Location = new System.Drawing.Point(392, 8);
            this.chkDeclined.Name = "chkDeclined";
            this.chkDeclined.Size = new System.Drawing.Size(67, 17);
            this.chkDeclined.TabIndex = 5;
            this.chkDeclined.TabStop = true;
            this.chkDeclined.Text = "Declined";
            this.chkDeclined.UseVisualStyleBackColor = true;
            this.chkDeclined.CheckedChanged += new System.EventHandler(this.chkMaintained_CheckedChanged);
            // 
            // chkMaintained
            // 
            this.chkMaintained.AutoSize = true;
            this.chkMaintained.Location = new System.Drawing.Point(234, 9);
            this.chkMaintained.Name = "chkMaintained";
            this.chkMaintained.Size = new System.Drawing.Size(77, 17);
            this.chkMaintained.TabIndex = 6;
            this.chkMaintained.TabStop = true;
            this.chkMaintained.Text = "Maintained";
            this.chkMaintained.UseVisualStyleBackColor = true;
            this.chkMaintained.CheckedChanged += new System.EventHandler(this.chkMaintained_CheckedChanged);
            // 
            // chkImproved
            // 
            this.chkImproved.AutoSize = true;
            this.chkImproved.Location = new System.Drawing.Point(317, 9);
            this.chkImproved.Name = "chkImproved";
            this.chkImproved.Size = new System.Drawing.Size(69, 17);
            this.chkImproved.TabIndex = 7;
            this.chkImproved.TabStop = true;
            this.chkImproved.Text = "Improved";
            this.chkImproved.UseVisualStyleBackColor = true;
            this.chkImproved.CheckedChanged += new System.EventHandler(this.chkMaintained_CheckedChanged);
            // 
            // btnDate
            // 
            this.btnDate.AutoSize = true;
            this.btnDate.Location = new System.Drawing.Point(652, 5);
            this.btnDate.Name = "btnDate";
            this.btnDate.Size = new System.Drawing.Size(75, 23);
            this.btnDate.TabIndex = 8;
            this.btnDate.UseVisualStyleBackColor = true;
            this.btnDate.Click += new System.EventHandler(this.btnDate_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(571, 6);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 9;
            this.button2.Text = "Check Spell";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(465, 8);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(51, 17);
            this.radioButton1.TabIndex = 10;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "None";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.chkMaintained_CheckedChanged);
            // 
            // cobComments
            // 
            this.cobComments.Dock = System.Windows.Forms.DockStyle.Top;
            this.cobComments.DropDownHeight = 150;
            this.cobComments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobComments.DropDownWidth = 300;
            this.cobComments.FormattingEnabled = true;
            this.cobComments.IntegralHeight = false;
            this.cobComments.Location = new System.Drawing.Point(3, 35);
            this.cobComments.Name = "cobComments";
            this.cobComments.Size = new System.Drawing.Size(1076, 21);
            this.cobComments.TabIndex = 3;
            this.cobComments.SelectedIndexChanged += new System.EventHandler(this.cobComments_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.BackColor = System.Drawing.SystemColors.Control;
            this.btnSave.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSave.Enabled = false;
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnSave.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnSave.Location = new System.Drawing.Point(3, 56);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(1076, 30);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.btnNext);
            this.panel2.Controls.Add(this.btnPrior);
            this.panel2.Controls.Add(this.lblLookMonth);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 86);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1076, 25);
            this.panel2.TabIndex = 9;
            // 
            // lblLookMonth
            // 
            this.lblLookMonth.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblLookMonth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLookMonth.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblLookMonth.Location = new System.Drawing.Point(140, 0);
            this.lblLookMonth.Name = "lblLookMonth";
            this.lblLookMonth.Size = new System.Drawing.Size(98, 23);
            this.lblLookMonth.TabIndex = 5;
            this.lblLookMonth.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnPrior
            // 
            this.btnPrior.Location = new System.Drawing.Point(1, 0);
            this.btnPrior.Name = "btnPrior";
            this.btnPrior.Size = new System.Drawing.Size(133, 23);
            this.btnPrior.TabIndex = 7;
            this.btnPrior.UseVisualStyleBackColor = true;
            this.btnPrior.Click += new System.EventHandler(this.btnPrior_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(244, -1);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(142, 23);
            this.btnNext.TabIndex = 8;
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // teMNComment
            // 
            this.teMNComment.Dock = System.Windows.Forms.DockStyle.Top;
            this.teMNComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.teMNComment.Location = new System.Drawing.Point(3, 111);
            this.teMNComment.Multiline = true;
            this.teMNComment.Name = "teMNComment";
            this.teMNComment.Size = new System.Drawing.Size(1076, 201);
            this.teMNComment.TabIndex = 2;
            this.teMNComment.Tag = "Comment";
            this.teMNComment.TextChanged += new System.EventHandler(this.teMNComment_TextChanged);
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.White;
            this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblText.Location = new System.Drawing.Point(3, 312);
            this.lblText.Multiline = true;
            this.lblText.Name = "lblText";
            this.lblText.ReadOnly = true;
            this.lblText.Size = new System.Drawing.Size(1076, 210);
            this.lblText.TabIndex = 10;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel2);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1082, 545);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "ACTIVITY PARTICIPATION RECORD";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.gvTable, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.cobUsers, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1076, 539);
            this.tableLayoutPanel2.TabIndex = 6;
            // 
            // cobUsers
            // 
            this.cobUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cobUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobUsers.FormattingEnabled = true;
            this.cobUsers.Location = new System.Drawing.Point(3, 3);
            this.cobUsers.Name = "cobUsers";
            this.cobUsers.Size = new System.Drawing.Size(1070, 21);
            this.cobUsers.TabIndex = 6;
            // 
            // gvTable
            // 
            this.gvTable.AllowUserToAddRows = false;
            this.gvTable.AllowUserToDeleteRows = false;
            this.gvTable.AllowUserToResizeColumns = false;
            this.gvTable.AllowUserToResizeRows = false;
            this.gvTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gvTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gvTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gvTable.DefaultCellStyle = dataGridViewCellStyle2;
            this.gvTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvTable.Location = new System.Drawing.Point(3, 30);
            this.gvTable.MultiSelect = false;
            this.gvTable.Name = "gvTable";
            this.gvTable.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvTable.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gvTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gvTable.Size = new System.Drawing.Size(1070, 506);
            this.gvTable.TabIndex = 5;
            this.gvTable.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gvTable_CellMouseDoubleClick);
            this.gvTable.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.gvTable_KeyPress);
            // 
            // tab
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.tab, 3);
            this.tab.Controls.Add(this.tabPage1);
            this.tab.Controls.Add(this.phMonthlyNote);
            this.tab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tab.Location = new System.Drawing.Point(3, 48);
            this.tab.Name = "tab";
            this.tab.SelectedIndex = 0;
            this.tab.Size = new System.Drawing.Size(1090, 571);
            this.tab.TabIndex = 8;
            // 
            // lblDiagnosis
            // 
            this.lblDiagnosis.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lblDiagnosis, 3);
            this.lblDiagnosis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDiagnosis.Location = new System.Drawing.Point(3, 32);
            this.lblDiagnosis.Name = "lblDiagnosis";
            this.lblDiagnosis.Size = new System.Drawing.Size(1090, 13);
            this.lblDiagnosis.TabIndex = 11;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTitle.Location = new System.Drawing.Point(53, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 20);
            this.lblTitle.TabIndex = 10;
            // 
            // CareRecordForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(961, 566);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CareRecordForm";
            this.Text = "DailyActivityForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.DailyActivityForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CareRecordForm_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.phMonthlyNote.ResumeLayout(false);
            this.phMonthlyNote.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvTable)).EndInit();
            this.tab.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		TableLayoutPanel tableLayoutPanel1;
		TabControl tab;
		TabPage tabPage1;
		Button button1;
		TextBox teMNComment;

        private TableLayoutPanel tableLayoutPanel2;
        private DataGridView gvTable;
        private ComboBox cobUsers;
        private TabPage phMonthlyNote;
        private Panel panel1;
        private Button btnSave;
        private ComboBox cobComments;
        private Label label1;
        private RadioButton chkDeclined;
        private RadioButton chkMaintained;
        private RadioButton chkImproved;
        private Button btnDate;
        private Button button2;
        private RadioButton radioButton1;
        private Panel panel2;
        private Button btnNext;
        private Button btnPrior;
        private Label lblLookMonth;
        private TextBox lblText;
        private Label lblTitle;
        private Label lblDiagnosis;
        private Button btnCriticalICD;
	}
}
