using System;
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Small modal dialog: one input control above OK and Cancel.
    /// </summary>
    public class AskDialog : Form
    {
        public AskDialog(Control input, string caption)
        {
            base.Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(320, 70);
            input.SetBounds(8, 8, 304, 20);
            input.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(156, 40, 75, 23);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(237, 40, 75, 23);
            Controls.AddRange(new Control[] { input, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }

    /// <summary>
    /// Asks a date; with UseEmpty the date can be left out (Date and Value are then null).
    /// </summary>
    public class AskDate : AskDialog
    {
        DateTimePicker picker_;

        public AskDate() : this(new DateTimePicker())
        {
        }

        AskDate(DateTimePicker picker) : base(picker, "Date")
        {
            picker_ = picker;
            picker_.Format = DateTimePickerFormat.Custom;
            picker_.CustomFormat = "MM/dd/yyyy";
        }

        public bool UseEmpty { get { return picker_.ShowCheckBox; } set { picker_.ShowCheckBox = value; } }

        public DateTime? Value
        {
            get { return UseEmpty && !picker_.Checked ? (DateTime?)null : picker_.Value.Date; }
            set
            {
                picker_.Checked = value != null;
                if (value != null)
                    picker_.Value = value.Value;
            }
        }

        public DTime Date
        {
            get { return Value == null ? null : new DTime(Value.Value); }
            set { Value = value == null ? (DateTime?)null : value.Date; }
        }
    }

    /// <summary>
    /// Picks one of the items or takes typed text.
    /// </summary>
    public class AskItem : AskDialog
    {
        ComboBox box_;

        public AskItem(string[] items) : this(new ComboBox(), items)
        {
        }

        AskItem(ComboBox box, string[] items) : base(box, "Select")
        {
            box_ = box;
            box_.Items.AddRange(items);
        }

        public string Value { get { return box_.Text; } set { box_.Text = value; } }
    }

    /// <summary>
    /// Asks one line of text; Text is the starting text (not the caption), Value the answer.
    /// </summary>
    public class AskText : AskDialog
    {
        TextBox box_;

        public AskText() : this(new TextBox())
        {
        }

        AskText(TextBox box) : base(box, "Value")
        {
            box_ = box;
        }

        public new string Text { get { return box_.Text; } set { box_.Text = value; } }

        public string Value { get { return box_.Text; } }
    }
}
