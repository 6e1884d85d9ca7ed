using RentaZo.ClientBackup.Wizard.Common;


namespace RentaZo.ClientBackup.Wizard.Navigation
{
	/// <summary>
	/// This is the interface all PageViewModels should implement
	/// - BackupViewModel, BackupCreationViewModel, RestoreViewModel, ScheduleViewModel
	/// GUI specific elements maybe should be added here, PageCategory indicates the page e.g. 
	/// </summary>
	internal interface IPageViewModel : INavigationLifecycle
	{
		/// <summary>
		/// Lets navigation know which wizard section this page belongs to.
		/// </summary>
		PageCategory PageCategory { get; }
	}
}
