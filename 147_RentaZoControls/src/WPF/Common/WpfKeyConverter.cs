using System.Windows.Input;
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Turns a shortcut's keys (Windows Forms key values) into WPF keys and modifiers and back (in no part of the first commit;
    /// written from its callers, the find/replace views and the shortcut editor).
    /// </summary>
    public static class WpfKeyConverter
    {
        public static Key ToWPFKey(this Keys key)
        {
            return KeyInterop.KeyFromVirtualKey((int)(key & Keys.KeyCode));
        }

        public static ModifierKeys ToWpfModifers(this Keys modifiers)
        {
            ModifierKeys result = ModifierKeys.None;
            if ((modifiers & Keys.Control) != 0) result |= ModifierKeys.Control;
            if ((modifiers & Keys.Shift) != 0) result |= ModifierKeys.Shift;
            if ((modifiers & Keys.Alt) != 0) result |= ModifierKeys.Alt;
            return result;
        }
        public static ShortcutKey ToShortcutKey(this Key key, ModifierKeys modifiers)
        {
            Keys result = Keys.None;
            if ((modifiers & ModifierKeys.Control) != 0) result |= Keys.Control;
            if ((modifiers & ModifierKeys.Shift) != 0) result |= Keys.Shift;
            if ((modifiers & ModifierKeys.Alt) != 0) result |= Keys.Alt;
            return new ShortcutKey((Keys)KeyInterop.VirtualKeyFromKey(key), result);
        }
    }
}
