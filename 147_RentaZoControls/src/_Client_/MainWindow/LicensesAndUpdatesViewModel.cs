/*
 * Supplies bindable license, edition, version and subscription data for the license and updates
 * view. Each refresh first deletes a TransPDF preferences file from the user's application data
 * folder. It then reads the edition, version and stored serial through ActivationHandler and
 * resolves a web link from the subscription state. Finally it asks LicenseInfoMessageBuilder for a
 * status message that switches the view between error and success styling. Every setter goes
 * through Set so the bound view is notified, and one date-time provider feeds both the message
 * builder and the subscription check.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Framework;
using RentaZo.Common.Resources;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Subscription;
using RentaZo.Controls.WPF.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace RentaZo.Controls._Client_.MainWindow {
  internal class LicensesAndUpdatesViewModel : ViewModelBase, ISubscriptionInfo {
    private Visibility _errorIconVisible;
    /// <summary>
    /// Starts Hidden rather than Collapsed, so the icon keeps its layout space before any status is
    /// known.
    /// </summary>
    private Visibility _okIconVisible = Visibility.Hidden;
    /// <summary>
    /// Stays red until SuccessMode replaces it.
    /// </summary>
    private SolidColorBrush _infoTextColor = new SolidColorBrush(Colors.Red);
    private string _serialNumber;
    /// <summary>
    /// Stays Collapsed until a refresh finds a stored serial and a message with ShowAnyInfo set.
    /// </summary>
    private Visibility _showAnyInfoVisibility = Visibility.Collapsed;
    private string _fingerPrint;
    private Visibility _fingerPrintVisibility;
    private string _currentEdition;
    private string _currentVersion;
    private string _licenseKind;
    private string _licenseInfoLabel;
    private string _licenseInfoContent;
    /// <summary>
    /// Empty until a refresh resolves the link; afterwards it holds the formatted URL, not the
    /// template.
    /// </summary>
    private string _myRentaZoUrl = string.Empty;
    private string _myRentaZoLinkText;

    /// <summary>
    /// One clock for both the message builder and HasValidSubscription, so both judge time from the
    /// same source.
    /// </summary>
    private readonly Bridarix.Utils.DateTimeProvider _dateTimeProvider
        = new Bridarix.Utils.DateTimeProvider();

    public LicensesAndUpdatesViewModel() {
      // The returned task is not awaited, so construction can finish while the URL lookup is still
      // running; later values reach the view through change notifications.
      RefreshData();
    }

    static RentaZoResourceManager RentaZoResourceManager
        = RentaZoResourceManager.Instance;

    internal async Task RefreshData() {
      // Runs before the license read, so the preferences file is deleted on every refresh, not
      // just the first.
      ForgetTransPDFAccountIfExists();
      await UpdateLicensesInfo();
    }

    public Visibility SerialNumberVisibility {
      get {
        // Read from the app preferences on each get; this class raises no change notification for
        // it, so the view sees a new value only when it re-reads the binding.
        if (AppPreferences.Instance.HideSerial) {
          return Visibility.Collapsed;
        }
        return Visibility.Visible;
      }
    }

    public Visibility ErrorIconVisible {
      get => _errorIconVisible;
      set => Set(ref _errorIconVisible, value);
    }

    public Visibility OkIconVisible {
      get => _okIconVisible;
      set => Set(ref _okIconVisible, value);
    }

    public SolidColorBrush InfoTextColor {
      get => _infoTextColor;
      set => Set(ref _infoTextColor, value);
    }

    public string SerialNumber {
      get => _serialNumber;
      set {
        Set(ref _serialNumber, value);
        // ChangeSerialIsEnabled is computed from the serial, so its binding must be told to
        // re-read whenever the serial changes.
        RaisePropertyChanged(nameof(ChangeSerialIsEnabled));
      }
    }

    /// <summary>
    /// False only when the serial is exactly the empty string.
    /// </summary>
    public bool ChangeSerialIsEnabled => _serialNumber != string.Empty;

    public string FingerPrint {
      get => _fingerPrint;
      set => Set(ref _fingerPrint, value);
    }

    public Visibility FingerPrintVisibility {
      get => _fingerPrintVisibility;
      set => Set(ref _fingerPrintVisibility, value);
    }

    public Visibility ShowAnyInfoVisibility {
      get => _showAnyInfoVisibility;
      set => Set(ref _showAnyInfoVisibility, value);
    }

    public string CurrentEdition {
      get => _currentEdition;
      set => Set(ref _currentEdition, value);
    }

    public string CurrentVersion {
      get => _currentVersion;
      set => Set(ref _currentVersion, value);
    }

    public string LicenseKind {
      get => _licenseKind;
      set => Set(ref _licenseKind, value);
    }

    public string LicenseInfoLabel {
      get => _licenseInfoLabel;
      set => Set(ref _licenseInfoLabel, value);
    }

    public string LicenseInfoContent {
      get => _licenseInfoContent;
      set => Set(ref _licenseInfoContent, value);
    }

    /// <summary>
    /// Each get builds a new RelayCommand; executing it opens the resolved link through the shell
    /// and then closes the ribbon's application button content.
    /// </summary>
    public System.Windows.Input.ICommand MyRenraTormand => new GalaSoft.MvvmLight.Command.RelayCommand(() => {
      Process.Start(new ProcessStartInfo(_myRentaZoUrl));
      AppModel.Instance.RibbonControl.HideApplicationButtonContentControl();
    });

    /// <summary>
    /// Puts the command parameter on the clipboard unchanged.
    /// </summary>
    public System.Windows.Input.ICommand CopyToClipboard => new GalaSoft.MvvmLight.Command.RelayCommand<object>((object o) => {
      Clipboard.SetDataObject(o);
    });

    public string MyRentaZoLinkText {
      get => _myRentaZoLinkText;
      set => Set(ref _myRentaZoLinkText, value);
    }

    private async Task UpdateLicensesInfo() {
      var mainProductVersion = ActivationHandler.GetMainProductVersion();
      CurrentEdition = RentaZoEditionTranslator.GetEditionString(
        ActivationHandler.GetStrongestEdition(
          new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.RentaZo)));
      CurrentVersion = mainProductVersion.ToString();
      // Without a stored serial only the fingerprint is hidden; the serial, link and message
      // fields keep whatever an earlier refresh set.
      if (ActivationHandler.IsSerialStored()) {
        RentaZo.Activator.Common.SerialNumber serialNumber =
                  new RentaZo.Activator.Common.SerialNumber();
        ActivationHandler.GetSerialInfo(serialNumber);
        SerialNumber = serialNumber.GetPartsInOne();
        FingerPrint = serialNumber.Fingerprint;

        SubscriptionURLManager urlManager = new SubscriptionURLManager();
        // Awaited, so everything below runs after the URL lookup, possibly after the constructor
        // has returned.
        string url = await urlManager.GetMyRentaZoUrl(HasValidSubscription());

        // The returned URL is a format template whose {0} placeholder receives the combined serial
        // number.
        _myRentaZoUrl = string.Format(url, SerialNumber);
        // HasValidSubscription is called again here with a fresh time read, so the link text and
        // the URL come from separate checks.
        MyRentaZoLinkText = HasValidSubscription()
          ? RentaZoResourceManager.GetString("LicensesAndUpdates.ScrollViewer.MyRentaZoLink.ManageExisting")
          : RentaZoResourceManager.GetString("LicensesAndUpdates.ScrollViewer.MyRentaZoLink.JumpToWebshop");

        LicenseInfoMessage message =
          new LicenseInfoMessageBuilder(_dateTimeProvider, RentaZoResourceManager)
          .CreateLicenseInfoMessage();
        // Label, content and kind change only when there is something to show; otherwise the info
        // area is collapsed and the old texts stay.
        if (message.ShowAnyInfo) {
          ShowAnyInfoVisibility = Visibility.Visible;
          LicenseInfoLabel = message.LicenseInfoLabel;
          LicenseInfoContent = message.LicenseInfoContent;
          LicenseKind = message.LicenseKind;
          if (message.IsInError) {
            ErrorMode();
          } else {
            SuccessMode();
          }
        } else {
          ShowAnyInfoVisibility = Visibility.Collapsed;
        }
      } else {
        FingerPrintVisibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Using Hidden rather than Collapsed keeps both icons' space reserved, so the text does not
    /// shift between modes.
    /// </summary>
    private void ErrorMode() {
      ErrorIconVisible = Visibility.Visible;
      OkIconVisible = Visibility.Hidden;
      InfoTextColor = new SolidColorBrush(Colors.Red);
    }

    private void SuccessMode() {
      ErrorIconVisible = Visibility.Hidden;
      OkIconVisible = Visibility.Visible;
      InfoTextColor = new SolidColorBrush(Colors.Green);
    }

    /// <summary>
    /// The path is application data, then the client app directory, then Preferences-TransPDF.xml;
    /// a missing file is skipped, and a failed delete propagates to the refresh.
    /// </summary>
    private void ForgetTransPDFAccountIfExists() {
      string appDataFolderPath = System.Environment.GetFolderPath(
        System.Environment.SpecialFolder.ApplicationData);
      string configFilePath = Path.Combine(appDataFolderPath,
          AppDefines.ClientAppDirName, @"Preferences-TransPDF.xml");
      if (File.Exists(configFilePath)) {
        File.Delete(configFilePath);
      }
    }

    /// <summary>
    /// Also serves ISubscriptionInfo; it is checked against the current UTC time on every call.
    /// </summary>
    public bool HasValidSubscription() {
      return SubscriptionWorkflow.HasValidSubscription(_dateTimeProvider.GetUtcNow());
    }

  }
}
