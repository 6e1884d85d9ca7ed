/*
 * Shows a WPF telemetry settings window whose texts are localized and whose view model is set only
 * outside the designer; the title area drags the window, and Continue closes it with a true dialog
 * result.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.TelemetrySettings
{
	public partial class TelemetrySettingsWindow : Window
	{
		public TelemetrySettingsWindow()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
				base.DataContext = new TelemetrySettingsViewModel();
			}
		}

		private void closeWindow(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void mouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		private void continueClicked(object sender, RoutedEventArgs e)
		{
			base.DialogResult = true;
		}
	}
}
