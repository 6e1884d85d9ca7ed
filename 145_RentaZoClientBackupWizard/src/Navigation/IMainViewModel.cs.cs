using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Logic.Schedule;


namespace RentaZo.ClientBackup.Wizard.Navigation
{
	/// <summary>
	/// This is the interface the PagesViewModels can get the access.
	/// - current page
	/// - Backup/Restore, Logic holders
	/// - history store
	/// - IsBusy flag
	/// GUI specific elements should be added here, Navigation part e.g. 
	/// </summary>
	internal interface IMainViewModel
	{
		IHistoryStore HistoryStore { get; }

		/// <summary>
		/// Settable by pages to mark a long operation in progress.
		/// </summary>
		bool IsBusy { get; set; }

		/// <summary>
		/// Saved and cleared settings persist between wizard sessions.
		/// </summary>
		void SaveBackupSettings(BackupSettings backupSettings);

		void SaveRestoreSettings(RestoreSettings restoreSettings);

		void ClearBackupSettings();

		void ClearRestoreSettings();

		IScheduledBackupConfigStore GetScheduledBackupConfigStore();

		void NavigateToSchedule();

		void NavigateToBackup();

		void ShowOverlayGrid();

		void HideOverlayGrid();
	}
}
