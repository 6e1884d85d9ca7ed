/*
 * Page model shown after a backup fails. It keeps the settings that were used and turns the
 * exception into error text. Back sends scheduled backups to the schedule page and all others to a
 * new scope page. TryAgain opens a new scope page with the same settings and runs its back-up
 * command at once.
 */
using GalaSoft.MvvmLight.Command;
using System;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    class BackupFailedViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
    {
        private readonly BackupSettings backupSettings;

        public string ErrorMessage { get; } = string.Empty;

        public BackupFailedViewModel(BackupSettings backupSettings, Exception exception)
        {
            // The settings are required because both commands rebuild the scope page from them.
            this.backupSettings = backupSettings ?? throw new ArgumentNullException(nameof(backupSettings));

            this.BackCommand = new RelayCommand(this.Back);
            this.TryAgainCommand = new RelayCommand(this.TryAgain);

            if (exception != null)
            {
                // Message and stack trace are joined by a newline, while a null exception leaves
                // ErrorMessage empty.
                this.ErrorMessage = exception.Message + Environment.NewLine + exception.StackTrace;
            }
        }

        public PageCategory PageCategory => PageCategory.Backup;

        public RelayCommand BackCommand { get; }

        public RelayCommand TryAgainCommand { get; }

        public void NavigatedFrom()
        {
        }

        public void NavigatedTo()
        {
        }

        private void Back()
        {
            if (this.backupSettings.IsScheduledBackup)
            {
                MainViewModel.Instance.NavigateToSchedule();
                return;
            }

            var vm = new BackupScopeViewModel(this.backupSettings, null); 
            NavigationService.Instance.NavigateTo(vm);
        }

        private void TryAgain()
        {
            var vm = new BackupScopeViewModel(this.backupSettings, null);
            NavigationService.Instance.NavigateTo(vm);
            vm.BackUpCommand.Execute(null);
        }
    }
}
