using System.Windows;
using System.Windows.Controls.Primitives;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// How the combobox shows itself, from editable down to plain text.
    /// </summary>
    public enum LowCostComboboxModesEnum
    {
        EditableComboboxMode,
        DropDownComboboxMode,
        MultipleAssignmentMode,
        TextBlockMode
    }
}
