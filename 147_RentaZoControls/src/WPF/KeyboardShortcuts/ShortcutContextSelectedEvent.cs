/*
 * Passes a shortcut context id and whether it is selected.
 */
namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    public delegate void ShortcutContextSelectedChangedEventHandler(string contextId, bool isSelected);
}
