/*
 * Code-behind for a server project's finance settings panel; it reads a SettingsViewModel from
 * DataContext and acts on the server project document that view model exposes. The error link
 * shows the stored upsync error. The upsync link runs a synchronization job on a background task,
 * then reloads the view model. The disconnect button asks for an option, has the server project
 * manager remove the LT connection, clears the local LT info and raises OnLTConnectionDeleted so
 * the owner can react.
 */
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Project.LogicAndData.LanguageTerminal.DataConversion;

namespace RentaZo.Project.ServerProject.Finances.Settings
{
    public partial class SettingsView : UserControl
    {
        private static class DisconnectOptions
        {
            public const string Cancel = "cancel";
            public const string Delete = "delete";
            public const string KeepCancelled = "keepCancelled";
            public const string KeepClosed = "keepClosed";
        }

        public delegate void OnLTConnectionDeletedDelegate();

        /// <summary>
        /// Raised only after the server call succeeded and the local LT info was cleared, never
        /// when the disconnect fails.
        /// </summary>
        public event OnLTConnectionDeletedDelegate OnLTConnectionDeleted;

        public SettingsView()
        {
            InitializeComponent();
            // Must run after InitializeComponent so the named elements exist when their texts are
            // localized from this assembly's resources.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Does nothing when DataContext is not a SettingsViewModel; otherwise Update makes a
        /// blocking remote call on the caller's thread.
        /// </summary>
        internal void Refresh()
        {
            SettingsViewModel viewModel = DataContext as SettingsViewModel;
            viewModel?.Update();
        }

        private void btnDisconnectFromLT_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is a Windows Forms form disposed by the using block, and the disconnect
            // runs only when the user confirmed with OK.
            using (var dialog = new DisconnectLTProjectForm())
            {
                dialog.ShowDialog();

                if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    disconnectProject(dialog.SelectedLTDisconnectOption);
                }
            }
        }

        private void lnkShowErrorDetails_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as SettingsViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Shows the localized failure heading, a blank line, then the message saved by the
            // last failed upsync.
            MessageBox.Show(
                RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Upsync.Failed") +
                Environment.NewLine + Environment.NewLine + viewModel.UpsyncErrorMessage);
        }

        private async void lnkStartUpsync_Click(object sender, RoutedEventArgs e)
        {
            var document = getDocument();

            if (document == null)
            {
                return;
            }

            var viewModel = DataContext as SettingsViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Clearing the old error and raising the progress flag before the await updates the
            // bound UI at once and makes CanUpdateBeStarted false while the job runs.
            viewModel.UpsyncErrorMessage = null;
            viewModel.IsUpsyncInProgress = true;

            // Holding Ctrl and Shift together while clicking asks the job to reset the project on
            // the LT side. The keys are read here on the UI thread, before the background task
            // starts.
            var resetProjectOnLT = ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
                                    (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)));
            try
            {
                // The job runs on a thread-pool task so the UI stays responsive, and exceptions
                // thrown inside surface at the await and are caught below.
                await Task.Factory.StartNew(() =>
                {
                    var job = new SynchronizeLTProjectJob(document.ServerURLForServerProject, document.ServerProjectGuid,
                        resetProjectOnLT);
                    ClientJobExecuter.ExecuteNoProgressForm(job, ThreadParentFormHelper.CurrentThreadsParentForm?.AsForm());
                });
            }
            catch (Exception exception)
            {
                // Only the message is kept; the error details link shows it.
                viewModel.UpsyncErrorMessage = exception.Message;
            }

            // Runs after both success and failure, so the status and last upsync time are reloaded
            // from the server before the progress flag is cleared.
            viewModel.Update();
            viewModel.IsUpsyncInProgress = false;
        }

        private void disconnectProject(DisconnectLTProjectForm.LTProjectDisconnectOptions selectedOption)
        {
            var document = getDocument();
            LTClientProjectInfo projectInfo = document.ServerProjectDetailedInfo.LTProjectInfo;

            if (projectInfo == null)
            {
                return;
            }

            try
            {
                IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(document.ServerURLForServerProject, RemotingGuiBehavior.DefaultBehavior);

                // DeleteLTProject is the default, so any option other than KeepCancelled or
                // KeepClosed deletes the LT project.
                var policy = LTProjectConnectionRemovalPolicy.DeleteLTProject;
                switch (selectedOption)
                {
                    case DisconnectLTProjectForm.LTProjectDisconnectOptions.KeepCancelled:
                        policy = LTProjectConnectionRemovalPolicy.KeepLTProjectAsCancelled;
                        break;
                    case DisconnectLTProjectForm.LTProjectDisconnectOptions.KeepClosed:
                        policy = LTProjectConnectionRemovalPolicy.KeepLTProjectAsClosed;
                        break;
                }

                manager.DisconnectFromLT(document.ServerProjectGuid, policy);
                // Clearing the stored LT info keeps the document in step with the server, so later
                // argument-less view model updates find no info and return early.
                document.ServerProjectDetailedInfo.LTProjectInfo = null;
                OnLTConnectionDeleted?.Invoke();
            }
            catch (Exception e)
            {
                // Failures leave local state untouched and are shown in a message box owned by the
                // current parent form, with the localized error text followed by the exception
                // message.
                System.Windows.Forms.MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm,
                    RentaZoResourceManager.Instance.GetString("LanguageTerminal.DisconnectProject.Error.Text") + Environment.NewLine + Environment.NewLine + e.Message,
                    RentaZoResourceManager.Instance.GetString("LanguageTerminal.DisconnectProject.Dialogs.Caption"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns null when DataContext is not a SettingsViewModel, so callers must check the
        /// result.
        /// </summary>
        private ServerProjectDocument getDocument()
        {
            var viewModel = DataContext as SettingsViewModel;
            if (viewModel == null)
            {
                return null;
            }

            return viewModel.ServerProjectDocument;
        }
    }
}
