/*
 * Shows a ServicePlan as tabbed pages of editable fields and prints it as a report. InitForm
 * builds a layout table per tab from the CCPRecordManager field list, adds fixed rows to page 3
 * and care-type rows to page 2, then swaps each tab's Tag from that layout to a DateFieldTable
 * built from it. The tables call back into the handlers here to read, write and list values, and
 * those handlers keep ccp_ as the one copy of the data, refreshing the affected field after each
 * change. InitializeComponent must run before InitForm, since InitForm fills the designer's tab
 * control.
 */
using Light;
using Sql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

public partial class ServicePlanForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Opens the form editable unless the constructor below forces read-only.
    /// </summary>
    public ServicePlanForm(ServicePlan ccp, Client client) : this(ccp, client, false)
    {
    }

    /// <summary>
    /// The plan being edited; handlers change it in place and CCPItem returns it to the caller.
    /// </summary>
    ServicePlan ccp_ = null;
    bool readOnly_ = false;

    public ServicePlanForm(ServicePlan ccp, Client client, bool ro)
    {
        // Without Global.HasRN the form is always read-only, whatever the caller passed.
        if (!Global.HasRN) ro = true;
        ccp_ = ccp;
        string pcp = ccp_.getValue("pcp") as string;
        // An empty pcp is filled as "Name, Phone" from the client's doctor before the fields are
        // built, so the first fill shows it.
        if (string.IsNullOrEmpty(pcp))
        {
            Doctor doc = Doctor.GetByClient(client);
            if (doc != null) ccp_.set("pcp", doc.Name + ", " + doc.Phone);
        }

        readOnly_ = ro;
        if (readOnly_) Enabled = false;
        InitializeComponent();
        InitForm();
    }

    public ServicePlan CCPItem { get { return ccp_; } }

    void InitForm()
    {
        tab.TabPages.Clear();
        int page = -1;
        // A field with Page >= 0 opens the tab at that index, titled with its first item, and
        // later fields with a negative Page add rows to the last opened tab; the first field must
        // have a page, or TabPages[-1] throws. Of the opening fields only page 0 keeps its own
        // row, and page 2 takes no field rows because the care types fill it.
        foreach (DataRecord.Field fld in CCPRecordManager.Manager.Fields)
        {
            int n = fld.Page;
            if (n >= 0)
            {
                tab.TabPages.Insert(n, fld.Items[0]);
                TableLayoutFormat table = new TableLayoutFormat();
                tab.TabPages[n].Tag = table;
                tab.TabPages[n].AutoScroll = true;
                if (n == 0)
                {
                    RowLayoutFormat r = fld.RowFormat;
                    table.Rows.Add(r);
                }
                page = n;
            }
            else if (page != 2)
            {
                TableLayoutFormat table = tab.TabPages[page].Tag as TableLayoutFormat;
                RowLayoutFormat r = fld.RowFormat;
                table.Rows.Add(r);
            }
        }
        // Page 3 must exist; it gets two 50-high multi-line text rows bound to smi and symp, then
        // a row with the symptoms combo whose choices cob_SelectedIndexChanged appends into symp.
        TableLayoutFormat table1 = tab.TabPages[3].Tag as TableLayoutFormat;
        RowLayoutFormat r1 = new RowLayoutFormat();
        table1.Rows.Add(r1);
        CellLayoutFormat cell = new CellLayoutFormat();
        r1.Cells.Add(cell);
        cell.Text = "Specific Medical Information\n(will displayed on Client Emergency Form)";
        cell = new CellLayoutFormat();
        r1.Cells.Add(cell);
        cell.Type = "text";
        cell.Style = "multi";
        cell.Height = 50;
        cell.Member = "smi";

        r1 = new RowLayoutFormat();
        table1.Rows.Add(r1);
        cell = new CellLayoutFormat();
        r1.Cells.Add(cell);
        cell.Text = "Symptoms from SOURCE/CCSP assessment\n(will displayed on Client Emergency Form)";
        cell = new CellLayoutFormat();
        r1.Cells.Add(cell);
        cell.Type = "text";
        cell.Style = "multi";
        cell.Height = 50;
        cell.Member = "symp";

        r1 = new RowLayoutFormat();
        table1.Rows.Add(r1);
        cell = new CellLayoutFormat();
        r1.Cells.Add(cell);
        cell.Text = "";
        cell = new CellLayoutFormat();
        r1.Cells.Add(cell);
        cell.Type = "combo";
        cell.Name = "symptoms";



        uint num = 0;
        TableLayoutFormat tl = tab.TabPages[2].Tag as TableLayoutFormat;
        RowLayoutFormat rl = new RowLayoutFormat();
        cell = new CellLayoutFormat();
        cell.ColSpan = 2;
        cell.Text = "* - EVERY VISIT, 1 - AS NEEDED, 2 - PER CLIENT/CAREGIVER REQUEST, 3 - BY OTHER COMPANY, 4 - N/A";
        rl.Cells.Add(cell);
        tl.Rows.Add(rl);
        
        // Top-level care types with an empty or "L" schedule get rows numbered 1, 2, 3 in the
        // order Items.Values yields, each followed by its children under the same schedule rule,
        // which get 0; with parents A and B, rows run A(1), A's children, B(2), B's children.
        foreach (Care.CareType ct in Care.CareType.Items.Values)
        {
            if (ct.ParentId == 0 && (ct.Schedule.Length == 0 || ct.Schedule == "L"))
            {
                tl.Rows.Add(ct.RowFormat((int)++num));
                foreach (Care.CareType ct1 in Care.CareType.Items.Values)
                {
                    if (ct1.ParentId == ct.Id  && (ct1.Schedule.Length == 0 || ct1.Schedule == "L"))
                    {
                        tl.Rows.Add(ct1.RowFormat(0));
                    }
                }

            }
        }

        
        // Each tab gets a blank trailing row, then its Tag is replaced by the DateFieldTable made
        // from the layout; later code such as cob_SelectedIndexChanged casts Tag to DateFieldTable
        // and depends on this swap.
        for (int n = 0; n < tab.TabPages.Count; n++)
        {
            TableLayoutFormat table = tab.TabPages[n].Tag as TableLayoutFormat;
            table.AdjustColumnCount();
            RowLayoutFormat r = new RowLayoutFormat();
            r.Cells.Add(new CellLayoutFormat());
            table.Rows.Add(r);
            if (table == null) continue;
            System.Windows.Forms.TableLayoutPanel panel = new System.Windows.Forms.TableLayoutPanel();
            panel.AutoScroll = true;
            tab.TabPages[n].Controls.Add(panel);
            panel.Dock = DockStyle.Fill;
            DateFieldTable fieldTable = new DateFieldTable();
            tab.TabPages[n].Tag = fieldTable;
            fieldTable.Make(table, panel, DBUtils.OpenConnection);
            // On page 3 the symptom combo is a drop-down list; its blank entries and group
            // headings are selectable items too, and choosing one still runs
            // cob_SelectedIndexChanged.
            if (n == 3)
            {
                DateFieldTable.AddLastRow(panel);
                ComboBox cob = fieldTable.get("symptoms") as ComboBox;
                if (cob != null)
                {
                    cob.DropDownStyle = ComboBoxStyle.DropDownList;
                    cob.SelectedIndexChanged += new EventHandler(cob_SelectedIndexChanged);

                    cob.Items.AddRange(new string[] {
                    "",
                    "Balance:",
                    "Difficult or unable to move self to standing position unassisted",
                    "Difficult or unable to turn self around and face to opposite direction when standing",
                    "Dizziness",
                    "Unsteady gait",
                    "",
                    "Cardiac or Pulmonary:",
                    "Chest pain ",
                    "Difficulty clearing airway secretion",
                    "",
                    "Psychiatric:",
                    "Abnormal thought process ideas, etc;",
                    "Delusions (fixed false beliefs) ",
                    "Hallucinations (false sensory perceptions)",
                    "",
                    "Neurological:",
                    "Aphasia",
                    "",
                    "GI status",
                    "Acid reflux",
                    "Constipation",
                    "Diarrhea",
                    "Vomiting",
                    "",
                    "Sleep problems:",
                    "Insomnia",
                    "Narcolepsy",
                    "",
                    "Other:",
                    "Aspiration",
                    "Fever",
                    "",
                    "GI and GU bleeding",
                    "Hygiene (poor hygiene)",
                    "Peripheral edema",
                    "",
                    "Dyspnea",
                    "",
                    "Fatigue",
                    "", 
                    "General pain"});
                }

            }
            // Attaching the handlers before FillMembers lets the fill be answered from ccp_
            // through tbl_GetValueMember.
            fieldTable.GetItemsMember += new DateFieldTable.GetItemsEvent(tbl_GetItemsMember);
            fieldTable.GetValueMember += new DateFieldTable.GetValueEvent(tbl_GetValueMember);
            fieldTable.SetValueMember += new DateFieldTable.SetValueEvent(tbl_SetValueMember);
            fieldTable.ClickButtonMember += new DateFieldTable.ClickButton(tbl_ClickButtonMember);
            fieldTable.FillMembers();
            // Controls returned for "fb" and for "care_" get the same bold pink-and-blue style.
            foreach (Control c in fieldTable.GetControls("fb"))
            {
                c.Font = new Font("Tahoma", 12, FontStyle.Bold);
                c.BackColor = Color.Pink;
                c.ForeColor = Color.Blue;
            }
            foreach (Control c in fieldTable.GetControls("care_"))
            {
                c.Font = new Font("Tahoma", 12, FontStyle.Bold);
                c.BackColor = Color.Pink;
                c.ForeColor = Color.Blue;
            }

        }
    }

    void tbl_ClickButtonMember(object sender, DateFieldTable.ClickButtonArgs e)
    {
        // The table is told not to update the field itself; this handler writes ccp_ and refreshes
        // the field. Substring(5) drops "cmnt_", so "cmnt_s_pcp" becomes "s_pcp", which
        // tbl_GetValueMember reads from pcp.
        e.CancelFieldUpdate = true;
        if (e.Member == "cmnt_s_pcp")
        {
            string upd = e.Member.Substring(5);
            // The pick list is every doctor as "Name, Phone", matching the form used for the
            // default pcp.
            string[] t = Doctor.All.Select(x => x.Name + ", " + x.Phone).ToArray();
            Utils.Dialog.AskItem ask = new Utils.Dialog.AskItem(t);
            ask.Value = ccp_.getValue("pcp") as string;
            if (ask.ShowDialog() == DialogResult.OK)
            {
                ccp_.set("pcp", ask.Value);
                (sender as DateFieldTable).FillMembers(upd);
            }
        }
        else if (e.Member.StartsWith("cmnt_s"))
        {
            // Any other "cmnt_s..." button, for example "cmnt_s_abc", edits member "s_abc" from
            // its CCPRecordManager item list.
            string upd = e.Member.Substring(5);
            List<string> items = CCPRecordManager.Items(upd);
            Utils.Dialog.AskItem ask = new Utils.Dialog.AskItem(items.ToArray());
            ask.Value = ccp_.getValue(upd) as string;
            if (ask.ShowDialog() == DialogResult.OK)
            {
                ccp_.SetRecord(upd, ask.Value);
                // The item list is extended with the value just picked in the dialog.
                CCPRecordManager.AddItem(upd, ask.Value);
                (sender as DateFieldTable).FillMembers(upd);
            }
        } 
    }

    void cob_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Appends the chosen text with "; " and trims spaces and semicolons at both ends: empty
        // symp plus "Fever" gives "Fever", then "Dizziness" gives "Fever; Dizziness", and a blank
        // entry leaves "Fever".
        ccp_.set("symp", (ccp_.getString("symp") + "; " + (sender as ComboBox).Text).Trim(new char[]{' ', ';'}));
        (tab.TabPages[3].Tag as DateFieldTable).FillMembers("symp");
    }

    void tbl_SetValueMember(object sender, DateFieldTable.SetValueArgs e)
    {
        // s_pcp writes to pcp, the member it reads from; pcp, smi and symp are set directly, while
        // every other member goes through SetRecord and its value is added to that member's item
        // list for later pick lists. The edited field is then refreshed.
        string memb = e.Member;
        if (memb == "pcp" || memb == "s_pcp")
        {
            ccp_.set("pcp", e.NewValue);
        }
        else if (memb == "smi")
        {
            ccp_.set("smi", e.NewValue);
        }
        else if (memb == "symp")
        {
            ccp_.set("symp", e.NewValue);
        }
        else
        {
            ccp_.SetRecord(memb, e.NewValue);
            CCPRecordManager.AddItem(memb, e.NewValue as string);
        }
        (sender as DateFieldTable).FillMembers(memb);
    }

    void tbl_GetValueMember(object sender, DateFieldTable.GetValueArgs e)
    {
        // s_pcp is an alias that reads pcp.
        if (e.Member == "s_pcp")
        {
            e.Value = ccp_.getValue("pcp") as string;
        }
        else // all other cases invok general assignment
            e.Value = ccp_.getValue(e.Member); 
    }

    void tbl_GetItemsMember(object sender, DateFieldTable.GetItemsArgs e)
    {
        // A new list is built on each request, copying CCPRecordManager's strings as objects.
        e.Items = new List<object>();
        List<string> li = CCPRecordManager.Items(e.Member);
        foreach (string o in li)
        {
            e.Items.Add(o);
        }
    }

    
    void ServicePlanForm_Load(object sender, EventArgs e)
    {
        
    }

    private void ServicePlanForm_FormClosing(object sender, FormClosingEventArgs e)
    {

    }

    private void ServicePlanForm_FormClosed(object sender, FormClosedEventArgs e)
    {

    }

    private void button1_Click(object sender, EventArgs e)
    {
    }

    private void button3_Click(object sender, EventArgs e)
    {
        // The report gets the client who owns the plan and the plan itself.
        Reports.ServicePlanReport report = new Reports.ServicePlanReport(Client.Get(ccp_.Owner), ccp_);
        // Page numbers are split on commas and spaces and non-numbers skipped, so "1, 3 x 5" adds
        // pages 1, 3 and 5 to PrintedPages; empty text adds none before the preview.
        if (tePages.Text.Length > 0)
        {
            string[] t = tePages.Text.Split(new char[]{',', ' '}, StringSplitOptions.RemoveEmptyEntries);
            foreach(string pg in t)
            {
                int n;
                if (int.TryParse(pg, out n))
                    report.PrintedPages.Add(n);
            }
        }
        report.Preview();
    }

}
