/*
 * View model behind the general dictation settings. It mirrors the service's connection state into
 * bindable flags, shows a QR code built from the service's ident string, and offers commands to
 * toggle dictation, forget the paired device and open the help, feedback and store links. The
 * constructor registers it as a status observer, so HandleStatusChange can run before Initialize,
 * which fills in the languages, settings, QR code and current state. CleanUp removes the
 * registration. Every property setter goes through MvvmLight's Set, which raises PropertyChanged
 * only when the value actually changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Languages;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls.Dictation.Ui
{
    public class GeneralSettingsViewModel : ViewModelBase, IStatusChangeObserver
    {
        private string deviceName;
        private Dictionary<string, string> dictationLanguages;
        private bool isConnectedToProxy;
        private bool isConnectIndicatorVisible;
        private bool isDeviceConnected;
        private bool isDictationEnabled;
        private bool isUiEnabled;
        private BitmapSource qrCode;
        private string selectedLanguage;
        /// <summary>
        /// The service supplies state, settings, connection control and the ident string. This
        /// instance stays registered with it from construction until CleanUp.
        /// </summary>
        private IHeyRentaZoService service;

        public GeneralSettingsViewModel(IHeyRentaZoService service)
        {
            this.service = service;
            // Placeholder shown until Initialize or HandleDeviceNameChange supplies a name; the
            // same text later replaces a null name.
            deviceName = "Unknown device";
            isUiEnabled = true;

            BrowseHelpTopicsCommand = new RelayCommand(executeBrowseHelpTopicsCommand, canBrowseHelpTopicsCommandExecute);
            ForgetPairedDeviceCommand = new RelayCommand(executeForgetPairedDeviceCommand, canForgetPairedDeviceCommandExecute);
            EnableOrDisableDictationCommand = new RelayCommand(executeEnableOrDisableDictationCommand, canEnableOrDisableDictationCommandExecute);
            SendFeedbackInEmailCommand = new RelayCommand(executeSendFeedbackInEmailCommand, canSendFeedbackInEmailCommandExecute);
            // The store link has no precondition, so this command can always execute.
            DownloadFromAppStoreCommand = new RelayCommand(executeDownloadFromAppStore, () => true);
            // Registration happens before Initialize, so status callbacks can change the flags
            // while DictationLanguages and QrCode are still null.
            service.RegisterStatusChangeObserver(this);
        }

        public RelayCommand BrowseHelpTopicsCommand { get; private set; }
        public RelayCommand ForgetPairedDeviceCommand { get; private set; }
        public RelayCommand EnableOrDisableDictationCommand { get; private set; }
        public RelayCommand SendFeedbackInEmailCommand { get; private set; }
        public RelayCommand DownloadFromAppStoreCommand { get; private set; }

        public string DeviceName
        {
            get => deviceName;
            set
            {
                Set(() => DeviceName, ref deviceName, value);
            }
        }
        public Dictionary<string, string> DictationLanguages
        {
            get => dictationLanguages;
            set
            {
                Set(() => DictationLanguages, ref dictationLanguages, value);
            }
        }
        public bool IsConnectIndicatorVisible
        {
            get => isConnectIndicatorVisible;
            set
            {
                Set(() => IsConnectIndicatorVisible, ref isConnectIndicatorVisible, value);
            }
        }
        public bool IsConnectedToProxy
        {
            get => isConnectedToProxy;
            set
            {
                Set(() => IsConnectedToProxy, ref isConnectedToProxy, value);
            }
        }
        public bool IsDeviceConnected
        {
            get => isDeviceConnected;
            set
            {
                Set(() => IsDeviceConnected, ref isDeviceConnected, value);
            }
        }
        public bool IsDictationEnabled
        {
            get => isDictationEnabled;
            set
            {
                Set(() => IsDictationEnabled, ref isDictationEnabled, value);
            }
        }
        public bool IsUiEnabled
        {
            get => isUiEnabled;
            set
            {
                Set(() => IsUiEnabled, ref isUiEnabled, value);
            }
        }
        public BitmapSource QrCode
        {
            get => qrCode;
            set
            {
                Set(() => QrCode, ref qrCode, value);
            }
        }
        public string SelectedLanguage
        {
            get => selectedLanguage;
            set
            {
                Set(() => SelectedLanguage, ref selectedLanguage, value);
            }
        }

        public void HandleDeviceNameChange(string newName)
        {
            // A null name falls back to the placeholder instead of clearing the label.
            DeviceName = newName ?? "Unknown device";
        }

        public void HandleStatusChange(HeyRentaZoDictationState dictationStatusChangedParams)
        {
            updateStatusAccordingToDictationState(dictationStatusChangedParams.DictationState);
        }

        internal void CleanUp()
        {
            service.DeregisterStatusChangeObserver(this);
        }
        internal void Initialize()
        {
            // Keys are the codes from LanguageData.Languages and values their
            // Language.DisplayName. A duplicate code would make ToDictionary throw.
            DictationLanguages = LanguageData.Languages.ToDictionary(langCode => langCode, langCode => new Language(langCode).DisplayName);
            IsDictationEnabled = service.DictationSettings.IsDictationEnabled;
            QrCode = QrCodeGenerator.Generate(service.GetIdentString());
            // The selection always starts at "eng", independent of the dictation settings.
            SelectedLanguage = "eng";
            DeviceName = service.ConnectedDeviceName;
            // Syncs the flags with the service's current state, because no status callback may
            // have arrived yet.
            updateStatusAccordingToDictationState(service.DictationState);
        }
        private bool canBrowseHelpTopicsCommandExecute()
        {
            return true;
        }
        private void executeBrowseHelpTopicsCommand()
        {
            HelpHelper.ShowHelp(Addresses.BrowseHelpFile, Addresses.BrowseHelpTopic);
        }
        private bool canForgetPairedDeviceCommandExecute()
        {
            // Forgetting a device is offered only while dictation is enabled and a device is
            // connected.
            return (IsDictationEnabled && IsDeviceConnected);
        }
        /// <summary>
        /// This runs as async void from the command, so every failure is caught here and shown as
        /// the communication error. The UI stays disabled, with the indicator visible, for the
        /// whole sequence. The finally block restores both and re-reads IsDictationEnabled from the
        /// service settings, whatever happened.
        /// </summary>
        private async void executeForgetPairedDeviceCommand()
        {
            IsUiEnabled = false;
            IsConnectIndicatorVisible = true;
            try
            {
                await service.DisconnectAsync();
                // The app id is reset and handed to the service before the QR code is regenerated,
                // so GetIdentString is read after the new product info provider is in place.
                resetAppId();
                IsDeviceConnected = false;
                QrCode = QrCodeGenerator.Generate(service.GetIdentString());
                // If reconnecting fails, the reset app id has already been saved and stays saved.
                await service.ConnectAsync();
            }
            catch
            {
                showCommunicationError();
            }
            finally
            {
                IsConnectIndicatorVisible = false;
                IsDictationEnabled = service.DictationSettings.IsDictationEnabled;
                IsUiEnabled = true;
            }
        }
        private bool canEnableOrDisableDictationCommandExecute()
        {
            return true;
        }
        /// <summary>
        /// The branch follows IsDictationEnabled as it stands when the command runs. True enables
        /// the service and connects; false clears the proxy flag, disconnects and disables.
        /// </summary>
        private async void executeEnableOrDisableDictationCommand()
        {
            IsUiEnabled = false;
            IsConnectIndicatorVisible = true;
            // isConnectig marks that the enable branch ran, so only enabling can lead to an error
            // message; connectFailed records that this branch threw.
            bool isConnectig = false;
            bool connectFailed = false;
            try
            {
                if (IsDictationEnabled)
                {
                    isConnectig = true;
                    service.Enable();
                    await service.ConnectAsync();
                }
                else
                {
                    IsConnectedToProxy = false;
                    await service.DisconnectAsync();
                    service.Disable();
                }
            }
            catch
            {
                // Any failure clears both flags. When enabling failed, Disable undoes the earlier
                // Enable so the service and the toggle agree.
                IsConnectedToProxy = false;
                IsDictationEnabled = false;
                if (isConnectig)
                {
                    connectFailed = true;
                    service.Disable();
                }
            }
            finally
            {
                IsConnectIndicatorVisible = false;
                IsUiEnabled = true;
                // The error appears when connecting threw, or when ConnectAsync returned while
                // DictationState is still NotConnected. A failed disable never shows it.
                if (isConnectig && (connectFailed || service.DictationState == HeyRentaZoDictationStates.NotConnected))
                    showCommunicationError();
            }
        }
        private static void showCommunicationError()
        {
            // Text and caption come from resource keys and are shown in an OK-only box with an
            // exclamation icon.
            MessageBox.Show(RentaZoResourceManager.Instance.GetString("HeyRentaZo.DictationSettings.CommunicationError.Text"), RentaZoResourceManager.Instance.GetString("HeyRentaZo.DictationSettings.CommunicationError.Caption"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private bool canSendFeedbackInEmailCommandExecute()
        {
            return true;
        }

        private void executeSendFeedbackInEmailCommand()
        {
            Process.Start(Addresses.SendFeedback);
        }

        private void executeDownloadFromAppStore()
        {
            Process.Start(Addresses.DownloadFromAppStore);
        }

        /// <summary>
        /// The three Mic states mean both device and proxy are connected. NoApp means the proxy is
        /// connected but no device is. NotConnected clears the device, proxy and enabled flags. Any
        /// other state, such as Connecting, clears only the device flag and leaves the proxy and
        /// enabled flags as they were.
        /// </summary>
        private void updateStatusAccordingToDictationState(HeyRentaZoDictationStates dictationState)
        {
            switch (dictationState)
            {
                case HeyRentaZoDictationStates.MicOff:
                case HeyRentaZoDictationStates.MicOn:
                case HeyRentaZoDictationStates.MicProcessing:
                    IsDeviceConnected = true;
                    IsConnectedToProxy = true;
                    break;
                case HeyRentaZoDictationStates.NoApp:
                    IsConnectedToProxy = true;
                    IsDeviceConnected = false;
                    break;
                case HeyRentaZoDictationStates.NotConnected:
                    // Losing the connection also turns the enable toggle off.
                    IsDictationEnabled = IsConnectedToProxy = false;
                    IsDeviceConnected = false;
                    break;
                default:
                    IsDeviceConnected = false;
                    break;
            }
        }

        /// <summary>
        /// Loads the settings from user preferences, resets and saves the app id, builds a product
        /// info provider from the new RentaZoAppId and hands both to the service. The service then
        /// holds this freshly loaded settings object instead of its previous one.
        /// </summary>
        private void resetAppId()
        {
            DictationSettings dictationSettings = DictationSettings.LoadFromUserPreferences();
            dictationSettings.ResetAppId();
            dictationSettings.Save();
            HeyRentaZoProductInfoProvider productInfoProvider = new HeyRentaZoProductInfoProvider(dictationSettings.RentaZoAppId);
            service.DictationSettings = dictationSettings;
            service.SetProductInfoProvider(productInfoProvider);
        }
    }
}
