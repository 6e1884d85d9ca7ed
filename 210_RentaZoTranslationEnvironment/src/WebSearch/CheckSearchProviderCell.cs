/*
 * A DataGridView text box cell that holds a string value and is edited through
 * CheckSearchProviderControl. The grid reads EditType to decide which editing control to host when
 * the cell enters edit mode.
 */
using System.Windows.Forms;
using System;
using RentaZo.TranslationEnvironment.WebSearch;

namespace RentaZo.TranslationEnvironment.WebSearch
{
    public class CheckSearchProviderCell : DataGridViewTextBoxCell
    {
        public CheckSearchProviderCell() : base()
        {
        }

        public override Type ValueType
        {
            get
            {
                // The grid converts and formats the cell's value as a string.
                return typeof(String);
            }
        }

        public override Type EditType
        {
            get
            {
                // Return the type of the editing control that CheckSearchProviderCell uses.
                return typeof(CheckSearchProviderControl);
            }
        }
    }
}
