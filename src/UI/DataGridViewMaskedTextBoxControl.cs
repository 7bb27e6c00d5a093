/*
 * Lets a grid cell's text be edited in a MaskedTextBox. The grid sets the formatted value and cell
 * style before an edit and reads Text back as the cell's value. Each text change marks the current
 * cell dirty so that the grid commits the new text.
 */
using System;
using System.Windows.Forms;

namespace UI
{
    /// <summary>
    /// Editing control of the masked text cells: a MaskedTextBox that hands its text to the grid.
    /// </summary>
    public class DataGridViewMaskedTextBoxControl : MaskedTextBox, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        public Cursor EditingPanelCursor { get { return Cursor; } }
        public bool RepositionEditingControlOnValueChange { get { return false; } }

        public object EditingControlFormattedValue
        {
            get { return Text; }
            // A value that is not a string is set as null.
            set { Text = value as string; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Text;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle style)
        {
            Font = style.Font;
            ForeColor = style.ForeColor;
            BackColor = style.BackColor;
        }

        /// <summary>
        /// Keys that move inside the text stay with the box.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops Shift and Control, so Shift+Left, which extends the
            // selection, also stays in the box.
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    // Every other key, Up and Down included, goes to the grid when the grid asks
                    // for it, and to the box otherwise.
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                SelectAll();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Flags the edit first and then marks the current cell dirty, so the grid takes Text
            // as the new value; with no grid attached only the flag is set.
            EditingControlValueChanged = true;
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(e);
        }
    }

    public class DataGridViewDateTextBoxControl : DataGridViewMaskedTextBoxControl
    {
    }
}
