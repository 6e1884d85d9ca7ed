using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Derived from the public class System.Windows.Forms.DataGridViewColumn to support Multiline feature in DataGridViewCell.    
    /// </summary>
    public class DataGridViewMultilineTextBoxColumn : DataGridViewColumn
    {
        /// <summary>
        /// The property CellTemplate defined in the DataGridViewColumn Class is overridden.
        ///  <param name="value">the new value of the specified property which make sure that the Cell is of type MultiLineTextBoxCell</param>
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            // Setting a template that is not a multiline cell throws, which keeps the cast in
            // TextBoxCellTemplate valid.
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a MultiLineTextBoxCell.
                if (value != null && !(value is DataGridViewMultilineTextBoxCell))
                {
                    // Null is still allowed, so TextBoxCellTemplate can return null.
                    throw new InvalidCastException("Invalid cell type.");
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// This method returns the value of the CellTemplate property as an MultiLineTextBoxType cell.
        /// </summary>
        private DataGridViewMultilineTextBoxCell TextBoxCellTemplate
        {
            get
            {
                return (DataGridViewMultilineTextBoxCell)this.CellTemplate;
            }
        }
        /// <summary>
        /// This is the public Constructor for the DataGridViewMultilineTextBoxColumn.
        /// </summary>
        public DataGridViewMultilineTextBoxColumn()
            : base(new DataGridViewMultilineTextBoxCell())
        {
            // Empty.
        }
    }
}
