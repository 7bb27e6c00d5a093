/*
 * Defines the report filter types, two report classes that hold filters in typed slots and expose
 * them through IReportWithFilters, and a dialog that edits the group and program selections of a
 * ClientSetFilter. SetFilters places each filter by its runtime type, and Filters hands back the
 * filled slots in a fixed order. The dialog edits the ClientSetFilter it is given directly as
 * items are ticked. Because of this, the selections have already changed by the time Apply or
 * Cancel closes it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELBELIA.DomainModel.Billing;
using TELBELIA.Report.Filter;
using TELBELIA.Utility;
using EVNENIA.Report.Tool2;
using Billing;
using EVNENIA.Report.Tool1;

namespace EVNENIA
{
    /// <summary>
    /// These classes differ only in base type and the two strings passed to it. Three of them share
    /// DropDownFilter&lt;DataModel.DictItem&gt;, so separate subclasses are what let SetFilters
    /// tell the location, group and doctor filters apart with is tests.
    /// </summary>
    public class ClientsReportFilter : MultiSelectFilter<Client>
    {
        public ClientsReportFilter()
            : base("FullName", "Client")
        {
        }
    }

    public class ProgramsReportFilter : CheckListFilter<MedicaidProvider>
    {
        public ProgramsReportFilter()
            : base("FullName", "Program")
        {
        }
    }

    public class LocationReportFilter : DropDownFilter<DataModel.DictItem>
    {
        public LocationReportFilter()
            : base("Name", "Location")
        {
        }
    }

    public class ClientGroupReportFilter : DropDownFilter<DataModel.DictItem>
    {
        public ClientGroupReportFilter()
            : base("Name", "Client's Group")
        {
        }
    }

    public class DoctorReportFilter : DropDownFilter<DataModel.DictItem>
    {
        public DoctorReportFilter()
            : base("Name", "Doctor")
        {
        }
    }

    /// <summary>
    /// Holds one slot per filter type, including a group slot that PrintReportTool1WithFilter
    /// lacks.
    /// </summary>
    public class PrintReportWithFilter : EVNENIAReportTool2, IReportWithFilters
    {
        public ClientsReportFilter ClientsFilter;
        public DateFilter DateFilter;
        public MonthFilter MonthFilter;
        public IntervalFilter IntervalFilter;
        public ProgramsReportFilter ProgramFilter;
        public LocationReportFilter LocationFilter;
        public ClientGroupReportFilter GroupFilter;
        public DoctorReportFilter DoctorFilter;

        public void Reset()
        {
        }

        public PrintReportWithFilter(string name = "") : base(name)
        {
        }

        public IReportFilter[] Filters
        {
            get
            {
                // The array order fixes the order of the returned filters, and null slots are
                // dropped. An instance with only DateFilter set therefore returns a one-element
                // array.
                var allFilters = new IReportFilter[]
                {
                    ClientsFilter, DateFilter, MonthFilter, IntervalFilter, ProgramFilter, GroupFilter, LocationFilter,
                    DoctorFilter
                };
                return allFilters.Where(x => x != null).ToArray();
            }
        }

        public void SetFilters(params IReportFilter[] filters)
        {
            // Each slot takes the first filter of its type, so a second DateFilter in the
            // arguments is ignored. A slot with no match is set to null, replacing any earlier
            // value. Because is tests assignability, a subclass of DateFilter would also fill the
            // DateFilter slot.
            ClientsFilter = filters.FirstOrDefault(x => x is ClientsReportFilter) as ClientsReportFilter;
            DateFilter = filters.FirstOrDefault(x => x is DateFilter) as DateFilter;
            MonthFilter = filters.FirstOrDefault(x => x is MonthFilter) as MonthFilter;
            IntervalFilter = filters.FirstOrDefault(x => x is IntervalFilter) as IntervalFilter;
            ProgramFilter = filters.FirstOrDefault(x => x is ProgramsReportFilter) as ProgramsReportFilter;
            LocationFilter = filters.FirstOrDefault(x => x is LocationReportFilter) as LocationReportFilter;
            GroupFilter = filters.FirstOrDefault(x => x is ClientGroupReportFilter) as ClientGroupReportFilter;
            DoctorFilter = filters.FirstOrDefault(x => x is DoctorReportFilter) as DoctorReportFilter;
        }

        /// <summary>
        /// Default hooks: InitFilters does nothing, and IsExternalExport and IsSavePdf return false
        /// unless a subclass overrides them.
        /// </summary>
        public virtual void InitFilters()
        {
        }

        public virtual bool IsExternalExport()
        {
            return false;
        }

        public virtual bool IsSavePdf()
        {
            return false;
        }

        /// <summary>
        /// Explicit interface members forward to the Name and Preview inherited from
        /// EVNENIAReportTool2.
        /// </summary>
        string IReportWithFilters.Name
        {
            get { return Name; }
        }

        void IReportWithFilters.Preview()
        {
            Preview();
        }
    }

    /// <summary>
    /// Follows the same pattern over EVNENIAReportTool1 but has no group slot, so a
    /// ClientGroupReportFilter passed to SetFilters is dropped and never appears in Filters.
    /// </summary>
    public class PrintReportTool1WithFilter : EVNENIAReportTool1, IReportWithFilters
    {
        public ClientsReportFilter ClientsFilter;
        public DateFilter DateFilter;
        public MonthFilter MonthFilter;
        public IntervalFilter IntervalFilter;
        public ProgramsReportFilter ProgramFilter;
        public LocationReportFilter LocationFilter;
        public DoctorReportFilter DoctorFilter;

        public void Reset()
        {
        }

        public PrintReportTool1WithFilter(string name = "") : base(name)
        {
        }

        public IReportFilter[] Filters
        {
            get
            {
                var allFilters = new IReportFilter[]
                {
                    ClientsFilter, DateFilter, MonthFilter, IntervalFilter, ProgramFilter, LocationFilter, DoctorFilter
                };
                return allFilters.Where(x => x != null).ToArray();
            }
        }

        public void SetFilters(params IReportFilter[] filters)
        {
            ClientsFilter = filters.FirstOrDefault(x => x is ClientsReportFilter) as ClientsReportFilter;
            DateFilter = filters.FirstOrDefault(x => x is DateFilter) as DateFilter;
            MonthFilter = filters.FirstOrDefault(x => x is MonthFilter) as MonthFilter;
            IntervalFilter = filters.FirstOrDefault(x => x is IntervalFilter) as IntervalFilter;
            ProgramFilter = filters.FirstOrDefault(x => x is ProgramsReportFilter) as ProgramsReportFilter;
            LocationFilter = filters.FirstOrDefault(x => x is LocationReportFilter) as LocationReportFilter;
            DoctorFilter = filters.FirstOrDefault(x => x is DoctorReportFilter) as DoctorReportFilter;
        }

        public virtual void InitFilters()
        {
        }

        public virtual bool IsExternalExport()
        {
            return false;
        }

        public virtual bool IsSavePdf()
        {
            return false;
        }

        string IReportWithFilters.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// Forwards to the Preview inherited from EVNENIAReportTool1.
        /// </summary>
        void IReportWithFilters.Preview()
        {
            Preview();
        }
    }

    /// <summary>
    /// A modal dialog whose Apply and Cancel buttons only set DialogResult; the caller reads the
    /// result and the already-updated filter.
    /// </summary>
    public class AttendanceFilterForm : Form
    {
        private CheckedListBox chkGroups;
        private CheckBox chkSelectGroups;
        private CheckedListBox chkPrograms;
        private CheckBox chkSelectPrograms;
        private Button button1;
        private Button button2;
        /// <summary>
        /// While blocked is true, the two select-all checkboxes leave the item lists untouched.
        /// </summary>
        private bool blocked = false;
        /// <summary>
        /// The constructor replaces this instance with its argument, so every handler edits the
        /// caller's filter object.
        /// </summary>
        private ClientSetFilter filter_ = new ClientSetFilter();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets every group item to the master checkbox state. Each SetItemChecked that changes an
        /// item raises ItemCheck, which updates filter_.GroupIds.
        /// </summary>
        private void chkAllGroups_CheckedChanged(object sender, System.EventArgs e)
        {
            if (blocked)
                return;
            for (int i = 0; i < chkGroups.Items.Count; i++)
            {
                chkGroups.SetItemChecked(i, chkSelectGroups.Checked);
            }
        }

        private void chkSelectPrograms_CheckedChanged(object sender, System.EventArgs e)
        {
            if (blocked)
                return;
            for (int i = 0; i < chkPrograms.Items.Count; i++)
            {
                chkPrograms.SetItemChecked(i, chkSelectPrograms.Checked);
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so the handler reads e.NewValue rather
        /// than the list. Removing the id first and re-adding it only when checked keeps at most
        /// one copy of it.
        /// </summary>
        private void chkGroups_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            uint id = (uint)((chkGroups.Items[e.Index] as KeyItem).Id);
            filter_.GroupIds.Remove(id);
            if (e.NewValue == CheckState.Checked)
                filter_.GroupIds.Add(id);
        }

        /// <summary>
        /// Applies the same remove-then-add rule to ProgramIds, keyed by the KeyItem Id cast to
        /// uint.
        /// </summary>
        private void chkPrograms_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            uint id = (uint)((chkPrograms.Items[e.Index] as KeyItem).Id);
            filter_.ProgramIds.Remove(id);
            if (e.NewValue == CheckState.Checked)
                filter_.ProgramIds.Add(id);
        }


        /// <summary>
        /// InitializeComponent must run first because it creates the lists filled below. Each item
        /// is pre-checked when its key is already among the selected ids.
        /// </summary>
        public AttendanceFilterForm(ClientSetFilter filter)
        {
            InitializeComponent();
            filter_ = filter;

            foreach (var program in filter_.programNames)
                chkPrograms.Items.Add(new KeyItem(program.Key, program.Value), filter_.ProgramIds.Contains(program.Key));
            chkPrograms.DisplayMember = "Name";
            chkPrograms.ValueMember = "Id";
                
            foreach (var group in filter_.groupNames)
                chkGroups.Items.Add(new KeyItem(group.Key, group.Value), filter_.GroupIds.Contains(group.Key));
            chkGroups.DisplayMember = "Name";
            chkGroups.ValueMember = "Id";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two checked lists with their select-all boxes and wires their events. The
        /// Apply and Cancel buttons close the dialog through DialogResult alone.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkGroups = new System.Windows.Forms.CheckedListBox();
            this.chkSelectGroups = new System.Windows.Forms.CheckBox();
            this.chkPrograms = new System.Windows.Forms.CheckedListBox();
            this.chkSelectPrograms = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkGroups
            // 
            this.chkGroups.FormattingEnabled = true;
            this.chkGroups.Location = new System.Drawing.Point(28, 51);
            this.chkGroups.Name = "chkGroups";
            this.chkGroups.Size = new System.Drawing.Size(236, 259);
            this.chkGroups.TabIndex = 0;
            this.chkGroups.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkGroups_ItemCheck);
            // 
            // chkSelectGroups
            // 
            this.chkSelectGroups.AutoSize = true;
            this.chkSelectGroups.Location = new System.Drawing.Point(28, 28);
            this.chkSelectGroups.Name = "chkSelectGroups";
            this.chkSelectGroups.Size = new System.Drawing.Size(140, 17);
            this.chkSelectGroups.TabIndex = 1;
            this.chkSelectGroups.Text = "Select\\Unselect Groups";
            this.chkSelectGroups.UseVisualStyleBackColor = true;
            this.chkSelectGroups.CheckedChanged += new System.EventHandler(this.chkAllGroups_CheckedChanged);
            // 
            // chkPrograms
            // 
            this.chkPrograms.FormattingEnabled = true;
            this.chkPrograms.Location = new System.Drawing.Point(312, 51);
            this.chkPrograms.Name = "chkPrograms";
            this.chkPrograms.Size = new System.Drawing.Size(430, 259);
            this.chkPrograms.TabIndex = 2;
            this.chkPrograms.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkPrograms_ItemCheck);
            // 
            // chkSelectPrograms
            // 
            this.chkSelectPrograms.AutoSize = true;
            this.chkSelectPrograms.Location = new System.Drawing.Point(312, 28);
            this.chkSelectPrograms.Name = "chkSelectPrograms";
            this.chkSelectPrograms.Size = new System.Drawing.Size(150, 17);
            this.chkSelectPrograms.TabIndex = 3;
            this.chkSelectPrograms.Text = "Select\\Unselect Programs";
            this.chkSelectPrograms.UseVisualStyleBackColor = true;
            this.chkSelectPrograms.CheckedChanged += new System.EventHandler(this.chkSelectPrograms_CheckedChanged);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(576, 391);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "Apply";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(667, 391);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 5;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // AttendanceFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(783, 426);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chkSelectPrograms);
            this.Controls.Add(this.chkPrograms);
            this.Controls.Add(this.chkSelectGroups);
            this.Controls.Add(this.chkGroups);
            this.Name = "AttendanceFilterForm";
            this.Text = "Attendance Filter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
