/*
 * Filters keyboard input for file names. OnKeyDown cleans clipboard text with
 * TextTools.RemoveInvalidChars on paste shortcuts and returns true for paste, copy and cut
 * shortcuts, while OnKeyPress swallows keys that convert to an excluded character or to a name
 * that is not one character long.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Bridarix.Utils;

namespace RentaZo.Controls.WPF.Common
{
    // ReSharper disable once InconsistentNaming
    public class FilenameFilter
    {
        public static bool OnKeyDown(KeyEventArgs e)
        {
            bool isCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            bool isShift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

            // The cleaned text replaces the clipboard content, so the paste that follows inserts
            // it. If nothing is left, the clipboard is cleared and false is returned, as it also
            // is when the clipboard holds no text. Ctrl+Shift+V lands here too, since only the
            // Control bit is tested.
            if ((isCtrl && e.Key == Key.V) || (isShift && e.Key == Key.Insert)) // Cntrl + V or SHIFT + INSERT
            {
                if (Clipboard.ContainsText())
                {
                    string text = Clipboard.GetText();
                    text = TextTools.RemoveInvalidChars(text);
                    if (string.IsNullOrEmpty(text))
                    {
                        Clipboard.Clear();
                    }
                    else 
                    { 
                        Clipboard.SetText(text);
                        return true;
                    }
                }
            }
            else if (isCtrl && e.Key == Key.C || isCtrl && e.Key == Key.Insert)// Cntrl + C or Cntrl + INSERT
            {
                return true;
            }
            else if (isCtrl && e.Key == Key.X || isShift && e.Key == Key.Delete)// Cntrl + X or Shift + Delete
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false on every path and acts only through e.Handled; with allowKey true,
        /// single-character keys pass unchanged.
        /// </summary>
        public static bool OnKeyPress(bool allowKey, KeyEventArgs e)
        {
            KeyConverter kConv = new KeyConverter();

            var str = kConv.ConvertToString(e.Key);
            if (str == null || str.Length != 1)
            {
                e.Handled = true;
                return false;
            }

            var key = str.ToCharArray()[0];
            if (allowKey == false && TextTools.ExcludedCharsFromPath.Contains(key) && key != 8 /* backspace */)
            {
                e.Handled = true;
            }

            return false;
        }
    }
}
