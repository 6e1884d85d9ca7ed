/*
 * Code-behind for the welcome screen: outside the designer, it localizes its texts and then sets a
 * new TelemetrySettingsViewModel as its data context.
 */
namespace RentaZo.Project.Dialogs.TelemetrySettings {

	public partial class TelemetrySettingsWelcomeScreenView :System.Windows.Controls.UserControl {
		public TelemetrySettingsWelcomeScreenView() {
			InitializeComponent();
			
			if (Controls.WPFDesignHelper.IsDesigning()) {
				return;
			}
			Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			this.DataContext = new TelemetrySettingsViewModel();
		}
	}
}
