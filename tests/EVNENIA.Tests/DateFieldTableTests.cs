/*
 * Checks DateFieldTable against a four-row XML layout: Make builds the controls into a panel on a
 * form, then attaches handlers that answer value requests from values_, log every set request in
 * sets_ and cancel it unless accept_ is true. xUnit makes a new instance of the class for each
 * test, so every test starts with fresh values_, sets_ and accept_ and builds its own table
 * through Make. The tests then drive the controls as a user would and compare the log and the
 * control states.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CMN;
using Xunit;

public class DateFieldTableTests
{
    /// <summary>
    /// The second row pairs a checkbox with a button; both radios share member yn and send their
    /// items value; the date member d sits in a nested table spanning both columns and is built as
    /// a button, as the first test asserts.
    /// </summary>
    const string Layout = @"<TABLE>
  <ROW><CELL text='Name'/><CELL type='text' member='name' name='teName'/></ROW>
  <ROW><CELL type='checkbox' member='checks:A'/><CELL type='button' member='pick'/></ROW>
  <ROW><CELL type='radio' member='yn' items='1' name='rbYes'/><CELL type='radio' member='yn' items='2' name='rbNo'/></ROW>
  <ROW><CELL type='table' name='tblInner' colspan='2'><TABLE><ROW><CELL type='date' member='d'/></ROW></TABLE></CELL></ROW>
</TABLE>";

    /// <summary>
    /// Members with no entry, such as d and yn, come back as null; pick's "x" is what its button's
    /// click event later reports as the old value.
    /// </summary>
    Dictionary<string, object> values_ = new Dictionary<string, object> { { "name", "Ann" }, { "checks:A", false }, { "pick", "x" } };
    List<string> sets_ = new List<string>();
    /// <summary>
    /// False makes every set handler cancel, so a test can see a rejected change roll back before
    /// it switches to true.
    /// </summary>
    bool accept_ = false;

    DateFieldTable Make(string layout, out Form form)
    {
        TableLayoutFormat f = new TableLayoutFormat();
        XmlReader r = XmlReader.Create(new StringReader(layout));
        // MoveToContent puts the reader on the root TABLE element before LoadXml reads it.
        r.MoveToContent();
        Assert.True(f.LoadXml(r));
        DateFieldTable tbl = new DateFieldTable();
        form = new Form();
        TableLayoutPanel panel = new TableLayoutPanel();
        form.Controls.Add(panel);
        Assert.True(tbl.Make(f, panel, null));
        // The handlers are attached only after Make, so they serve the later calls such as
        // FillMembers and the edits.
        tbl.GetValueMember += (s, e) => e.Value = values_.ContainsKey(e.Member) ? values_[e.Member] : null;
        tbl.SetValueMember += (s, e) => { sets_.Add(e.Member + "=" + e.NewValue); e.Cancel = !accept_; };
        // Date sets are logged with only their day of the month, so 2024-05-07 shows as d=7.
        tbl.SetDateMember += (s, e) => { sets_.Add(e.Member + "=" + e.NewValue.Date.Day); e.Cancel = !accept_; };
        return tbl;
    }

    [Fact]
    public void BuildsControlsFromLayoutAndFillsWithoutSetEvents()
    {
        Form form;
        DateFieldTable tbl = Make(Layout, out form);
        Assert.IsType<TextBox>(tbl.get("teName"));
        Assert.IsType<TableLayoutPanel>(tbl.get("tblInner"));
        Assert.IsType<Button>(tbl.MemberIndex["d"]);
        Assert.Null(tbl.get("nothing"));
        values_["checks:A"] = true;
        Assert.True(tbl.FillMembers());
        Assert.Equal("Ann", tbl.get("teName").Text);
        Assert.True((tbl.MemberIndex["checks:A"] as CheckBox).Checked);
        // FillMembers set the text and the checkbox from values_ yet raised no set event.
        Assert.Empty(sets_);
        // An empty layout makes Make return false.
        Assert.False(new DateFieldTable().Make(new TableLayoutFormat(), new TableLayoutPanel(), null));
    }

    [Fact]
    public void CancelledSetKeepsOldValueAndAcceptedSetStays()
    {
        Form form;
        DateFieldTable tbl = Make(Layout, out form);
        tbl.FillMembers();
        TextBox te = tbl.get("teName") as TextBox;
        CheckBox chk = tbl.MemberIndex["checks:A"] as CheckBox;
        te.Text = "Bob";
        tbl.CaptureText(te);
        chk.Checked = true;
        // The checkbox change is reported as 1, and both requests reach the handler even though it
        // cancels them.
        Assert.Equal(new[] { "name=Bob", "checks:A=1" }, sets_);
        // Cancelled, the text reverts to the filled value and the checkbox unchecks.
        Assert.Equal("Ann", te.Text);
        Assert.False(chk.Checked);
        accept_ = true;
        te.Text = "Bob";
        tbl.CaptureText(te);
        Assert.Equal("Bob", te.Text);
        // After an accepted set, the new text is what OldTextValue holds.
        Assert.Equal("Bob", tbl.OldTextValue(te));
    }

    [Fact]
    public void ButtonClickRaisesClickButtonAndStoresNewValue()
    {
        Form form;
        DateFieldTable tbl = Make(Layout, out form);
        // PerformClick raises Click only on a control that can be selected, which needs the form
        // shown.
        form.Show();
        tbl.FillMembers();
        List<string> clicks = new List<string>();
        tbl.ClickButtonMember += (s, e) =>
        {
            clicks.Add(e.Member + ":" + e.NewValue);
            // Both values are replaced and CancelFieldUpdate cleared, so the table passes each on
            // as a set request, which accept_ lets through.
            e.NewValue = e.Member == "d" ? (object)new DTime(new DateTime(2024, 5, 7)) : "y";
            e.CancelFieldUpdate = false;
        };
        accept_ = true;
        (tbl.MemberIndex["pick"] as Button).PerformClick();
        (tbl.MemberIndex["d"] as Button).PerformClick();
        // The old values handed in: pick's "x" from values_, and nothing for d, which has no
        // value.
        Assert.Equal(new[] { "pick:x", "d:" }, clicks);
        Assert.Equal(new[] { "pick=y", "d=7" }, sets_);
        // The accepted date shows on the button as month/day/year.
        Assert.Equal("05/07/2024", tbl.MemberIndex["d"].Text);
        (tbl.get("rbNo") as RadioButton).PerformClick();
        // A radio sends its items value, 2 for rbNo.
        Assert.Equal(new[] { "pick=y", "d=7", "yn=2" }, sets_);
        Assert.True((tbl.get("rbNo") as RadioButton).Checked);
        form.Close();
    }
}
