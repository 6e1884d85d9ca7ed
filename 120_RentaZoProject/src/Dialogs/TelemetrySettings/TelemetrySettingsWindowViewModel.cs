/*
 * Drives the telemetry opt-in window as a three-state flow: Welcome, Demoghraphy and ThankYou.
 * WindowState is the single state value. Setting it raises a change notice, and this view model's
 * own handler then raises notices for every title, text and visibility property derived from it.
 * The footer commands do no work themselves: they raise FooterButtonPressed or FooterLinkPressed,
 * and the window code-behind performs the step and moves WindowState on. If the state passed in is
 * already Enabled, the flow starts at Demoghraphy, and welcomeScreenSkipped changes the title and
 * the thank-you text.
 */
using RentaZo.Common;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.Dialogs.DemographicTelemetry;
using System;
using System.ComponentModel;
using System.Diagnostics;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project.Dialogs.TelemetrySettings {
	public class TelemetrySettingsWindowViewModel :ViewModelBase {
		
		public DemographicTelemetryViewModel DemographicTelemetryViewModel { get; } = new DemographicTelemetryViewModel();

		private int displayedCountInCurrentVersion;
		/// <summary>
		/// True when the count passed in is 2 or more: 2 gives true and 1 gives false. It picks the
		/// welcome link text and decides whether declining on the welcome screen is stored.
		/// </summary>
		public bool DontShowOptInAgain => displayedCountInCurrentVersion >= 2;
		public RelayCommand LearnMoreCommand { get; private set; }
		
		private TelemetrySettingsWindowViewState windowState;
		public TelemetrySettingsWindowViewState WindowState {
			get => windowState;
			// Set raises PropertyChanged only when the value actually changes, and that makes the
			// handler below refresh the derived properties.
			set => Set(ref windowState, value);
		}

		public string TitleTextValue {
			get {
				switch (windowState) {
					case TelemetrySettingsWindowViewState.Welcome:
						return t("TelemetrySettingsWindow.Welcome.Title");
					case TelemetrySettingsWindowViewState.Demoghraphy:
						// When the welcome screen was skipped, the demographics screen is the
						// first one shown, so it keeps the welcome title.
						if (!welcomeScreenSkipped) {
							return t("TelemetrySettingsWindow.Demography.Title");
						} else {
							return t("TelemetrySettingsWindow.Welcome.Title");
						}
					case TelemetrySettingsWindowViewState.ThankYou:
						return t("TelemetrySettingsWindow.ThankYou.Title");
					default:
						throw new Exception("Not implemented");
				}
			}
		}

		public string FooterLinkTextValue {
			get {
				switch (windowState) {
					case TelemetrySettingsWindowViewState.Welcome:
						if (DontShowOptInAgain) {
							return t("TelemetrySettingsWindow.DontShowAgain");
						} else {
							return t("TelemetrySettingsWindow.MaybeLater");
						}
					case TelemetrySettingsWindowViewState.Demoghraphy:
						return t("TelemetrySettingsWindow.SkipDetails");
					case TelemetrySettingsWindowViewState.ThankYou:
						return t("TelemetrySettingsWindow.CloseWindow");
					default:
						throw new Exception("Not implemented");
				}
			}
		}

		public string FooterButtonTextValue {
			get {
				switch (windowState) {
					case TelemetrySettingsWindowViewState.Welcome:
						return t("TelemetrySettingsWindow.ImIn");
					case TelemetrySettingsWindowViewState.Demoghraphy:
						return t("TelemetrySettingsWindow.Submit");
					case TelemetrySettingsWindowViewState.ThankYou:
						return "";
					default:
						throw new Exception("Not implemented");
				}
			}
		}

		public bool IsFooterButtonVisible {
			get {
				switch (windowState) {
					case TelemetrySettingsWindowViewState.Welcome:
					case TelemetrySettingsWindowViewState.Demoghraphy:
						return true;
					case TelemetrySettingsWindowViewState.ThankYou:
						return false;
					default:
						throw new Exception("Not implemented");
				}
			}
		}
		
		public delegate void FooterButtonPressedDelegate();
		public event FooterButtonPressedDelegate FooterButtonPressed;

		public bool ShowThankYouTextForDemography => windowState == TelemetrySettingsWindowViewState.Demoghraphy && welcomeScreenSkipped;

		public delegate void FooterLinkPressedDelegate();
		public event FooterLinkPressedDelegate FooterLinkPressed;

		public RelayCommand FooterButtonPressedCommand { get; private set; }
		public RelayCommand FooterLinkPressedCommand { get; private set; }
		
		private readonly bool welcomeScreenSkipped;

		/// <summary>
		/// A state that is already Enabled starts the flow at the demographics screen; any other
		/// state starts at the welcome screen.
		/// </summary>
		public TelemetrySettingsWindowViewModel(int displayedCountInCurrentVersion, TelemetryCollectionEnabledState enabledState) {
			if (enabledState == TelemetryCollectionEnabledState.Enabled) {
				WindowState = TelemetrySettingsWindowViewState.Demoghraphy;
				welcomeScreenSkipped = true;
			} else {
				WindowState = TelemetrySettingsWindowViewState.Welcome;
			}
			
			this.displayedCountInCurrentVersion = displayedCountInCurrentVersion;
			FooterButtonPressedCommand = new RelayCommand(executeFooterButtonPressedCommand, footerButtonCanExecute);
			FooterLinkPressedCommand = new RelayCommand(executeFooterLinkPressedCommand);
			LearnMoreCommand = new RelayCommand(learnMoreHandler, () => true);
			
			// This subscription comes after the first WindowState assignment, so that assignment
			// raises no notices for the derived properties.
			PropertyChanged += TelemetrySettingsWindowViewModel_PropertyChanged;
		}

		private void TelemetrySettingsWindowViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(WindowState)) {
				RaisePropertyChanged(nameof(TitleTextValue));
				RaisePropertyChanged(nameof(FooterLinkTextValue));
				RaisePropertyChanged(nameof(FooterButtonTextValue));
				RaisePropertyChanged(nameof(IsFooterButtonVisible));
				RaisePropertyChanged(nameof(ShowThankYouTextForDemography));
			}
		}

		private void executeFooterButtonPressedCommand() {
			FooterButtonPressed?.Invoke();
		}

		private bool footerButtonCanExecute() {
			switch (windowState) {
				case TelemetrySettingsWindowViewState.Welcome:
					return true;
				case TelemetrySettingsWindowViewState.Demoghraphy:
					// On the demographics screen, the footer button can run only when the
					// demographic SendCommand can run.
					return DemographicTelemetryViewModel.SendCommand.CanExecute(null);
				case TelemetrySettingsWindowViewState.ThankYou:
				default:
					return true;
			}
		}

		private void executeFooterLinkPressedCommand() {
			FooterLinkPressed?.Invoke();
		}

		private void learnMoreHandler() {
			Process.Start("https://www.vendor.example/services/customer-insights-program");
		}
		
		/// <summary>
		/// Looks up a localized text by key; every title and footer text above, apart from the
		/// empty ThankYou button text, comes from it.
		/// </summary>
		private string t(string key) {
			return RentaZoResourceManager.Instance.GetTrickyString(key, null);
		}
	}
}
