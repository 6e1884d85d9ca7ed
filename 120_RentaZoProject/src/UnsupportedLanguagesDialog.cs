using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Tells the user that machine translation does not support some of the project's language pairs.
	/// </summary>
	public static class UnsupportedLanguagesDialog
	{
		private const string caption = "Unsupported languages";

		/// <summary>After the project is created: the warning only.</summary>
		public static void ShowWarning(string message)
		{
			MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>While settings are edited: OK keeps them, Cancel goes back to the editing.</summary>
		public static DialogResult ShowEdit(string message)
		{
			return MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
		}
	}
}
