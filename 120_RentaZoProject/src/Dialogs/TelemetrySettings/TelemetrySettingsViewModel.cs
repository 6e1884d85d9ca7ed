/*
 * Holds the telemetry choice for the welcome screen, which creates this view model as its own data
 * context. EnabledState starts as Unanswered and raises a change notice on every set, so bound
 * controls refresh. ContinueCommand writes the serialized state into the shared
 * TelemetryCollectionSettings and saves it. The other two commands open web pages through
 * Process.Start.
 */
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using GalaSoft.MvvmLight.Command;
using System.Diagnostics;

namespace RentaZo.Project.Dialogs.TelemetrySettings {
	public class TelemetrySettingsViewModel :ViewModelBase {
		public RelayCommand LearnMoreCommand { get; private set;}
		public RelayCommand SeePrivacyPolicyCommand { get; private set;}
		public RelayCommand ContinueCommand { get; private set;}
		
		public TelemetrySettingsViewModel() {
			LearnMoreCommand = new RelayCommand(learnMoreHandler, () => true);
			SeePrivacyPolicyCommand = new RelayCommand(seePrivacyPolicyHandler, () => true);
			ContinueCommand = new RelayCommand(continueHandler, () => true);
			
			EnabledState = TelemetryCollectionEnabledState.Unanswered;
		}

		private TelemetryCollectionEnabledState enabledState;
		public TelemetryCollectionEnabledState EnabledState {
			get {
				return enabledState;
			}
			set
			{
				enabledState = value;
				RaisePropertyChanged(nameof(EnabledState));
			}
		}
		
		private void continueHandler() {
			// The field holds the value last set through EnabledState, so that is the choice that
			// gets stored.
			TelemetryCollectionSettings.Instance.EnabledState = TelemetryCollectionEnabledStateHelper.Serialize(enabledState);
			TelemetryCollectionSettings.Save();
		}

		private void learnMoreHandler() {
			Process.Start("https://www.vendor.example/services/customer-insights-program");
		}

		private void seePrivacyPolicyHandler() {
			Process.Start("https://www.vendor.example/legal/privacy-policy");
		}
	}
}
