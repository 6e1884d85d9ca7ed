/*
 * A combo box column whose cells are MultipleUserAssignmentCell, refusing a template cell of any
 * other type.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project
{
    public class MultipleUserAssignmentColumn : DataGridViewComboBoxColumn
    {
        public MultipleUserAssignmentColumn()
        {
            base.CellTemplate = new MultipleUserAssignmentCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // Null passes the check, and subclasses of MultipleUserAssignmentCell are
                // accepted.
                if (value != null && !typeof(MultipleUserAssignmentCell).IsAssignableFrom(value.GetType()))
                    throw new InvalidCastException("Must be a MultipleUserAssignmentCell");
                base.CellTemplate = value;
            }
        }
    }
}
