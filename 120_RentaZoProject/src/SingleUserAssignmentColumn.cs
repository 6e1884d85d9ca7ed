/*
 * A combo box column whose template cell is a SingleUserAssignmentCell; setting a template of any
 * other type throws InvalidCastException.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project
{
    public class SingleUserAssignmentColumn : DataGridViewComboBoxColumn
    {
        public SingleUserAssignmentColumn()
        {
            base.CellTemplate = new SingleUserAssignmentCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // Null and any subclass of SingleUserAssignmentCell pass.
                if (value != null && !typeof(SingleUserAssignmentCell).IsAssignableFrom(value.GetType()))
                    throw new InvalidCastException("Must be a SingleUserAssignmentCell");
                base.CellTemplate = value;
            }
        }
    }
}
