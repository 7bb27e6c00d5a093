/*
 * Lets the user choose which employees are assigned to a given day and prints a report for that
 * day. The constructor keeps only clients with a Visited visit on that exact date and sorts them
 * into level 1 and level 2 lists. On Load, the day's employee records are read and shown as a
 * checked list. Capture writes check-state changes back in one transaction; it runs before
 * printing and again on closing, where a failed save keeps the form open. The label compares a
 * needed count, derived from the level lists, with the number of checked employees.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CMN;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

public class DailyEmployeesForm : Form
{
    /// <summary>
    /// Filled together by VisitsFilter, one entry each per kept client, so clientList_[i] is paired
    /// with visitList_[i].
    /// </summary>
    List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clientList_ = new List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>();
    List<Visit> visitList_ = new List<Visit>();
    /// <summary>
    /// Clients grouped by level; VisitsFilter always creates keys 1 and 2, which RefreshCount
    /// indexes directly, and clients at any other level are not recorded here.
    /// </summary>
    Dictionary<uint, List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>> bylevel = new Dictionary<uint, List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>>();
    DateTime dt_;
    EVNENIA.DailyEmployee.List_t employees_ = new EVNENIA.DailyEmployee.List_t();
    private System.Windows.Forms.CheckedListBox lstUsers;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label lblInfo;

    public DailyEmployeesForm(DateTime dt, List<Visit> visits, List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clients)
    {
        InitializeComponent();
        dt_ = dt;

        VisitsFilter(clients, visits);
        this.lstUsers.SelectedValueChanged += new System.EventHandler(this.lstUsers_SelectedValueChanged);
    }


    private void VisitsFilter(List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clients, List<Visit> visits)
    {
        clientList_.Clear();
        visitList_.Clear();
        bylevel[1] = new List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>();
        bylevel[2] = new List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>();

        foreach (var c in clients)
        {
            // Takes the first visit for this client whose Date equals dt_ exactly, time included,
            // and whose status is Visited; clients with no such visit are skipped.
            Visit v = visits.FirstOrDefault(x => (long)x.ClientId == c.ClientId && x.Date == dt_ && x.Status == Visit.Statuses.Visited);

            if (v == null) continue;

            clientList_.Add(c);
            visitList_.Add(v);
            // The level is taken on the visit date; only levels 1 and 2 have lists, so a client at
            // another level stays in clientList_ but is left out of bylevel.
            uint l = (uint)c.EVNENIALevelOn(v.Date);
            if (bylevel.ContainsKey(l)) bylevel[l].Add(c);
        }
    }

    private void DailyEmployeesForm_Load(object sender, EventArgs e)
    {
        // Fills employees_ for dt_, which Reset needs before it can build the list.
        EVNENIA.DailyEmployee.LoadOnDay(DBUtils.OpenConnection, dt_, employees_);
        Reset();
        RefreshCount();
    }

    private void Reset()
    {
        lstUsers.Items.Clear();

        lstUsers.DisplayMember = "FullName";
        foreach(var emp in employees_)
        {
            // An item starts checked when its Id is nonzero; Capture treats a nonzero Id as an
            // existing row and Id 0 as a row still to create.
            lstUsers.Items.Add(emp, emp.Id != 0);
        }
    }

    private void button1_Click(object sender, EventArgs e)
    {
        // Changes are saved first; the report is built only if the save succeeded, from the
        // currently checked employees and the level lists.
        if (Capture())
        {
            EVNENIA.DailyEmployee.List_t active = new EVNENIA.DailyEmployee.List_t();
            foreach (EVNENIA.DailyEmployee emp in lstUsers.CheckedItems) active.Add(emp);
            Reports.RatioReport report = new Reports.RatioReport(bylevel, dt_, active);

            report.Preview();
        }
    }

    private void DailyEmployeesForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // A failed save cancels the close, so the form stays open after the error message.
        e.Cancel = !Capture();
    }

    private bool Capture()
    {

        EVNENIA.DailyEmployee.List_t disable = new EVNENIA.DailyEmployee.List_t();
        EVNENIA.DailyEmployee.List_t enable = new EVNENIA.DailyEmployee.List_t();
        EVNENIA.DailyEmployee.List_t unchanged = new EVNENIA.DailyEmployee.List_t();

        foreach (var item in lstUsers.CheckedItems)
        {
            var cur = item as EVNENIA.DailyEmployee;
            if (cur != null)
            {
                // A checked item with Id 0 is new for the day; a checked item with an Id keeps its
                // row.
                if (cur.Id == 0) enable.Add(cur);
                else unchanged.Add(cur);
            }
        }

        foreach (var item in lstUsers.Items)
        {
            var cur = item as EVNENIA.DailyEmployee;
            if (cur != null)
            {
                // Any item with an Id that is no longer checked is deleted; for example, three
                // stored rows with one unchecked give one delete.
                if (cur.Id > 0 && !unchanged.Contains(cur)) disable.Add(cur);
            }
        }

        IDbConnection conn = DBUtils.OpenConnection;
        IDbTransaction trns = DBUtils.BeginTransaction(conn);

        bool res = true;
        string err = "";

        // Deletes run before creates in the same transaction, and the first failure stops the loop
        // with err set.
        foreach (EVNENIA.DailyEmployee emp in disable)
        {
            res = emp.DBDelete(conn, trns, ref err);
            if (!res) break;
        }

        if (res)
        {
            foreach (EVNENIA.DailyEmployee emp in enable)
            {
                ((Record)emp).set("date", new DTime(dt_));
                res = emp.DBCreate(conn, trns, ref err);
                if (!res) break;

            }
        }

        if (res)
        {
            trns.Commit();
        }
        else
        {
            // On any failure the whole batch is rolled back, so nothing is kept, and err is shown.
            trns.Rollback();
            MessageBox.Show(err);
        }

        return res;
    }

    private void lstUsers_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        // ItemCheck comes before the new check state, so the count is refreshed after it.
        BeginInvoke(new MethodInvoker(RefreshCount));
    }

    private void lstUsers_SelectedValueChanged(object sender, EventArgs e)
    {
        RefreshCount();
    }

    private void RefreshCount()
    {
        // Level 2 clients count twice, and the total is divided by 8 and rounded up: 5 level-1 and
        // 4 level-2 clients give 13, and 13/8 rounded up is 2.
        int count = (bylevel[1].Count + bylevel[2].Count * 2);
        
        count = count % 8 == 0 ? count / 8 : count / 8 + 1;

        lblInfo.Text = "Needed: " + count.ToString() + ", Checked: "+ lstUsers.CheckedItems.Count;
    }

    private System.ComponentModel.IContainer components = null;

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
        this.lstUsers = new System.Windows.Forms.CheckedListBox();
        this.button1 = new System.Windows.Forms.Button();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.lblInfo = new System.Windows.Forms.Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // lstUsers
        // 
        this.lstUsers.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lstUsers.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.lstUsers.FormattingEnabled = true;
        this.lstUsers.Location = new System.Drawing.Point(3, 83);
        this.lstUsers.Name = "lstUsers";
        this.lstUsers.Size = new System.Drawing.Size(693, 316);
        this.lstUsers.TabIndex = 1;
        this.lstUsers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstUsers_ItemCheck);
        // 
        // button1
        // 
        this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.button1.Location = new System.Drawing.Point(3, 3);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(693, 34);
        this.button1.TabIndex = 2;
        this.button1.Text = "PRINT";
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 1;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(this.button1, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.lstUsers, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.lblInfo, 0, 1);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 3;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(699, 408);
        this.tableLayoutPanel1.TabIndex = 3;
        // 
        // lblInfo
        // 
        this.lblInfo.AutoSize = true;
        this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.lblInfo.ForeColor = System.Drawing.Color.Red;
        this.lblInfo.Location = new System.Drawing.Point(3, 40);
        this.lblInfo.Name = "lblInfo";
        this.lblInfo.Size = new System.Drawing.Size(693, 40);
        this.lblInfo.TabIndex = 3;
        // 
        // DailyEmployeesForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(699, 408);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "DailyEmployeesForm";
        this.Text = "DailyEmployeesForm";
        this.Load += new System.EventHandler(this.DailyEmployeesForm_Load);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DailyEmployeesForm_FormClosing);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion
}
