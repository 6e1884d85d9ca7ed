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
        TextBlockMode,
        // 120's server translations tab (document and division rows) by its role combos' states: a user picked from
        // the list (or the list's add-people item), several users on the selected rows, and a read-only role.
        SpecificUser = EditableComboboxMode, AddNewUser = EditableComboboxMode,
        EmptyEnabled = MultipleAssignmentMode, NoChange = MultipleAssignmentMode,
        NoChangeWithUnassign = DropDownComboboxMode,
        EmptyDisabled = TextBlockMode, View = TextBlockMode
    }
}
