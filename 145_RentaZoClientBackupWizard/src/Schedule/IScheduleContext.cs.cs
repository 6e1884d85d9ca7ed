using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
	/// <summary>
	/// Helps pass knowledge about current Context, i.e.
	/// - Used from ScheduleContext
	/// GUI specific elements should be added here, ShowAddScheduleDialog e.g. 
	/// </summary>
	internal interface IScheduleContext
	{
		/// <summary>
		/// callBackOnPrimary runs with the dialog's view model when the primary action is
		/// confirmed.
		/// </summary>
		Task ShowAddScheduleDialog(AddScheduleDialogViewModel viewModel, System.Action<AddScheduleDialogViewModel> callBackOnPrimary);

		Task<bool> ShowRentaZoIsRunningDialog();
	}
}
