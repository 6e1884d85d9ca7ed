/*
 * Turns the project's persisted local-copy assignment data into per-document view models for a
 * finances pane, along with a total price grouped by currency and a last-synchronized label. The
 * constructor checks the project, builds the document list, wires the Deliver and Synchronize
 * commands and subscribes to the synchronizer's finish event; Cleanup removes that subscription.
 * Synchronize runs the synchronizer's update on a background task, and when the finish event
 * fires, Refresh copies the synchronizer state and rebuilds the list. Deliver reads the current
 * selection through a callback supplied by the view and matches it to the project's translation
 * infos by guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Project;
using RentaZo.Project.LanguageTerminal;
using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.TabDocuments.Finances
{
    /// <summary>
    /// Extension methods that map persisted local-copy types onto their view-model counterparts.
    /// </summary>
    internal static class LTLocalCopyDocumentConversions
    {
        /// <summary>
        /// Reviewer1 and Reviewer2 map by name, and any other value, matched or not, becomes
        /// Translator.
        /// </summary>
        public static LocalCopyDocumentViewModel.Activities ToVm(this LTLocalCopyData.Activities dao)
        {
            switch (dao)
            {
                case LTLocalCopyData.Activities.Reviewer1:
                    return LocalCopyDocumentViewModel.Activities.Reviewer1;
                case LTLocalCopyData.Activities.Reviewer2:
                    return LocalCopyDocumentViewModel.Activities.Reviewer2;
                default:
                    return LocalCopyDocumentViewModel.Activities.Translator;
            }
        }

        /// <summary>
        /// A null price maps to null, so a missing price stays missing in the view model;
        /// TotalPriceString relies on this to skip unpriced documents.
        /// </summary>
        public static LocalCopyDocumentViewModel.Price ToVm(this LTLocalCopyReadonlyData.Price dao)
        {
            if (dao == null)
            {
                return null;
            }

            return new LocalCopyDocumentViewModel.Price
            {
                Amount = dao.Amount,
                Currency = dao.Currency,
            };
        }

        /// <summary>
        /// Null maps to null, and only Id and IsPTA are carried over.
        /// </summary>
        public static LocalCopyDocumentViewModel.ReportCostCalculationInfo ToVm(this LTLocalCopyReadonlyData.ReportCostCalculationInfo dao)
        {
            if (dao == null)
            {
                return null;
            }

            return new LocalCopyDocumentViewModel.ReportCostCalculationInfo()
            {
                Id = dao.Id,
                IsPTA = dao.IsPTA,
            };
        }

        /// <summary>
        /// Any value without a matching case becomes Unknown.
        /// </summary>
        public static LocalCopyDocumentViewModel.Units ToVm(this LTLocalCopyData.Units dao)
        {
            switch (dao)
            {
                case LTLocalCopyData.Units.Character:
                    return LocalCopyDocumentViewModel.Units.Character;
                case LTLocalCopyData.Units.FlatFee:
                    return LocalCopyDocumentViewModel.Units.FlatFee;
                case LTLocalCopyData.Units.Time:
                    return LocalCopyDocumentViewModel.Units.Time;
                case LTLocalCopyData.Units.Word:
                    return LocalCopyDocumentViewModel.Units.Word;
                default:
                    return LocalCopyDocumentViewModel.Units.Unknown;
            }
        }
    }

    internal class LocalCopyFinancesViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public LocalCopyFinancesViewModel(ProjectDocument projectDocument)
        {
            if (projectDocument == null)
            {
                throw new ArgumentNullException(nameof(projectDocument));
            }

            // Only local-copy projects are accepted here.
            if (!projectDocument.IsLocalCopyProject)
            {
                throw new ApplicationException("Wrong Finances pane for regular projects.");
            }

            this.projectDocument = projectDocument;
            // This runs before any command handler can be set, so the documents built here carry a
            // null CommandHandler until the CommandHandler setter pushes one to them.
            refreshDisplayedData();

            this.DeliverCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.executeDeliverCommand, this.canDeliverCommandExecute);
            this.SynchronizeCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.executeSynchronizeCommand, this.canSynchronizeCommandExecute);

            // The localized format string is fetched once and filled with the last sync time on
            // each read of SynchronizedAtString.
            this.synchronizedAtString = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("FinancesView.SynchronizedAt");

            this.synchronizer = projectDocument.GetSynchronizer();
            // The synchronizer keeps a reference to this instance through this handler until
            // Cleanup is called.
            this.synchronizer.OnUpdateFinished += this.onSyncFinished;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand DeliverCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand SynchronizeCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand ViewFileStoreCommand { get; private set; }

        /// <summary>
        /// Both Deliver methods return early when this callback is null or returns an empty or null
        /// list.
        /// </summary>
        public Func<IList<LocalCopyDocumentViewModel>> GetSelectedDocumentsCallback;

        public List<LocalCopyDocumentViewModel> Documents
        {
            get { return this.documents; }
            // Set raises PropertyChanged only when the reference changes; refreshDisplayedData
            // always assigns a new list, so every rebuild notifies.
            set { this.Set(() => this.Documents, ref this.documents, value); }
        }

        private List<LocalCopyDocumentViewModel> documents;

        private ILocalCopyFinancesCommandHandler commandHandler;

        /// <summary>
        /// This should be set first then everything else.
        /// </summary>
        public ILocalCopyFinancesCommandHandler CommandHandler
        {
            // Write-only: the value is stored so later rebuilds pass it to new documents, and it
            // is also assigned to every document already in the list.
            set
            {
                this.commandHandler = value;

                if (this.Documents == null)
                {
                    return;
                }

                foreach (LocalCopyDocumentViewModel document in this.Documents)
                {
                    document.CommandHandler = value;
                }
            }
        }

        public bool IsLastSynchronizationSuccessful
        {
            get { return this.isLastSynchronizationSuccessful; }
            set { this.Set(() => this.IsLastSynchronizationSuccessful, ref this.isLastSynchronizationSuccessful, value); }
        }

        public bool IsRefreshInProgress
        {
            get { return this.isRefreshInProgress; }
            set { this.Set(() => this.IsRefreshInProgress, ref isRefreshInProgress, value); }
        }

        public ProjectDocument ProjectDocument
        {
            get { return projectDocument; }
            set { projectDocument = value; }
        }

        public string SynchronizedAtString
        {
            get
            {
                LTLocalCopyReadonlyData ltData = this.projectDocument.GetLTData();
                if (ltData == null)
                {
                    return String.Empty;
                }

                // The stored sync time is converted to local time before it is inserted into the
                // localized format.
                return String.Format(this.synchronizedAtString, ltData.LastSyncTime.ToLocalTime());
            }
        }

        /// <summary>
        /// "Total price" label content.
        /// </summary>
        public string TotalPriceString
        {
            get
            {
                if (this.Documents == null)
                {
                    return String.Empty;
                }

                var numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

                // Groups by currency so amounts in different currencies are never added together;
                // a document whose TotalPrice is null is left out, because ToVm returns null for a
                // missing price.
                IEnumerable<IGrouping<string, LocalCopyDocumentViewModel>> documentGroupsSortedByCurrency = this.Documents.Where(d => d.TotalPrice != null).GroupBy(d => d.TotalPrice.Currency);
                // Count enumerates the grouping query once, and the foreach below enumerates it
                // again; the count is only used to decide where separators go.
                var countOfGroups = documentGroupsSortedByCurrency.Count();

                var sb = new StringBuilder();
                
                int groupIndex = 0;
                foreach (var group in documentGroupsSortedByCurrency)
                {
                    // Amounts are summed only within one currency group.
                    var sum = group.Sum(t => t.TotalPrice.Amount);

                    // The "0.##" format keeps at most two decimals and drops trailing zeros, so
                    // 12.5 plus 3.257 is shown as 15.76, and 10.00 as 10.
                    sb.Append(sum.ToString("0.##", numberFormatInfo));
                    sb.Append(" ");
                    sb.Append(group.First().TotalPrice.Currency);
                    
                    // The separator goes between groups but not after the last one, so EUR and USD
                    // groups give "15.76 EUR + 40 USD".
                    if (groupIndex < countOfGroups - 1)
                    {
                        sb.Append(" + ");
                    }

                    ++groupIndex;
                }

                // With no priced documents the builder is empty, and the format receives an empty
                // string.
                return String.Format(
                    RentaZoResourceManager.Instance.GetTrickyString("FinancesView.LocalCopy.TotalPrice"), 
                    sb.ToString());
            }
        }
        
        public void Cleanup()
        {
            // Must be called when the pane is discarded, or the synchronizer keeps raising events
            // into this view model.
            this.synchronizer.OnUpdateFinished -= this.onSyncFinished;
        }

        /// <summary>
        /// Refreshes the displayed financial info.
        /// </summary>
        public void Refresh()
        {
            // The in-progress flag comes from the synchronizer itself, which is how it returns to
            // false after a sync started by the Synchronize command.
            this.IsRefreshInProgress = synchronizer.IsRunning;
            this.IsLastSynchronizationSuccessful = synchronizer.Error == null;

            this.refreshDisplayedData();
        }

        private bool canDeliverCommandExecute()
        {
            if (this.GetSelectedDocumentsCallback == null)
            {
                return false;
            }

            IList<LocalCopyDocumentViewModel> selectedDocuments = this.GetSelectedDocumentsCallback.Invoke();
            // Delivery is enabled only when at least one document is selected.
            return selectedDocuments != null && selectedDocuments.Count > 0;
        }

        private void executeDeliverCommand()
        {
            if (this.GetSelectedDocumentsCallback == null)
            {
                return;
            }

            IList<LocalCopyDocumentViewModel> selectedDocuments = this.GetSelectedDocumentsCallback.Invoke();
            if (selectedDocuments == null || selectedDocuments.Count <= 0)
            {
                return;
            }

            // Only translation infos whose DocumentGuid equals a selected document's Id are kept,
            // in TranslationInfos order; selected ids with no match are dropped.
            ProjectTranslationDocumentInfo[] documentsToDeliver = this.projectDocument.TranslationInfos
                .Where(
                    t => selectedDocuments.Any(
                        s => s.Id == t.DocumentGuid))
                .ToArray();

            this.projectDocument.DeliverDocuments(documentsToDeliver, true);
        }

        private bool canSynchronizeCommandExecute()
        {
            // Reads the field directly, so Synchronize is disabled while the flag is set.
            return !this.isRefreshInProgress;
        }

        /// <summary>
        /// Sets the in-progress flag but never clears it; it is cleared when the finish event
        /// triggers Refresh.
        /// </summary>
        private async void executeSynchronizeCommand()
        {
            this.IsRefreshInProgress = true;

            // UpdateProject runs on a thread-pool task, and the method resumes on the captured
            // synchronization context after the await.
            await Task.Factory.StartNew(() => synchronizer.UpdateProject(true));
            this.IsLastSynchronizationSuccessful = synchronizer.Error == null;
        }

        private void onSyncFinished()
        {
            // Every finished update, whatever started it, leads to a full rebuild of the displayed
            // data.
            this.Refresh();
        }

        /// <summary>
        /// Time counts go through CountFormatter, and every other unit uses the decimal's default
        /// ToString under the current culture.
        /// </summary>
        public string formatCount(decimal count, LTLocalCopyData.Units unit)
        {
            if (unit == LTLocalCopyData.Units.Time)
            {
                return CountFormatter.FormatTimeCount(count);
            }

            return count.ToString();
        }

        private void refreshDisplayedData()
        {
            LTLocalCopyReadonlyData ltData = this.projectDocument.GetLTData();
            // When there is no data or no assignments, the existing Documents list and the derived
            // strings are left as they were.
            if (ltData == null || ltData.Assignments == null)
            {
                return;
            }

            // Each assignment produces exactly one view model, so the list is sized to the
            // assignment count.
            var documents = new List<LocalCopyDocumentViewModel>(ltData.Assignments.Length);

            foreach (var persistedDocument in ltData.Assignments)
            {
                // Matches the assignment to its translation info by document guid; when none
                // matches, Name stays null and TargetLanguage is empty.
                var translationInfo = projectDocument.TranslationInfos.FirstOrDefault(t => t.DocumentGuid == persistedDocument.DocumentId);

                var vm = new LocalCopyDocumentViewModel(
                    persistedDocument.DocumentId,
                    translationInfo?.DocumentInfo)
                {
                    Activity = persistedDocument.Activity.ToVm(),
                    CommandHandler = commandHandler,
                    Count = this.formatCount(persistedDocument.Count, persistedDocument.Unit),
                    Name = translationInfo?.Name,
                    TargetLanguage = translationInfo == null ? string.Empty : new Language(translationInfo.TargetLangCode).DisplayName,
                    TotalPrice = persistedDocument.TotalPrice.ToVm(),
                    Unit = persistedDocument.Unit.ToVm(),
                    UnitPrice = persistedDocument.UnitPrice.ToVm(),
                };

                // ReportInfo is assigned only when the persisted document has one, so the view
                // model's default is kept otherwise.
                if (persistedDocument.ReportInfo != null)
                {
                    vm.ReportInfo = persistedDocument.ReportInfo.ToVm();
                }

                documents.Add(vm);
            }

            this.Documents = documents;
            // SynchronizedAtString and TotalPriceString are computed on each read and have no
            // setters, so their change notifications are raised here after the list is replaced.
            this.RaisePropertyChanged("SynchronizedAtString");
            this.RaisePropertyChanged("TotalPriceString");
        }

        private bool isLastSynchronizationSuccessful;
        private bool isRefreshInProgress;
        private ProjectDocument projectDocument;
        private string synchronizedAtString;
        private LTLocalCopySynchronizer synchronizer;
    }
}
