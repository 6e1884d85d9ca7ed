/*
 * Presents a project's quote as bindable WPF state: the cached quote is loaded and shown first,
 * then a worker thread downloads a fresh one when the model reports a connection, and the view is
 * redrawn from it. The quote field is the shared state. The worker changes it only through the
 * captured dispatcher, and the display methods that read it run only after refreshDisplayedData
 * has checked it for null. refreshDisplayedDocuments rebuilds the per-document rows and the three
 * counters that the status strings, flags and tooltips read, so it runs before those are
 * refreshed. Commands pass deliver, freeze, synchronize, statistics and activity changes to the
 * model and then re-raise the properties they affect.
 */
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Common.Model;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using Bridarix.Utils;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using RentaZo.Common;

namespace RentaZo.Project.TabDocuments.Finances
{
    /// <summary>
    /// Bound by the finances view; project state beyond the displayed quote, the rows and the
    /// counters is kept in the IFinancesModel passed to the constructor.
    /// </summary>
    internal class FinancesViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Custom format for unit prices: up to four decimals with trailing zeros dropped, so a
        /// unit price of 0.1500 shows as 0.15 and 2 shows as 2; totals use the shorter 0.##
        /// pattern.
        /// </summary>
        private const string unitPriceFormatString = "0.####";

        /// <summary>
        /// Holds the quotable documents of the project. It is periodically refreshed when the screen is refreshed.
        /// </summary>
        private ObservableCollection<QuotedDocumentViewModel> documents = new ObservableCollection<QuotedDocumentViewModel>();

        /// <summary>
        /// Set through CommandHandler and copied into every QuotedDocumentViewModel created in
        /// refreshDisplayedDocuments; executeShowPricingStrategyCommand does nothing while it is
        /// null.
        /// </summary>
        private IFinancesCommandHandler commandHandler;

        private string currency;

        /// <summary>
        /// Set from quote.FlatFee in refreshDisplayedData, then read by refreshDisplayedDocuments
        /// and refreshDisplayedSummary on the same pass.
        /// </summary>
        private bool isFlatFeeOffer;

        /// <summary>
        /// Result of checkIfStrategyIsFuzzy; decides whether the weighted count is added to
        /// TotalPricePart2String.
        /// </summary>
        private bool isFuzzyOffer;

        /// <summary>
        /// True only while executeSynchronizeCommand runs; Refresh leaves it untouched.
        /// </summary>
        private bool isRefreshInProgress;

        private bool isWordBased;

        /// <summary>
        /// Source of project data and target of every command action; assigned once in the
        /// constructor.
        /// </summary>
        private IFinancesModel model;

        /// <summary>
        /// Quoted documents minus project documents, computed in refreshDisplayedDocuments; it goes
        /// negative when the project has more documents than the quote.
        /// </summary>
        private int numberOfDocumentsRemoved;

        /// <summary>
        /// Project documents with no entry among the most recent analysis report times; left at
        /// zero for flat-fee offers.
        /// </summary>
        private int numberOfDocumentsWithoutAnalysis;

        /// <summary>
        /// Project documents whose quoted price is missing or older than their last analysis,
        /// possibly raised to numberOfDocumentsWithoutAnalysis at the end of
        /// refreshDisplayedDocuments.
        /// </summary>
        private int numberOfDocumentsWithOutOfDatePrice;

        /// <summary>
        /// This field and pricingString are filled only by displayPricingStrategyDetails, so a
        /// flat-fee display leaves their earlier values in place.
        /// </summary>
        private string pricingDescriptionString;

        private string pricingString;

        /// <summary>
        /// <see cref="IFinancesModel.LoadCachedQuote"/>
        /// </summary>
        private LTQuote quote;

        /// <summary>
        /// The dispatcher of the thread that created this view model and reads <see cref="quote"/>;
        /// the background download sets the field through it.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        /// <summary>
        /// <see cref="IFinancesModel.SynchronizationTime"/>
        /// </summary>
        private string synchronizedAtString;

        /// <summary>
        /// <see cref="TotalPrice"/>
        /// </summary>
        private string totalPriceString;

        /// <summary>
        /// <see cref="TotalPriceString"/>
        /// </summary>
        private string totalPricePart2String;

        /// <summary>
        /// Template for SynchronizedAtString when the last synchronization failed; read from
        /// resources once, in the constructor.
        /// </summary>
        private string synchronizationFailedString;

        private string toolTipForFreeze;

        /// <summary>
        /// Rebuilt by refreshToolTipForQuote from the counters, the frozen state and the
        /// synchronization result.
        /// </summary>
        private string toolTipForQuote;

        /// <summary>
        /// This and the two fields below are copied from the quote at the end of
        /// refreshDisplayedDocuments.
        /// </summary>
        private long totalCount;

        private decimal totalPrice;

        private decimal totalWeightedCount;

        /// <summary>
        /// Supplies the documents currently selected in the view; the deliver and statistics
        /// commands invoke it each time they run, and a null or empty result counts as no
        /// selection.
        /// </summary>
        public Func<IList<QuotedDocumentViewModel>> GetSelectedDocumentsCallback;

        #endregion

        #region Constructor

        public FinancesViewModel(IFinancesModel model)
        {
            this.model = model;

            // Each command pairs an execute method with a can-execute predicate; every predicate
            // except canDeliverCommandExecute returns true.
            ChangeActivityToReview1Command = new RelayCommand(executeChangeActivityToReview1Command, canChangeActivityToReview1CommandExecute);
            ChangeActivityToReview2Command = new RelayCommand(executeChangeActivityToReview2Command, canChangeActivityToReview2CommandExecute);
            ChangeActivityToTranslationCommand = new RelayCommand(executeChangeActivityToTranslationCommand, canChangeActivityToTranslationCommandExecute);
            DeliverCommand = new RelayCommand(executeDeliverCommand, canDeliverCommandExecute);
            FreezeOrReanimateCommand = new RelayCommand(executeFreezeCommand, canFreezeCommandExecute);
            PrintCommand = new RelayCommand(executePrintCommand, canPrintCommandExecute);
            ShowPricingStrategyCommand = new RelayCommand(executeShowPricingStrategyCommand, canShowPricingStrategyCommandExecute);
            SynchronizeCommand = new RelayCommand(executeSynchronizeCommand, canSynchronizeCommandExecute);
            UploadStatisticsCommand = new RelayCommand(executeUploadStatisticsCommand, canUploadStatisticsCommandExecute);
            ViewFileStoreCommand = new RelayCommand(executeViewFileStoreCommand, canViewFileStoreCommandExecute);

            // Both templates are fetched once here and later filled with the local synchronization
            // time by SynchronizedAtString.
            synchronizedAtString = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.SynchronizedAt");
            synchronizationFailedString = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.SynchronizationFailedAt");
        }

        #endregion

        #region Published properties

        public RelayCommand ChangeActivityToReview1Command { get; private set; }

        public RelayCommand ChangeActivityToReview2Command { get; private set; }

        public RelayCommand ChangeActivityToTranslationCommand { get; private set; }

        public RelayCommand DeliverCommand { get; private set; }

        public RelayCommand FreezeOrReanimateCommand { get; private set; }

        public RelayCommand PrintCommand { get; private set; }

        public RelayCommand ShowPricingStrategyCommand { get; private set; }
        
        public RelayCommand SynchronizeCommand { get; private set; }

        public RelayCommand UploadStatisticsCommand { get; private set; }

        public RelayCommand ViewFileStoreCommand { get; private set; }
        /// <summary>
        /// Stored in the model, not here; the setter writes the value through and then raises the
        /// notification, which the three ChangeActivity commands rely on to update the view.
        /// </summary>
        public LTProjectActivities Activity
        {
            get
            {
                return model.Activity;
            }
            set
            {
                model.Activity = value;
                RaisePropertyChanged(() => Activity);
            }
        }

        public string AnalysisIsMissingForDocumensString
        {
            get
            {
                // Fills the resource template with the counter from the last
                // refreshDisplayedDocuments run; refreshDisplayedData raises its notification
                // because there is no backing field.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Message.AnalysisIsMissingForDocuments"), numberOfDocumentsWithoutAnalysis);
            }
        }

        /// <summary>
        /// Write-only: the new handler goes to the field for rows created later and to each row
        /// already in Documents, so existing rows do not keep an older handler.
        /// </summary>
        public IFinancesCommandHandler CommandHandler
        {
            set
            {
                commandHandler = value;

                foreach (QuotedDocumentViewModel viewModel in Documents)
                {
                    viewModel.CommandHandler = value;
                }
            }
        }

        /// <summary>
        /// The currency of the local <see cref="quote"/>.
        /// </summary>
        public string Currency
        {
            get
            {
                // Set by refreshDisplayedSummary after the price strings have been built.
                return currency;
            }
            set
            {
                Set(() => Currency, ref currency, value);
            }
        }

        /// <summary>
        /// The documents of the project with their quoted values.
        /// </summary>
        public ObservableCollection<QuotedDocumentViewModel> Documents
        {
            get
            {
                // The same collection instance is returned for the lifetime of the view model;
                // refreshDisplayedDocuments clears and refills it instead of replacing it, so
                // bindings to it stay attached.
                return documents;
            }
        }

        /// <summary>
        /// Number of documents which have been removed from the project.
        /// </summary>
        public string DocumentsRemovedString
        {
            get
            {
                // Like the other status strings, formatted on each read from the counter and
                // notified by refreshDisplayedData.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Message.DocumentsRemoved"), numberOfDocumentsRemoved);
            }
        }

        /// <summary>
        /// Whether the project is priced with flat-fee offer (<value>true</value>) or not (<value>false</value>).
        /// </summary>
        public bool IsFlatFeeOffer
        {
            get
            {
                return isFlatFeeOffer;
            }
            set
            {
                Set(() => IsFlatFeeOffer, ref isFlatFeeOffer, value);
            }
        }

        /// <summary>
        /// Whether the project is priced with a fuzzy strategy (<value>true</value>) or not (<value>false</value>).
        /// </summary>
        public bool IsFuzzyOffer
        {
            get
            {
                return isFuzzyOffer;
            }
            set
            {
                Set(() => IsFuzzyOffer, ref isFuzzyOffer, value);
            }
        }

        public bool IsFrozen
        {
            get
            {
                // Read live from the model; it raises no notification on its own, so
                // executeFreezeCommand raises it after toggling.
                return model.IsFrozen;
            }
        }

        public bool IsLastSynchronizationSuccessful
        {
            get
            {
                // Read live from the model; executeSynchronizeCommand and refreshDisplayedSummary
                // raise its notification.
                return model.IsLastSynchronizationSuccessful;
            }
        }

        public bool IsQuoteOutOfDate
        {
            get
            {
                // True as soon as one project document lacks an analysis report; stays false for
                // flat-fee offers because that counter is not incremented for them.
                return numberOfDocumentsWithoutAnalysis != 0;
            }
        }

        public bool IsRefreshInProgress
        {
            get
            {
                return isRefreshInProgress;
            }
            set
            {
                Set(() => IsRefreshInProgress, ref isRefreshInProgress, value);
            }
        }

        /// <summary>
        /// Whether the project is priced per wordcounts (<value>true</value>) or characters (<value>false</value>).
        /// </summary>
        public bool IsWordBased
        {
            get
            {
                return isWordBased;
            }
            set
            {
                Set(() => IsWordBased, ref isWordBased, value);
            }
        }

        public bool MayQuoteBeOutOfDate
        {
            get
            {
                // True when any of four conditions holds: the last synchronization failed, the
                // project is frozen, some price is out of date, or the quote lists more documents
                // than the project; a negative removed count does not count.
                return !IsLastSynchronizationSuccessful || IsFrozen || numberOfDocumentsWithOutOfDatePrice != 0 || numberOfDocumentsRemoved > 0;
            }
        }

        public IFinancesModel Model
        {
            get
            {
                return model;
            }
        }

        public int NumberOfDocumentsRemoved
        {
            get
            {
                return numberOfDocumentsRemoved;
            }
        }

        public int NumberOfDocumentsWithoutAnalysis
        {
            get
            {
                return numberOfDocumentsWithoutAnalysis;
            }
        }

        public int NumberOfDocumentsWithOutOfDatePrice
        {
            get
            {
                return numberOfDocumentsWithOutOfDatePrice;
            }
        }

        public string PriceIsNotUpToDateForDocumentsString
        {
            get
            {
                // Uses the out-of-date counter after any override applied at the end of
                // refreshDisplayedDocuments.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Message.PriceIsNotUpToDateForDocuments"), numberOfDocumentsWithOutOfDatePrice);
            }
        }

        public string PricingString
        {
            get
            {
                return pricingString;
            }
            set
            {
                Set(() => PricingString, ref pricingString, value);
            }
        }

        public string PricingDescriptionString
        {
            get
            {
                return pricingDescriptionString;
            }
            set
            {
                Set(() => PricingDescriptionString, ref pricingDescriptionString, value);
            }
        }

        public ProjectDocumentBase ProjectDocument
        {
            get
            {
                return model.ProjectDocument;
            }
        }

        /// <summary>
        /// Date and time of last synchronization.
        /// </summary>
        public string SynchronizedAtString
        {
            get
            {
                // Converts the model's synchronization time to local time in a fixed pattern and
                // inserts it into the success or the failure template, chosen by
                // IsLastSynchronizationSuccessful.
                string dateTimeString = model.SynchronizationTime.ToLocalTime().ToString(@"yyyy.MM.dd. HH:mm:ss");
                return model.IsLastSynchronizationSuccessful ?
                    string.Format(synchronizedAtString, dateTimeString) :
                    string.Format(synchronizationFailedString, dateTimeString);
            }
        }

        public string SynchronizationFailedString
        {
            get
            {
                return synchronizationFailedString;
            }
        }

        public string ToolTipForFreeze
        {
            get
            {
                return toolTipForFreeze;
            }
            set
            {
                Set(() => ToolTipForFreeze, ref toolTipForFreeze, value);
            }
        }

        public string ToolTipForQuote
        {
            get
            {
                return toolTipForQuote;
            }
            set
            {
                Set(() => ToolTipForQuote, ref toolTipForQuote, value);
            }
        }

        /// <summary>
        /// The total number of numerical units in the project (i.e. number of words or characters).
        /// </summary>
        public long TotalCount
        {
            get
            {
                return totalCount;
            }
            set
            {
                Set(() => TotalCount, ref totalCount, value);
            }
        }

        public decimal TotalPrice
        {
            get
            {
                return totalPrice;
            }
            set
            {
                Set(() => TotalPrice, ref totalPrice, value);
            }
        }

        public string TotalPriceString
        {
            get
            {
                return totalPriceString;
            }
            set
            {
                Set(() => TotalPriceString, ref totalPriceString, value);
            }
        }

        /// <summary>
        /// Total weighted count of documents.
        /// </summary>
        public decimal TotalWeightedCount
        {
            get
            {
                return totalWeightedCount;
            }
            set
            {
                Set(() => TotalWeightedCount, ref totalWeightedCount, value);
            }
        }

        public string TotalPricePart2String
        {
            get
            {
                return totalPricePart2String;
            }
            set
            {
                Set(() => TotalPricePart2String, ref totalPricePart2String, value);
            }
        }
        
        #endregion

        #region Public methods

        /// <summary>
        /// Starts refreshing the quote cache, updates the static parts of the displayed strings and then
        /// calls <see cref="refreshData"/>.
        /// </summary>
        public async void Refresh()
        {
            // Shows the cached quote at once, then downloads on a worker thread and redraws; since
            // refreshDisplayedData ignores a null quote, a failed download leaves the values from
            // the cached quote on screen. Callers such as UpdatePricingStrategy continue as soon
            // as the download has been started.
            quote = model.LoadCachedQuote();

            // If there is no cached quote this first pass changes nothing.
            refreshDisplayedData();

            await Task.Factory.StartNew(() =>
            {
                refreshData();
            });

            // Runs after the await on the synchronization context captured when Refresh was
            // called, which lets it rebuild the ObservableCollection and raise notifications for
            // the view.
            refreshDisplayedData();
        }

        public void UpdatePricingStrategy(LTPricingStrategy pricingStrategy, LTFlatFee flatFee)
        {
            // Both values are written to the model before model.UpdatePricingStrategy is called,
            // and the view is then refreshed from the cache and the download.
            model.FlatFee = flatFee;
            model.PricingStrategy = pricingStrategy;
            model.UpdatePricingStrategy();
            Refresh();
        }
        #endregion

        #region Commands

        #region ChangeActivityToReview1Command

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canChangeActivityToReview1CommandExecute()
        {
            return true;
        }

        private void executeChangeActivityToReview1Command()
        {
            // Goes through the Activity setter, so the model is updated and the view is notified.
            Activity = LTProjectActivities.Review1;
        }

        #endregion

        #region ChangeActivityToReview2Command

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canChangeActivityToReview2CommandExecute()
        {
            return true;
        }

        private void executeChangeActivityToReview2Command()
        {
            Activity = LTProjectActivities.Review2;
        }

        #endregion

        #region ChangeActivityToTranslationCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canChangeActivityToTranslationCommandExecute()
        {
            return true;
        }

        private void executeChangeActivityToTranslationCommand()
        {
            Activity = LTProjectActivities.Translation;
        }

        #endregion

        #region DeliverCommand

        /// <summary>
        /// This command is only available if at least one of the selected documents is ready to deliver.
        /// </summary>
        private bool canDeliverCommandExecute()
        {
            // Only checks that the callback returned at least one document.
            IList<QuotedDocumentViewModel> viewModelsToDeliver = GetSelectedDocumentsCallback.Invoke();
            return viewModelsToDeliver != null && viewModelsToDeliver.Count > 0;
        }

        private void executeDeliverCommand()
        {
            IList<QuotedDocumentViewModel> viewModelsToDeliver = GetSelectedDocumentsCallback.Invoke();
            // Repeats the can-execute check, so a null or empty selection sends nothing to the
            // model.
            if (viewModelsToDeliver == null || viewModelsToDeliver.Count <= 0)
            {
                return;
            }

            // Only document GUIDs are passed on; the Select query is lazy and is enumerated by
            // whatever model.Deliver does with it.
            model.Deliver(viewModelsToDeliver.Select(d => d.DocumentInfo.DocumentGuid));
        }

        #endregion

        #region FreezeOrReanimateCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canFreezeCommandExecute()
        {
            return true;
        }

        private void executeFreezeCommand()
        {
            // The model toggles the state; IsFrozen and MayQuoteBeOutOfDate read it directly, so
            // their notifications and both tooltips are refreshed here instead of through a full
            // Refresh.
            model.FreezeOrReanimateProject();

            RaisePropertyChanged(() => IsFrozen);
            RaisePropertyChanged(() => MayQuoteBeOutOfDate);
            refreshToolTipForFreeze();
            refreshToolTipForQuote();
        }

        #endregion

        #region PrintCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canPrintCommandExecute()
        {
            return true;
        }

        private void executePrintCommand()
        {
            try
            {
                // Any exception from opening the browser is caught and turned into a message box,
                // so the failure is reported to the user instead of leaving the command.
                RentaZo.Project.LogicAndData.LanguageTerminal.LTClientCommon.OpenWebPage(ProjectServiceWrapper.ProjectLinks.PrintQuote, model.LTProjectGuid);
            }
            catch
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.CannotOpenQuoteInBrowser"), AppDefines.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        #endregion

        #region SynchronizeCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canSynchronizeCommandExecute()
        {
            return true;
        }

        private async void executeSynchronizeCommand()
        {
            // Set before the work starts and cleared only after every notification below.
            IsRefreshInProgress = true;

            // Runs synchronously on the calling thread; the quote download starts only after it
            // returns.
            model.Synchronize();

            await Task.Factory.StartNew(() =>
            {
                refreshData();
            });

            // Update displayed values
            refreshDisplayedData();

            // These three read the model directly, and refreshDisplayedData skips them when the
            // download left quote null, so they are raised here in every case.
            RaisePropertyChanged(() => IsLastSynchronizationSuccessful);
            RaisePropertyChanged(() => MayQuoteBeOutOfDate);
            RaisePropertyChanged(() => SynchronizedAtString);

            IsRefreshInProgress = false;
        }

        #endregion

        #region ShowPricingStrategyCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canShowPricingStrategyCommandExecute()
        {
            return true;
        }

        private void executeShowPricingStrategyCommand()
        {
            // Opening the pricing-strategy view is left to the handler; without one the command is
            // ignored.
            if (commandHandler != null)
            {
                commandHandler.ShowPricingStrategy();
            }
        }

        #endregion

        #region UploadStatisticsCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canUploadStatisticsCommandExecute()
        {
            return true;
        }

        private void executeUploadStatisticsCommand()
        {
            // Stays null when nothing is selected, so RunStatistics then receives null rather than
            // an empty array.
            Guid[] selectedDocumentGuids = null;

            IList<QuotedDocumentViewModel> selectedDocuments = GetSelectedDocumentsCallback.Invoke();
            if (selectedDocuments != null && selectedDocuments.Count > 0)
            {
                selectedDocumentGuids = selectedDocuments.Select(d => d.DocumentInfo.DocumentGuid).ToArray();
            }

            model.RunStatistics(selectedDocumentGuids);
            // Refresh is not awaited; the displayed values update once from the reloaded cache and
            // again after the download.
            Refresh();
        }

        #endregion

        #region ViewFileStoreCommand

        /// <summary>
        /// This command is always available.
        /// </summary>
        private bool canViewFileStoreCommandExecute()
        {
            return true;
        }

        private void executeViewFileStoreCommand()
        {
            try
            {
                LTClientCommon.OpenWebPage(ProjectServiceWrapper.ProjectLinks.Files, model.LTProjectGuid);
            }
            catch
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.CannotOpenFileStoreInBrowser"), AppDefines.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Returns <value>true</value> if the pricing strategy of the quote has weights (the project is priced
        /// with a fuzzy pricing strategy).
        /// 
        /// Returns <value>false</value> if the quote has no pricing strategy summary, the pricing strategies
        /// cannot be loaded with <see cref="LTLocalCacheManager.LoadPricingStrategies"/>, or the strategy
        /// of the quote is not among them.
        /// </summary>
        private bool checkIfStrategyIsFuzzy()
        {
            // Without a summary there is no strategy id to look up, so the quote counts as
            // non-fuzzy.
            if (quote.PricingStrategySummary == null)
            {
                return false;
            }

            // Strategies come from the local cache rather than from the quote and are matched by
            // PricingStrategyId.
            LTLocalPricingStrategyCache strategies = LTLocalCacheManager.LoadPricingStrategies();
            if (strategies == null || strategies.PricingStrategies == null)
            {
                return false;
            }

            LTPricingStrategy strategy = strategies.PricingStrategies.FirstOrDefault(s => s.Id == quote.PricingStrategySummary.PricingStrategyId);
            if (strategy == null)
            {
                return false;
            }

            // A strategy with an empty Weights list counts as non-fuzzy, the same as one with
            // null.
            return strategy.Weights != null && strategy.Weights.Count > 0;
        }

        private void displayFlatFeeOffer()
        {
            // Amounts use the current culture's decimal separator.
            NumberFormatInfo numberFormat = CultureInfo.CurrentCulture.NumberFormat;

            // The flat-fee amount and its own currency come from quote.FlatFee.Price, not from
            // quote.Currency; refreshDisplayedSummary calls this only when FlatFee is non-null.
            TotalPriceString = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TotalPrice"), quote.FlatFee.Price.Amount.ToString("0.##", numberFormat), quote.FlatFee.Price.Currency);
            // Replaces any weighted-count text left from an earlier strategy display.
            TotalPricePart2String = "(" + RentaZoResourceManager.Instance.GetTrickyString("FinancesView.FlatFeeOffer") + ")";
        }

        private void displayPricingStrategyDetails()
        {
            // Any unit other than Word is treated as character based.
            IsWordBased = (quote.PricingStrategySummary.Unit == LTPricingStrategy.Units.Word);

            NumberFormatInfo numberFormat = CultureInfo.CurrentCulture.NumberFormat;

            decimal unitPrice = quote.PricingStrategySummary.Price.Amount;

            // The total and its currency come from the quote itself, while the unit price comes
            // from the strategy summary.
            TotalPriceString = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TotalPrice"), quote.TotalPrice.ToString("0.##", numberFormat), quote.Currency);

            string pricingUnitString = string.Empty;

            // The two branches differ only in their resource keys; the weighted count is shown
            // only for fuzzy offers, and TotalPricePart2String is cleared otherwise so an earlier
            // fuzzy value does not remain.
            if (IsWordBased)
            {
                if (IsFuzzyOffer)
                {
                    TotalPricePart2String = string.Format("(" + RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TotalWeightedWordCount") + ")", quote.TotalWeightedCount.ToString("0.##", numberFormat));
                }
                else
                {
                    TotalPricePart2String = string.Empty;
                }
                pricingUnitString = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.UnitPriceWord"), unitPrice.ToString(unitPriceFormatString, numberFormat), quote.Currency);
            }
            else
            {
                if (IsFuzzyOffer)
                {
                    TotalPricePart2String = string.Format("(" + RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TotalWeightedCharCount") + ")", quote.TotalWeightedCount.ToString("0.##", numberFormat));
                }
                else
                {
                    TotalPricePart2String = string.Empty;
                }
                pricingUnitString = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.UnitPriceCharacter"), unitPrice.ToString(unitPriceFormatString, numberFormat), quote.Currency);
            }
            // The unit-price text built above is inserted into the general pricing template.
            PricingString = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Pricing"), pricingUnitString);
            // The strategy description is wrapped in parentheses, like the other secondary
            // strings.
            PricingDescriptionString = "(" + quote.PricingStrategySummary.Description + ")";
        }

        private ReportInfo getLastReport()
        {
            RentaZo.Project.LogicAndData.POVReports.ReportsManager reportController = model.ProjectDocument.ReportController;
            if (reportController == null)
            {
                return null;
            }

            IEnumerable<ReportInfo> reports = reportController.ListAnalysisReports(null);
            if (reports.Count() <= 0)
            {
                return null;
            }

            return reports.OrderByDescending(d => d.Created).First();
        }

        /// <summary>
        /// Synchronizes and refreshes the <see cref="quote"/> object, if possible.
        /// </summary>
        private void refreshData()
        {
            // Sync quote
            if (model.IsLTConnected)
            {
                // Runs on a worker thread and does nothing when the model reports no connection,
                // which keeps the cached quote. quote is assigned only through dispatcher.Invoke,
                // which blocks until the UI thread has made the change.
                try
                {
                    LTQuote downloaded = ProjectServiceWrapper.DownloadQuote(model.LTProjectGuid);
                    // The new quote is handed to the UI thread before it is saved; saving itself
                    // runs on this worker thread.
                    dispatcher.Invoke(new Action(() => { quote = downloaded; }));
                    model.SaveQuote(downloaded);
                }
                catch (Exception ex)
                {
                    // A failure of either the download or the save clears quote, so the
                    // refreshDisplayedData call that follows changes nothing on screen.
                    Log.WriteWarning("Failed to get financing information from Language Terminal." + ex.Message);
                    dispatcher.Invoke(new Action(() => { quote = null; }));
                }
            }
        }

        /// <summary>
        /// Updates display values based on the downloaded quote object.
        /// </summary>
        private void refreshDisplayedData()
        {
            // Nothing is updated and no notification is raised while there is no quote, so a
            // failed download keeps whatever was shown before.
            if (quote == null)
            {
                return;
            }

            // Both flags are set before the documents and the summary are rebuilt, because both
            // branch on them.
            IsFlatFeeOffer = (quote.FlatFee != null);
            IsFuzzyOffer = checkIfStrategyIsFuzzy();

            refreshDisplayedDocuments();
            refreshDisplayedSummary();

            // Tooltips come after refreshDisplayedDocuments because refreshToolTipForQuote reads
            // the counters it has just recomputed.
            refreshToolTipForFreeze();
            refreshToolTipForQuote();

            // These properties are computed or read from fields without notifying setters, so all
            // of them are raised here after the counters change.
            RaisePropertyChanged(() => AnalysisIsMissingForDocumensString);
            RaisePropertyChanged(() => DocumentsRemovedString);
            RaisePropertyChanged(() => IsQuoteOutOfDate);
            RaisePropertyChanged(() => MayQuoteBeOutOfDate);
            RaisePropertyChanged(() => NumberOfDocumentsRemoved);
            RaisePropertyChanged(() => NumberOfDocumentsWithoutAnalysis);
            RaisePropertyChanged(() => NumberOfDocumentsWithOutOfDatePrice);
            RaisePropertyChanged(() => PriceIsNotUpToDateForDocumentsString);
            RaisePropertyChanged(() => ToolTipForQuote);
        }

        /// <summary>
        /// Rebuilds one row per project document, in model order, from the quote, the analysis
        /// report times and the stored word counts, and recomputes the three counters; documents
        /// present only in the quote get no row.
        /// </summary>
        private void refreshDisplayedDocuments()
        {
            // Refresh quoted documents
            List<LTQuote.LTDocument> quotedDocuments = quote.Documents;
            // A quote without a document list is treated as an empty one, so each project document
            // then takes the not-yet-quoted branch unless the offer is flat-fee.
            if (quote.Documents == null)
            {
                quotedDocuments = new List<LTQuote.LTDocument>();
            }

            // Rows are discarded and recreated on every call.
            documents.Clear();

            // Example: 5 quoted documents and 4 project documents give 1 removed.
            numberOfDocumentsRemoved = quotedDocuments.Count - model.Documents.Count;
            numberOfDocumentsWithoutAnalysis = 0;
            numberOfDocumentsWithOutOfDatePrice = 0;

            // Lookup values for quick access
            Dictionary<Guid, DateTime> lastReportDates = model.GetMostRecentAnalysisReportCreationTimes();
            // Both lookups are loaded once per call; report times are found by GUID in the
            // dictionary, while quoted documents and word counts are searched linearly for each
            // project document.
            List<LTDocumentInfo.LTDocument> wordcounts = model.LoadLTDocumentInfoForProject().Documents;

            // Enumerate quoted documents
            foreach (DocumentInfo document in model.Documents)
            {
                // A null result means the quote does not list this document.
                LTQuote.LTDocument quotedDoc = quotedDocuments.FirstOrDefault(d => d.Id == document.DocumentGuid);
                QuotedDocumentViewModel viewModel = null;

                // Flat fee offer has no analysis, so it shouldn't impact the 'quote is out-of-date' message
                DateTime lastReportDate;
                // lastReportDate is meaningful only when this returns true.
                bool hasValidAnalysisReport = lastReportDates.TryGetValue(document.DocumentGuid, out lastReportDate);
                // Reads the field set by refreshDisplayedData just before this call, so it agrees
                // with IsFlatFeeOffer below.
                if (!isFlatFeeOffer && !hasValidAnalysisReport)
                {
                    numberOfDocumentsWithoutAnalysis++;
                }

                // Setup view model values
                if (IsFlatFeeOffer)
                {
                    // Flat-fee offer doesn't need analysis, so nothing can be out of date
                    viewModel = new QuotedDocumentViewModel(document, 0, 0, 0)
                    {
                        CommandHandler = commandHandler,
                        Currency = quote.Currency,
                        IsAnalysisAvailable = true,
                        IsPriceUpToDate = true
                    };
                }
                else if (quotedDoc == null)
                {
                    // Quote doesn't contain this document yet
                    viewModel = new QuotedDocumentViewModel(document, 0, 0, 0)
                    {
                        CommandHandler = commandHandler,
                        Currency = quote.Currency,
                        IsAnalysisAvailable = hasValidAnalysisReport,
                        IsPriceUpToDate = false
                    };

                    // A project document missing from the quote counts as out of date whether or
                    // not it has an analysis.
                    numberOfDocumentsWithOutOfDatePrice++;
                }
                else
                {
                    // The stored word-count record carries the creation time of the report its
                    // figures were based on.
                    LTDocumentInfo.LTDocument wordcount = wordcounts.FirstOrDefault(d => d.Id == document.DocumentGuid);
                    // Up to date only when a stored record exists and either there is no analysis
                    // report or the known report time is not older than the latest one; for
                    // example a latest report at 10:00 against a known report at 09:00 gives
                    // false.
                    bool isPriceUpToDate = wordcount != null && (!hasValidAnalysisReport || wordcount.CreationTimeOfLastKnownReport >= lastReportDate);
                    
                    viewModel = new QuotedDocumentViewModel(document, quotedDoc.Count, quotedDoc.WeightedCount, quotedDoc.Price)
                    {
                        CommandHandler = commandHandler,
                        Currency = quote.Currency,
                        IsAnalysisAvailable = hasValidAnalysisReport,
                        IsPriceUpToDate = isPriceUpToDate
                    };

                    if (!isPriceUpToDate)
                    {
                        numberOfDocumentsWithOutOfDatePrice++;
                    }
                }

                // Each project document gets exactly one row, whichever branch built it.
                documents.Add(viewModel);
            }

            // Override out-of-date count with number of documents without analysis if price appears up-to-date for all of them
            // (hide when price can't be calculated and there are missing analyses)
            if (numberOfDocumentsWithoutAnalysis > 0 && numberOfDocumentsWithOutOfDatePrice == 0)
            {
                // Example: 3 documents lack an analysis and every price looked current, so the
                // out-of-date counter becomes 3; when some price is already out of date, the
                // counter keeps its computed value.
                numberOfDocumentsWithOutOfDatePrice = numberOfDocumentsWithoutAnalysis;
            }

            // Refresh total count/price
            TotalCount = quote.TotalCount;
            TotalWeightedCount = quote.TotalWeightedCount;
            TotalPrice = quote.TotalPrice;
        }

        /// <summary>
        /// If <see cref="LTQuote.FlatFee"/> is not <value>null</value> calls <see cref="displayFlatFeeOffer"/>,
        /// otherwise <see cref="displayPricingStrategyDetails"/>. Then sets the <see cref="Currency"/> property.
        /// </summary>
        private void refreshDisplayedSummary()
        {
            // Returns without changes when there is no quote.
            if (quote == null)
            {
                return;
            }

            // Branches on the field set by refreshDisplayedData.
            if (isFlatFeeOffer)
            {
                displayFlatFeeOffer();
            }
            else
            {
                displayPricingStrategyDetails();
            }
            // Currency follows quote.Currency in both cases, even when the flat fee carries its
            // own currency.
            Currency = quote.Currency;

            // Refresh data relative to synchronization
            RaisePropertyChanged(() => IsLastSynchronizationSuccessful);
            // Both read the model, so they are raised on each display pass that has a quote.
            RaisePropertyChanged(() => SynchronizedAtString);
        }

        private void refreshToolTipForFreeze()
        {
            // Chooses between the frozen and live tooltip texts by the model's current state.
            if (model.IsFrozen)
            {
                ToolTipForFreeze = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Freeze.ToolTip.Frozen");
            }
            else
            {
                ToolTipForFreeze = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Freeze.ToolTip.Live");
            }
        }

        private void refreshToolTipForQuote()
        {
            // Picks one of six texts from three inputs. Frozen with no missing analysis gives the
            // Frozen text and frozen with missing analyses gives AnalysisIncompleteFrozen whatever
            // the synchronization result; only the live cases tell success from failure.
            if (IsLastSynchronizationSuccessful)
            {
                if (numberOfDocumentsWithoutAnalysis == 0)
                {
                    if (IsFrozen)
                    {
                        ToolTipForQuote = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.Frozen");
                    }
                    else
                    {
                        ToolTipForQuote = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.SyncOk");
                    }
                }
                else
                {
                    if (IsFrozen)
                    {
                        ToolTipForQuote = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.AnalysisIncompleteFrozen"), numberOfDocumentsWithoutAnalysis);
                    }
                    else
                    {
                        ToolTipForQuote = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.SyncOkAnalysisIncomplete"), numberOfDocumentsWithoutAnalysis);
                    }
                }
            }
            else
            {
                if (numberOfDocumentsWithoutAnalysis == 0)
                {
                    if (IsFrozen)
                    {
                        ToolTipForQuote = RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.Frozen");
                    }
                    else
                    {
                        // The failure text receives the out-of-date price count, not the
                        // missing-analysis count.
                        ToolTipForQuote = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.SyncFailed"), numberOfDocumentsWithOutOfDatePrice);
                    }
                }
                else
                {
                    if (IsFrozen)
                    {
                        ToolTipForQuote = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.AnalysisIncompleteFrozen"), numberOfDocumentsWithoutAnalysis);
                    }
                    else
                    {
                        // This text receives both counters, missing analyses first and out-of-date
                        // prices second.
                        ToolTipForQuote = string.Format(RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Status.Quote.ToolTip.SyncFailedAnalysisIncomplete"), numberOfDocumentsWithoutAnalysis, numberOfDocumentsWithOutOfDatePrice);
                    }
                }
            }
        }

        #endregion
    }
}
