partial class ServicePlanForm
{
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
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.table = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.tab = new System.Windows.Forms.TabControl();
        this.btnSave = new System.Windows.Forms.Button();
        this.button2 = new System.Windows.Forms.Button();
        this.button3 = new System.Windows.Forms.Button();
        this.tePages = new System.Windows.Forms.TextBox();
        this.table.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // table
        // 
        this.table.ColumnCount = 1;
        this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.table.Controls.Add(this.tableLayoutPanel1, 0, 0);
        this.table.Dock = System.Windows.Forms.DockStyle.Fill;
        this.table.Location = new System.Drawing.Point(0, 0);
        this.table.Name = "table";
        this.table.RowCount = 1;
        this.table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.table.Size = new System.Drawing.Size(1028, 563);
        this.table.TabIndex = 0;
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanel1.Controls.Add(this.tab, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.btnSave, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.button2, 3, 1);
        this.tableLayoutPanel1.Controls.Add(this.button3, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.tePages, 2, 1);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.Size = new System.Drawing.Size(1060, 557);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // tab
        // 
        this.tableLayoutPanel1.SetColumnSpan(this.tab, 4);
        this.tab.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tab.Location = new System.Drawing.Point(3, 3);
        this.tab.Name = "tab";
        this.tab.SelectedIndex = 0;
        this.tab.Size = new System.Drawing.Size(1054, 522);
        this.tab.TabIndex = 0;
        // 
        // btnSave
        // 
        this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnSave.Location = new System.Drawing.Point(3, 531);
        this.btnSave.Name = "btnSave";
        this.btnSave.Size = new System.Drawing.Size(75, 23);
        this.btnSave.TabIndex = 1;
        this.btnSave.Text = "Save";
        this.btnSave.UseVisualStyleBackColor = true;
        this.btnSave.Click += new System.EventHandler(this.button1_Click);
        // 
        // button2
        // 
        this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.button2.Location = new System.Drawing.Point(626, 531);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size(75, 23);
        this.button2.TabIndex = 2;
        this.button2.Text = "Cancel";
        this.button2.UseVisualStyleBackColor = true;
        // 
        // button3
        // 
        this.button3.Location = new System.Drawing.Point(439, 531);
        this.button3.Name = "button3";
        this.button3.Size = new System.Drawing.Size(75, 23);
        this.button3.TabIndex = 3;
        this.button3.Text = "Print";
        this.button3.UseVisualStyleBackColor = true;
        this.button3.Click += new System.EventHandler(this.button3_Click);
        // 
        // tePages
        // 
        this.tePages.Location = new System.Drawing.Point(520, 531);
        this.tePages.Name = "tePages";
        this.tePages.Size = new System.Drawing.Size(100, 20);
        this.tePages.TabIndex = 4;
        // 
        // ServicePlanForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1028, 563);
        this.Controls.Add(this.table);
        this.Name = "ServicePlanForm";
        this.Text = "ServicePlanForm";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServicePlanForm_FormClosing);
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ServicePlanForm_FormClosed);
        this.Load += new System.EventHandler(this.ServicePlanForm_Load);
        this.table.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel table;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TabControl tab;
    private System.Windows.Forms.Button btnSave;
    private System.Windows.Forms.Button button2;
    private System.Windows.Forms.Button button3;
    private System.Windows.Forms.TextBox tePages;
}
