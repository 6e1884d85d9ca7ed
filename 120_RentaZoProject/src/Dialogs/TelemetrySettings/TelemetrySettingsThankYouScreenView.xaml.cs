/*
 * Code-behind for the thank-you screen: after loading its XAML, it fills in localized texts,
 * except in the designer.
 */
namespace RentaZo.Project.Dialogs.TelemetrySettings {
	public partial class TelemetrySettingsThankYouScreenView :System.Windows.Controls.UserControl {
		public TelemetrySettingsThankYouScreenView() {
			InitializeComponent();

			if (Controls.WPFDesignHelper.IsDesigning()) {
				return;
			}

			Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}
	}
}
