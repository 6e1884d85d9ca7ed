/*
 * Base user control for the find and replace views with two shared input handlers: one selects all
 * text when a field gets focus, the other replaces the selection with a symbol bound to a keyboard
 * shortcut.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Controls.FindReplace
{
    [NonLocalized]
    public class FindReplaceViewBase : UserControl
    {
        /// <summary>
        /// Handles both a TextBox sender and a ComboBox sender; for a combo box the editable text
        /// part is looked up by its template part name.
        /// </summary>
        protected void TextBoxSelectAll(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            textBox?.SelectAll(); // Could be null if the combo box isn't editable.

            // For some reason WPF doesn't simply select all when the combo box is focused...
            if (!(sender is ComboBox comboBox))
                return;

            textBox = comboBox.FindChild<TextBox>("PART_EditableTextBox");
            textBox?.SelectAll();
        }

        /// <summary>
        /// Despite the name, it inserts the symbol of whichever symbol shortcut matches first. For
        /// a combo box it takes the first TextBox in the visual tree.
        /// </summary>
        protected void insertNonBreakingSpaceOnKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox;

            if (sender is ComboBox comboBox)
                textBox = ExtensionMethods.FindVisualChild<TextBox>(comboBox);
            else
                textBox = sender as TextBox;

            if (textBox == null)
                return;

            var symbolShortcutItems = RentaZo.ApplicationFramework.CommandManager.Instance.CommandShortcutManager.CommandShortcutList.SymbolItems;

            foreach (var shortcutItem in symbolShortcutItems)
            {
                var modifier = shortcutItem.ShortcutKey.Modifiers.ToWpfModifers();
                var ctrlKey = shortcutItem.ShortcutKey.Key.ToWPFKey();

                // Every modifier of the shortcut must be held, but additional held modifiers do
                // not prevent a match.
                if (e.Key != ctrlKey || (Keyboard.Modifiers & modifier) != modifier)
                    continue;

                var position = textBox.SelectionStart;
                // A code point above 0xFFFF becomes a surrogate pair of two UTF-16 units.
                var symbolcharacter = shortcutItem.SymbolId > 0xFFFF ? char.ConvertFromUtf32(shortcutItem.SymbolId) : Convert.ToChar(shortcutItem.SymbolId).ToString();
                // Replaces the selection with the symbol: for text "abcd" with "c" selected (start
                // 2, length 1) and symbol "X", the result is "abXd" and the caret moves to 3, past
                // the symbol's full length.
                textBox.Text = $"{textBox.Text.Substring(0, position)}{symbolcharacter}{textBox.Text.Substring(position + textBox.SelectionLength)}";
                textBox.Select(position + symbolcharacter.Length, 0);
                // Marking the event handled keeps the key from being processed further, and the
                // loop stops at the first match.
                e.Handled = true;
                break;
            }
        }
    }
}
