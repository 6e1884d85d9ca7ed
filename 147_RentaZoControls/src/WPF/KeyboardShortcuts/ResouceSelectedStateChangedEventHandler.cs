/*
 * Passes a shortcut view model and whether it is now selected.
 */
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    public delegate void ResouceSelectedStateChangedEventHandler(ShortcutViewModel shortcut, bool isSelected);
}
