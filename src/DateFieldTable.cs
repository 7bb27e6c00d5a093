/*
 * Keeps one Field per built control, holding the last value read or accepted for its member, and
 * routes every change through the Get and Set events. Make must run before FillMembers, which
 * reads each bound member into its Field and shows it. The busy_ flag is raised while values are
 * shown or a Set handler runs, so control events fired by code do not turn into new Set events.
 * Radio cells form groups by the member text before the first ':', and turning one on turns the
 * others in its group off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Utils.Dialog;

/// <summary>
/// Builds the controls of a TableLayoutFormat into a TableLayoutPanel and binds each cell's member
/// to the events: filling reads values through the Get events and raises no Set event; a change made
/// in a control raises a Set event whose Cancel starts true, and the control keeps the new value only
/// when a handler clears Cancel (otherwise the old value is shown again).
/// </summary>
public class DateFieldTable
{
    public class GetValueArgs : EventArgs { public string Member; public object Value; }
    public class SetValueArgs : EventArgs { public string Member; public object NewValue; public bool Cancel = true; }
    public class GetDateArgs : EventArgs { public string Member; public DTime date; }
    public class SetDateArgs : EventArgs { public string Member; public DTime NewValue; public bool Cancel = true; }
    /// <summary>
    /// NewValue starts as the field's current value, so a handler that only clears
    /// CancelFieldUpdate sends that same value again.
    /// </summary>
    public class ClickButtonArgs : EventArgs { public string Member; public object NewValue; public bool CancelFieldUpdate = true; }
    /// <summary>
    /// Used only for hinttext cells; leaving Items null keeps the combo's existing list.
    /// </summary>
    public class GetItemsArgs : EventArgs { public string Member; public List<object> Items; }

    public delegate void GetValueEvent(object sender, GetValueArgs e);
    public delegate void SetValueEvent(object sender, SetValueArgs e);
    public delegate void GetDateEvent(object sender, GetDateArgs e);
    public delegate void SetDateEvent(object sender, SetDateArgs e);
    public delegate void ClickButton(object sender, ClickButtonArgs e);
    public delegate void GetItemsEvent(object sender, GetItemsArgs e);

    public event GetValueEvent GetValueMember;
    public event SetValueEvent SetValueMember;
    public event GetDateEvent GetDateMember;
    public event SetDateEvent SetDateMember;
    public event ClickButton ClickButtonMember;
    public event GetItemsEvent GetItemsMember;

    /// <summary>
    /// A control made from a cell, with the value last read or accepted for its member.
    /// </summary>
    class Field
    {
        public CellLayoutFormat Cell;
        public Control Ctrl;
        /// <summary>
        /// What Show displays and what change handlers compare against; only Fill or an accepted
        /// Set changes it.
        /// </summary>
        public object Old;
        /// <summary>
        /// A null Type reads as "", which Create makes a label.
        /// </summary>
        public string Type { get { return (Cell.Type ?? "").ToLower(); } }
        /// <summary>
        /// Cells without a Member are never read or written through the events.
        /// </summary>
        public bool Bound { get { return !string.IsNullOrEmpty(Cell.Member); } }
    }

    /// <summary>
    /// Every field in build order, nested table cells included.
    /// </summary>
    List<Field> fields_ = new List<Field>();
    /// <summary>
    /// The first control registered under a name wins; later ones with that name are not indexed.
    /// </summary>
    Dictionary<string, Control> names_ = new Dictionary<string, Control>();
    /// <summary>
    /// Select results keyed by the exact SQL text, cleared by each Make.
    /// </summary>
    Dictionary<string, object[]> queried_ = new Dictionary<string, object[]>();
    Dictionary<string, Control> members_ = new Dictionary<string, Control>();
    IDbConnection conn_ = null;
    bool made_ = false;
    /// <summary>
    /// Checked by the combo, checkbox and text handlers; radio clicks and button presses do not
    /// check it.
    /// </summary>
    bool busy_ = false;

    /// <summary>
    /// Set before Make: member cells are made read-only.
    /// </summary>
    public bool ReadOnly { get; set; }

    public Dictionary<string, Control> MemberIndex { get { return members_; } }

    /// <summary>
    /// Builds the controls, one panel row per layout row (auto-sized rows and columns); conn serves
    /// combo cells whose Items is a select. False when the layout has no rows or a cell of unknown
    /// type.
    /// </summary>
    public bool Make(TableLayoutFormat f, TableLayoutPanel panel, IDbConnection conn)
    {
        conn_ = conn;
        queried_.Clear();
        made_ = Build(f, panel);
        return made_;
    }

    bool Build(TableLayoutFormat f, TableLayoutPanel panel)
    {
        // An empty layout fails before the panel is touched.
        if (f.Rows.Count == 0)
            return false;
        panel.SuspendLayout();
        panel.ColumnCount = f.ColumnCount;
        panel.RowCount = f.Rows.Count;
        panel.ColumnStyles.Clear();
        for (int i = 0; i < panel.ColumnCount; i++)
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        panel.RowStyles.Clear();
        for (int i = 0; i < panel.RowCount; i++)
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        for (int row = 0; row < f.Rows.Count; row++)
        {
            int col = 0;
            foreach (CellLayoutFormat c in f.Rows[row].Cells)
            {
                Control ctl = Create(c);
                if (ctl == null)
                    return false;
                Control placed = ctl;
                // A nested table sits in a GroupBox captioned with the cell's text; the (3, 16)
                // offset keeps it below the caption.
                if (ctl is TableLayoutPanel)
                {
                    GroupBox box = new GroupBox();
                    box.Text = c.Text;
                    box.AutoSize = true;
                    box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    ctl.Location = new System.Drawing.Point(3, 16);
                    box.Controls.Add(ctl);
                    placed = box;
                }
                panel.Controls.Add(placed, col, row);
                if (c.ColSpan > 1)
                    panel.SetColumnSpan(placed, c.ColSpan);
                // Columns advance by the span, at least 1: spans 2 then 1 place the cells at
                // columns 0 and 2.
                col += Math.Max(1, c.ColSpan);
            }
        }
        panel.ResumeLayout();
        return true;
    }

    Control Create(CellLayoutFormat c)
    {
        Field f = new Field();
        f.Cell = c;
        // ReadOnly affects only bound cells, so labels and unbound buttons stay as they are.
        bool ro = (c.Style ?? "").Contains("readonly") || (ReadOnly && f.Bound);
        Control ctl;
        switch (f.Type)
        {
            case "":
                ctl = new Label();
                ctl.Text = c.Text;
                ctl.AutoSize = true;
                ctl.Anchor = AnchorStyles.Left;
                break;
            case "text":
                TextBox tb = new TextBox();
                // A style containing "multi" gives a scrolling box 60 pixels high, unless Height
                // overrides it below.
                tb.Multiline = (c.Style ?? "").Contains("multi");
                if (tb.Multiline)
                {
                    tb.ScrollBars = ScrollBars.Vertical;
                    tb.Height = 60;
                }
                tb.ReadOnly = ro;
                // Text is committed when the box is left, not on each keystroke.
                tb.Leave += delegate { CaptureText(tb); };
                ctl = tb;
                break;
            case "combo":
            case "hinttext":
                ComboBox cb = new ComboBox();
                cb.DisplayMember = "Name";
                if (f.Type == "combo")
                {
                    cb.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Sends the selected item's key; a cleared selection sends null.
                    cb.SelectedIndexChanged += delegate { if (!busy_ && f.Bound) SetValue(f, Key(cb.SelectedItem)); };
                    LoadItems(cb, c.Items);
                }
                else
                    cb.Leave += delegate { if (!busy_ && cb.Text != Format(f.Old)) SetValue(f, cb.Text); };
                cb.Enabled = !ro;
                ctl = cb;
                break;
            case "listbox":
                ctl = new ListBox();
                break;
            case "checkbox":
                CheckBox chk = new CheckBox();
                chk.Text = c.Text;
                chk.AutoSize = true;
                chk.Enabled = !ro;
                // Checked sends the cell's on value, cleared sends 0: member "hyg_1:2" sends 2 or
                // 0.
                chk.CheckedChanged += delegate { if (!busy_ && f.Bound) SetValue(f, chk.Checked ? OnValue(c) : 0u); };
                ctl = chk;
                break;
            case "radio":
                RadioButton rb = new RadioButton();
                rb.Text = c.Text;
                rb.AutoSize = true;
                // With AutoCheck off a click does not check the radio; it shows as checked only
                // after Show follows an accepted SetValue. Clicking a radio already on does
                // nothing.
                rb.AutoCheck = false;
                rb.Enabled = !ro;
                rb.Click += delegate { if (!IsOn(f) && f.Bound) SetValue(f, OnValue(c)); };
                ctl = rb;
                break;
            case "button":
            case "charbutton":
            case "date":
                Button b = new Button();
                // A Mask is a fixed caption; Show leaves such a button's text alone.
                b.Text = c.Mask ?? c.Text;
                b.AutoSize = c.Width == 0;
                b.Enabled = !ro;
                b.Click += delegate { if (f.Bound) Press(f); };
                ctl = b;
                break;
            case "table":
                TableLayoutPanel t = new TableLayoutPanel();
                t.AutoSize = true;
                t.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                // Inner cells go into the same fields and indexes; any failing inner cell fails
                // the whole Make.
                if (c.Table != null && !Build(c.Table, t))
                    return null;
                ctl = t;
                break;
            default:
                return null;
        }
        // Without a fixed width, editing controls fill their cell.
        if (c.Width > 0)
            ctl.Width = c.Width;
        else if (ctl is TextBox || ctl is ComboBox || ctl is ListBox)
            ctl.Dock = DockStyle.Fill;
        if (c.Height > 0)
            ctl.Height = c.Height;
        ctl.Name = c.Name ?? c.Member ?? "";
        if (ctl.Name.Length > 0 && !names_.ContainsKey(ctl.Name))
            names_[ctl.Name] = ctl;
        if (f.Bound && !members_.ContainsKey(c.Member))
            members_[c.Member] = ctl;
        f.Ctrl = ctl;
        fields_.Add(f);
        return ctl;
    }

    /// <summary>
    /// Items is a select run on the connection (first column key, second text; once per Make for
    /// all the combos that name it) or a list split on ';'.
    /// </summary>
    void LoadItems(ComboBox cb, string items)
    {
        if (string.IsNullOrEmpty(items))
            return;
        // Leading spaces and letter case are ignored when spotting a select.
        if (items.Trim().StartsWith("select", StringComparison.OrdinalIgnoreCase))
        {
            object[] rows;
            if (!queried_.TryGetValue(items, out rows))
            {
                var list = new List<object>();
                IDbCommand cmd = conn_.CreateCommand();
                cmd.CommandText = items;
                using (IDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        list.Add(DataModel.DictItem.Special(Convert.ToUInt32(r[0]), Convert.ToString(r[1])));
                // Later combos with the same SQL reuse these rows without querying.
                queried_[items] = rows = list.ToArray();
            }
            cb.Items.AddRange(rows);
        }
        else
            cb.Items.AddRange(items.Split(';'));
    }

    /// <summary>
    /// The key of a combo item: its Id property, else the item itself.
    /// </summary>
    static object Key(object item)
    {
        // Found by reflection, so DictItem rows yield their Id.
        var p = item == null ? null : item.GetType().GetProperty("Id");
        return p != null ? p.GetValue(item, null) : item;
    }

    /// <summary>
    /// Dates as MM/dd/yyyy and null as ""; control text and stored values are compared in this
    /// form.
    /// </summary>
    static string Format(object v)
    {
        if (v is DTime)
            return DTime.ToMMddyyyy((DTime)v, "/");
        if (v is DateTime)
            return DTime.ToMMddyyyy((DateTime)v, "/");
        return v == null ? "" : v.ToString();
    }

    /// <summary>
    /// The value a checkbox or radio cell stands for: Items, else a number after ':' in the member
    /// ("hyg_1:2" gives 2), else 1.
    /// </summary>
    static uint OnValue(CellLayoutFormat c)
    {
        uint v;
        // Items wins; otherwise the text after the last ':' is used, and a member with no ':' is
        // parsed whole, so "smoker" falls back to 1.
        string s = string.IsNullOrEmpty(c.Items) ? c.Member.Substring(c.Member.LastIndexOf(':') + 1) : c.Items;
        return uint.TryParse(s, out v) ? v : 1u;
    }

    static string Group(string member)
    {
        int i = member.IndexOf(':');
        // "hyg_1:1" and "hyg_1:2" both give group "hyg_1".
        return i < 0 ? member : member.Substring(0, i);
    }

    bool IsOn(Field f)
    {
        // A bool is taken as is, as SetValue stores for turned-off radios; otherwise texts are
        // compared, so a stored 2 or "2" matches on value 2.
        return f.Old is bool ? (bool)f.Old : f.Old != null && f.Old.ToString() == OnValue(f.Cell).ToString();
    }

    /// <summary>
    /// Shows the field's value in its control without raising any Set event.
    /// </summary>
    void Show(Field f)
    {
        // Saving and restoring the flag keeps it raised when Show runs inside a Set handler.
        bool was = busy_;
        busy_ = true;
        switch (f.Type)
        {
            case "text":
            case "hinttext":
            case "charbutton":
            case "date":
                f.Ctrl.Text = Format(f.Old);
                break;
            case "button":
                if (f.Cell.Mask == null && f.Old != null)
                    f.Ctrl.Text = Format(f.Old);
                break;
            case "combo":
                ComboBox cb = (ComboBox)f.Ctrl;
                // Cleared first so an unmatched value shows nothing; when several items match, the
                // last is selected.
                cb.SelectedIndex = -1;
                foreach (object it in cb.Items)
                {
                    if (Format(Key(it)) == Format(f.Old))
                        cb.SelectedItem = it;
                }
                break;
            case "listbox":
                ListBox lb = (ListBox)f.Ctrl;
                lb.Items.Clear();
                // A string is also IEnumerable, so it is excluded to stay one item instead of a
                // list of characters.
                if (f.Old is IEnumerable && !(f.Old is string))
                {
                    foreach (object o in (IEnumerable)f.Old)
                        lb.Items.Add(o);
                }
                else if (f.Old != null)
                    lb.Items.Add(f.Old);
                break;
            case "checkbox":
                ((CheckBox)f.Ctrl).Checked = IsOn(f);
                break;
            case "radio":
                ((RadioButton)f.Ctrl).Checked = IsOn(f);
                break;
        }
        busy_ = was;
    }

    void Fill(Field f)
    {
        if (f.Type == "date")
        {
            GetDateArgs e = new GetDateArgs();
            e.Member = f.Cell.Member;
            if (GetDateMember != null)
                GetDateMember(this, e);
            // With no handler the field's value becomes null.
            f.Old = e.date;
        }
        else
        {
            // The suggestion list is refreshed before the value is read and shown.
            if (f.Type == "hinttext" && GetItemsMember != null)
            {
                GetItemsArgs a = new GetItemsArgs();
                a.Member = f.Cell.Member;
                GetItemsMember(this, a);
                if (a.Items != null)
                {
                    ComboBox cb = (ComboBox)f.Ctrl;
                    cb.Items.Clear();
                    cb.Items.AddRange(a.Items.ToArray());
                }
            }
            GetValueArgs e = new GetValueArgs();
            e.Member = f.Cell.Member;
            if (GetValueMember != null)
                GetValueMember(this, e);
            f.Old = e.Value;
        }
        Show(f);
    }

    public bool FillMembers()
    {
        // An empty prefix matches every bound member.
        return FillMembers("");
    }

    /// <summary>
    /// Reads again every member starting with prefix.
    /// </summary>
    public bool FillMembers(string prefix)
    {
        foreach (Field f in fields_.ToArray())
        {
            if (f.Bound && f.Cell.Member.StartsWith(prefix))
                Fill(f);
        }
        // Tells whether the last Make succeeded, not whether anything was filled.
        return made_;
    }

    void SetValue(Field f, object v)
    {
        SetValueArgs e = new SetValueArgs();
        e.Member = f.Cell.Member;
        e.NewValue = v;
        bool was = busy_;
        // Control changes the handler makes do not raise further Set events.
        busy_ = true;
        if (SetValueMember != null)
            SetValueMember(this, e);
        busy_ = was;
        if (!e.Cancel)
        {
            // A cancelled change leaves Old, and the Show below puts the earlier value back into
            // the control.
            f.Old = v;
            if (f.Type == "radio")
            {
                // Controls do not uncheck the group's other radios themselves, so each one is set
                // off here and redrawn.
                foreach (Field g in fields_)
                {
                    if (g != f && g.Type == "radio" && g.Bound && Group(g.Cell.Member) == Group(f.Cell.Member))
                    {
                        g.Old = false;
                        Show(g);
                    }
                }
            }
        }
        Show(f);
    }

    void SetDate(Field f, DTime d)
    {
        SetDateArgs e = new SetDateArgs();
        e.Member = f.Cell.Member;
        e.NewValue = d;
        bool was = busy_;
        busy_ = true;
        if (SetDateMember != null)
            SetDateMember(this, e);
        busy_ = was;
        // Unlike SetValue, no group handling applies to dates.
        if (!e.Cancel)
            f.Old = d;
        Show(f);
    }

    /// <summary>
    /// Button cells raise ClickButtonMember, and the field takes NewValue when the handler clears
    /// CancelFieldUpdate. A date cell with no handler asks the date itself; a charbutton steps to
    /// the next character of Items, round.
    /// </summary>
    void Press(Field f)
    {
        if (f.Type == "charbutton")
        {
            string items = f.Cell.Items;
            // With Items "YN": Old "Y" gives i = 0 and then "N"; Old "N" gives (1 + 1) % 2 = 0 and
            // then "Y"; an Old that is not one character gives i = -1 and so the first character.
            int i = Format(f.Old).Length == 1 ? items.IndexOf(Format(f.Old)) : -1;
            SetValue(f, items.Substring((i + 1) % items.Length, 1));
            return;
        }
        ClickButtonArgs e = new ClickButtonArgs();
        e.Member = f.Cell.Member;
        e.NewValue = f.Old;
        // With a handler attached, even date cells show no dialog; the handler decides.
        if (ClickButtonMember != null)
            ClickButtonMember(this, e);
        else if (f.Type == "date")
        {
            AskDate ask = new AskDate();
            ask.UseEmpty = true;
            // The dialog opens on the current date, or today when there is none.
            ask.Date = (f.Old as DTime) ?? new DTime(DateTime.Today);
            if (ask.ShowDialog() == DialogResult.OK)
            {
                e.NewValue = ask.Date;
                e.CancelFieldUpdate = false;
            }
        }
        // Left set, nothing changes and no Set event is raised.
        if (e.CancelFieldUpdate)
            return;
        if (f.Type == "date")
            SetDate(f, e.NewValue as DTime);
        else
            SetValue(f, e.NewValue);
    }

    /// <summary>
    /// The control named name (a cell's Name, else its Member), or null.
    /// </summary>
    public Control get(string name)
    {
        Control c;
        return names_.TryGetValue(name, out c) ? c : null;
    }

    /// <summary>
    /// Controls whose name or member starts with prefix.
    /// </summary>
    public List<Control> GetControls(string prefix)
    {
        List<Control> list = new List<Control>();
        foreach (Field f in fields_)
        {
            // Unbound controls match by name only.
            if (f.Ctrl.Name.StartsWith(prefix) || (f.Bound && f.Cell.Member.StartsWith(prefix)))
                list.Add(f.Ctrl);
        }
        return list;
    }

    /// <summary>
    /// Commits the box's text through SetValueMember when it differs from the last value.
    /// </summary>
    public void CaptureText(TextBox box)
    {
        Field f = fields_.Find(x => x.Ctrl == box);
        // Unchanged text, compared in Format's form, raises no event.
        if (f != null && f.Bound && !busy_ && box.Text != Format(f.Old))
            SetValue(f, box.Text);
    }

    public string OldTextValue(TextBox box)
    {
        Field f = fields_.Find(x => x.Ctrl == box);
        // null for a box this table did not build.
        return f == null ? null : Format(f.Old);
    }

    /// <summary>
    /// Adds a last row that takes the free height, so the rows above keep their own.
    /// </summary>
    public static void AddLastRow(TableLayoutPanel panel)
    {
        // Styles are padded to the row count first, so the percent style lands on the new last row
        // rather than an earlier one.
        while (panel.RowStyles.Count < panel.RowCount)
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        panel.RowCount++;
        panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    }
}
