// Written for this build from its one caller (ListBoxQuickFindLogic.onPreviewKeyDown, which turns
// the pressed key into the character it adds to the quick-find text): the first commit holds none.
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Common
{
    internal static class KeyEventUtility
    {
        /// <summary>
        /// The character a key types: letters (upper case with Shift or Caps Lock), digits of the
        /// main row and the number pad, and space; '\0' for any other key.
        /// </summary>
        public static char GetCharFromKey(Key key)
        {
            if (key >= Key.A && key <= Key.Z)
            {
                bool upper = (Keyboard.Modifiers & ModifierKeys.Shift) != 0 ^ Keyboard.IsKeyToggled(Key.CapsLock);
                char c = (char)('a' + (key - Key.A));
                return upper ? char.ToUpperInvariant(c) : c;
            }
            if (key >= Key.D0 && key <= Key.D9)
                return (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return (char)('0' + (key - Key.NumPad0));
            if (key == Key.Space)
                return ' ';
            return '\0';
        }
    }
}
