/*
 * Lays out a two-column table of labels and controls, one row per Add call, in a scrolling panel
 * above a right-to-left button bar. Each Add method fills its control from the letter's current
 * value and queues a closure that writes the control back. Save runs the closures in the order
 * they were added and then saves the letter, so the letter changes only on Save or Print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CMN.Letters
{
    /// <summary>
    /// Edit dialog over the fields of a MIF or CCNF. Save writes them back and saves the letter;
    /// Print saves, then previews the letter's report. Both end with DialogResult.OK.
    /// </summary>
    public abstract class LetterForm<T> : Form where T : CheckedLetter<T>, new()
    {
        protected T letter_;
        TableLayoutPanel tbl = new TableLayoutPanel();
        /// <summary>
        /// One writer per added control; each reads its control at Save time, not when it is added.
        /// </summary>
        List<Action> savers_ = new List<Action>();

        protected LetterForm(T letter, string title)
        {
            letter_ = letter;
            Text = title;
            Size = new System.Drawing.Size(640, 720);
            Panel scroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            tbl.Dock = DockStyle.Top;
            tbl.AutoSize = true;
            scroll.Controls.Add(tbl);
            tbl.ColumnCount = 2;
            tbl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            tbl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 35;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            Button btnPrint = new Button();
            btnPrint.Text = "Print";
            // The report is previewed only after a successful save. A failed save leaves the
            // dialog open.
            btnPrint.Click += (s, e) => { if (Save()) { Print(); DialogResult = DialogResult.OK; } };
            Button btnSave = new Button();
            btnSave.Text = "Save";
            btnSave.Click += (s, e) => { if (Save()) DialogResult = DialogResult.OK; };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnPrint, btnSave });
            // Escape or Cancel closes without running any writer, so the letter keeps its loaded
            // values.
            CancelButton = btnCancel;

            Controls.Add(scroll);
            Controls.Add(buttons);
        }

        protected abstract void Print();

        bool Save()
        {
            foreach (Action a in savers_) a();
            // Opens a connection for each save. The button handlers close the dialog only when
            // this returns true.
            return letter_.DBSaveMessage(DBUtils.OpenConnection);
        }

        void Add(string label, Control c)
        {
            Label l = new Label();
            l.Text = label;
            l.Dock = DockStyle.Fill;
            c.Dock = DockStyle.Fill;
            // Growing RowCount first puts each label and control on a new last row, so rows appear
            // in call order.
            tbl.RowCount++;
            tbl.Controls.Add(l, 0, tbl.RowCount - 1);
            tbl.Controls.Add(c, 1, tbl.RowCount - 1);
        }

        protected void AddText(string member, string label, bool multi = false)
        {
            TextBox t = new TextBox();
            t.Text = letter_.getString(member);
            t.Multiline = multi;
            if (multi) t.Height = 60;
            Add(label, t);
            savers_.Add(() => letter_.set(member, t.Text));
        }

        protected void AddDate(string member, string label)
        {
            DateTimePicker d = new DateTimePicker();
            d.Format = DateTimePickerFormat.Short;
            d.ShowCheckBox = true;
            // Any value that is not a DTime, including a missing one, shows as an unchecked
            // picker.
            DTime v = letter_.get(member) as DTime;
            if (v != null) d.Value = v.Date;
            d.Checked = v != null;
            Add(label, d);
            // An unchecked picker writes null, and the time of day is dropped.
            savers_.Add(() => letter_.set(member, d.Checked ? new DTime(d.Value.Date) : null));
        }

        /// <summary>
        /// Stores the 1-based number of the chosen item, 0 for none.
        /// </summary>
        protected void AddChoice(string member, string label, params string[] items)
        {
            ComboBox c = new ComboBox();
            c.DropDownStyle = ComboBoxStyle.DropDownList;
            c.Items.Add("");
            c.Items.AddRange(items);
            uint v = letter_.getUInt(member);
            // A stored number past the item count falls back to the blank entry. For example, 7
            // with five items shows blank and is saved back as 0.
            c.SelectedIndex = v <= items.Length ? (int)v : 0;
            Add(label, c);
            savers_.Add(() => letter_.set(member, (uint)c.SelectedIndex));
        }

        /// <summary>
        /// Three states: ticked stores 1, cleared 0, undecided null.
        /// </summary>
        protected void AddFlag(string member, string label)
        {
            CheckBox c = new CheckBox();
            c.ThreeState = true;
            string v = letter_.getString(member);
            // Any value other than "1" or "0", including a missing one, shows as undecided.
            c.CheckState = v == "1" ? CheckState.Checked : v == "0" ? CheckState.Unchecked : CheckState.Indeterminate;
            Add(label, c);
            savers_.Add(() => letter_.set(member, c.CheckState == CheckState.Indeterminate ? null : (object)(uint)(c.Checked ? 1 : 0)));
        }

        /// <summary>
        /// One box per title, kept in the "checks" string as '1' or '0' in title order.
        /// </summary>
        protected void AddChecks(string label, string[] titles)
        {
            CheckBox[] boxes = new CheckBox[titles.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                boxes[i] = new CheckBox();
                boxes[i].Text = titles[i];
                // CCheck(i) gives the saved state of box i. Only the first row carries the group
                // label; the rest get a blank one.
                boxes[i].Checked = letter_.CCheck(i);
                Add(i == 0 ? label : "", boxes[i]);
            }
            // Ticking boxes 1 and 3 of four gives "1010".
            savers_.Add(() => letter_.set("checks", new string(boxes.Select(b => b.Checked ? '1' : '0').ToArray())));
        }
    }
}
