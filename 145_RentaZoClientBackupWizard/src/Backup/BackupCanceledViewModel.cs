/*
 * Page model in the backup category with one command, which hands control back to MainViewModel's
 * backup navigation.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    class BackupCanceledViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
    {
        public BackupCanceledViewModel()
        {
            this.BackCommand = new RelayCommand(this.Back);
        }

        public RelayCommand BackCommand { get; }

        public PageCategory PageCategory => PageCategory.Backup;

        public void Back()
        {
            MainViewModel.Instance.NavigateToBackup();
        }

        /// <summary>
        /// Both lifecycle hooks are empty because the page keeps no state to set up or release.
        /// </summary>
        public void NavigatedFrom()
        {
        }

        public void NavigatedTo()
        {
        }
    }
}
