/*
 * Code-behind for the backup scope page, which acts as the dialog host for its view model. When a
 * BackupScopeViewModel becomes the DataContext, the view registers itself with the view model's
 * Context. From then on the view model asks through that context for the save-file dialog, the
 * "RentaZo is running" prompt, the customize dialogs, the reference-resources dialog and the
 * add-schedule dialog. The view reports each user answer back as a bool or through a callback.
 */
#nullable enable

using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.ClientBackup.Wizard.Schedule;
using RentaZo.Controls;
using Microsoft.Win32;
using ModernWpf.Controls;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    /// <summary>
    /// Interaction logic for BackupScopeView.xaml.
    /// </summary>
    internal partial class BackupScopeView : System.Windows.Controls.UserControl, IBackupScopeContext
    {
        /// <summary>
        /// Each field holds the dialog from the latest Show call so the ShowAsWindow lambdas can
        /// reach it. Every call replaces the previous instance.
        /// </summary>
        private AddScheduleDialog? addScheduleDialog;
        private CustomizeDialog? customizeDialog;
        private BackupReferenceResourcesDialog? backupReferenceResourcesDialog;

        public BackupScopeView()
        {
            InitializeComponent();
            // Localizing is skipped in the designer, where the localizer would otherwise run
            // against design-time instances.
            if (!WPFDesignHelper.IsDesigning())
            {
                Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            }
            // Registration waits for DataContextChanged because the view model is usually assigned
            // after construction.
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object? sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext or any other type is ignored, so the view stays unregistered
            // until a BackupScopeViewModel arrives.
            if (!(DataContext is BackupScopeViewModel viewModel))
            {
                return;
            }

            // Passes this view as the context implementation that the view model's dialog requests
            // are sent to.
            viewModel.Context.Initialize(this);
        }

        public bool ShowSaveBackupFileDialog(string initialFilePath, out string? filePath)
        {
            // A null or empty path has no directory or file name to seed the dialog, so it is
            // rejected before anything is shown.
            if (string.IsNullOrEmpty(initialFilePath))
            {
                throw new ArgumentException("Invalid initial file path.", nameof(initialFilePath));
            }

            filePath = null;

            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                InitialDirectory = System.IO.Path.GetDirectoryName(initialFilePath),
                FileName = System.IO.Path.GetFileName(initialFilePath),
                Filter = "rentaZo backup file (*.mqbk)|*.mqbk",
            };

            bool? result;
            // If the first ShowDialog throws, the dialog is shown once more without an initial
            // directory. An exception from that second attempt is not caught.
            try
            {
                result = dialog.ShowDialog();
            }
            catch
            {
                dialog.InitialDirectory = null;
                result = dialog.ShowDialog();
            }

            if (result == true)
            {
                // The extension is forced, so "D:\b\x.zip" becomes "D:\b\x.mqbk" and "D:\b\x"
                // becomes "D:\b\x.mqbk".
                filePath = System.IO.Path.ChangeExtension(dialog.FileName, ".mqbk");
                return true;
            }

            return false;
        }

        public async Task<bool> ShowRentaZoIsRunningDialog()
        {
            var dialog = new RentaZoIsRunningDialog();
            ContentDialogResult result = await dialog.ShowAsync();
            return result == ContentDialogResult.Primary;
        }

        public void ShowCustomizeDialog<TScope>(CustomizeViewModel<TScope> viewModel)
            where TScope : IScope<ScopeItem>
        {
            customizeDialog = new CustomizeDialog() { FullSizeDesired = true };
            // Items are refreshed only when ShowAsWindow returns true. A false or null result
            // leaves the scope's items as they were.
            if (ContentDialogExtensionMethods.ShowAsWindow(customizeDialog, () => customizeDialog!.ShowAsync<TScope>(viewModel), true) == true)
            {
                viewModel.UpdateItems();
            }
        }

        public async Task ShowBackUpReferenceResourcesDialog(BackupReferenceResourcesDialogViewModel viewModel)
        {
            backupReferenceResourcesDialog = new BackupReferenceResourcesDialog();
            await backupReferenceResourcesDialog.ShowAsync(viewModel);
        }

        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as Hyperlink).Name = "lnkChange";
        }

        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as Label).Name = "lbChange";
        }

        public void ShowAddScheduleDialog(AddScheduleDialogViewModel viewModel, Action<AddScheduleDialogViewModel> callBackOnPrimary)
        {
            addScheduleDialog = new AddScheduleDialog();
            // The ShowAsWindow result is ignored here. Saving on confirmation is left to
            // callBackOnPrimary, which the dialog receives.
            ContentDialogExtensionMethods.ShowAsWindow(addScheduleDialog, () => addScheduleDialog!.ShowAsync(viewModel, callBackOnPrimary), true);
        }
    }
}
