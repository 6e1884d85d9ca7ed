using System.Threading.Tasks;
using RentaZo.ClientBackup.Wizard.Schedule;
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;


namespace RentaZo.ClientBackup.Wizard.Backup
{
	/// <summary>
	/// Helps pass knowledge about current Context, i.e.
	/// - Creating new Schedule
	/// - Editing Backup
	/// GUI specific elements should be added here, ShowCustomizeDialog e.g. 
	/// </summary>
	internal interface IBackupScopeContext
    {
        /// <summary>
        /// Used from Backup
        /// </summary>
        /// <param name="filePath">File chosen path</param>
        /// <returns>true if user chose a location</returns>
        bool ShowSaveBackupFileDialog(string initialFilePath, out string filePath);

        /// <summary>
        /// Used from Backup
        /// </summary>
		Task<bool> ShowRentaZoIsRunningDialog();
		/// <summary>
		/// Synchronous here, unlike the schedule dialog context, which returns a Task.
		/// </summary>
		void ShowCustomizeDialog<TScope>(CustomizeViewModel<TScope> viewModel) where TScope : IScope<ScopeItem>;
        Task ShowBackUpReferenceResourcesDialog(BackupReferenceResourcesDialogViewModel viewModel);

        /// <summary>
        /// Used from either Backup or ScheduleContext
        /// </summary>
        /// <param name="viewModel">New ScheduleDialog could be created with this viewModel</param>
        void ShowAddScheduleDialog(AddScheduleDialogViewModel viewModel, System.Action<AddScheduleDialogViewModel> callBackOnPrimary);
    }
}
