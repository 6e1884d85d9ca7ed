/*
 * Shows one log entry. Item holds the entry, and each of six commands opens a details dialog
 * listing the names in one category of the entry's scope. BackCommand returns through the shared
 * NavigationService to the page the user came from.
 */
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    class LogDetailsViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
    {
        /// <summary>
        /// This may be null; Back then falls back to a new log list.
        /// </summary>
        private IPageViewModel sourceViewModel;
        private LogViewItem item;

        public LogDetailsViewModel(LogViewItem item, IPageViewModel? sourceViewModel = null)
        {
            this.sourceViewModel = sourceViewModel;
            Item = item;
            ProjectDetailsCommand = new RelayCommand(OpenProjectDetails);
            TMDetailsCommand = new RelayCommand(OpenTmDetails);
            TBDetailsCommand = new RelayCommand(OpenTbDetails);
            CorpusDetailsCommand = new RelayCommand(OpenCorpusDetails);
            MuseDetailsCommand = new RelayCommand(OpenMuseDetails);
            LightResourceDetailsCommand = new RelayCommand(OpenLightResourceDetails);
            BackCommand = new RelayCommand(Back);
        }

        public LogViewItem Item
        {
            get
            {
                return this.item;
            }

            set
            {
                this.Set(ref this.item, value);
            }
        }
        public DetailsDialog DetailsDialog { get; set; } = null!;
        public RelayCommand BackCommand { get; }
        public RelayCommand ProjectDetailsCommand { get; }
        public RelayCommand TMDetailsCommand { get; }
        public RelayCommand TBDetailsCommand { get; }
        public RelayCommand CorpusDetailsCommand { get; }
        public RelayCommand MuseDetailsCommand { get; }
        public RelayCommand LightResourceDetailsCommand { get; }

        public PageCategory PageCategory => PageCategory.Logs;

        private void Back()
        {
            // A new LogsViewModel reloads the history in its constructor, so the list is rebuilt
            // rather than restored with its previous state.
            NavigationService.Instance.NavigateTo(sourceViewModel ?? new LogsViewModel());
        }

        /// <summary>
        /// RelayCommand takes plain actions, so each handler is async void. An exception escaping
        /// here is raised on the synchronization context instead of being returned to a caller.
        /// </summary>
        private async void OpenProjectDetails()
        {
            await ShowDetailsDialog(Item.Scope.Projects);
        }

        private async void OpenTmDetails()
        {
            await ShowDetailsDialog(Item.Scope.TMs);
        }

        private async void OpenTbDetails()
        {
            await ShowDetailsDialog(Item.Scope.TBs);
        }

        private async void OpenCorpusDetails()
        {
            await ShowDetailsDialog(Item.Scope.Corpora);
        }

        private async void OpenLightResourceDetails()
        {
            await ShowDetailsDialog(Item.Scope.LightResources);
        }

        private async void OpenMuseDetails()
        {
            await ShowDetailsDialog(Item.Scope.Muses);
        }

        /// <summary>
        /// Each call makes a fresh dialog and passes it only the Name of each BackupItemId. The
        /// dialog is shown through ShowAsWindow with true, and the Value of that call's result is
        /// returned.
        /// </summary>
        private async Task<bool> ShowDetailsDialog(IEnumerable<BackupItemId> items)
        {
            var dialog = new DetailsDialog();
            return dialog.ShowAsWindow(() => dialog.ShowAsync(items.Select(i=>i.Name)), true).Value;
        }

        /// <summary>
        /// Nothing is done on entering or leaving the page; both methods exist to satisfy
        /// INavigationLifecycle.
        /// </summary>
        public void NavigatedTo()
        {
        }

        public void NavigatedFrom()
        {
        }
    }
}
