/*
 * Shows the given strings as check boxes, each toggled by one click, and returns the checked ones
 * once the dialog has closed. OK and Cancel only set the dialog result, so the caller checks that
 * result before reading Values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Modal list of check boxes; Values are the checked items in list order.
    /// </summary>
    public class AskItemList : Form
    {
        CheckedListBox list_ = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public AskItemList(string[] items)
        {
            Text = "Select";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 400);
            list_.Items.AddRange(items);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.AddRange(new Control[] { list_, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public IEnumerable<string> Values
        {
            // Copied into a list when read, so the result doesn't follow later checks; the cast
            // holds because only the strings given are added.
            get { return list_.CheckedItems.Cast<string>().ToList(); }
        }
    }
}
