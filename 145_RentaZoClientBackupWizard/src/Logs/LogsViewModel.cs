/*
 * Lists the log entries from the shared history store, newest finished first, and opens a details
 * page when an entry is selected. The history is reloaded each time this view model is created, so
 * returning from details shows current data.
 */
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    class LogsViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
    {
        private List<LogViewItem>? items;
        private LogViewItem? selectedItem;
        public List<LogViewItem>? Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.Set(ref this.items, value);
            }
        }

        public LogViewItem? SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                this.Set(ref this.selectedItem, value);
                // Every assignment navigates, including setting the same item again.
                NavigateToDetailsView(SelectedItem);
            }
        }

        public PageCategory PageCategory => PageCategory.Logs;

        public LogsViewModel()
        {
            MainViewModel.Instance.HistoryStore.Reload();

            // Records are sorted by FinishedAt, latest first, then converted into display items.
            Items= MainViewModel.Instance.HistoryStore.History
                .OrderByDescending(x => x.FinishedAt)
                .Select(x => LogHelper.ConvertToLogViewItem(x))
                .ToList();
        }

        void NavigateToDetailsView(LogViewItem? item)
        {
            // No source view model is passed, so the details page's Back creates a fresh
            // LogsViewModel instead of returning to this one.
            LogDetailsViewModel? viewModel = new LogDetailsViewModel(item);
            NavigationService.Instance.NavigateTo(viewModel);
        }

        /// <summary>
        /// Nothing is done on entering or leaving this page.
        /// </summary>
        public void NavigatedTo()
        {
        }

        public void NavigatedFrom()
        {
        }
    }
}
