/*
 * Builds a hierarchical tasks-and-costs list for one server project from flat raw rows, grouped in
 * one of three ways: by document, by target language, or by vendor. New rows come in through
 * Update, which marshals onto the creating thread, or through the RawData setter; either one
 * force-rebuilds only the active grouping. Each grouping is built once, cached, and reused when
 * the user switches back to it. The group-by commands save the selection and expansion of the
 * grouping being left, switch the view flags, refill the shared item collection, and then restore
 * the saved states. After every refill, per-role and overall totals are recomputed and pushed to
 * the parent finances view model. Time overrides entered by the project manager are collected here
 * and mark the project document as changed.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Project.LogicAndData.POVReports;
using System.Windows;
using System;
using System.Windows.Threading;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    /// <summary>
    /// Fills the base class's SuspendableObservableCollection through ClearItems and
    /// AddItemRangeRecursively, so all three groupings share one visible list. The group-by
    /// commands leave exactly one of the three view flags true, and the constructor starts in
    /// language view. The individual flag setters do not enforce this on their own.
    /// </summary>
    class TasksAndCostsViewModel : HierarchicalListViewViewModel
    {
        #region members

        #region private
        /// <summary>
        /// Captured in the constructor from the thread that creates the view model. Update uses it
        /// to run RawData assignments on that thread.
        /// </summary>
        private Dispatcher dispatcher = null;
        private Guid serverProjectGuid = Guid.Empty;
        private FinancesViewModel financesViewModel = null;
        private bool isDocumentViewActive = false;
        private bool isLanguageViewActive = false;
        private bool isVendorViewActive = false;
        /// <summary>
        /// Source rows for all three groupings. Starts as an empty list, so building a grouping
        /// before any Update yields parents without data.
        /// </summary>
        private List<TasksAndCostsRawDataItem> rawData = null;
        /// <summary>
        /// Holds at most one entry per document, activity and user combination, because
        /// ModifyTimeEnteredByPM removes any match before adding.
        /// </summary>
        private List<LTTimeOverride> timeOverrideChanges = null;
        /// <summary>
        /// Only the five-argument constructor sets this and allDocuments. The language and document
        /// builders iterate them, so those groupings need them set.
        /// </summary>
        private List<string> allLanguageCodes = null;
        /// <summary>
        /// Cached grouping lists. Null means the grouping has not been built yet, and refreshView
        /// builds it on first use.
        /// </summary>
        private List<TasksAndCostsLanguageParentViewModel> languageViewModels = null;
        private List<TasksAndCostsDocumentDetailsViewModel> allDocuments = null;
        private List<TasksAndCostsDocumentParentViewModel> documentViewModels = null;
        private List<TasksAndCostsVendorParentViewModel> vendorViewModels = null;
        /// <summary>
        /// The totals below are written only by updatePricesAndSizes, which runs after each refill
        /// of the visible list.
        /// </summary>
        private decimal totalCost = 0;
        private decimal reviewer1TotalPrice = 0;
        private decimal reviewer2TotalPrice = 0;
        private decimal translatorTotalPrice = 0;
        private int reviewer1TotalSize = 0;
        private int reviewer2TotalSize = 0;
        private int translatorTotalSize = 0;
        private string defaultCurrency = null;
        private UC3Units defaultUnit = UC3Units.Character;
        private bool isDefaultWeighted = false;
        private ReportsManager reportsManager = null;
        private WeightConfig projectWeightConfig = null;
        /// <summary>
        /// Saved selection and expansion per grouping, kept between view switches. Each create
        /// method replaces the pair for its own grouping with empty lists, so a rebuild drops them.
        /// </summary>
        private List<HierarchicalListViewItemViewModelBase> selectedLanguageItems = new List<HierarchicalListViewItemViewModelBase>();
        private List<HierarchicalListViewItemViewModelBase> expandedLanguageItems = new List<HierarchicalListViewItemViewModelBase>();
        private List<HierarchicalListViewItemViewModelBase> selectedDocumentItems = new List<HierarchicalListViewItemViewModelBase>();
        private List<HierarchicalListViewItemViewModelBase> expandedDocumentItems = new List<HierarchicalListViewItemViewModelBase>();
        private List<HierarchicalListViewItemViewModelBase> selectedVendorItems = new List<HierarchicalListViewItemViewModelBase>();
        private List<HierarchicalListViewItemViewModelBase> expandedVendorItems = new List<HierarchicalListViewItemViewModelBase>();
        #endregion //private 

        #region public

        /// <summary>
        /// Header for the first column. Document and language view have their own text, and vendor
        /// view falls through to the user header.
        /// </summary>
        public override object NameColumnContent
        {
            get
            {
                if (isDocumentViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentColumn.Header");
                }
                else if (isLanguageViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("LanguageColumn.Header");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserColumn.Header");
                }
            }
        }

        /// <summary>
        /// Tooltip counterpart of NameColumnContent, with the same three-way choice.
        /// </summary>
        public override object NameColumnTooltip
        {
            get
            {
                if (isDocumentViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentColumn.Tooltip");
                }
                else if (isLanguageViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("LanguageColumn.Tooltip");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("UserColumn.Tooltip");
                }
            }
        }


        /// <summary>
        /// Created in the constructor. All four can always execute, and refreshAllViews also
        /// invokes the group-by commands directly.
        /// </summary>
        public RelayCommand<RoutedEventArgs> RefreshCommand { get; private set; }
        public RelayCommand<RoutedEventArgs> GroupByDocumentCommand { get; private set; }
        public RelayCommand<RoutedEventArgs> GroupByLanguageCommand { get; private set; }
        public RelayCommand<RoutedEventArgs> GroupByVendorCommand { get; private set; }

        public Guid ServerProjectGuid
        {
            get
            {
                return serverProjectGuid;
            }
        }

        /// <summary>
        /// Optional. When set, ModifyTimeEnteredByPM marks it changed so that the recorded
        /// overrides can be picked up.
        /// </summary>
        public ServerProjectDocument SPDocument { get; set; }

        /// <summary>
        /// Only updates text-related notifications and headers and does not refill the list. The
        /// group-by methods set all three flags and then call refreshView.
        /// </summary>
        public bool IsDocumentViewActive
        {
            get
            {
                return isDocumentViewActive;
            }
            set
            {
                isDocumentViewActive = value;
                RaisePropertyChanged("IsDocumentViewActive");
                RaisePropertyChanged("GroupDefaultOrActualText");
                refreshColumnHeaders();
                refreshNameColumn();
            }
        }

        public bool IsLanguageViewActive
        {
            get
            {
                return isLanguageViewActive;
            }
            set
            {
                isLanguageViewActive = value;
                RaisePropertyChanged("IsLanguageViewActive");
                RaisePropertyChanged("GroupDefaultOrActualText");
                refreshColumnHeaders();
                refreshNameColumn();
            }
        }

        public bool IsVendorViewActive
        {
            get
            {
                return isVendorViewActive;
            }
            set
            {
                isVendorViewActive = value;
                RaisePropertyChanged("IsVendorViewActive");
                RaisePropertyChanged("GroupDefaultOrActualText");
                refreshColumnHeaders();
                refreshNameColumn();
            }
        }

        /// <summary>
        /// The equality test is by reference. Assigning the same list instance again does not
        /// rebuild, even if its contents were changed in place.
        /// </summary>
        public List<TasksAndCostsRawDataItem> RawData
        {
            get
            {
                return rawData;
            }
            set
            {
                if (value == rawData)
                {
                    return;
                }

                rawData = value;
                // Forces a rebuild of the active grouping only. The cached groupings for the other
                // two views are rebuilt when the refresh command forces each of them.
                refreshView(forceUpdate: true);
            }
        }

        public ReportsManager ReportsManager
        {
            get
            {
                return reportsManager;
            }
        }

        /// <summary>
        /// Every assignment notifies the parent finances view model, even when the value is
        /// unchanged. updatePricesAndSizes therefore triggers one parent notification per refill.
        /// </summary>
        public decimal TotalCost
        {
            get
            {
                return totalCost;
            }
            set
            {
                totalCost = value;
                RaisePropertyChanged("TotalCost");
                // financesViewModel must be non-null here. The five-argument constructor already
                // reaches this setter through refreshView.
                financesViewModel.RaiseTotalCostChanged();
            }
        }

        /// <summary>
        /// The setter also raises the rounded variant, because that one has no field and is
        /// computed on each read.
        /// </summary>
        public decimal Reviewer1TotalPrice 
        {
            get
            {
                return reviewer1TotalPrice;
            }
            set
            {
                reviewer1TotalPrice = value;
                RaisePropertyChanged("Reviewer1TotalPrice");
                RaisePropertyChanged("RoundedReviewer1TotalPrice");
            }
        }

        /// <summary>
        /// Computed from Reviewer1TotalPrice through TasksAndCostsHelper.Round each time it is
        /// read. It is refreshed only by the notification raised in that setter.
        /// </summary>
        public decimal RoundedReviewer1TotalPrice
        {
            get { return TasksAndCostsHelper.Round(Reviewer1TotalPrice); }
        }

        public int Reviewer1TotalSize
        {
            get 
            { 
                return reviewer1TotalSize; 
            }
            set 
            {
                reviewer1TotalSize = value;
                RaisePropertyChanged("Reviewer1TotalSize");
            }
        }

        public decimal Reviewer2TotalPrice
        {
            get
            {
                return reviewer2TotalPrice;
            }
            set
            {
                reviewer2TotalPrice = value;
                RaisePropertyChanged("Reviewer2TotalPrice");
                RaisePropertyChanged("RoundedReviewer2TotalPrice");
            }
        }

        public decimal RoundedReviewer2TotalPrice
        {
            get { return TasksAndCostsHelper.Round(Reviewer2TotalPrice); }
        }

        public int Reviewer2TotalSize
        {
            get
            {
                return reviewer2TotalSize;
            }
            set
            {
                reviewer2TotalSize = value;
                RaisePropertyChanged("Reviewer2TotalSize");
            }
        }

        public decimal TranslatorTotalPrice
        {
            get
            {
                return translatorTotalPrice;
            }
            set
            {
                translatorTotalPrice = value;
                RaisePropertyChanged("TranslatorTotalPrice");
                RaisePropertyChanged("RoundedTranslatorTotalPrice");
            }
        }

        public decimal RoundedTranslatorTotalPrice
        {
            get { return TasksAndCostsHelper.Round(TranslatorTotalPrice); }
        }

        public int TranslatorTotalSize
        { 
            get 
            { 
                return translatorTotalSize; 
            } 
            set 
            { 
                translatorTotalSize = value;
                RaisePropertyChanged("TranslatorTotalSize");
            }
        }

        /// <summary>
        /// The currency is inserted as the format argument into the price column headers and
        /// tooltips, so all four are re-raised on change.
        /// </summary>
        public string DefaultCurrency
        {
            get
            {
                return defaultCurrency;
            }
            set
            {
                defaultCurrency = value;
                RaisePropertyChanged("DefaultCurrency");
                RaisePropertyChanged("PriceInDefaultCurrencyColumnHeader");
                RaisePropertyChanged("PriceInDefaultCurrencyColumnTooltip");
                RaisePropertyChanged("TotalPriceInDefaultCurrencyColumnHeader");
                RaisePropertyChanged("TotalPriceInDefaultCurrencyColumnTooltip");
            }
        }

        /// <summary>
        /// Weighting and DefaultUnit together choose DefaultUnitText and DefaultUnitKey, so either
        /// setter re-raises both and the size column texts.
        /// </summary>
        public bool IsDefaultWeighted
        {
            get
            {
                return isDefaultWeighted;
            }
            set
            {
                isDefaultWeighted = value;
                RaisePropertyChanged("IsDefaultWeighted");
                RaisePropertyChanged("DefaultUnitText");
                RaisePropertyChanged("DefaultUnitKey");
                RaisePropertyChanged("SizeInDefaultUnitColumnHeader");
                RaisePropertyChanged("SizeInDefaultUnitColumnTooltip");
            }
        }

        public UC3Units DefaultUnit
        {
            get
            {
                return defaultUnit;
            }
            set
            {
                defaultUnit = value;
                RaisePropertyChanged("DefaultUnit");
                RaisePropertyChanged("DefaultUnitText");
                RaisePropertyChanged("DefaultUnitKey");
                RaisePropertyChanged("SizeInDefaultUnitColumnHeader");
                RaisePropertyChanged("SizeInDefaultUnitColumnTooltip");
            }
        }

        /// <summary>
        /// Covers the four combinations of Word or Character with weighted or not. Any other unit
        /// gives an empty string.
        /// </summary>
        public string DefaultUnitText
        {
            get
            {
                if (this.DefaultUnit == UC3Units.Word && this.IsDefaultWeighted)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("Unit.WeightedWords");
                }
                else if (this.DefaultUnit == UC3Units.Word && !this.IsDefaultWeighted)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("Unit.TotalWords");
                }
                else if (this.DefaultUnit == UC3Units.Character && this.IsDefaultWeighted)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("Unit.WeightedChars");
                }
                else if (this.DefaultUnit == UC3Units.Character && !this.IsDefaultWeighted)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("Unit.TotalChars");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Private but still raised as a changed property. It only feeds the resource keys of the
        /// size column. For example, Word plus weighted gives "Wwc", which becomes
        /// "SizeInDefaultUnitColumn.Wwc.Header". Any other unit leaves the key empty.
        /// </summary>
        private string DefaultUnitKey
        {
            get
            {
                string res = string.Empty;

                if (this.DefaultUnit == UC3Units.Word && this.IsDefaultWeighted)
                {
                    res = "Wwc";
                }
                else if (this.DefaultUnit == UC3Units.Word && !this.IsDefaultWeighted)
                {
                    res = "Twc";
                }
                else if (this.DefaultUnit == UC3Units.Character && this.IsDefaultWeighted)
                {
                    res = "Wcc";
                }
                else if (this.DefaultUnit == UC3Units.Character && !this.IsDefaultWeighted)
                {
                    res = "Tcc";
                }

                return res;
            }
        }

        /// <summary>
        /// Document view uses the plain size header whatever the default unit is. The other views
        /// build the key from DefaultUnitKey.
        /// </summary>
        public string SizeInDefaultUnitColumnHeader
        {
            get
            {
                if (IsDocumentViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("SizeColumn.Header");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString(string.Format("SizeInDefaultUnitColumn.{0}.Header", DefaultUnitKey));
                }
            }

        }
        public string SizeInDefaultUnitColumnTooltip
        {
            get
            {
                if (IsDocumentViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("SizeColumn.Tooltip");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString(string.Format("SizeInDefaultUnitColumn.{0}.Tooltip", DefaultUnitKey));
                }
            }

        }

        /// <summary>
        /// Outside document view, the resource string is used as a format string with
        /// DefaultCurrency as its argument.
        /// </summary>
        public string PriceInDefaultCurrencyColumnHeader
        {
            get
            {
                if (IsDocumentViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("PriceColumn.Header");
                }
                else
                {
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PriceInDefaultCurrencyColumn.Header"), DefaultCurrency);
                }
            }
        }

        public string PriceInDefaultCurrencyColumnTooltip
        {
            get
            {
                if (IsDocumentViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("PriceColumn.Tooltip");
                }
                else
                {
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PriceInDefaultCurrencyColumn.Tooltip"), DefaultCurrency);
                }            }
        }

        /// <summary>
        /// Unlike the per-column price header, this one does not depend on the active view, so
        /// refreshColumnHeaders leaves it alone.
        /// </summary>
        public string TotalPriceInDefaultCurrencyColumnHeader
        {
            get
            {
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("TotalPriceInDefaultCurrencyColumn.Header"), DefaultCurrency);
            }
        }

        public string TotalPriceInDefaultCurrencyColumnTooltip
        {
            get
            {
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("TotalPriceInDefaultCurrencyColumn.Tooltip"), DefaultCurrency);
            }
        }

        /// <summary>
        /// Language view sums default-unit and default-currency values and vendor view sums
        /// actual-unit values, so the hint text follows that. Document view shows no hint.
        /// </summary>
        public string GroupDefaultOrActualText
        {
            get
            {
                if (IsLanguageViewActive)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TasksAndCosts.ShownInDefault");
                }
                else if (IsDocumentViewActive)
                {
                    return string.Empty;
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("FinancesView.TasksAndCosts.ShownInActual");
                }
            }
        }

        /// <summary>
        /// Returns the live list that ModifyTimeEnteredByPM edits, not a snapshot.
        /// </summary>
        public List<LTTimeOverride> TimeOverrideChanges
        {
            get
            {
                return timeOverrideChanges;
            }
        }

        /// <summary>
        /// Raises a change only when a different instance is assigned.
        /// </summary>
        public WeightConfig ProjectWeightConfig
        {
            get
            {
                return projectWeightConfig;
            }
            set
            {
                if (projectWeightConfig != value)
                {
                    projectWeightConfig = value;
                    RaisePropertyChanged("ProjectWeightConfig");
                }
            }
        }
        #endregion // public

        #endregion // members

        #region constructor and init
        /// <summary>
        /// Starts in language view. The field is set directly, so no notifications fire yet and no
        /// grouping is built until refreshView runs.
        /// </summary>
        public TasksAndCostsViewModel(FinancesViewModel financesViewModel, ReportsManager reportsManager)
            : base(false)
        {
            this.financesViewModel = financesViewModel;
            this.reportsManager = reportsManager;
            // Taken from the calling thread, so construction must happen on the thread that Update
            // should later marshal to.
            this.dispatcher = Dispatcher.CurrentDispatcher;
            rawData = new List<TasksAndCostsRawDataItem>();
            timeOverrideChanges = new List<LTTimeOverride>();

            // The refresh command is always enabled, and its handler rebuilds all three groupings.
            RefreshCommand = new RelayCommand<RoutedEventArgs>(refresh, (RoutedEventArgs arg) => { return true; });
            GroupByDocumentCommand = new RelayCommand<RoutedEventArgs>(groupByDocument, canGroupByDocumentExecute);
            GroupByLanguageCommand = new RelayCommand<RoutedEventArgs>(groupByLanguage, canGroupByLanguageExecute);
            GroupByVendorCommand = new RelayCommand<RoutedEventArgs>(groupByVendor, canGroupByVendorExecute);

            isLanguageViewActive = true;
        }

        /// <summary>
        /// Builds the language grouping right away from the empty raw data. Each language in
        /// allLanguageCodes gets a parent without children, and all totals start at zero.
        /// </summary>
        public TasksAndCostsViewModel(FinancesViewModel financesViewModel, List<string> allLanguageCodes, List<TasksAndCostsDocumentDetailsViewModel> allDocuments, Guid serverProjectGuid, ReportsManager reportsManager)
            : this(financesViewModel, reportsManager)
        {
            this.serverProjectGuid = serverProjectGuid;
            this.allLanguageCodes = allLanguageCodes;
            this.allDocuments = allDocuments;

            refreshView();
        }
        #endregion // constructor and init

        #region methods to public

        /// <summary>
        /// Invoke runs synchronously, so the caller waits until the active grouping is rebuilt and
        /// totals are pushed. The lambda returns the assigned list only to fit the generic Func
        /// overload.
        /// </summary>
        internal void Update(List<TasksAndCostsRawDataItem> rawData)
        {
            dispatcher.Invoke<List<TasksAndCostsRawDataItem>>(() => { return RawData = rawData; });
        }
        
        /// <summary>
        /// Writes the override onto the matching role slot of the document child and records the
        /// change for later pickup. An activity other than the three roles updates no slot but is
        /// still recorded. A null amount is stored as given.
        /// </summary>
        internal void ModifyTimeEnteredByPM(TasksAndCostsDocumentChildViewModel itemViewModel, Guid documentGuid, UC3ProjectActivities activity, Guid userId, int? newAmount)
        {
            if (activity == UC3ProjectActivities.Translator)
            {
                itemViewModel.Translator.TimeOverride = newAmount;
            }
            else if (activity == UC3ProjectActivities.Reviewer1)
            {
                itemViewModel.Reviewer1.TimeOverride = newAmount;
            }
            else if (activity == UC3ProjectActivities.Reviewer2)
            {
                itemViewModel.Reviewer2.TimeOverride = newAmount;
            }

            // Replaces any earlier override for the same document, activity and user. Entering 3
            // and then 5 for one key leaves a single entry holding 5.
            timeOverrideChanges.RemoveAll((existingChange) => { return existingChange.DocumentGuid == documentGuid && existingChange.Activity == activity && existingChange.UserId == userId; });
            timeOverrideChanges.Add(new LTTimeOverride(documentGuid, activity, userId, newAmount));

            // Without a project document attached, the change is only kept in timeOverrideChanges.
            if (SPDocument != null)
            {
                SPDocument.SetChangedFlag(this);
            }
        }
        #endregion // methods to public

        #region private methods

        #region methods to refresh data

        #region showing data
        /// <summary>
        /// Only the size and price column texts depend on the active view. The total-price texts do
        /// not, so they are not raised here.
        /// </summary>
        private void refreshColumnHeaders()
        {
            RaisePropertyChanged("SizeInDefaultUnitColumnHeader");
            RaisePropertyChanged("SizeInDefaultUnitColumnTooltip");
            RaisePropertyChanged("PriceInDefaultCurrencyColumnHeader");
            RaisePropertyChanged("PriceInDefaultCurrencyColumnTooltip");
        }

        /// <summary>
        /// Asks the parent to recalculate costs, then rebuilds every grouping from current raw
        /// data. It recomputes totals last so they match the view that ends up active.
        /// </summary>
        private void refresh(RoutedEventArgs arg)
        {
            financesViewModel.UpdateCostCalculation();
            refreshAllViews();
            updatePricesAndSizes();
        }

        private bool canGroupByDocumentExecute(RoutedEventArgs arg)
        {
            return true;
        }

        /// <summary>
        /// The order matters. States must be saved while the flags still describe the grouping
        /// being left, or they would be filed under the new view. Restoring comes after refreshView
        /// has filled the list for the new grouping.
        /// </summary>
        private void groupByDocument(RoutedEventArgs obj)
        {
            saveSelectionAndExpandedStates();
            IsDocumentViewActive = true;
            IsLanguageViewActive = false;
            IsVendorViewActive = false;
            // Reuses the cached document grouping if it exists. It rebuilds only on first use,
            // which also clears the saved document states.
            refreshView();
            loadSelectionAndExpandedStates();
        }

        private bool canGroupByLanguageExecute(RoutedEventArgs arg)
        {
            return true;
        }
        /// <summary>
        /// Same save, switch, fill and restore sequence as groupByDocument, targeting the language
        /// grouping.
        /// </summary>
        private void groupByLanguage(RoutedEventArgs obj)
        {
            saveSelectionAndExpandedStates();
            IsDocumentViewActive = false;
            IsLanguageViewActive = true;
            IsVendorViewActive = false;
            refreshView();
            loadSelectionAndExpandedStates();
        }

        private bool canGroupByVendorExecute(RoutedEventArgs arg)
        {
            return true;
        }
        /// <summary>
        /// Same save, switch, fill and restore sequence as groupByDocument, targeting the vendor
        /// grouping.
        /// </summary>
        private void groupByVendor(RoutedEventArgs obj)
        {
            saveSelectionAndExpandedStates();
            IsDocumentViewActive = false;
            IsLanguageViewActive = false;
            IsVendorViewActive = true;
            refreshView();
            loadSelectionAndExpandedStates();
        }

        private void refreshNameColumn()
        {
            RaisePropertyChanged("NameColumnContent");
            RaisePropertyChanged("NameColumnTooltip");
        }
        #endregion // showing data

        #region creating view models

        /// <summary>
        /// Creates one parent per DocumentGroupId and, under it, one child per language in
        /// allLanguageCodes that has a target document in that group. Languages without a target
        /// document get no child. Each child's role slots come from raw rows matching its target
        /// document and language code. A child with no matching rows is still added with empty
        /// slots.
        /// </summary>
        private void createDocumentViewModels()
        {
            // The rebuilt items are new instances, so saved states that point to the old document
            // items can no longer match.
            selectedDocumentItems = new List<HierarchicalListViewItemViewModelBase>();
            expandedDocumentItems = new List<HierarchicalListViewItemViewModelBase>();

            List<TasksAndCostsDocumentParentViewModel> documentViewModels = new List<TasksAndCostsDocumentParentViewModel>();

            // Tuple keys compare by value, so the lookup below finds rows built from equal
            // document GUID and language strings.
            Dictionary<Tuple<Guid, string>, List<TasksAndCostsRawDataItem>> documentLanguageRoleDictionary = rawData
                .GroupBy(r => new Tuple<Guid, string>(r.DocumentGuid, r.Language))
                .ToDictionary(g => g.Key, g => g.ToList());

            // Each group's display name is taken from its first document. The key is the group id
            // paired with that name, so the keys stay unique per group.
            Dictionary<Tuple<Guid, string>, List<TasksAndCostsDocumentDetailsViewModel>> docIdDocs = allDocuments
                .GroupBy(d => d.DocumentGroupId)
                .ToDictionary(g => new Tuple<Guid, string>(g.Key, g.First().DocumentName), g => g.ToList());

            foreach (var item in docIdDocs)
            {
                Guid docId = item.Key.Item1;
                string docName = item.Key.Item2;
                List<TasksAndCostsDocumentDetailsViewModel> docList = item.Value;

                TasksAndCostsDocumentParentViewModel parentViewModel = new TasksAndCostsDocumentParentViewModel(docName, docId, docName);
                foreach (var languageCode in allLanguageCodes)
                {
                    Language lang = new Language(languageCode);
                    // Only the first target document per language within a group is used.
                    TasksAndCostsDocumentDetailsViewModel targetDoc = docList.FirstOrDefault(d => d.TargetLangCode == languageCode);

                    if (targetDoc != null)
                    {
                        TasksAndCostsDocumentChildViewModel itemViewModel = new TasksAndCostsDocumentChildViewModel(lang.DisplayName, targetDoc.DocumentId, lang.DisplayName);
                        List<TasksAndCostsRawDataItem> internalRawData = null;
                        // The lookup uses lang.LangCode rather than the raw code from
                        // allLanguageCodes. Raw rows must carry the same form in their Language
                        // field to match.
                        if (documentLanguageRoleDictionary.TryGetValue(new Tuple<Guid, string>(targetDoc.DocumentId, lang.LangCode), out internalRawData))
                        {
                            foreach (TasksAndCostsRawDataItem entry in internalRawData)
                            {
                                // If several rows share a role for one document and language, each
                                // one overwrites the slot, so the last row wins.
                                if (entry.Role == TasksAndCostsRawDataItem.UserRoles.Translator)
                                {
                                    itemViewModel.Translator = new TasksAndCostsAssignmentViewModel(
                                        itemViewModel,
                                        entry.UserId,
                                        entry.User,
                                        TasksAndCostsUserRoles.Translator,
                                        entry.SizeInDefaultUnit,
                                        entry.PriceInDefaultCurrency,
                                        entry.SizeInActualUnit,
                                        entry.PriceInActualCurrency,
                                        entry.ActualUnit,
                                        entry.ActualCurrency,
                                        entry.TimeOverride,
                                        entry.IsHourBased,
                                        entry.TimeCalculationBase,
                                        entry.IsEstimation);
                                }
                                else if (entry.Role == TasksAndCostsRawDataItem.UserRoles.Reviewer1)
                                {
                                    itemViewModel.Reviewer1 = new TasksAndCostsAssignmentViewModel(
                                        itemViewModel,
                                        entry.UserId,
                                        entry.User,
                                        TasksAndCostsUserRoles.Reviewer1,
                                        entry.SizeInDefaultUnit,
                                        entry.PriceInDefaultCurrency,
                                        entry.SizeInActualUnit,
                                        entry.PriceInActualCurrency,
                                        entry.ActualUnit,
                                        entry.ActualCurrency,
                                        entry.TimeOverride,
                                        entry.IsHourBased,
                                        entry.TimeCalculationBase,
                                        entry.IsEstimation);
                                }
                                else if (entry.Role == TasksAndCostsRawDataItem.UserRoles.Reviewer2)
                                {
                                    itemViewModel.Reviewer2 = new TasksAndCostsAssignmentViewModel(
                                        itemViewModel,
                                        entry.UserId,
                                        entry.User,
                                        TasksAndCostsUserRoles.Reviewer2,
                                        entry.SizeInDefaultUnit,
                                        entry.PriceInDefaultCurrency,
                                        entry.SizeInActualUnit,
                                        entry.PriceInActualCurrency,
                                        entry.ActualUnit,
                                        entry.ActualCurrency,
                                        entry.TimeOverride,
                                        entry.IsHourBased,
                                        entry.TimeCalculationBase,
                                        entry.IsEstimation);
                                }
                            }
                        }

                        // The child is added whether or not any raw rows matched, so every
                        // language with a target document appears.
                        parentViewModel.AddItem(itemViewModel);
                    }
                }
                documentViewModels.Add(parentViewModel);
            } // foreach parent document

            this.documentViewModels = documentViewModels;
        }

        /// <summary>
        /// Creates one parent per entry in allLanguageCodes, in that order. Under it goes one child
        /// per distinct user name, user id and role among that language's rows, carrying summed
        /// default-unit size and default-currency price. Languages without rows become parents
        /// without children.
        /// </summary>
        private void createLanguageViewModels()
        {
            selectedLanguageItems = new List<HierarchicalListViewItemViewModelBase>();
            expandedLanguageItems = new List<HierarchicalListViewItemViewModelBase>();

            List<TasksAndCostsLanguageParentViewModel> languageViewModels = new List<TasksAndCostsLanguageParentViewModel>();

            Dictionary<string, List<TasksAndCostsRawDataItem>> languageRoleDictionary = rawData
                .GroupBy(r => r.Language)
                .ToDictionary(g => g.Key, g => g.ToList());

            foreach (string langCode in allLanguageCodes)
            {
                Language lang = new Language(langCode);

                TasksAndCostsLanguageParentViewModel parentViewModel = new TasksAndCostsLanguageParentViewModel(lang.DisplayName, lang.DisplayName);
                List<TasksAndCostsRawDataItem> internalRawData = null;
                if (languageRoleDictionary.TryGetValue(langCode, out internalRawData))
                {
                    // The anonymous-type key compares by value, so rows for the same user in the
                    // same role collapse into one child.
                    var uniqueVendors = internalRawData.GroupBy(d => new { d.User, d.UserId, d.Role });
                    foreach (var item in uniqueVendors)
                    {
                        string userNameAndRole = item.Key.User + " - " + getRoleString(item.Key.Role);

                        TasksAndCostsLanguageChildViewModel itemViewModel = null;
                        TasksAndCostsUserRoles role = convertRole(item.Key.Role);
                        itemViewModel = new TasksAndCostsLanguageChildViewModel(userNameAndRole, role);

                        // Sum over nullable values skips nulls and returns 0 when all are null, so
                        // the Any check keeps null in that case. For example, sizes 100 and null
                        // give 100, while null and null give null.
                        int? size = item.Any(g => g.SizeInDefaultUnit != null) ? item.Sum(g => g.SizeInDefaultUnit) : null;
                        decimal? price = item.Any(g => g.PriceInDefaultCurrency != null) ? item.Sum(g => g.PriceInDefaultCurrency) : null;

                        // Uses the shorter assignment constructor, which carries only default-unit
                        // size and price, with no actual-unit or time data.
                        TasksAndCostsAssignmentViewModel assignment = new TasksAndCostsAssignmentViewModel(itemViewModel, item.Key.UserId, item.Key.User, role, size, price);
                        // convertRole throws for unknown roles, so only the three listed cases are
                        // reached here.
                        switch (role)
                        {
                            case TasksAndCostsUserRoles.Translator:
                                itemViewModel.Translator = assignment;
                                break;
                            case TasksAndCostsUserRoles.Reviewer1:
                                itemViewModel.Reviewer1 = assignment;
                                break;
                            case TasksAndCostsUserRoles.Reviewer2:
                                itemViewModel.Reviewer2 = assignment;
                                break;
                            default:
                                break;
                        }
                        parentViewModel.AddItem(itemViewModel);
                    }
                }

                languageViewModels.Add(parentViewModel);

            } // foreach parent language
            this.languageViewModels = languageViewModels;
        }

        /// <summary>
        /// Creates one parent per user id, named after that user's first row. Under it goes one
        /// child per language and role pair, with sums in actual unit and currency plus the
        /// default-currency price. Parents and children follow first-seen order in the raw rows.
        /// </summary>
        private void createVendorViewModels()
        {
            selectedVendorItems = new List<HierarchicalListViewItemViewModelBase>();
            expandedVendorItems = new List<HierarchicalListViewItemViewModelBase>();

            List<TasksAndCostsVendorParentViewModel> vendorViewModels = new List<TasksAndCostsVendorParentViewModel>();

            Dictionary<Tuple<Guid, string>, List<TasksAndCostsRawDataItem>> vendorRawData = rawData
                .GroupBy(r => r.UserId)
                .ToDictionary(g => new Tuple<Guid, string>(g.Key, g.First().User), g => g.ToList());

            foreach(KeyValuePair<Tuple<Guid, string>, List<TasksAndCostsRawDataItem>> vendorEntry in vendorRawData)
            {
                Guid userId = vendorEntry.Key.Item1;
                string username = vendorEntry.Key.Item2;
                List<TasksAndCostsRawDataItem> allItemsForVendor = vendorEntry.Value;
                // Language and role together form the child key. A vendor who both translates and
                // reviews one language gets two children.
                Dictionary<Tuple<string, TasksAndCostsRawDataItem.UserRoles>, List<TasksAndCostsRawDataItem>> vendorLanguageRoleDictionary = allItemsForVendor.GroupBy(r => new Tuple<string, TasksAndCostsRawDataItem.UserRoles>(r.Language, r.Role)).ToDictionary(g => g.Key, g => g.ToList());

                TasksAndCostsVendorParentViewModel parentViewModel = new TasksAndCostsVendorParentViewModel(username, username);

                foreach (KeyValuePair<Tuple<string, TasksAndCostsRawDataItem.UserRoles>, List<TasksAndCostsRawDataItem>> itemEntry in vendorLanguageRoleDictionary)
                {
                    string langCode = itemEntry.Key.Item1;
                    string userRole = getRoleString(itemEntry.Key.Item2);
                    // Currency, unit, time base and estimation flag for the child all come from
                    // the first row in the group. The role is mapped from it too.
                    TasksAndCostsRawDataItem rawDataItem = itemEntry.Value.First();
                    TasksAndCostsUserRoles role = TasksAndCostsUserRoles.Translator;
                    // Unlike convertRole, an unknown role here does not throw and falls back to
                    // Translator.
                    switch (rawDataItem.Role)
                    {
                        case TasksAndCostsRawDataItem.UserRoles.Translator:
                            {
                                role = TasksAndCostsUserRoles.Translator;
                                break;
                            }
                        case TasksAndCostsRawDataItem.UserRoles.Reviewer1:
                            {
                                role = TasksAndCostsUserRoles.Reviewer1;
                                break;
                            }
                        case TasksAndCostsRawDataItem.UserRoles.Reviewer2:
                            {
                                role = TasksAndCostsUserRoles.Reviewer2;
                                break;
                            }
                        default:
                            break;
                    }

                    // Same null-keeping pattern as the language view. The sums stay null only when
                    // every row lacks a value, otherwise the nulls are skipped.
                    int? size = itemEntry.Value.Any(g => g.SizeInActualUnit != null) ? itemEntry.Value.Sum(i => i.SizeInActualUnit) : null;
                    decimal? actualPrice = itemEntry.Value.Any(g => g.PriceInActualCurrency != null) ? itemEntry.Value.Sum(i => i.PriceInActualCurrency) : null;
                    decimal? defaultPrice = itemEntry.Value.Any(g => g.PriceInDefaultCurrency != null) ? itemEntry.Value.Sum(i => i.PriceInDefaultCurrency) : null;
                    // Null when none of the rows has report info.
                    List<TasksAndCostsReportInfo> reportInfoList = collectReportInfo(itemEntry.Value);

                    TasksAndCostsVendorChildViewModel itemViewModel = new TasksAndCostsVendorChildViewModel(new Language(langCode).DisplayName + " - " + userRole, langCode, role, rawDataItem.ActualCurrency, rawDataItem.ActualUnit, size, actualPrice, defaultPrice, rawDataItem.TimeCalculationBase, rawDataItem.IsEstimation, reportInfoList);
                    
                    parentViewModel.AddItem(itemViewModel);
                }

                vendorViewModels.Add(parentViewModel);
            }

            this.vendorViewModels = vendorViewModels;
        }

        /// <summary>
        /// Deduplicates report info by Id while keeping first-seen order. Each row with a report
        /// adds its document to that report's DocumentInfoList. Returns null, not an empty list,
        /// when nothing was collected.
        /// </summary>
        private List<TasksAndCostsReportInfo> collectReportInfo(IEnumerable<TasksAndCostsRawDataItem> rawEntries)
        {
            List<TasksAndCostsReportInfo> res = new List<TasksAndCostsReportInfo>();
            Dictionary<Guid, TasksAndCostsReportInfo> allReports = new Dictionary<Guid, TasksAndCostsReportInfo>();

            foreach (TasksAndCostsRawDataItem rawEntry in rawEntries)
            {
                if (rawEntry.ReportInfo != null)
                {
                    TasksAndCostsReportInfo reportInfo = null;
                    if (!allReports.TryGetValue(rawEntry.ReportInfo.Id, out reportInfo))
                    {
                        // A new report info is created only the first time an Id appears. Later
                        // rows for the same Id add their documents to this instance.
                        reportInfo = new TasksAndCostsReportInfo(rawEntry.ReportInfo.Id, rawEntry.ReportInfo.IsPTA);
                        allReports.Add(reportInfo.Id, reportInfo);
                        res.Add(reportInfo);
                    }

                    reportInfo.DocumentInfoList.Add(rawEntry.DocumentGuid, rawEntry.Document);
                }
            }

            return res.Count > 0 ? res : null;
        }

        /// <summary>
        /// Any role other than the two reviewers, including unknown values, gets the translator
        /// label.
        /// </summary>
        private string getRoleString(TasksAndCostsRawDataItem.UserRoles role)
        {
            if (role == TasksAndCostsRawDataItem.UserRoles.Reviewer1)
            {
                return RentaZoResourceManager.Instance.GetTrickyString("UserAssignment.R1");
            }
            else if (role == TasksAndCostsRawDataItem.UserRoles.Reviewer2)
            {
                return RentaZoResourceManager.Instance.GetTrickyString("UserAssignment.R2");
            }
            else
            {
                return RentaZoResourceManager.Instance.GetTrickyString("UserAssignment.TR");
            }
        }

        /// <summary>
        /// Maps raw-data roles to assignment roles and throws ArgumentOutOfRangeException for any
        /// other value. createLanguageViewModels therefore fails on an unrecognised role.
        /// </summary>
        private TasksAndCostsUserRoles convertRole(TasksAndCostsRawDataItem.UserRoles role)
        {
            switch (role)
            {
                case TasksAndCostsRawDataItem.UserRoles.Translator:
                    return TasksAndCostsUserRoles.Translator;
                case TasksAndCostsRawDataItem.UserRoles.Reviewer1:
                    return TasksAndCostsUserRoles.Reviewer1;
                case TasksAndCostsRawDataItem.UserRoles.Reviewer2:
                    return TasksAndCostsUserRoles.Reviewer2;
                default:
                    throw new ArgumentOutOfRangeException("role");
            }
        }
        #endregion // creating view models

        #region updating view

        /// <summary>
        /// Rebuilds the active grouping only when it has never been built or when forced. It then
        /// refills the visible list and recomputes totals. The non-short-circuit | gives the same
        /// result as || for these two booleans.
        /// </summary>
        private void refreshView(bool forceUpdate = false)
        {
            if (IsDocumentViewActive)
            {
                if (documentViewModels == null | forceUpdate)
                {
                    createDocumentViewModels();
                }

                updateList(documentViewModels);
                updatePricesAndSizes();
            }
            else if (IsLanguageViewActive)
            {
                if (languageViewModels == null | forceUpdate)
                {
                    createLanguageViewModels();
                }

                updateList(languageViewModels);
                updatePricesAndSizes();
            }
            else
            {
                if (vendorViewModels == null | forceUpdate)
                {
                    createVendorViewModels();
                }

                updateList(vendorViewModels);
                updatePricesAndSizes();
            }
        }

        /// <summary>
        /// refresh all types of view to avoid weird issues when we switch 
        /// between view types. (Selection or expansion states are restored 
        /// in totally wrong manner when we switch a view different from we 
        /// left the last time.)
        /// </summary>
        private void refreshAllViews()
        {
            // Visits the other two groupings and finishes on the one active at entry. Each command
            // switches the view, saving the states of the view being left. The following forced
            // refreshView rebuilds that grouping from current raw data, so the command's own
            // unforced fill is immediately replaced.
            if (IsDocumentViewActive)
            {
                GroupByLanguageCommand.Execute(null);
                refreshView(forceUpdate: true);

                GroupByVendorCommand.Execute(null);
                refreshView(forceUpdate: true);

                GroupByDocumentCommand.Execute(null);
                refreshView(forceUpdate: true);
            }
            else if (IsLanguageViewActive)
            {
                GroupByDocumentCommand.Execute(null);
                refreshView(forceUpdate: true);

                GroupByVendorCommand.Execute(null);
                refreshView(forceUpdate: true);

                GroupByLanguageCommand.Execute(null);
                refreshView(forceUpdate: true);
            }
            else
            {
                GroupByDocumentCommand.Execute(null);
                refreshView(forceUpdate: true);

                GroupByLanguageCommand.Execute(null);
                refreshView(forceUpdate: true);

                GroupByVendorCommand.Execute(null);
                refreshView(forceUpdate: true);
            }
        }

        /// <summary>
        /// Collects selected and expanded items from the current collection and files them under
        /// whichever view flag is set. With no flag set, nothing is stored.
        /// </summary>
        private void saveSelectionAndExpandedStates()
        {
            List<HierarchicalListViewItemViewModelBase> selectedItems = new List<HierarchicalListViewItemViewModelBase>();
            List<HierarchicalListViewItemViewModelBase> expandedItems = new List<HierarchicalListViewItemViewModelBase>();
            foreach (var item in SuspendableObservableCollection)
            {
                if (item.IsSelected)
                {
                    selectedItems.Add(item);
                }

                if (item.IsExpanded)
                {
                    expandedItems.Add(item);
                }
            }

            if (IsDocumentViewActive)
            {
                this.selectedDocumentItems = selectedItems;
                this.expandedDocumentItems = expandedItems;
            }
            else if (IsLanguageViewActive)
            {
                this.selectedLanguageItems = selectedItems;
                this.expandedLanguageItems = expandedItems;
            }
            else if (IsVendorViewActive)
            {
                this.selectedVendorItems = selectedItems;
                this.expandedVendorItems = expandedItems;
            }
        }

        /// <summary>
        /// Items are matched with List.Contains, so an item is restored only if it is the same
        /// instance, or compares equal, to one saved for this grouping. Expansion is applied only
        /// to items that have children.
        /// </summary>
        private void loadSelectionAndExpandedStates()
        {
            foreach (var item in SuspendableObservableCollection)
            {
                if (IsDocumentViewActive)
                {
                    item.IsSelected = selectedDocumentItems.Contains(item);
                    item.IsExpanded = expandedDocumentItems.Contains(item) && item.HasItems;
                }
                else if (IsLanguageViewActive)
                {
                    item.IsSelected = selectedLanguageItems.Contains(item);
                    item.IsExpanded = expandedLanguageItems.Contains(item) && item.HasItems;
                }
                else if (IsVendorViewActive)
                {
                    item.IsSelected = selectedVendorItems.Contains(item);
                    item.IsExpanded = expandedVendorItems.Contains(item) && item.HasItems;
                }
            }
        }

        /// <summary>
        /// Updates the item collection of the list without setting the 
        /// ItemSource property.
        /// This way a refresh doesn’t change the whole view: we won’t lose 
        /// selected items and the sorting either.
        /// </summary>
        private void updateList(IEnumerable<HierarchicalListViewItemViewModelBase> viewModels)
        {
            // Captures the selection and expansion of the items being replaced. This keeps them
            // across a refill of the same grouping whenever the rebuilt list reuses those item
            // instances.
            List<HierarchicalListViewItemViewModelBase> selectedItems = new List<HierarchicalListViewItemViewModelBase>();
            List<HierarchicalListViewItemViewModelBase> expandedItems = new List<HierarchicalListViewItemViewModelBase>();
            foreach (var item in SuspendableObservableCollection)
            {
                if (item.IsSelected)
                {
                    selectedItems.Add(item);
                }

                if (item.IsExpanded)
                {
                    expandedItems.Add(item);
                }
            }

            // The item collection is refilled in place rather than replaced, as the summary above
            // notes.
            this.ClearItems();
            this.AddItemRangeRecursively(viewModels, 1);
            // Collapses everything first, so only items that were expanded before and still have
            // children are expanded again by the loop below.
            base.SetItemsExpandedState(false);

            foreach (var item in SuspendableObservableCollection)
            {
                item.IsSelected = selectedItems.Contains(item);
                item.IsExpanded = expandedItems.Contains(item) && item.HasItems;
            }
        }


        /// <summary>
        /// In language and document view, each role's size and price are summed over the parent
        /// items and TotalCost is their sum. For example, translator 120.50, reviewer 1 30 and
        /// reviewer 2 0 give a total cost of 150.50. Vendor view sets only TotalCost and leaves the
        /// per-role totals as last computed.
        /// </summary>
        private void updatePricesAndSizes()
        {
            if (IsLanguageViewActive)
            {
                // Relies on refreshView having built languageViewModels first, because this reads
                // the cached list directly.
                TranslatorTotalSize = languageViewModels.Sum(i => i.TranslatorSize) ?? 0;
                TranslatorTotalPrice = languageViewModels.Sum(i => i.TranslatorPrice) ?? 0;
                Reviewer1TotalSize = languageViewModels.Sum(i => i.Reviewer1Size) ?? 0;
                Reviewer1TotalPrice = languageViewModels.Sum(i => i.Reviewer1Price) ?? 0;
                Reviewer2TotalSize = languageViewModels.Sum(i => i.Reviewer2Size) ?? 0;
                Reviewer2TotalPrice = languageViewModels.Sum(i => i.Reviewer2Price) ?? 0;
                TotalCost = TranslatorTotalPrice + Reviewer1TotalPrice + Reviewer2TotalPrice;
            }
            else if (IsDocumentViewActive)
            {
                TranslatorTotalSize = documentViewModels.Sum(i => i.TranslatorSizeInDefaultUnit) ?? 0;
                TranslatorTotalPrice = documentViewModels.Sum(i => i.TranslatorPriceInDefaultCurrency) ?? 0;
                Reviewer1TotalSize = documentViewModels.Sum(i => i.Reviewer1SizeInDefaultUnit) ?? 0;
                Reviewer1TotalPrice = documentViewModels.Sum(i => i.Reviewer1PriceInDefaultCurrency) ?? 0;
                Reviewer2TotalSize = documentViewModels.Sum(i => i.Reviewer2SizeInDefaultUnit) ?? 0;
                Reviewer2TotalPrice = documentViewModels.Sum(i => i.Reviewer2PriceInDefaultCurrency) ?? 0;
                TotalCost = TranslatorTotalPrice + Reviewer1TotalPrice + Reviewer2TotalPrice;
            }
            else
            {
                // Sums the default-currency price of the vendor parents. The per-role fields are
                // not touched in this branch.
                TotalCost = vendorViewModels.Sum(i => i.PriceInDefaultCurrency) ?? 0;
            }
        }




        #endregion // updating view

        #endregion // methods to refresh data
        #endregion // private methods
    }
}
