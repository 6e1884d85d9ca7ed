/*
 * Drives the Finances pane by turning the server project document's detailed info into bindable
 * state: the People and Prices and Tasks and Costs child view models, downsync status text,
 * cost-calculation status, totals and pin/unpin availability. Refresh is the main entry point; it
 * does work only when the document reports the pane dirty, loads LT project info and people with
 * prices, derives the default unit, weighting and currency, and rebuilds both child view models.
 * It then calls UpdateCostCalculation, which has the document recalculate and feeds the resulting
 * rows to TasksAndCostsViewModel.Update. Setters re-raise change notifications for the computed
 * properties that read them. The pin and unpin commands run a job through View and, on success,
 * reinitialize the document and refresh again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;
using RentaZo.Project.ServerProject.Finances.PeopleAndPrices;
using RentaZo.Project.ServerProject.Finances.Settings;
using RentaZo.Project.ServerProject.Finances.TasksAndCosts;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project.ServerProject.Finances
{
    /// <summary>
    /// The root ViewModel object for the Finances pane.
    /// </summary>
    /// <remarks>
    /// The FinancesView ViewModel binding hierarchy looks like following.
    /// FinancesViewModel
    /// |
    /// |- Settings
    /// | |- Help texts
    /// |
    /// |- People and Prices
    /// |
    /// |- Tasks and Costs
    ///    |- Tasks and Costs data grid items
    /// </remarks>
    internal class FinancesViewModel : ViewModelBase
    {
        /// <summary>
        /// Child page view models; Refresh creates new People and Prices and Tasks and Costs
        /// instances each time it runs instead of updating the existing ones.
        /// </summary>
        private PeopleAndPricesViewModel peopleAndPricesViewModel;
        private readonly ServerProjectDocument serverProjectDocument;
        private SettingsViewModel settingsViewModel;
        private TasksAndCostsViewModel tasksAndCostsViewModel;

        /// <summary>
        /// Downsync state; the DownsyncInfo setter also advances lastSuccessfulDownsyncTime when a
        /// sync reports no error.
        /// </summary>
        private bool isDownsyncInProgress;
        private DateTime? lastSuccessfulDownsyncTime;
        private LTTimelogDownsyncInfo downsyncInfo;
        private CostCalculationInfo costCalculationInfo;

        /// <summary>
        /// Defaults derived in Refresh from the LT project's organization snapshot and currency,
        /// then copied into TasksAndCostsViewModel when it is created.
        /// </summary>
        private string defaultCurrency;
        private UC3Units defaultUnit;
        private bool isDefaultWeighted;

        /// <summary>
        /// Set only by refreshPinAndUnpinEnabledState from the documents' analysis vectors.
        /// </summary>
        private bool isPinEnabled;
        private bool isUnpinEnabled;

        /// <summary>
        /// Creates a new instance of the Finances pane ViewModel.
        /// </summary>
        /// <param name="document">The associated LT server project document or <code>null</code>.</param>
        public FinancesViewModel(ServerProjectDocument document)
        {
            // A null document is allowed; then no Settings page is built and UpdateCostCalculation
            // returns without doing anything.
            serverProjectDocument = document;

            // The commands are created before the null check, so they exist whether or not a
            // document was given.
            ShowDownsyncErrorCommand = new RelayCommand(executeShowDownsyncError);
            UnPinAllCommand = new RelayCommand(executeUnPinAll);
            PinAllCommand = new RelayCommand(executePinAll);

            // Only the Settings page is built here; the other two pages are created later by
            // Refresh.
            if (document != null)
            {
                settingsViewModel = new SettingsViewModel(document);
            }
        }

        public RelayCommand ShowDownsyncErrorCommand { get; private set; }
        public RelayCommand UnPinAllCommand { get; private set; }
        public RelayCommand PinAllCommand { get; private set; }

        /// <summary>
        /// The associated <see cref="ServerProjectDocument"/> or <code>null</code>.
        /// </summary>
        public ServerProjectDocument SPDocument { get { return serverProjectDocument; } }

        /// <summary>
        /// People and Prices page ViewModel.
        /// </summary>
        public PeopleAndPricesViewModel PeopleAndPricesViewModel
        {
            get { return peopleAndPricesViewModel; }
            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged only when the new
                // value differs from the current one.
                Set(nameof(PeopleAndPricesViewModel), ref peopleAndPricesViewModel, value);
            }
        }

        /// <summary>
        /// Settings page ViewModel.
        /// </summary>
        public SettingsViewModel SettingsViewModel
        {
            get { return settingsViewModel; }
            set
            {
                Set(nameof(SettingsViewModel), ref settingsViewModel, value);
            }
        }

        /// <summary>
        /// Tasks and Costs page ViewModel.
        /// </summary>
        public TasksAndCostsViewModel TasksAndCostsViewModel
        {
            get { return tasksAndCostsViewModel; }
            set
            {
                Set(nameof(TasksAndCostsViewModel), ref tasksAndCostsViewModel, value);
            }
        }

        public bool IsDownsyncInProgress
        {
            get { return isDownsyncInProgress; }
            set
            {
                // DownsyncText reads IsDownsyncInProgress, so its binding must be told to re-read;
                // the error message and last time are re-raised with it so the status area updates
                // as one.
                Set(() => IsDownsyncInProgress, ref isDownsyncInProgress, value);
                RaisePropertyChanged(() => DownsyncText);
                RaisePropertyChanged(() => DownsyncErrorMessage);
                RaisePropertyChanged(() => LastSuccessfulDownsyncTime);
            }
        }

        public LTTimelogDownsyncInfo DownsyncInfo
        {
            get { return downsyncInfo; }
            set
            {
                // DownsyncText and DownsyncErrorMessage are computed from DownsyncInfo and have no
                // setters, so they are raised here.
                Set(() => DownsyncInfo, ref downsyncInfo, value);
                RaisePropertyChanged(() => DownsyncText);
                RaisePropertyChanged(() => DownsyncErrorMessage);

                // Only a sync with no error message moves LastSuccessfulDownsyncTime; after a
                // failed sync the previous successful time is kept. The sync time is converted to
                // local time for display.
                if (value != null && string.IsNullOrEmpty(value.ErrorMessage))
                {
                    LastSuccessfulDownsyncTime = value.CurrentSyncTime.ToLocalTime();
                }
            }
        }

        public CostCalculationInfo CostCalculationInfo
        {
            get { return costCalculationInfo; }
            set
            {
                // CostCalculationStatus and HasCostCalculationIssue are derived from this object
                // and need explicit notification.
                Set(() => CostCalculationInfo, ref costCalculationInfo, value);
                RaisePropertyChanged(() => CostCalculationStatus);
                RaisePropertyChanged(() => HasCostCalculationIssue);
            }
        }

        public string DownsyncText
        {
            get
            {
                // Priority is in-progress, then the last successful time, then the "never" text;
                // for example, a running sync shows the in-progress text even when a previous time
                // is known.
                if (IsDownsyncInProgress)
                {
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DownsyncStatuses.InProgress");
                }

                if (LastSuccessfulDownsyncTime != null)
                {
                    return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DownsyncStatuses.LastDownsyncAt"), LastSuccessfulDownsyncTime);
                }
                
                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DownsyncStatuses.Never");
            }
        }

        public string DownsyncToolTipText
        {
            get
            {
                // When no successful time is known the tooltip falls back to the in-progress
                // string rather than the "never" string used by DownsyncText.
                if (LastSuccessfulDownsyncTime != null)
                {
                    return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DownsyncStatuses.LastDownsyncAt"), LastSuccessfulDownsyncTime);
                }

                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.DownsyncStatuses.InProgress");
            }
        }

        public string DownsyncErrorMessage
        {
            // Null when no DownsyncInfo has been assigned.
            get { return DownsyncInfo?.ErrorMessage; }
        }

        public DateTime? LastSuccessfulDownsyncTime
        {
            get { return lastSuccessfulDownsyncTime; }
            set { Set(() => LastSuccessfulDownsyncTime, ref lastSuccessfulDownsyncTime, value); }
        }

        public string CostCalculationStatus
        {
            get
            {
                // Reports up to date only when there is no downsync error and the issue value is
                // None; otherwise every problem found adds its own localized message.
                if (string.IsNullOrEmpty(DownsyncErrorMessage) && CostCalculationInfo.Issue == CostCalculationIssue.None)
                {
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CostCalculationStatuses.UpToDate");
                }

                var statuses = new List<string>();
                if (!string.IsNullOrEmpty(DownsyncErrorMessage))
                {
                    statuses.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CostCalculationStatuses.LTSyncFailure"));
                }

                // Issue is tested with HasFlag, so several issues can be set at once and each one
                // adds a message.
                if (CostCalculationInfo.Issue.HasFlag(CostCalculationIssue.NotAllFilesAreAnalyzed))
                {
                    statuses.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CostCalculationStatuses.NotAllFilesAreAnalyzed"));
                }

                if (CostCalculationInfo.Issue.HasFlag(CostCalculationIssue.VendorWithoutPricing))
                {
                    statuses.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CostCalculationStatuses.VendorWithoutPricing"));
                }

                if (CostCalculationInfo.Issue.HasFlag(CostCalculationIssue.NotAllExchangeRatesAvailable))
                {
                    statuses.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.CostCalculationStatuses.NotAllExchangeRatesAvailable"));
                }

                // Messages are joined with " | "; a downsync error together with
                // VendorWithoutPricing yields the sync-failure text, " | ", then the vendor text.
                return string.Join(" | ", statuses);
            }
        }

        /// <summary>
        /// The total cost.
        /// </summary>
        public decimal TotalCost
        {
            get
            {
                // Zero until Refresh has created the Tasks and Costs page.
                if (TasksAndCostsViewModel == null)
                {
                    return decimal.Zero;
                }

                // The page's total goes through TasksAndCostsHelper.Round before it is shown or
                // formatted.
                return TasksAndCostsHelper.Round(TasksAndCostsViewModel.TotalCost);
            }
        }

        /// <summary>
        /// The total cost (converted to string).
        /// </summary>
        public string TotalCostText
        {
            get
            {
                // Formatted with the current UI culture; the localized format string receives the
                // total cost as argument 0 and the default currency as argument 1.
                return string.Format(Thread.CurrentThread.CurrentUICulture, Common.RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TotalCost"), TotalCost, DefaultCurrency);
            }
        }

        public string DefaultCurrency
        {
            get { return defaultCurrency; }
            set { Set(() => DefaultCurrency, ref defaultCurrency, value); }
        }

        public UC3Units DefaultUnit
        {
            get { return defaultUnit; }
            set { Set(() => DefaultUnit, ref defaultUnit, value); }
        }

        public bool IsDefaultWeighted
        {
            get { return isDefaultWeighted; }
            set { Set(() => IsDefaultWeighted, ref isDefaultWeighted, value); }
        }

        public bool HasCostCalculationIssue
        {
            // With a null CostCalculationInfo the lifted comparison null != None is true, so the
            // pane reports an issue until calculation info exists.
            get { return !string.IsNullOrEmpty(DownsyncErrorMessage) || CostCalculationInfo?.Issue != CostCalculationIssue.None; }
        }

        /// <summary>
        /// The linked Finances View.
        /// </summary>
        /// <remarks>
        /// ViewModels cannot really have dependencies on their Views. This happened here because of the tight relations between these objects
        /// and how their methods and properties are used.
        /// </remarks>
        public IFinancesView View { get; set; }

        public bool IsPinEnabled
        {
            get { return isPinEnabled; }
            set { Set(() => IsPinEnabled, ref isPinEnabled, value); }
        }

        public bool IsUnpinEnabled
        {
            get { return isUnpinEnabled; }
            set { Set(() => IsUnpinEnabled, ref isUnpinEnabled, value); }
        }

        /// <summary>
        /// Updates <see cref="CostCalculationInfo"/> and the Tasks and Costs page.
        /// </summary>
        internal void UpdateCostCalculation()
        {
            // Without a document there is nothing to recalculate.
            if (serverProjectDocument == null)
            {
                return;
            }

            // The document recalculates first and the fresh info is read back; assigning
            // CostCalculationInfo raises the status notifications before the grid rows are
            // rebuilt.
            serverProjectDocument.UpdateCostCalculation();
            CostCalculationInfo = serverProjectDocument.ServerProjectDetailedInfo.CostCalculationInfo;
            UpdateTasksAndCosts();
        }

        /// <summary>
        /// Updates <see cref="TasksAndCostsViewModel"/>.
        /// </summary>
        internal void UpdateTasksAndCosts()
        {
            // With no assignment data the grid is given an empty list, so earlier rows are cleared
            // rather than left on screen.
            if (CostCalculationInfo?.AssignmentSizesAndPrices == null)
            {
                TasksAndCostsViewModel.Update(new List<TasksAndCostsRawDataItem>());
                return;
            }

            // Builds one grid row per assignment, copying document, language, user, sizes and
            // prices, and deriving role, currency, unit, time override and report info from the
            // assignment's user price.
            var src = from item in CostCalculationInfo.AssignmentSizesAndPrices
                select new TasksAndCostsRawDataItem
                {
                    // Flat-fee users take their own currency and this view model's defaultUnit;
                    // strategy users take the strategy's currency and unit, and only a strategy
                    // priced in Hours counts as hour based; other users get an empty currency and
                    // a null unit. TimeOverride holds the Minutes of the first override that
                    // matches user, activity and document, or null when none matches. An activity
                    // other than the translator and the two reviewers throws in the role
                    // conversion.
                    DocumentGuid = item.AssignmentUserPrice.DocumentGuid,
                    Document = item.AssignmentUserPrice.DocumentName,
                    Language = item.AssignmentUserPrice.UserWithPrice.TargetLanguage,
                    Role = convertProjectActivityToTasksAndCostsRole(item.AssignmentUserPrice.UserWithPrice.Activity),
                    SizeInDefaultUnit = item.SizeInDefaultUnit,
                    PriceInDefaultCurrency = item.PriceInDefaultCurrency,
                    SizeInActualUnit = item.SizeInActualUnit,
                    PriceInActualCurrency = item.PriceInActualCurrency,
                    UserId = item.AssignmentUserPrice.UserWithPrice.UserSid,
                    User = item.AssignmentUserPrice.UserWithPrice.UserName,
                    ActualCurrency = item.AssignmentUserPrice.UserWithPrice.FlatFeeBased
                        ? ((UserWithFlatFeeBasedPrice)item.AssignmentUserPrice.UserWithPrice).Currency
                        : item.AssignmentUserPrice.UserWithPrice.StrategyBased
                            ? ((UserWithStrategyBasedPrice)item.AssignmentUserPrice.UserWithPrice).PricingStrategy.Currency
                            : string.Empty,
                    IsHourBased = item.AssignmentUserPrice.UserWithPrice.StrategyBased && ((UserWithStrategyBasedPrice)item.AssignmentUserPrice.UserWithPrice).PricingStrategy.Unit == UC3Units.Hours,
                    ActualUnit = item.AssignmentUserPrice.UserWithPrice.FlatFeeBased
                        ? (UC3Units?)defaultUnit
                        : item.AssignmentUserPrice.UserWithPrice.StrategyBased
                            ? (UC3Units?)((UserWithStrategyBasedPrice)item.AssignmentUserPrice.UserWithPrice).PricingStrategy.Unit
                            : null,
                    TimeOverride = CostCalculationInfo.TimeOverrides.FirstOrDefault(to =>
                        to.UserId == item.AssignmentUserPrice.UserWithPrice.UserSid &&
                        to.Activity == item.AssignmentUserPrice.UserWithPrice.Activity &&
                        to.DocumentGuid == item.AssignmentUserPrice.DocumentGuid)?.Minutes,
                    IsEstimation = item.IsEstimation,
                    TimeCalculationBase = convertTimeCalculationBase(item.TimeCalculationBase),
                    ReportInfo = item.ReportInfo == null ? null : new TasksAndCostsReportInfo(item.ReportInfo.Id, item.ReportInfo.IsPTA)
                };
            // ToList runs the deferred query here, so any exception from the conversions surfaces
            // at this call.
            TasksAndCostsViewModel.Update(src.ToList());
        }

        /// <summary>
        /// Refreshes <see cref="PeopleAndPricesViewModel"/>, <see cref="TasksAndCostsViewModel"/> and other related data.
        /// </summary>
        internal void Refresh()
        {
            // A clean pane skips the whole rebuild; the dirty flag is cleared only at the end, so
            // an exception part-way through leaves it set and the next Refresh tries again.
            if (!serverProjectDocument.IsFinancesPaneDirty)
            {
                return;
            }

            // The Ensure calls load the needed parts of the detailed info before they are read.
            serverProjectDocument.EnsureLTProjectInfoIsSet();
            // The stored time is nullable; a project that never synced leaves
            // LastSuccessfulDownsyncTime null.
            LastSuccessfulDownsyncTime = serverProjectDocument.ServerProjectDetailedInfo.LTProjectInfo.LastSuccessfulDownsync?.ToLocalTime();

            serverProjectDocument.EnsurePeopleAndPricesAreSet();
            var userWithPricingStrategies = serverProjectDocument.ServerProjectDetailedInfo.UsersWithPricingStrategies;

            var paprds = new List<PersonAndPriceRawDataItem>();
            foreach (UserWithPrice uwps in userWithPricingStrategies)
            {
                // The raw status is cast to PeopleAndPricesRowStatus; a value the converter does
                // not list throws ArgumentOutOfRangeException.
                PriceAvailabilities priceAvailability = convertStatusToPriceAvailability((PeopleAndPricesRowStatus)uwps.Status);
                PersonAndPriceRawDataItem.Roles role = convertProjectActivityToPeopleAndPricesRole(uwps.Activity);
                string priceStatus;
                if (priceAvailability == PriceAvailabilities.LanguageTerminal)
                {
                    if (uwps.FlatFeeBased)
                    {
                        var uwffbp = uwps as UserWithFlatFeeBasedPrice;
                        priceStatus = $"{uwffbp.Amount} {uwffbp.Currency}";
                    }
                    else
                    {
                        var uwsbp = uwps as UserWithStrategyBasedPrice;

                        priceStatus = $"{uwsbp.PricingStrategy.UnitPrice} {uwsbp.PricingStrategy.Currency} / {uwsbp.PricingStrategy.Unit}";
                    }
                }
                else
                {
                    priceStatus = string.Empty;
                }

                // Strategy and flat-fee fields are filled only for the matching pricing kind;
                // otherwise PricingStrategy and FlatFeeCurrency are null and FlatFeeAmount is
                // zero.
                paprds.Add(new PersonAndPriceRawDataItem
                {
                    Language = uwps.TargetLanguage,
                    PriceAvailability = priceAvailability,
                    Role = role,
                    UserId = uwps.UserSid,
                    Username = uwps.UserName,
                    PeopleAndPricesId = uwps.Id,
                    VendorLTId = uwps.VendorLTId,
                    VendorLTType = uwps.VendorLTType,
                    PricingStrategy = uwps.StrategyBased ? ((UserWithStrategyBasedPrice)uwps).PricingStrategy : null,
                    IsFlatFee = uwps.FlatFeeBased,
                    FlatFeeAmount = uwps.FlatFeeBased ? ((UserWithFlatFeeBasedPrice)uwps).Amount : decimal.Zero,
                    FlatFeeCurrency = uwps.FlatFeeBased ? ((UserWithFlatFeeBasedPrice)uwps).Currency : null
                });
            }

            // Replaces the previous People and Prices page; the page also receives this view model
            // along with project id, server URL, keywords, source language and LT currency.
            PeopleAndPricesViewModel = new PeopleAndPricesViewModel(paprds,
                serverProjectDocument.ServerProjectGuid,
                serverProjectDocument.ServerURLForServerProject,
                serverProjectDocument.ServerProjectDetailedInfo.LTProjectInfo.Keywords,
                serverProjectDocument.SourceLangCode,
                serverProjectDocument.ServerProjectDetailedInfo.LTProjectInfo.Currency,
                this);

            var ltProjectInfo = serverProjectDocument.ServerProjectDetailedInfo.LTProjectInfo;
            // The organization unit is split into a base unit and a weighting flag; for example
            // WeightedWordCount gives Word with IsDefaultWeighted true. Values the switch does not
            // list leave DefaultUnit unchanged.
            switch (ltProjectInfo.OrganizationInfoSnapshot.DefaultUnit)
            {
                case LTOrganizationInfoSnapshot.DefaultUnits.TotalCharacterCount:
                case LTOrganizationInfoSnapshot.DefaultUnits.WeightedCharacterCount:
                    DefaultUnit = UC3Units.Character;
                    break;
                case LTOrganizationInfoSnapshot.DefaultUnits.TotalWordCount:
                case LTOrganizationInfoSnapshot.DefaultUnits.WeightedWordCount:
                    DefaultUnit = UC3Units.Word;
                    break;
            }

            IsDefaultWeighted = ltProjectInfo.OrganizationInfoSnapshot.DefaultUnit == LTOrganizationInfoSnapshot.DefaultUnits.WeightedCharacterCount
                                || ltProjectInfo.OrganizationInfoSnapshot.DefaultUnit == LTOrganizationInfoSnapshot.DefaultUnits.WeightedWordCount;

            DefaultCurrency = ltProjectInfo.Currency;

            var targetLangCodes = serverProjectDocument.TargetLangCodes;

            // One details entry per project document, carrying its language-independent group id,
            // guid, name and target language.
            var docInfos = serverProjectDocument.ServerProjectDetailedInfo.Documents.ConvertAll(d =>
                new TasksAndCostsDocumentDetailsViewModel(d.DocumentInfo.StaticInfo.LangIndependentGroupId, d.DocumentGuid, d.Name, d.TargetLangCode));
            // The defaults are copied as they are at creation; assigning this view model's
            // defaults later does not change the values already given to the page.
            TasksAndCostsViewModel = new TasksAndCostsViewModel(this, targetLangCodes, docInfos, serverProjectDocument.ServerProjectGuid, serverProjectDocument.ReportController)
            {
                SPDocument = serverProjectDocument,
                DefaultCurrency = DefaultCurrency,
                DefaultUnit = DefaultUnit,
                IsDefaultWeighted = IsDefaultWeighted,
                ProjectWeightConfig = serverProjectDocument.ProjectWeightConfig
            };

            // Runs only after the new page exists, because UpdateTasksAndCosts calls Update on
            // TasksAndCostsViewModel.
            UpdateCostCalculation();

            refreshPinAndUnpinEnabledState();

            serverProjectDocument.IsFinancesPaneDirty = false;
        }

        internal void InvalidatePeopleAndPrices()
        {
            serverProjectDocument.InvalidatePeopleAndPrices();
            // Pending edits on the current People and Prices page are discarded together with the
            // document's cached data.
            peopleAndPricesViewModel?.ChangedItems.Clear();
        }

        /// <summary>
        /// TotalCost and TotalCostText are computed and have no setters, so callers raise them once
        /// the page total changes.
        /// </summary>
        internal void RaiseTotalCostChanged()
        {
            RaisePropertyChanged(() => TotalCost);
            RaisePropertyChanged(() => TotalCostText);
        }

        internal bool WarnUserOfPendingChanges()
        {
            return serverProjectDocument.WarnUserOfPendingChanges();
        }

        private void refreshPinAndUnpinEnabledState()
        {
            // Pin is enabled when some document has vectors that are not pinned, unpin when some
            // document is pinned; one pinned and one unpinned document with vectors enables both.
            IsPinEnabled = serverProjectDocument.ServerProjectDetailedInfo.Documents.Any(doc => doc.DocumentInfo.AnalyzedSize.AnalysisVectors.VectorsAvailable && !doc.DocumentInfo.AnalyzedSize.AnalysisVectors.IsPinned);
            IsUnpinEnabled = serverProjectDocument.ServerProjectDetailedInfo.Documents.Any(doc => doc.DocumentInfo.AnalyzedSize.AnalysisVectors.IsPinned);
        }

        /// <summary>
        /// Found maps to LanguageTerminal, NoPricingStrategy to NoLTPair, and both NoLtUser and
        /// Unprocessed to NoPrice; any other status throws.
        /// </summary>
        private PriceAvailabilities convertStatusToPriceAvailability(PeopleAndPricesRowStatus status)
        {
            switch (status)
            {
                case PeopleAndPricesRowStatus.Found:
                    return PriceAvailabilities.LanguageTerminal;
                    
                case PeopleAndPricesRowStatus.NoPricingStrategy:
                    return PriceAvailabilities.NoLTPair;

                case PeopleAndPricesRowStatus.NoLtUser:
                case PeopleAndPricesRowStatus.Unprocessed:
                    return PriceAvailabilities.NoPrice;

                default:
                    throw new ArgumentOutOfRangeException(nameof(status));
            }
        }

        /// <summary>
        /// Maps the three supported activities onto the People and Prices roles; any other activity
        /// throws.
        /// </summary>
        private PersonAndPriceRawDataItem.Roles convertProjectActivityToPeopleAndPricesRole(UC3ProjectActivities activity)
        {
            switch (activity)
            {
                case UC3ProjectActivities.Translator:
                    return PersonAndPriceRawDataItem.Roles.Translator;
                case UC3ProjectActivities.Reviewer1:
                    return PersonAndPriceRawDataItem.Roles.Reviewer1;
                case UC3ProjectActivities.Reviewer2:
                    return PersonAndPriceRawDataItem.Roles.Reviewer2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(activity));
            }
        }

        /// <summary>
        /// Same mapping as the People and Prices version but into the Tasks and Costs role enum;
        /// any other activity throws.
        /// </summary>
        private TasksAndCostsRawDataItem.UserRoles convertProjectActivityToTasksAndCostsRole(UC3ProjectActivities activity)
        {
            switch (activity)
            {
                case UC3ProjectActivities.Translator:
                    return TasksAndCostsRawDataItem.UserRoles.Translator;
                case UC3ProjectActivities.Reviewer1:
                    return TasksAndCostsRawDataItem.UserRoles.Reviewer1;
                case UC3ProjectActivities.Reviewer2:
                    return TasksAndCostsRawDataItem.UserRoles.Reviewer2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(activity));
            }
        }

        private void executeShowDownsyncError()
        {
            // Shows the localized failure header, a blank line, then the error text from the last
            // downsync, in a box with an empty title.
            MessageBox.Show(Common.RentaZoResourceManager.Instance.GetTrickyString("FinancesView.Downsync.Failed") + Environment.NewLine + Environment.NewLine + DownsyncErrorMessage,
                string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void executeUnPinAll()
        {
            // Both pin commands build their job from the project guid and server URL and share
            // executePinOrUnpin.
            var unpinAllDocsJob = new UnPinAllDocumentsJob(
                serverProjectDocument.ServerProjectGuid,
                serverProjectDocument.ServerURLForServerProject
                );

            executePinOrUnpin(unpinAllDocsJob);
        }

        private void executePinAll()
        {
            var pinAllDocsJob = new PinAllDocumentsJob(
                serverProjectDocument.ServerProjectGuid,
                serverProjectDocument.ServerURLForServerProject
                );

            executePinOrUnpin(pinAllDocsJob);
        }

        private void executePinOrUnpin(PinAnalysisVectorsJobBase job)
        {
            // Only when the job reports success through the progress form are the documents
            // reinitialized, the pane invalidated and Refresh called; Refresh rebuilds only if the
            // document is dirty at that point.
            if (View.ExecuteJobWithProgressForm(job))
            {
                serverProjectDocument.ReInitServerProjectTranslationDocs();
                serverProjectDocument.InvalidateFinancesPane();
                Refresh();
            }
        }

        private TasksAndCostsTimeCalculationBase? convertTimeCalculationBase(TimeCalculationBase? timeCalculationBase)
        {
            // A null input stays null, and a value the switch does not list also yields null.
            if (timeCalculationBase != null)
            {
                switch (timeCalculationBase)
                {
                    case TimeCalculationBase.Estimation:
                        return TasksAndCostsTimeCalculationBase.Estimation;
                    case TimeCalculationBase.LoggedTime:
                        return TasksAndCostsTimeCalculationBase.LoggedTime;
                    case TimeCalculationBase.TimeOverride:
                        return TasksAndCostsTimeCalculationBase.TimeOverride;
                }
            }

            return null;
        }
    }
}
