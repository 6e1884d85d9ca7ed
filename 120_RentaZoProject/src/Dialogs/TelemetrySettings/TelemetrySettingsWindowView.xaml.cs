/*
 * Hosts the telemetry opt-in flow in a window. The window puts one of three screens, built in
 * advance, into mainUserControl according to the view model's WindowState. The constructor creates
 * the view model, subscribes to its two footer events and sets it as DataContext before it builds
 * the screens. The footer handlers then do each step: they save the telemetry choice, send or
 * decline the demographic answers, move WindowState on and show the matching screen, or close the
 * window.
 */
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.Dialogs.DemographicTelemetry;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.TelemetrySettings {
	
	public partial class TelemetrySettingsWindowView :System.Windows.Window {
		TelemetrySettingsWelcomeScreenView welcomeScreen;
		TelemetrySettingsThankYouScreenView thankYouScreen;
		DemographicTelemetryControl demoghraphyScreen;

		TelemetrySettingsWindowViewModel ViewModel => DataContext as TelemetrySettingsWindowViewModel;

		public TelemetrySettingsWindowView(int displayedCountInCurrentVersion, Common.Telemetry.Configuration.TelemetryCollectionEnabledState enabledState) {
			InitializeComponent();
			var vm = new TelemetrySettingsWindowViewModel(displayedCountInCurrentVersion, enabledState);
			vm.FooterButtonPressed += onFooterButtonPressed;
			vm.FooterLinkPressed += onFooterLinkPressed;
			DataContext = vm;
			
			// This must run after DataContext is set, because createDemoghraphyScreen reads
			// ViewModel, which is null until then.
			createScreens();
			
			// In the designer the window stops here, so no texts are localized and no screen is
			// placed.
			if (Controls.WPFDesignHelper.IsDesigning()) {
				return;
			}
			
			Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			setMainUserControl();
		}

		private void createScreens() {
			createWelcomeScreen();
			createDemoghraphyScreen();
			createThankYouScreen();
		}

		private void createWelcomeScreen() {
			welcomeScreen = new TelemetrySettingsWelcomeScreenView();
		}

		private void createDemoghraphyScreen() {
			demoghraphyScreen = new DemographicTelemetryControl(ViewModel.DemographicTelemetryViewModel);
		}

		private void createThankYouScreen() {
			thankYouScreen = new TelemetrySettingsThankYouScreenView();
		}

		/// <summary>
		/// Any state other than the three known values throws, so a new state needs a case here and
		/// in the view model's switches.
		/// </summary>
		private void setMainUserControl() {
			switch (ViewModel.WindowState) {
				case TelemetrySettingsWindowViewState.Welcome:
					mainUserControl.Content = welcomeScreen;
					break;
				case TelemetrySettingsWindowViewState.Demoghraphy:
					mainUserControl.Content = demoghraphyScreen;
					break;
				case TelemetrySettingsWindowViewState.ThankYou:
					mainUserControl.Content = thankYouScreen;
					break;
				default:
					throw new System.Exception("Not implemented");
			}
		}

		private void onFooterButtonPressed() {
			switch (ViewModel.WindowState) {
				case TelemetrySettingsWindowViewState.Welcome:
					ViewModel.WindowState = TelemetrySettingsWindowViewState.Demoghraphy;
					// Accepting on the welcome screen stores Enabled and saves it before the
					// demographics screen appears, so the opt-in holds even if that screen is then
					// skipped.
					TelemetryCollectionSettings.Instance.EnabledState = Common.Telemetry.Configuration.TelemetryCollectionEnabledStateHelper.Serialize(Common.Telemetry.Configuration.TelemetryCollectionEnabledState.Enabled);
					TelemetryCollectionSettings.Save();
					setMainUserControl();
					break;
				case TelemetrySettingsWindowViewState.Demoghraphy:
					// Sends the demographic answers first, then moves on to the thank-you screen.
					ViewModel.DemographicTelemetryViewModel.SendCommand.Execute(null);
					ViewModel.WindowState = TelemetrySettingsWindowViewState.ThankYou;
					setMainUserControl();
					break;
				case TelemetrySettingsWindowViewState.ThankYou:
				default:
					throw new System.Exception("Not implemented");
			}
		}

		private void onFooterLinkPressed() {
			switch (ViewModel.WindowState) {
				case TelemetrySettingsWindowViewState.Welcome:
					// Disabled is stored only when the display count passed in is 2 or more;
					// otherwise the window just closes and the stored state stays as it was.
					if ((DataContext as TelemetrySettingsWindowViewModel).DontShowOptInAgain) {
						TelemetryCollectionSettings.Instance.EnabledState = Common.Telemetry.Configuration.TelemetryCollectionEnabledStateHelper.Serialize(Common.Telemetry.Configuration.TelemetryCollectionEnabledState.Disabled);
						TelemetryCollectionSettings.Save();
					}
					Close();
					break;
				case TelemetrySettingsWindowViewState.Demoghraphy:
					ViewModel.DemographicTelemetryViewModel.DontWantToAnswerCommand.Execute(null);
					Close();
					break;
				case TelemetrySettingsWindowViewState.ThankYou:
					Close();
					break;
				default:
					throw new System.Exception("Not implemented");
			}
		}
		
		private void onMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			DragMove();
		}
		
	}
}
