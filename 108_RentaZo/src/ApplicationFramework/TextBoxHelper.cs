using System;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Contains textbox-related helper functions.
	/// </summary>
	public static class TextBoxHelper
	{
		/// <summary>
		/// All callers share one saved state, so a second save replaces the first, whichever box it
		/// came from.
		/// </summary>
		private static int selStart = -1;
		private static int selLength = -1;
		private static TextBoxBase textBox = null;
		/// <summary>
		/// The two flags are separate, but both saves write the same textBox and selStart.
		/// </summary>
		private static bool saveSelectionStartCalled = false;
		private static bool saveSelectionCalled = false;

		/// <summary>
		/// Saves the selection start index of the specified TextBox
		/// so that it can be restored later by RestoreSelectionStart.
		/// Useful when the text is to be replaced.
		/// </summary>
		/// <param name="tb">TextBox</param>
		public static void SaveSelectionStart(TextBoxBase tb) {
			textBox = tb;
			selStart = tb.SelectionStart;
			saveSelectionStartCalled = true;
		}

		/// <summary>
		/// Restores the selection start to where it was last saved when
		/// SaveSelectionStart was called.
		/// </summary>
		public static void RestoreSelectionStart() {
			RestoreSelectionStart(0);
		}

		/// <summary>
		/// Restores the selection start to where it was last saved when
		/// SaveSelectionStart was called.
		/// </summary>
		/// <param name="offset">offset distance from the saved starting point</param>
		public static void RestoreSelectionStart(int offset) {
			// Each save allows exactly one restore; the flag is cleared afterwards.
			if (!saveSelectionStartCalled)
				throw new InvalidOperationException("Selection start has not been saved yet.");
			// The offset lets a caller move the caret past text it inserted or removed.
			textBox.SelectionStart = selStart + offset;
			saveSelectionStartCalled = false;
		}

		/// <summary>
		/// Saves the selection of the specified TextBox so that it can be
		/// restored later by RestoreSelection.
		/// </summary>
		/// <param name="tb">TextBox</param>
		public static void SaveSelection(TextBoxBase tb) {
			textBox = tb;
			selStart = tb.SelectionStart;
			selLength = tb.SelectionLength;
			saveSelectionCalled = true;
		}

		/// <summary>
		/// Restores the selection of the specified TextBox to where
		/// it was last saved when SaveSelection was called.
		/// </summary>
		public static void RestoreSelection() {
			// Each save allows exactly one restore, and selLength is used only here.
			if (!saveSelectionCalled)
				throw new InvalidOperationException("Selection has not been saved yet.");
			textBox.SelectionStart = selStart;
			textBox.SelectionLength = selLength;
			saveSelectionCalled = false;
		}
	}
}
