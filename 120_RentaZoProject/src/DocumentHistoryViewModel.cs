/*
 * Backs the document history view by holding the user, document and language filters and loading
 * matching history items in the background. Filtering needs a server of version 7.0.0 or later,
 * checked once at construction. Loads run on a worker task, and results are applied on the UI
 * synchronization context captured when the load starts. Because of that, RefreshFilterValues and
 * the load methods must be called from the UI thread. Refresh and reset invalidate the document's
 * cached history before reloading, while ShowFilteredHistory reloads without invalidating.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.Project
{
    class DocumentHistoryViewModel : ViewModelBase
    {
        private readonly ServerProjectDocument document;
        /// <summary>
        /// Fixed at construction; RefreshFilterValues does nothing when this is false.
        /// </summary>
        private readonly bool filteringAvailable;
        /// <summary>
        /// Set only after a load succeeds, so a failed first load is retried by the next
        /// LoadHistoryItems call.
        /// </summary>
        private bool loaded = false;
        private ObservableCollection<DocumentHistoryItemViewModel> historyItems;

        public ObservableCollection<LanguageFilterViewModel> languageFilterItems;
        public ObservableCollection<string> userNameFilterItems;
        public ObservableCollection<string> documentNameFilterItems;

        public RelayCommand RefreshCommand { get; private set; }

        public RelayCommand ResetCommand { get; private set; }

        public DocumentHistoryViewModel(ServerProjectDocument document)
        {
            this.document = document;
            filteringAvailable = RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZo.Activator.Common.RentaZoVersion(7, 0, 0), document.ServerProjectDetailedInfo.ServerUrl);
            this.historyItems = new ObservableCollection<DocumentHistoryItemViewModel>();

            userNameFilterItems = new ObservableCollection<string>();
            documentNameFilterItems = new ObservableCollection<string>();
            languageFilterItems = new ObservableCollection<LanguageFilterViewModel>();
            // The language list is built at once from the document's target languages, so it is
            // ready before any history loads.
            refreshLanguageFilter();

            this.RefreshCommand = new RelayCommand(refreshCommandExecute, () => { return true; });
            this.ResetCommand = new RelayCommand(resetCommandExecute, () => { return true; });
        }

        public void RefreshFilterValues(Form owner)
        {
            if (!filteringAvailable)
                return;

            // The server call runs as a long-running task; the continuation runs only if it
            // completes without fault and posts back to the caller's context.
            Task.Factory.StartNew(() =>
            {
                IServerProjectManager spMgr = RemotingObjectFactory.GetServerProjectManager(document.ServerURLForServerProject);
                return spMgr.GetDocumentHistoryFilterValues(document.ServerProjectGuid);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default).ContinueWith(getFilterValuesTask =>
            {
                var filterValues = getFilterValuesTask.Result;
                if (filterValues != null)
                {
                    // The selection held before clearing is written back and re-announced after
                    // the list is refilled; a null or empty selection is left unset.
                    var originalUserNameFilter = UserNameFilter;
                    userNameFilterItems.Clear();
                    foreach (var userName in filterValues.UserNames)
                    {
                        userNameFilterItems.Add(userName);
                    }
                    RaisePropertyChanged("UserNameFilterItems");
                    if (!string.IsNullOrEmpty(originalUserNameFilter))
                    {
                        UserNameFilter = originalUserNameFilter;
                        RaisePropertyChanged("UserNameFilter");
                    }


                    var originalDocumentNameFilter = DocumentNameFilter;
                    documentNameFilterItems.Clear();
                    foreach (var documentName in filterValues.DocumentNames)
                    {
                        documentNameFilterItems.Add(documentName);
                    }
                    RaisePropertyChanged("DocumentNameFilterItems");
                    if (!string.IsNullOrEmpty(originalDocumentNameFilter))
                    {
                        DocumentNameFilter = originalDocumentNameFilter;
                        RaisePropertyChanged("DocumentNameFilter");
                    }
                }
            }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void LoadHistoryItems()
        {
            // Loads only the first time; later changes go through the refresh and reset commands.
            if (!loaded)
                refreshItems();
        }

        public ObservableCollection<DocumentHistoryItemViewModel> HistoryItems
        {
            get { return historyItems; }
        }

        public bool FilteringAvailable
        {
            get { return filteringAvailable; }
        }

        public bool FilteringNotAvailable
        {
            get { return !filteringAvailable; }
        }

        public string UserNameFilter { get; set; }
        public ObservableCollection<string> UserNameFilterItems
        {
            get { return userNameFilterItems; }
        }

        public string DocumentNameFilter { get; set; }
        public ObservableCollection<string> DocumentNameFilterItems
        {
            get { return documentNameFilterItems; }
        }

        public string LanguageFilter { get; set; }
        public ObservableCollection<LanguageFilterViewModel> LanguageFilterItems
        {
            get { return languageFilterItems; }
        }


        /// <summary>
        /// Called only from outside this class
        /// </summary>
        public void ShowFilteredHistory(string userName, string documentName)
        {
            // Each setter is followed by a change notification so the bound selectors show the new
            // values before the reload starts.
            UserNameFilter = userName;
            RaisePropertyChanged("UserNameFilter");

            DocumentNameFilter = documentName;
            RaisePropertyChanged("DocumentNameFilter");

            LanguageFilter = null;
            RaisePropertyChanged("LanguageFilter");

            // Reloads with the new filters but without invalidating, unlike the refresh and reset
            // commands.
            refreshItems();
        }


        private void refreshCommandExecute()
        {
            document.InvalidateDocumentHistory();
            refreshItems();
        }

        private void resetCommandExecute()
        {
            // No change notifications here; the empty-name notification raised after a successful
            // reload updates every binding.
            UserNameFilter = null;
            DocumentNameFilter = null;
            LanguageFilter = null;
            document.InvalidateDocumentHistory();
            refreshItems();
            // Rebuilds the language list in case the document's target languages changed.
            refreshLanguageFilter();
        }

        private void refreshItems()
        {
            IsBusy = true;
            // The scheduler must be captured here on the calling thread; inside the task there is
            // no UI context to capture.
            var syncContextScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory.StartNew(() => {
                // The filter properties are read when the task runs, so the values current at that
                // moment are used.
                document.EnsureDocumentHistoryIsSet(new DocumentHistoryItemFilter(UserNameFilter, DocumentNameFilter, LanguageFilter));
            }).ContinueWith((t) => {
                if (t.IsFaulted)
                {
                    // Only the inner exception is reported, which unwraps the AggregateException
                    // from the task.
                    ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                }
                else
                {
                    // A new collection replaces the old one rather than clearing it, so the
                    // bindings must be told to re-read HistoryItems.
                    historyItems = new ObservableCollection<DocumentHistoryItemViewModel>();
                    foreach (DocumentHistoryItemInfo itemInfo in document.ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems)
                    {
                        var details = itemInfo.GetDetails();
                        // Records whose details are null are left out of the list.
                        if (details != null)
                            historyItems.Add(new DocumentHistoryItemViewModel(itemInfo, details, document.ServerProjectDetailedInfo));
                    }
                    loaded = true;
                    // An empty property name notifies every property, including the filters
                    // cleared by reset.
                    RaisePropertyChanged(string.Empty);
                }
                // Runs after both success and failure, so the busy state always ends.
                IsBusy = false;
            }, syncContextScheduler);
            
        }

        private void refreshLanguageFilter()
        {
            languageFilterItems.Clear();
            // The first entry has a null code and stands for all languages.
            languageFilterItems.Add(new LanguageFilterViewModel(null));
            foreach (var targetLangCode in document.TargetLangCodes)
                languageFilterItems.Add(new LanguageFilterViewModel(targetLangCode));
            RaisePropertyChanged("LanguageFilterItems");
        }
    }

    /// <summary>
    /// One choice in the language filter: a null or empty code gives a null LanguageCode and the
    /// localized "all languages" label. Any other code gives its display name.
    /// </summary>
    class LanguageFilterViewModel
    {
        public LanguageFilterViewModel(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                this.LanguageCode = null;
                this.Language = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.AllLanguages");
            }
            else
            {
                this.LanguageCode = languageCode;
                this.Language = new Languages.Language(languageCode).DisplayName;
            }
        }

        public string LanguageCode { get; private set; }
        public string Language { get; private set; }
    }
}
