namespace Bridarix.Utils.GUI
{
    using System;
    using System.Windows.Forms;
    using System.Linq;
    using System.IO;

    /// <summary>
    /// This class filters all keyboard and mouse evnets, and sets their
    /// visibilty off the filesystem path controls. It removes the 
    /// containing invalid characters of file and directory.
    /// And it disables the directory separator.
    /// It only allow the overdrive of the directory separator. This
    /// is manager by a bool.
    /// </summary>
    public class PathFilter
    {
        /// <summary>
        /// Filter an on key down event.
        /// </summary>
        /// <param name="e">The key event</param>
        /// <returns>True if the event should not handled by the user</returns>
        public static bool OnKeyDown(KeyEventArgs e)
        {
            // && binds tighter than ||, so each pair is one shortcut: Ctrl+V or Shift+Insert for
            // paste. The clipboard itself is rewritten with the filtered text, so the filtered
            // version stays on it afterwards.
            if (e.Control && e.KeyCode == Keys.V || e.Shift && e.KeyCode == Keys.Insert)
            {
                if (Clipboard.ContainsText())
                {
                    string text = Clipboard.GetText();
                    text = TextTools.RemoveInvalidCharsExpectDirectorySeparator(text);

                    if (string.IsNullOrEmpty(text))
                    {
                        // Nothing remained after filtering, so the clipboard is emptied and the
                        // method falls through to return false.
                        Clipboard.Clear();
                    }
                    else
                    {
                        Clipboard.SetText(text);
                        return true;
                    }
                }
            }
            else if (e.Control && e.KeyCode == Keys.C || e.Control && e.KeyCode == Keys.Insert)
            {
                // Ctrl+C and Ctrl+Insert (copy), like Ctrl+X and Shift+Delete (cut) below, always
                // return true.
                return true;
            }
            else if (e.Control && e.KeyCode == Keys.X || e.Shift && e.KeyCode == Keys.Delete)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Filter function of a keypress event.
        /// </summary>
        /// <param name="allowKey">The allowKey to allow the directory 
        /// separators</param>
        /// <param name="e">The key event</param>
        /// <returns>True if the event should not get the user</returns>
        public static bool OnKeyPress(bool allowKey, KeyPressEventArgs e)
        {
            if (!allowKey)
            {
                // The directory separator is taken out of the excluded set, so it is never blocked
                // here. 8 is backspace, which stays usable. With allowKey true nothing is
                // filtered.
                if (Array.IndexOf(
                    TextTools.ExcludedCharsFromPath.Except(new char[] { Path.DirectorySeparatorChar }).ToArray(), 
                    e.KeyChar) >= 0 && e.KeyChar != 8)
                {
                    e.Handled = true;
                }
            }
            return false;
        }
    }
}
