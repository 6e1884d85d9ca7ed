using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Translation.LTTimeLogging.Common
{
    /// <summary>
    /// Base of the time logging dialogs: holds the view model, logs the entered time on Enter (the
    /// dialog closes with true once the server took it, or shows the rejection) and cancels on Escape
    /// (written from its derived views and DocumentLoggingDialogFactory/ByRolesLoggingDialogFactory; no part holds it).
    /// </summary>
    public class LoggingWindow<T> : Window where T : LoggingViewModel
    {
        private T viewModel;

        public T ViewModel
        {
            get { return viewModel; }
            set
            {
                viewModel = value;
                DataContext = value;
            }
        }

        private bool canLog = true;

        public LoggingWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Called when an entered time changes (and once with nulls at start-up): logging is allowed
        /// only while no entry holds a validation error.
        /// </summary>
        protected void TimeInput_OnInputChanged(object sender, KeyEventArgs e)
        {
            canLog = !System.Windows.Controls.Validation.GetHasError(this) && !HasValidationErrorInside(this);
        }

        private static bool HasValidationErrorInside(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DependencyObject d && (System.Windows.Controls.Validation.GetHasError(d) || HasValidationErrorInside(d)))
                    return true;
            }
            return false;
        }

        protected override async void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled)
                return;

            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                DialogResult = false;
            }
            else if (e.Key == Key.Enter && canLog && ViewModel != null && ViewModel.SyncState != ViewModels.LTSyncStates.Started)
            {
                e.Handled = true;
                UploadResult result = await ViewModel.UploadAsync();
                if (result.Success)
                    DialogResult = true;
                else
                    result.Show(this);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
                ViewModel?.Cancel();
        }
    }
}
