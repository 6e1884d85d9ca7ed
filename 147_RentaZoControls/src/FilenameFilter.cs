using System;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
	/// <summary>
	/// Keeps the characters a file name may not hold out of a Windows Forms text box (written from its callers,
	/// BasicResourcePropertyForm and PlaceholderControl, in the form of Bridarix.Utils.GUI.PathFilter, with the
	/// directory separators blocked too).
	/// </summary>
	public class FilenameFilter
	{
		/// <summary>
		/// A paste (Ctrl+V, Shift+Insert) puts the clipboard text back without the invalid characters; true for
		/// paste, copy and cut shortcuts, which the key press filter then lets through.
		/// </summary>
		public static bool OnKeyDown(KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.V || e.Shift && e.KeyCode == Keys.Insert)
			{
				if (!Clipboard.ContainsText())
					return false;
				string text = TextTools.RemoveInvalidChars(Clipboard.GetText());
				if (string.IsNullOrEmpty(text))
				{
					Clipboard.Clear();
					return false;
				}
				Clipboard.SetText(text);
				return true;
			}
			return Bridarix.Utils.GUI.PathFilter.OnKeyDown(e);
		}

		/// <summary>
		/// Unless the key down allowed it, a character a file name may not hold is swallowed (backspace stays usable).
		/// </summary>
		public static bool OnKeyPress(bool allowKey, KeyPressEventArgs e)
		{
			if (!allowKey && Array.IndexOf(TextTools.ExcludedCharsFromPath, e.KeyChar) >= 0 && e.KeyChar != 8)
				e.Handled = true;
			return false;
		}
	}
}
