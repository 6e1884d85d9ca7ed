/*
 * Passes a shortcut view model and a shortcut key; saveNeeded defaults to false.
 */
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    public delegate void ShortcutChangedEventHandler(ShortcutViewModel shortcutViewModel, 
                                                    ShortcutKey shortcut, 
                                                    bool saveNeeded = false);

}
