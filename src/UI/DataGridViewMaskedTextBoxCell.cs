/*
 * Implements a grid cell and matching column that edit strings through
 * DataGridViewMaskedTextBoxControl while each cell holds a Mask string. The mask lives on the
 * column's template cell; the column's Mask setter writes it to the template and to every row's
 * cell in this column, and both Clone overrides carry it over. When editing starts, the cell loads
 * its value, or an empty string for null or DBNull, into the editor. When editing ends, a
 * MaskedTextBox editor has its undo buffer cleared before detaching.
 */
using System;

namespace UI
{
    using System;
    using System.Windows.Forms;

    public class DataGridViewMaskedTextBoxCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Mask text of this cell; Clone copies it and the column's Mask setter replaces it.
        /// </summary>
        private string mask_ = "";

        public DataGridViewMaskedTextBoxCell()
        {
        }

        public override void InitializeEditingControl(int rowIndex, object
            initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue,
                dataGridViewCellStyle);
            DataGridViewMaskedTextBoxControl ctl =
                DataGridView.EditingControl as DataGridViewMaskedTextBoxControl;
            // A null result means the active editor is not a DataGridViewMaskedTextBoxControl, and
            // the text is then left as the base class set it.
            if (ctl != null)
            {
                // DBNull and null fall back to the empty default; every other value is cast to
                // string and must be one.
                if (Value == null || Value is DBNull)
                    ctl.Text = (string)DefaultNewRowValue;
                else
                    ctl.Text = (string)Value;
            }
        }

        public override Type EditType
        {
            get
            {
                // Return the type of the editing contol that
                // this cell uses.
                return typeof(DataGridViewMaskedTextBoxControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // Return the type of the value that this cell contains.
                return typeof(string);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                // Use an empty string as the default value.
                return "";
            }
        }

        public string Mask
        {
            get
            {
                return mask_;
            }
            set
            {
                mask_ = value;
            }
        }

        /// <summary>
        /// The base Clone knows nothing of Mask, so it is copied explicitly; cells the grid makes
        /// from the template would otherwise start with an empty mask.
        /// </summary>
        public override object Clone()
        {
            DataGridViewMaskedTextBoxCell cell =
                base.Clone() as DataGridViewMaskedTextBoxCell;

            cell.Mask = Mask;

            return cell;
        }

        public override void DetachEditingControl()
        {
            DataGridView dataGridView = DataGridView;

            // Throws unless the cell is in a grid that currently has an editor.
            if (dataGridView == null || dataGridView.EditingControl == null)
            {
                throw new InvalidOperationException();
            }


            // The grid hands the same editor from cell to cell, so clearing the undo history keeps
            // an undo from restoring this cell's text elsewhere.
            MaskedTextBox ctl =
                DataGridView.EditingControl as MaskedTextBox;
            if (ctl != null)
            {
                ctl.ClearUndo();
            }

            base.DetachEditingControl();
        }


    }

    public class DataGridViewMaskedTextBoxColumn : DataGridViewColumn
    {
        /// <summary>
        /// A fresh cell passed to the base constructor becomes this column's template.
        /// </summary>
        public DataGridViewMaskedTextBoxColumn()
            : base(new DataGridViewMaskedTextBoxCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            // Null is accepted; otherwise the runtime type of the value must be one that
            // DataGridViewMaskedTextBoxCell is assignable to.
            set
            {
                // Ensure that the cell used for the template is a DataGridViewMaskedTextBoxCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(DataGridViewMaskedTextBoxCell)))
                {
                    throw new InvalidCastException("Must be a DataGridViewMaskedTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }

        public override object Clone()
        {
            DataGridViewMaskedTextBoxColumn col = (DataGridViewMaskedTextBoxColumn)
                base.Clone();

            col.Mask = Mask;
            // The Mask setter runs on the clone while it has no grid, so it only touches the
            // clone's template, which is then replaced by a clone of this template that already
            // carries the mask.
            col.CellTemplate = (DataGridViewMaskedTextBoxCell)
                CellTemplate.Clone();
            return col;
        }
        private DataGridViewMaskedTextBoxCell MaskedTextCellTemplate
        {
            get
            {
                // Null when no template is set; InvalidCastException if the template is a
                // different cell type.
                return (DataGridViewMaskedTextBoxCell)CellTemplate;
            }
        }

        public string Mask
        {
            get
            {
                if (MaskedTextCellTemplate == null)
                {
                    throw new InvalidOperationException("DataGridViewColumn: CellTemplate required");
                }
                return MaskedTextCellTemplate.Mask;
            }
            set
            {
                // Assigning the same mask returns early and avoids visiting every row.
                if (Mask != value)
                {
                    MaskedTextCellTemplate.Mask = value;
                    if (DataGridView != null)
                    {
                        // Update mask for all row cells
                        DataGridViewRowCollection rows = DataGridView.Rows;
                        int rowCount = rows.Count;
                        for (int row = 0; row < rowCount; ++row)
                        {
                            // SharedRow gets the row without unsharing it; cells shared among rows
                            // are updated once through the shared instance, and Index selects this
                            // column.
                            DataGridViewMaskedTextBoxCell cell =
                                rows.SharedRow(row).Cells[Index] as DataGridViewMaskedTextBoxCell;
                            // Cells in this column that are not DataGridViewMaskedTextBoxCell keep
                            // their own mask.
                            if (cell != null)
                            {
                                cell.Mask = value;
                            }
                        }
                    }
                }
            }
        }
    }
}
