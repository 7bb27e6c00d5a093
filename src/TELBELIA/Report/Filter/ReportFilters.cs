/*
 * Defines the report filters: each keeps a value that a report reads, and builds a WinForms
 * control for the user to change it. Every read of Control builds a new control from the filter's
 * current value and hooks an event handler that writes the user's changes back into the filter.
 * The date filters share DateFilter.Picker and normalise each picked value in their own callback.
 * The list filters hold AllItems and the current choice, and they rebuild that choice from the
 * control's state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace TELBELIA.Report.Filter
{
    /// <summary>
    /// A value a report reads, with the control the user sets it with. Control writes back into the
    /// filter as the user changes it.
    /// </summary>
    public interface IReportFilter
    {
        string Caption { get; }
        Control Control { get; }
    }

    public interface IReportWithFilters
    {
        string Name { get; }
        IReportFilter[] Filters { get; }
        bool IsExternalExport();
        bool PreloadData(IDbConnection conn);
        void Preview();
        void Export();
        void Reset();
    }

    public class DateFilter : IReportFilter
    {
        public DateFilter(DateTime date)
        {
            // Time is dropped here and again on every pick, so GetDate always holds midnight of
            // the chosen day.
            GetDate = date.Date;
        }

        /// <summary>
        /// The chosen day, without time.
        /// </summary>
        public DateTime GetDate { get; private set; }

        public string Caption { get { return "Date"; } }

        public Control Control
        {
            // Each read makes a fresh picker seeded with GetDate; the callback keeps only the day
            // part of what the user picks.
            get { return Picker(GetDate, "MM/dd/yyyy", d => GetDate = d.Date); }
        }

        internal static DateTimePicker Picker(DateTime value, string format, Action<DateTime> set)
        {
            var p = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = format, Value = value, Width = 130 };
            // The raw picker value is passed on; each caller's set callback does its own trimming,
            // as a day or as the first of a month.
            p.ValueChanged += (s, e) => set(p.Value);
            return p;
        }
    }

    /// <summary>
    /// GetDate is the first day of the chosen month.
    /// </summary>
    public class MonthFilter : IReportFilter
    {
        public MonthFilter(DateTime date)
        {
            // Any day is moved to the 1st of its month, so a date on the 17th is stored as the 1st
            // of that month.
            GetDate = new DateTime(date.Year, date.Month, 1);
        }

        public DateTime GetDate { get; private set; }

        public string Caption { get { return "Month"; } }

        public Control Control
        {
            // Picks get the same rounding to the 1st, so GetDate never holds another day of the
            // month.
            get { return DateFilter.Picker(GetDate, "MMMM yyyy", d => GetDate = new DateTime(d.Year, d.Month, 1)); }
        }
    }

    /// <summary>
    /// Both ends are days without time and both are included.
    /// </summary>
    public class IntervalFilter : IReportFilter
    {
        public IntervalFilter(DateTime from, DateTime to)
        {
            From = from.Date;
            To = to.Date;
        }

        public DateTime From { get; private set; }
        public DateTime To { get; private set; }

        public string Caption { get { return "From - To"; } }

        public Control Control
        {
            get
            {
                var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
                // Each picker writes only its own end, one for From and one for To.
                panel.Controls.Add(DateFilter.Picker(From, "MM/dd/yyyy", d => From = d.Date));
                panel.Controls.Add(DateFilter.Picker(To, "MM/dd/yyyy", d => To = d.Date));
                return panel;
            }
        }
    }

    /// <summary>
    /// The user picks any number of AllItems (shown by displayMember) in a list; SelectedItems keeps
    /// them in list order.
    /// </summary>
    public class MultiSelectFilter<T> : IReportFilter
    {
        protected string displayMember_;

        public MultiSelectFilter(string displayMember, string caption)
        {
            displayMember_ = displayMember;
            Caption = caption;
        }

        public string Caption { get; private set; }
        public List<T> AllItems = new List<T>();
        public List<T> SelectedItems = new List<T>();

        public virtual Control Control
        {
            get
            {
                var list = new ListBox { SelectionMode = SelectionMode.MultiExtended, Width = 300, Height = 200, DisplayMember = displayMember_ };
                foreach (var item in AllItems)
                    list.Items.Add(item);
                // Items are added before the selection is applied, because an entry can only be
                // selected once it is in the list.
                foreach (var item in SelectedItems)
                    list.SelectedItems.Add(item);
                // The whole selection is copied again on each change, in the ListBox's order,
                // which follows AllItems.
                list.SelectedIndexChanged += (s, e) => SelectedItems = list.SelectedItems.Cast<T>().ToList();
                return list;
            }
        }
    }

    /// <summary>
    /// The same choice as MultiSelectFilter, made with check boxes.
    /// </summary>
    public class CheckListFilter<T> : MultiSelectFilter<T>
    {
        public CheckListFilter(string displayMember, string caption) : base(displayMember, caption)
        {
        }

        public override Control Control
        {
            get
            {
                var list = new CheckedListBox { CheckOnClick = true, Width = 300, Height = 150, DisplayMember = displayMember_ };
                foreach (var item in AllItems)
                    list.Items.Add(item, SelectedItems.Contains(item));
                // ItemCheck fires before the check state changes.
                list.ItemCheck += (s, e) =>
                {
                    // CheckedItems still shows the old state here, so the item that is changing is
                    // added or removed by hand.
                    var picked = list.CheckedItems.Cast<T>().ToList();
                    if (e.NewValue == CheckState.Checked) picked.Add((T)list.Items[e.Index]);
                    else picked.Remove((T)list.Items[e.Index]);
                    // Reordering by AllItems keeps list order: with AllItems A, B, C and only C
                    // checked, checking A gives picked C, A and SelectedItems A, C.
                    SelectedItems = AllItems.Where(picked.Contains).ToList();
                };
                return list;
            }
        }
    }

    /// <summary>
    /// One of AllItems or nothing: the first, empty entry of the list leaves Selected null.
    /// </summary>
    public class DropDownFilter<T> : IReportFilter where T : class
    {
        string displayMember_;

        public DropDownFilter(string displayMember, string caption)
        {
            displayMember_ = displayMember;
            Caption = caption;
        }

        public string Caption { get; private set; }
        public List<T> AllItems = new List<T>();
        public T Selected;

        public Control Control
        {
            get
            {
                var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300, DisplayMember = displayMember_ };
                // Index 0 is an empty string that stands for no choice; the real items start at
                // index 1.
                box.Items.Add("");
                foreach (var item in AllItems)
                    box.Items.Add(item);
                // A null Selected selects the empty entry.
                box.SelectedItem = (object)Selected ?? "";
                // Index 0, the empty entry, or -1 with nothing selected, both set Selected to
                // null.
                box.SelectedIndexChanged += (s, e) => Selected = box.SelectedIndex > 0 ? (T)box.SelectedItem : null;
                return box;
            }
        }
    }
}
