using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.DemographicTelemetry
{
	/// <summary>
	/// The demography screen of the telemetry settings window, bound to its view model (in no part; written from
	/// TelemetrySettingsWindowView's call; like the window's other screens, its markup is not in the first commit).
	/// </summary>
	public class DemographicTelemetryControl : UserControl
	{
		public DemographicTelemetryControl(DemographicTelemetryViewModel viewModel)
		{
			DataContext = viewModel;
		}
	}
}
