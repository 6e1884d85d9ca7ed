/*
 * Hosts a ContentDialog as the content of a separate modal WPF window owned by the application's
 * main window. The constructor configures the dialog and sets the window's minimum size.
 * ShowDialog restores the saved geometry for the four known dialog types and, for full-size
 * dialogs, shows an overlay over the main window. Once loaded, the window shows the dialog and
 * uses OnDialogClose to set DialogResult and close. On closing the overlay is hidden and the
 * geometry is saved to the shared preferences store; key presses are first offered to the dialog.
 */
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Restore;
using RentaZo.ClientBackup.Wizard.Schedule;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui;
using ModernWpf.Controls;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using System.ComponentModel;
using System.Threading.Tasks;
using RentaZo.ClientBackup.Configuration;

namespace RentaZo.ClientBackup.Wizard
{
    /// <summary>
    /// Interaction logic for ContentDialogWindow.xaml
    /// </summary>
    [NonLocalized]
    internal partial class ContentDialogWindow
    {
        private readonly ContentDialog contentDialog;
        private readonly Func<Task<ContentDialogResult>> showAsync;

        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        public ContentDialogWindow(ContentDialog contentDialog, Func<Task<ContentDialogResult>> showAsync, bool fullSizeDesired)
        {
            InitializeComponent();

            Owner = System.Windows.Application.Current.MainWindow;
            this.contentDialog = contentDialog;
            this.showAsync = showAsync;

            // Focus and tab stops are turned off on the dialog itself; its style comes from this
            // window's resources, and the as-cast gives null if that resource is not a Style.
            contentDialog.FullSizeDesired = fullSizeDesired;
            contentDialog.IsTabStop = false;
            contentDialog.Focusable = false;
            contentDialog.Style = this.FindResource("ContentDialogStyle") as Style;

            // The dialog's minimum size is truncated to int and converted with ScaleFromHDPI
            // before being used as the window's minimum.
            this.MinWidth = DPIHelper.ScaleFromHDPI((int)contentDialog.MinWidth);
            this.MinHeight = DPIHelper.ScaleFromHDPI((int)contentDialog.MinHeight);

            // The dialog becomes the window's content; showing it waits for Loaded, when the
            // visual tree exists.
            AddChild(contentDialog);
            this.Loaded += ContentDialogWindow_Loaded;
        }

        private async void ContentDialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!contentDialog.FullSizeDesired)
            {
                //In case the content dialog window is not showing as overlay, it should have transparent background
                Grid layoutRoot = RentaZo.Controls.WPF.Common.ExtensionMethods.FindChild<Grid>(this, "LayoutRoot");
                if (layoutRoot != null)
                {
                    layoutRoot.Background = Brushes.Transparent;
                }
            }

            // Hooked before the dialog is shown so the first click or close already reaches the
            // window; any exception from setting DialogResult or from Close is swallowed.
            contentDialog.OnDialogClose(primary =>
            {
                try
                {
                    DialogResult = primary;
                    Close();
                }
                catch
                {
                }
            });

            // The awaited result is not used; the window's outcome comes only from the
            // OnDialogClose callback.
            if (showAsync != null)
            {
                var primary = await showAsync();
            }
            else
            {
                var primary = await contentDialog.ShowAsync();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Matches ShowDialog: only full-size dialogs showed the overlay, so only they hide it.
            if (contentDialog.FullSizeDesired)
            {
                MainViewModel.Instance.HideOverlayGrid();
            }
            // Geometry is saved on every close, whatever the result.
            SaveDialogPreference();
            base.OnClosing(e);
        }

        /// <summary>
        /// Declared with new, so it hides Window.ShowDialog: the preferences and overlay apply only
        /// when it is called through a ContentDialogWindow reference, as ShowAsWindow does.
        /// </summary>
        public new bool? ShowDialog()
        {
            LoadDialogPreference();
            if (contentDialog.FullSizeDesired)
            {
                MainViewModel.Instance.ShowOverlayGrid();
            }

            return base.ShowDialog();
        }

        private void LoadDialogPreference()
        {
            var type = contentDialog.GetType();

            WindowPreference windowPreference = null;

            // Each known dialog type has its own slot. Any other type, or a missing
            // WindowPreferences object, leaves windowPreference null and takes the first-time
            // path.
            if (type == typeof(CustomizeDialog))
                windowPreference = BackupWizardPreferencesStore.Instance.Data.WindowPreferences?.CustomizeDialogPreference;

            if (type == typeof(AddScheduleDialog))
                windowPreference = BackupWizardPreferencesStore.Instance.Data.WindowPreferences?.ScheduleDialogPreference;

            if (type == typeof(RestoreConflictsDialog))
                windowPreference = BackupWizardPreferencesStore.Instance.Data.WindowPreferences?.ConflictsDialogPreference;

            if (type == typeof(DetailsDialog))
                windowPreference = BackupWizardPreferencesStore.Instance.Data.WindowPreferences?.DetailsDialogPreference;

            // first time
            if (windowPreference == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner; ;
                return;
            }

            // Size is applied as stored, but the location is scaled from HDPI. A saved top-left
            // point outside the combined area of all screens is ignored, for example after a
            // monitor is removed, and the default position stays.
            Width = windowPreference.Width;
            Height = windowPreference.Height;

            var left = DPIHelper.ScaleFromHDPI(windowPreference.LocationX);
            var top = DPIHelper.ScaleFromHDPI(windowPreference.LocationY);
            if (System.Windows.Forms.SystemInformation.VirtualScreen.Contains(left, top))
            {
                Left = left;
                Top = top;
            }

            WindowState = windowPreference.IsMaximized ? WindowState.Maximized : WindowState.Normal;
        }

        private void SaveDialogPreference()
        {
            // Nothing is saved unless WindowPreferences already exists in the store.
            if (BackupWizardPreferencesStore.Instance.Data.WindowPreferences == null)
                return;

            // Location is converted back to HDPI units to match LoadDialogPreference, while size
            // is stored as the truncated raw values. For an unlisted dialog type this record is
            // assigned to no slot, but Save still runs.
            var windowPreference = new WindowPreference
            {
                IsMaximized = this.WindowState == WindowState.Maximized,
                LocationX = Convert.ToInt32(DPIHelper.ScaleToHDPI((int)this.Left)),
                LocationY = Convert.ToInt32(DPIHelper.ScaleToHDPI((int)this.Top)),
                Width = (int)this.Width,
                Height = (int)this.Height
            };

            var type = contentDialog.GetType();
            if (type == typeof(CustomizeDialog))
                BackupWizardPreferencesStore.Instance.Data.WindowPreferences.CustomizeDialogPreference = windowPreference;
            if (type == typeof(AddScheduleDialog))
                BackupWizardPreferencesStore.Instance.Data.WindowPreferences.ScheduleDialogPreference = windowPreference;
            if (type == typeof(RestoreConflictsDialog))
                BackupWizardPreferencesStore.Instance.Data.WindowPreferences.ConflictsDialogPreference = windowPreference;
            if (type == typeof(DetailsDialog))
                BackupWizardPreferencesStore.Instance.Data.WindowPreferences.DetailsDialogPreference = windowPreference;

            BackupWizardPreferencesStore.Instance.Save();
        }

        /// <summary>
        /// Declared with new like ShowDialog, so calling Hide through a Window reference skips
        /// hiding the overlay.
        /// </summary>
        public new void Hide()
        {
            if (contentDialog.FullSizeDesired)
            {
                MainViewModel.Instance.HideOverlayGrid();
            }

            base.Hide();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The dialog's return value replaces e.Handled; the base handler still runs
            // afterwards.
            if (contentDialog is IKeyEventHandler contentDialogWKeyEvent)
                e.Handled = contentDialogWKeyEvent.HandleKeyEvent(e);

            base.OnPreviewKeyDown(e);
        }
    }
}
