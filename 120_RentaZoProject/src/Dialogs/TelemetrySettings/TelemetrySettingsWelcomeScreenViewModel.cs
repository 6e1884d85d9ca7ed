/*
 * Offers two commands that can always run; they open the program description page and the privacy
 * policy through Process.Start, which passes each address to the system's default handler.
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using System.Diagnostics;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project.Dialogs.TelemetrySettings {
	public class TelemetrySettingsWelcomeScreenViewModel :ViewModelBase {
		public RelayCommand LearnMoreCommand { get; private set;}
		public RelayCommand SeePrivacyPolicyCommand { get; private set;}
		
		public TelemetrySettingsWelcomeScreenViewModel() {
			LearnMoreCommand = new RelayCommand(learnMoreHandler, () => true);
			SeePrivacyPolicyCommand = new RelayCommand(seePrivacyPolicyHandler, () => true);
		}

		private void learnMoreHandler() {
			Process.Start("https://www.vendor.example/services/customer-insights-program");
		}

		private void seePrivacyPolicyHandler() {
			Process.Start("https://www.vendor.example/legal/privacy-policy");
		}
	}
}
