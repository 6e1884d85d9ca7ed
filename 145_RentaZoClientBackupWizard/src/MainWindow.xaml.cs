/*
 * Hosts the wizard's main window: it binds to the shared MainViewModel, picks the first page from
 * how the app was started and turns messages from a BackupWizardEventListener into navigations
 * queued on the WPF dispatcher. It also keeps the theme font-size resources in step with the
 * window's FontSize. It persists the window size, position and maximized state across runs,
 * restoring them in OnSourceInitialized and saving them in OnClosing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RentaZo.ClientBackup.Configuration;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Logs;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.ClientBackup.Wizard.Restore;
using RentaZo.Controls;
using Bridarix.Utils;
using System.Threading;
using System.Reflection;
using System.ComponentModel;

namespace RentaZo.ClientBackup.Wizard
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    internal partial class MainWindow
    {
        private MainViewModel mainViewModel;
        /// <summary>
        /// Holds the last state that was not minimized, so closing while minimized still records
        /// whether the window was maximized.
        /// </summary>
        private WindowState currentWindowState;
        /// <summary>
        /// Minimum size in unscaled units; the constructor converts it with DPIHelper.
        /// </summary>
        private const int minWidth = 1140;
        private const int minHeight = 600; 

        public MainWindow()
        {
            InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(
                    System.Reflection.Assembly.GetExecutingAssembly(), this);
            }
            ThreadParentFormHelper.RegisterApplicationMainWindow(this);
            
            mainViewModel = MainViewModel.Instance as MainViewModel;
            this.DataContext = mainViewModel;

            var eventListener = new BackupWizardEventListener();
            eventListener.MessageRequested += Listener_MessageRequested;
            eventListener.Start(new CancellationTokenSource().Token);

            Loaded += MainWindow_Loaded;

            MinWidth = DPIHelper.ScaleFromHDPI(minWidth);
            MinHeight = DPIHelper.ScaleFromHDPI(minHeight);
            
            SetFontSize();
        }

        /// <summary>
        /// Uses the window font size with a floor of 14 and derives the smaller theme sizes from
        /// it: FontSize 12 becomes 14, giving 13.02 for Small and 12.04 for Mini.
        /// </summary>
        private void SetFontSize()
        {
            var fs = FontSize;
            if (fs < 14)
            {
                fs = 14;
            }
            System.Windows.Application.Current.Resources["ControlContentThemeFontSize"] = fs;
            System.Windows.Application.Current.Resources["ControlContentThemeFontSizeSmall"] = fs * 0.93;
            System.Windows.Application.Current.Resources["ControlContentThemeFontSizeMini"] = fs * 0.86;
        }

        /// <summary>
        /// Reapplies the theme sizes whenever FontSize changes, so the resources follow the window.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "FontSize")
            {
                SetFontSize();
            }
        }

        /// <summary>
        /// Chooses the first page in priority order: a backup package path from startup opens the
        /// restore page with that file, otherwise a toast launch opens the logs page, otherwise the
        /// backup page opens. The first two call NavigateTo directly, which skips the busy and
        /// preventNavigation checks.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var app = System.Windows.Application.Current as App;
            if (!string.IsNullOrEmpty(app.InitialBackupPackagePath))
            {
                mainViewModel.NavigateTo(() => new RestoreViewModel(null)
                                         { BackupFilePath = app.InitialBackupPackagePath });
            }
            else if (app.OpenLogsPageFromToastNotification)
            {
                mainViewModel.NavigateTo(() => new LogsViewModel());
            }
            else
            {
                mainViewModel.NavigateToBackup();
            }
        }
        
        /// <summary>
        /// Each case queues its navigation on the application dispatcher, so the view model changes
        /// on the dispatcher's thread and not in the listener's callback; unknown event types are
        /// only logged.
        /// </summary>
        void Listener_MessageRequested(BackupWizardEvent message)
        {
            switch (message.EventType)
            {
                case BackupWizardEventTypes.Restore:
                    InvokeHelper.AsyncInvokeWPF(System.Windows.Application.Current.Dispatcher, 
                                                 () => mainViewModel.NavigateToRestore());
                    break;
                case BackupWizardEventTypes.Backup:
                    InvokeHelper.AsyncInvokeWPF(System.Windows.Application.Current.Dispatcher, 
                                                () => mainViewModel.NavigateToBackup(message.Projects));
                    break;
                case BackupWizardEventTypes.RestorePackage: 
                    InvokeHelper.AsyncInvokeWPF(System.Windows.Application.Current.Dispatcher, 
                                                 () => mainViewModel.NavigateTo(() => new RestoreViewModel(null)
                                                                                { BackupFilePath = message.InitialBackupPackagePath}));
                    break;
                case BackupWizardEventTypes.OpenLogsPage:
                    InvokeHelper.AsyncInvokeWPF(System.Windows.Application.Current.Dispatcher, 
                                                () => mainViewModel.NavigateTo(() => new LogsViewModel()));
                    break;
                default:
                    Log.WriteError($"Unknown event: {message.EventType}");
                    break;
            }
        }

        /// <summary>
        /// Minimized is never stored, so currentWindowState holds only Normal or Maximized.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (WindowState != WindowState.Minimized)
            {
                currentWindowState = WindowState;
            }

            base.OnStateChanged(e);
        }

        /// <summary>
        /// Creates WindowPreferences when it is missing, which OnClosing relies on when it assigns
        /// MainWindowPreference. Size is applied as stored. The position is scaled from HDPI units
        /// and applied only if that top-left point lies on the virtual screen; otherwise the
        /// default position stays.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            if (BackupWizardPreferencesStore.Instance.Data.WindowPreferences == null)
            {
                BackupWizardPreferencesStore.Instance.Data.WindowPreferences = new WindowPreferences();
            }

            WindowPreference windowLayout = BackupWizardPreferencesStore.Instance.Data.WindowPreferences.MainWindowPreference;
            if (windowLayout != null)
            {
                Width = windowLayout.Width;
                Height = windowLayout.Height;
                int screenLeft = DPIHelper.ScaleFromHDPI(windowLayout.LocationX);
                int screenTop = DPIHelper.ScaleFromHDPI(windowLayout.LocationY);

                if (System.Windows.Forms.SystemInformation.VirtualScreen.Contains(screenLeft, screenTop))
                {
                    Left = screenLeft;
                    Top = screenTop;
                }

                WindowState = windowLayout.IsMaximized ? WindowState.Maximized : WindowState.Normal;
            }

            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Position is converted back to HDPI units to match the scaling in OnSourceInitialized,
        /// after Left and Top are truncated to whole pixels.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            BackupWizardPreferencesStore.Instance.Data.WindowPreferences.MainWindowPreference =
            new WindowPreference
            {
                IsMaximized = currentWindowState == WindowState.Maximized,
                LocationX = Convert.ToInt32(DPIHelper.ScaleToHDPI((int)Left)),
                LocationY = Convert.ToInt32(DPIHelper.ScaleToHDPI((int)Top)),
                Width = (int)Width,
                Height = (int)Height
            };
            BackupWizardPreferencesStore.Instance.Save();

            base.OnClosing(e);
        }
    }
}
