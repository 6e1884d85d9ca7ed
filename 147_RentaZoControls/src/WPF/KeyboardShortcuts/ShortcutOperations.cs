/*
 * Notification without parameters that the shortcut resource changed.
 */
using RentaZo.Common.LightResources.KeyboardShortcuts;
namespace RentaZo.Controls.WPF.KeyboardShortcuts
{   
    public delegate void ShortcutResourceChangedEventHandler();
}
