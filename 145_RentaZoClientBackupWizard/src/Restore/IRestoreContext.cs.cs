using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	/// <summary>
	/// Helps pass knowledge about current Context, i.e.
	/// - Restoring Backup
	/// GUI specific elements should be added here, ShowRestoreConflictsDialog e.g. 
	/// </summary>
	internal interface IRestoreContext
    {
		/// <summary>
		/// Returns false when no file was chosen, and then filePath should not be used.
		/// </summary>
		bool ShowOpenBackUpFileDialog(out string filePath);

		Task<bool> ShowRestoreConflictsDialog(RestoreConflictsDialogViewModel restoreConflictsDialogViewModel);

		Task<bool> ShowRentaZoIsRunningDialog();
		/// <summary>
		/// Returns a Task of bool so callers await the user's answer.
		/// </summary>
		Task<bool> ShowDetailsDialog(IEnumerable<string> items);

		Task ShowErrorDialog(string title, string message);
	}
}
