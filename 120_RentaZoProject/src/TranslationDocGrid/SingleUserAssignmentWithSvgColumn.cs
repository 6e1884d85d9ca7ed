/*
 * A single-assignment column whose template is a SingleUserAssignmentWithSvgCell, set after the
 * base constructor has installed its SingleUserAssignmentCell.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Project.TranslationDocGrid
{
    public class SingleUserAssignmentWithSvgColumn : SingleUserAssignmentColumn
    {
        public SingleUserAssignmentWithSvgColumn()
        {
            base.CellTemplate = new SingleUserAssignmentWithSvgCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // Other cell types are refused with InvalidCastException, and the base setter then
                // applies its own check as well.
                if (value != null && !typeof(SingleUserAssignmentWithSvgCell).IsAssignableFrom(value.GetType()))
                    throw new InvalidCastException("Must be SingleUserAssignmentWithSvgCell");
                base.CellTemplate = value;
            }
        }
    }
}
