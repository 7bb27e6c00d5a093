/*
 * Shows the comments dictionary filtered to one comment type, chosen in a drop-down list placed in
 * the form's first layout row. Changing the choice reloads the dictionary. LoadQuery builds the
 * select for the chosen type, and InitValues writes that type's number into new rows so they match
 * the current filter.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using CMN;
using MySql.Data.MySqlClient;
using DataModel;

using DD = Logs;
using CommentType = DataModel.Comment.Type;



namespace UI
{
    public class CommentsForm : DictionaryForm
    {
        private ComboBox cobTypes_ = null;

        public CommentsForm(TableFormat f)
            : base(f, DBUtils.OpenConnection)
        {
            cobTypes_ = new ComboBox();
            cobTypes_.DropDownStyle = ComboBoxStyle.DropDownList;
            cobTypes_.Dock = DockStyle.Fill;
            cobTypes_.ValueMember = "Key";
            cobTypes_.DisplayMember = "Value";
            foreach (KeyValuePair<CommentType, string> c in Comment.Types)
            {
                cobTypes_.Items.Add(c);
            }
            // Comment.Types needs at least one entry for index 0 to exist; the handler is attached
            // after this line, so setting the first selection here does not trigger a reload.
            cobTypes_.SelectedIndex = 0;
            cobTypes_.SelectedIndexChanged += new EventHandler(cobTypes__changed);

            base.TableLayout.Controls.Add(cobTypes_, 0, 0);
            // AutoSize lets the first row take only the combo's height.
            base.TableLayout.RowStyles[0].SizeType = SizeType.AutoSize;
        }

        private void cobTypes__changed(object sender, EventArgs e)
        {
            RefreshDictionary();
        }

        protected override string LoadQuery(TableFormat format)
        {
            // SelectedItem is one of the KeyValuePair entries added in the constructor; the
            // DropDownList style and the initial index keep an item selected.
            KeyValuePair<CommentType, string> type = (KeyValuePair<CommentType, string>)cobTypes_.SelectedItem;

            // The enum key is written as its integer, so a key whose value is 2 gives "select *
            // from <table> where type= 2".
            return string.Format("select * from {0} where type= {1}", format.Name, (int)type.Key);
        }

        public override void InitValues(int row)
        {
            KeyValuePair<CommentType, string> type = (KeyValuePair<CommentType, string>)cobTypes_.SelectedItem;
            base.Grid.Rows[row].Cells["type"].Value = (int)type.Key;
        }
    }
}
