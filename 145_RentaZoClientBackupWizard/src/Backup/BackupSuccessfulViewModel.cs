/*
 * View model for the page shown after a backup finishes. It keeps the backup file path and offers
 * commands to open the file's folder, exit the app, or exit and open RentaZo. Arriving at this
 * page clears the stored backup settings.
 */
#nullable enable

using GalaSoft.MvvmLight.Command;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;
using System;
using System.Diagnostics;
using System.IO;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    internal class BackupSuccessfulViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
    {
        public BackupSuccessfulViewModel(string backupFilePath)
        {
            // A null path is rejected because OpenContainingFolder derives the folder from it.
            this.BackupFilePath = backupFilePath ?? throw new System.ArgumentNullException(nameof(backupFilePath));

            this.OpenContainingFolderCommand = new RelayCommand(this.OpenContainingFolder);
            this.ExitCommand = new RelayCommand(this.Exit);
            this.ExitAndOpenRenraTormand = new RelayCommand(this.ExitAndOpenRentaZo);
        }

        public PageCategory PageCategory
        {
            get
            {
                return PageCategory.Backup;
            }
        }

        public string BackupFilePath { get; }
        public RelayCommand OpenContainingFolderCommand { get; }
        public RelayCommand ExitCommand { get; }
        public RelayCommand ExitAndOpenRenraTormand { get; }

        private void OpenContainingFolder()
        {
            var folder = Path.GetDirectoryName(this.BackupFilePath);
            // Only the directory part of the backup file path is passed to Process.Start.
            Process.Start(folder);
        }

        private void Exit()
        {
            AppUtility.ExitCurrentApp();
        }

        private void ExitAndOpenRentaZo()
        {
            AppUtility.ExitCurrentAppAndOpenRentaZo();
        }

        public void NavigatedTo()
        {
            // Clearing on arrival means the next run starts without the selections saved when the
            // scope page was left.
            MainViewModel.Instance.ClearBackupSettings();
        }

        public void NavigatedFrom()
        {
        }
    }
}
