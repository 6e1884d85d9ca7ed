using System.Threading.Tasks;

using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;


namespace RentaZo.ClientBackup.Wizard.Schedule
{
	/// <summary>
	/// Helps pass knowledge about Context, i.e.
	/// - used from AddScheduleDialogViewModel
	/// GUI specific elements should be added here, ShowCustomizeDialog e.g. 
	/// </summary>
	internal interface IAddScheduleDialogContext
    {
        /// <summary>
        /// This is used when adding a new Schedule
        /// </summary>
        /// <param name="filePath">File chosen path</param>
        /// <returns>true if user chose a location</returns>
        bool ShowSaveBackupFileDialog(string initialFilePath, out string filePath);
		/// <summary>
		/// Async variant of the backup context's customize call, so the add schedule dialog can
		/// await the user.
		/// </summary>
		Task ShowCustomizeDialog<TScope>(CustomizeViewModel<TScope> viewModel) where TScope : IScope<ScopeItem>;
		Task ShowBackUpReferenceResourcesDialog(BackupReferenceResourcesDialogViewModel viewModel);
	}
}
