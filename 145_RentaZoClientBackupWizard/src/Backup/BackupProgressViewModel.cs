/*
 * Runs one backup job, mirrors its progress and remaining time into bindable properties, and then
 * navigates to the page that matches the outcome. DoBackup builds the job from the settings, new
 * registries, MainViewModel's history store and a telemetry logger, and it holds MainViewModel's
 * busy flag while the job runs. Cancel signals the token the job receives. On failure or
 * cancellation the backup file, if present, is deleted.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    class BackupProgressViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle, IDisposable
    {
        private readonly BackupSettings backupSettings;
        /// <summary>
        /// One source per page instance. Cancel signals it, the job observes its token, and
        /// IsCanceling reads it. It is never reset, so once canceled it stays canceled.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private double progress;
        private TimeSpan? remainingTime;

        public BackupProgressViewModel(BackupSettings backupSettings)
        {
            this.backupSettings = backupSettings;

            // CanExecute turns false once cancellation has been requested.
            this.CancelCommand = new RelayCommand(this.Cancel, () => !this.IsCanceling);
        }
        
        public double Progress
        {
            get => this.progress;
            set => this.Set(ref this.progress, value);
        }

        public TimeSpan? RemainingTime
        {
            get => this.remainingTime;
            set => this.Set(ref this.remainingTime, value);
        }
        
        public PageCategory PageCategory => PageCategory.Backup;

        public bool IsCanceling => this.cancellationTokenSource.IsCancellationRequested;

        public RelayCommand CancelCommand { get; }

        public async Task DoBackup()
        {
            var backupJob = new BackupJob(
                backupSettings,
                new ActivationHandler(),
                new ProjectRegistry(),
                new TranslationMemoryRegistry(),
                new TermBaseRegistry(),
                new CorpusRegistry(),
                new LightResourceRegistry(),
                new MuseRegistry(),
                new RentaZoOptionRegistry(),
                MainViewModel.Instance.HistoryStore,
                MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>());

            JobResult jobResult;
            try
            {
                // Busy is set inside the try so the finally clears it on every exit, including
                // when the job throws.
                MainViewModel.Instance.IsBusy = true;

                // The observer is disposed when the using block ends, whether the job returns or
                // throws.
                using (ProgressObserver.Observe(backupJob, (progressPercent, estimatedTimeRemaining) =>
                {
                    this.Progress = progressPercent;
                    this.RemainingTime = estimatedTimeRemaining;
                }))
                {
                    jobResult = await backupJob.ExecuteAsync(this.cancellationTokenSource.Token);
                }
            }
            catch (Exception ex)
            {
                // A thrown exception goes straight to the failed page; jobResult is unassigned on
                // this path, hence the return.
                HandleFailure(ex);
                return;
            }
            finally
            {
                MainViewModel.Instance.IsBusy = false;
            }

            // Order decides the page. An error wins over warnings, and warnings win over
            // cancellation, so a result with both warnings and cancellation shows the warnings
            // page.
            if (jobResult.HasError)
            {
                HandleFailure(jobResult.ErrorException);
                return;
            }

            if (jobResult.HasWarnings)
            {
                var vm = new BackupSuccessfulWithWarningsViewModel(this.backupSettings.BackupFilePath);
                NavigationService.Instance.NavigateTo(vm);
            }
            else if (jobResult.IsCancelled)
            {
                this.DeleteBackupFileIfExists();
                NavigationService.Instance.NavigateTo(new BackupCanceledViewModel());
            }
            else
            {
                var vm = new BackupSuccessfulViewModel(this.backupSettings.BackupFilePath);
                NavigationService.Instance.NavigateTo(vm);
            }
        }

        public void NavigatedFrom()
        {
        }

        public void NavigatedTo()
        {
        }
        
        private void DeleteBackupFileIfExists()
        {
            if (System.IO.File.Exists(this.backupSettings.BackupFilePath))
            {
                Bridarix.Utils.IOHelper.DeleteFileRetry(this.backupSettings.BackupFilePath);
            }
        }

        private void HandleFailure(Exception exception)
        {
            // The file is removed before the failed page is shown. A null exception gives that
            // page an empty error message.
            this.DeleteBackupFileIfExists();

            var vm = new BackupFailedViewModel(this.backupSettings, exception);
            NavigationService.Instance.NavigateTo(vm);
        }

        private void Cancel()
        {
            this.cancellationTokenSource.Cancel();
            // IsCanceling is computed from the token source, so its change is raised by hand for
            // bindings to see it.
            this.RaisePropertyChanged(nameof(this.IsCanceling));
        }

        public void Dispose()
        {
            this.cancellationTokenSource?.Dispose();
        }
    }
}
