/*
 * Backs the batch-import list of translation memory files. It turns the file names of an
 * ImportTMFilesListModel into item view models, arranges them as a tree in the base hierarchical
 * list, and tracks loading progress, manual check-box selection and the combined errors and
 * warnings. SetModel must be called first: it runs init, which creates fresh item models. Later
 * removals go through reInit, which rebuilds the tree from item models and selection state
 * remembered in an ImportTMListInitHelper. Every rebuild ends in RefreshObservableCollection,
 * which restores selection, attaches item handlers and recomputes the selected count that drives
 * the header check box, the link texts and the commands.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalaSoft.MvvmLight.Command;
    using RentaZo.Common;
    using RentaZo.Controls.WPF;
    using System.Windows.Forms;
    using RentaZo.TranslationMemory.Import;

    public class ImportTMFilesListViewModel : HierarchicalListViewViewModel
    {
        /// <summary>
        /// Constant column widths, returned unchanged by SourceLangColumnWidth,
        /// TargetLangColumnWidth and ImportSettingsColumnWidth.
        /// </summary>
        public const double SourceLangWidth = 180;
        public const double TargetLangWidth = 180;
        public const double ImportSettingsWidth = 150;

        public string HeaderString
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.HeaderString");
            }
        }

        public double SourceLangColumnWidth
        {
            get { return SourceLangWidth; }
        }

        public double TargetLangColumnWidth
        {
            get { return TargetLangWidth; }
        }
        public double ImportSettingsColumnWidth
        {
            get { return ImportSettingsWidth; }
        }

        public string SourceLangColumnHeaderText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.SourceLanguageColumnHeader");
            }
        }

        public string TargetLangColumnHeaderText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.TagetLanguageColumnHeader");
            }
        }

        /// <summary>
        /// The header and the tooltip of the name column both read the same resource string.
        /// </summary>
        public override object NameColumnContent => RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.FileNameColumnHeader");

        public override object NameColumnTooltip => RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.FileNameColumnHeader");

        public override double NameColumnInitialWidth => 235;

        /// <summary>
        /// These are public delegate fields rather than events, so a subscriber that assigns with =
        /// replaces any handler already attached. Each is raised through a private on... method
        /// that does nothing while the field is null.
        /// </summary>
        public delegate void AnchorChangeNeeded(ImportTMFilesListItemViewModel itemViewModel);
        public AnchorChangeNeeded ChangeAnchorToItem;

        public delegate void WarningOrErrorChangeOccurredDelegate();
        public WarningOrErrorChangeOccurredDelegate WarningOrErrorChangeOccurred;

        public delegate void FinishedLoadingDelegate();
        public FinishedLoadingDelegate FinishedLoading;

        public delegate void ReinitOccurredDelegate();
        public ReinitOccurredDelegate ReinitOccurred;

        /// <summary>
        /// Highest number of items seen with ReadingFinished set. It is reset to 0 by init and
        /// raised only by updateLoadingCounter; it feeds LoadingMessage and decides when loading
        /// ends.
        /// </summary>
        private int readingFinishedCounter = 0;

        private void onAnchorToBeChanged(ImportTMFilesListItemViewModel itemViewModel)
        {
           ChangeAnchorToItem?.Invoke(itemViewModel);
        }

        private void onWarningOrErrorChangeOccurred()
        {
            WarningOrErrorChangeOccurred?.Invoke();
        }

        private void onFinishedLoading()
        {
            FinishedLoading?.Invoke();
        }

        private void onReinitOccurred()
        {
            ReinitOccurred?.Invoke();
        }

        /// <summary>
        /// Passes true to the base list and creates an empty view model list and helper, so
        /// properties can be read before SetModel. Both commands are wired to can-execute checks
        /// that read anyItemSelected.
        /// </summary>
        public ImportTMFilesListViewModel() : base(true)
        {
            listInitHelper = new ImportTMListInitHelper();
            viewModels = new List<ImportTMFilesListItemViewModel>();
            BorderVisible = true;
            RemoveSelectedCommand = new RelayCommand(removeManuallySelected, removeSelectedCanExecute);
            ChangeTMFilesSettingForSelectedCommand = new RelayCommand(changeTMFilesSettingForSelected, changeTMFilesSettingForSelectedCanExecute);
        }

        private ImportTMFilesListModel model;
        private int selectedCount = 0;
        private bool anyItemSelected = false;

        private ImportTMListInitHelper listInitHelper;

        /// <summary>
        /// Builds a new item view model for each file name in the model. updateLoadingCounter is
        /// subscribed to each item's ReadingFinishedChange before the tree is built, so reading
        /// that finishes later still updates progress. The final updateLoadingCounter call counts
        /// items that have already finished; when that count already equals TotalCount, for example
        /// both 0, it hides the loading message at once.
        /// </summary>
        private void init()
        {
            viewModels = new List<ImportTMFilesListItemViewModel>();
            readingFinishedCounter = 0;

            RaisePropertyChanged("LoadingMessage");

            foreach (string docName in model.ImportTmFiles)
            {
                ImportTMFilesListItemViewModel viewModel = new ImportTMFilesListItemViewModel(ImportTMFilesListItemModelBase.CreateModel(docName, model.TmHelper, true));
                viewModel.ReadingFinishedChange += updateLoadingCounter;
                viewModels.Add(viewModel);
            }

            RefreshObservableCollection();

            updateLoadingCounter();
        }

        /// <summary>
        /// Recounts finished items in the displayed collection instead of incrementing, and keeps
        /// the larger of the old and new values, so the counter never goes down. Example: with
        /// TotalCount 4, a third item finishing gives 3 and the message stays; the fourth gives 4,
        /// which equals TotalCount, so LoadingMessageShown becomes false and FinishedLoading fires.
        /// </summary>
        private void updateLoadingCounter()
        {
            int readingCountInCollection = 0;

            foreach (ImportTMFilesListItemViewModel view in suspendableObservableCollection)
            {
                if (view.ReadingFinished) readingCountInCollection++;
            }

            readingFinishedCounter = Math.Max(readingFinishedCounter, readingCountInCollection);

            RaisePropertyChanged("LoadingMessage");
            // If counter hit total counter, there is no need for loading message.
            if (readingFinishedCounter == TotalCount) LoadingMessageShown = false;
        }

        /// <summary>
        /// Rebuilds the list after removals without reloading the files. For each leaf it stores
        /// the item model and selection flags in listInitHelper under QualifiedName, then detaches
        /// all handlers from every old item. New view models are built from the stored models for
        /// each file name still in the model, and a file name with no stored info throws. This
        /// requires init to have produced leaf items whose QualifiedName matches the file names.
        /// The new items are not subscribed to ReadingFinishedChange.
        /// </summary>
        private void reInit()
        {
            foreach (ImportTMFilesListItemViewModel viewModel in SuspendableObservableCollection)
            {
                if (viewModel.NodeType == NodeTypeEnum.Leaf)
                {
                    listInitHelper.AddOrUpdateItemModelInformation(viewModel);
                }

                viewModel.RemoveEventHandlers();
                removeEventHandlers(viewModel);
            }

            viewModels = new List<ImportTMFilesListItemViewModel>();

            foreach (string fileName in model.ImportTmFiles)
            {
                if (listInitHelper.ContainsInfoForFile(fileName))
                {
                    viewModels.Add(new ImportTMFilesListItemViewModel(listInitHelper.GetModel(fileName)));
                }
                else
                {
                    throw new System.Exception("Init first!");
                }
            }

            RefreshObservableCollection();
            // Raised after the tree has been rebuilt from the stored models.
            onReinitOccurred();
        }

        #region Settings

        /// <summary>
        /// selectedCount is filled into the resource string. manualSelectionChangeOccurred
        /// refreshes it and raises change notifications for both link texts.
        /// </summary>
        public string TMFilesBatchSettingsLinkText => string.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.TMFilesBatchSettingsLinkText"), selectedCount);

        /// <summary>
        /// Recomputed on every read, so each read walks the manually selected items again.
        /// </summary>
        public bool AnyMatchingTMFilesSelected => changeTMFilesSettingForSelectedCanExecute();

        public RelayCommand ChangeTMFilesSettingForSelectedCommand { get; private set; }

        public string RemoveLinkText => string.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.RemoveLinkText"), selectedCount);

        public bool IsTMFilesRemovalEnabled => removeSelectedCanExecute();

        public RelayCommand RemoveSelectedCommand { get; private set; }
        #endregion

        #region No documents & loading messages

        public string NoDocumentsMessage => RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.NoDocumentsMessage");

        /// <summary>
        /// True when no model has been set yet or the model has no files; a removal raises its
        /// change notification again.
        /// </summary>
        public bool NoDocumentsMessageShown => model == null || model.ImportTmFiles.Count == 0;

        /// <summary>
        /// Formats the resource string with readingFinishedCounter as the first argument and
        /// TotalCount as the second.
        /// </summary>
        public string LoadingMessage => String.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListViewModel.LoadingMessage"), readingFinishedCounter, TotalCount);

        /// <summary>
        /// Setting false raises FinishedLoading on every such set, even when the value was already
        /// false, so updateLoadingCounter calls after loading has ended fire it again. Every set
        /// also refreshes the dependent properties, including GridOpacity and GridEnabled.
        /// </summary>
        public bool LoadingMessageShown
        {
            get { return loadingMessageShown; }
            set
            {
                loadingMessageShown = value;

                if (!value)
                {
                    onFinishedLoading();
                }

                RaisePropertyChanged("LoadingMessage");
                RaisePropertyChanged("LoadingMessageShown");
                RaisePropertyChanged("GridOpacity");
                RaisePropertyChanged("GridEnabled");
            }
        }

        /// <summary>
        /// While loading, the grid is dimmed to 0.2 opacity and disabled; otherwise it is fully
        /// opaque and enabled.
        /// </summary>
        public double GridOpacity
        {
            get
            {
                if (loadingMessageShown)
                {
                    return 0.2;
                }

                return 1;
            }
        }

        public bool GridEnabled
        {
            get
            {
                if (loadingMessageShown)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Starts true, so the list shows as loading until updateLoadingCounter reaches TotalCount.
        /// </summary>
        private bool loadingMessageShown = true;
        #endregion

        #region Model & CH

        /// <summary>
        /// Builds a new list on each read, holding the leaf items whose IsManuallySelected is true.
        /// False, the null (undetermined) state and non-leaf nodes are left out. Callers that read
        /// it several times rescan the collection each time.
        /// </summary>
        private List<HierarchicalListViewItemViewModelBase> manuallySelectedDocuments
        {
            get
            {
                List<HierarchicalListViewItemViewModelBase> documentsToRemove = new List<HierarchicalListViewItemViewModelBase>();
                foreach (ImportTMFilesListItemViewModel item in this.SuspendableObservableCollection)
                {
                    if (item.NodeType == NodeTypeEnum.Leaf)
                    {
                        if (item.IsManuallySelected.HasValue)
                        {
                            if (item.IsManuallySelected.Value)
                            {
                                documentsToRemove.Add(item);
                            }
                        }
                    }
                }
                return documentsToRemove;
            }
        }

        #endregion
        

        #region IsManuallySelected Property

        /// <summary>
        /// Header check box state: true when every item is checked, false when none is, null when
        /// only some are. The setter treats a change as a user click.
        /// </summary>
        public bool? IsHeaderManuallySelected
        {
            get { return isHeaderManuallySelected; }
            set { setHeaderManualSelection( value ); }
        }

        private bool? isHeaderManuallySelected = false;

        /// <summary>
        /// Returns 0 without a model; otherwise it returns the model's own total, which the header
        /// state and the loading progress compare against.
        /// </summary>
        public int TotalCount
        {
            get
            {
                if (model != null) return model.TotalCount;
                return 0;
            }
        }

        /// <summary>
        /// Stores the model, refreshes the empty-list message and builds the items through init;
        /// the sort property is set after the items exist.
        /// </summary>
        public void SetModel(ImportTMFilesListModel model)
        {
            this.model = model;
            RaisePropertyChanged("NoDocumentsMessageShown");
            init();
            SortPropertyName = "SortableName";
        }

        /// <summary>
        /// Returns the item model of each leaf in the order the tree shows them; non-leaf nodes add
        /// nothing.
        /// </summary>
        public List<ImportTMFilesListItemModelBase> GetFinalModels()
        {
            List<ImportTMFilesListItemModelBase> list = new List<ImportTMFilesListItemModelBase>();

            foreach (ImportTMFilesListItemViewModel item in suspendableObservableCollection)
            {
                if (item.NodeType == NodeTypeEnum.Leaf)
                {
                    list.Add(item.ItemModel);
                }
            }
            return list;
        }

        /// <summary>
        /// Detaches, from every displayed item, both the item's own handlers and the four handlers
        /// this list attaches.
        /// </summary>
        public void RemoveEventHandlers()
        {
            foreach (ImportTMFilesListItemViewModel item in SuspendableObservableCollection)
            {
                item.RemoveEventHandlers();
                removeEventHandlers(item);
                item.RemoveEventHandlers();
            }
        }

        /// <summary>
        /// Flat list of item view models that RefreshObservableCollection turns into the displayed
        /// tree; init and reInit replace it wholesale.
        /// </summary>
        private List<ImportTMFilesListItemViewModel> viewModels = new List<ImportTMFilesListItemViewModel>();

        /// <summary>
        /// Clears the base collection, builds a tree from viewModels through the creation strategy
        /// and adds it with every node expanded. Each node then gets back any selection stored
        /// under its QualifiedName, which exists only after reInit has stored it, and then receives
        /// the list's handlers. Restored selections are set before the handlers are attached, so
        /// the closing manualSelectionChangeOccurred recomputes the counts and the header state.
        /// </summary>
        private void RefreshObservableCollection()
        {
            base.ClearItems();
            
            base.AddItemRangeRecursively(new ImportTMFilesListTypeCreationStrategy(viewModels).CreateTree(), 1);

            base.SetItemsExpandedState(true);

            foreach (ImportTMFilesListItemViewModel item in suspendableObservableCollection)
            {
                if (listInitHelper.WasViewModelSelected(item))
                {
                    item.IsSelected = true;
                }
                if (listInitHelper.WasViewModelManuallySelected(item))
                {
                    item.SetIsManuallySelected(true, true, true, true, false, false);
                }

                addEventHandlers(item);
            }

            manualSelectionChangeOccurred();
        }

        private void removeEventHandlers(ImportTMFilesListItemViewModel item)
        {
            item.WarningOrErrorChangeOccurred -= onWarningOrErrorChangeOccurred;
            item.ManualSelectionWasChanged -= manualSelectionChangeOccurred;
            item.ChangeAnchorToCurrent -= onAnchorToBeChanged;
            item.ReadingFinishedChange -= updateLoadingCounter;
        }

        /// <summary>
        /// Attaches three handlers. ReadingFinishedChange is subscribed only in init, while
        /// removeEventHandlers also detaches it.
        /// </summary>
        private void addEventHandlers(ImportTMFilesListItemViewModel item)
        {
            item.WarningOrErrorChangeOccurred += onWarningOrErrorChangeOccurred;
            item.ManualSelectionWasChanged += manualSelectionChangeOccurred;
            item.ChangeAnchorToCurrent += onAnchorToBeChanged;
        }

        #endregion

        #region RemoveDocumentsMethod

        private bool removeSelectedCanExecute()
        {
            return anyItemSelected;
        }

        /// <summary>
        /// Asks the model to drop each manually selected leaf by its model name, then rebuilds
        /// through reInit only if at least one was removed. With nothing selected the list stays as
        /// it is.
        /// </summary>
        private void removeManuallySelected()
        {
            bool removalOccured = false;
            foreach (ImportTMFilesListItemViewModel removeItem in manuallySelectedDocuments)
            {
                model.RemoveSelectedImportTask(removeItem.ItemModel.Name);
                removalOccured = true;
            }

            if (removalOccured)
            {
                reInit();
            }
            RaisePropertyChanged("NoDocumentsMessageShown");
        }

        #endregion

        /// <summary>
        /// Runs after any check-box change: it recounts the manually selected leaves, updates
        /// command availability and both link texts, then derives the header state from the count
        /// and TotalCount.
        /// </summary>
        private void manualSelectionChangeOccurred()
        {
            selectedCount = manuallySelectedDocuments.Count;
            itemsSelectionChanged(selectedCount != 0);

            RaisePropertyChanged("TMFilesBatchSettingsLinkText");
            RaisePropertyChanged("RemoveLinkText");

            setHeaderManualSelectionFromCollection(selectedCount, this.TotalCount);
        }

        /// <summary>
        /// Stores whether anything is checked; the command availability notifications are raised on
        /// every call, whether or not the value changed.
        /// </summary>
        public void itemsSelectionChanged(bool anyItemSelected)
        {
            if (this.anyItemSelected != anyItemSelected)
            {
                this.anyItemSelected = anyItemSelected;
                RaisePropertyChanged("IsTMFilesRemovalEnabled");
                RaisePropertyChanged("AnyMatchingTMFilesSelected");
            }

            RaisePropertyChanged("IsTMFilesRemovalEnabled");
            RaisePropertyChanged("AnyMatchingTMFilesSelected");
        }

        /// <summary>
        /// True only when at least one leaf is checked, all checked leaves share the first one's
        /// extension, and that extension is not .sdltm. Example: two .tmx files give true, a .tmx
        /// with a .csv gives false, and two .sdltm files give false. anyItemSelected is set from
        /// the manually selected count in manualSelectionChangeOccurred.
        /// </summary>
        private bool changeTMFilesSettingForSelectedCanExecute()
        {
            if( anyItemSelected )
            {
                List<HierarchicalListViewItemViewModelBase> selectedItems = manuallySelectedDocuments;
                bool allOfSameType = true;
                string type = ((ImportTMFilesListItemViewModel)selectedItems[0]).Extension;

                foreach (ImportTMFilesListItemViewModel item in manuallySelectedDocuments)
                {
                    if (type != item.Extension)
                    {
                        allOfSameType = false;
                        break;
                    }
                }

                return type != ".sdltm" && allOfSameType;
            }
            return false;
        }

        /// <summary>
        /// Opens a batch settings dialog chosen by the first checked item's extension and casts
        /// every checked item's model to the matching type. This depends on every checked item
        /// sharing that extension, as the can-execute check requires. Changes are applied only when
        /// the dialog returns true. .sdltm opens no dialog, and any other extension throws.
        /// </summary>
        private void changeTMFilesSettingForSelected()
        {
            string ext = ((ImportTMFilesListItemViewModel)manuallySelectedDocuments[0]).Extension;

            switch (ext)
            {
                case ".tmx":
                    // Three parallel lists in the order of the checked items: import settings, log
                    // file paths and a third per-item setting.
                    TMXBatchSettingsModel model = new TMXBatchSettingsModel(
                        manuallySelectedDocuments.Select(s => ((ImportTMFilesListItemTmxModel)((ImportTMFilesListItemViewModel)s).ItemModel).ImportSettings).ToList(),
                        manuallySelectedDocuments.Select(s => ((ImportTMFilesListItemTmxModel)((ImportTMFilesListItemViewModel)s).ItemModel).LogFilePath).ToList(),
                        manuallySelectedDocuments.Select(s => ((ImportTMFilesListItemTmxModel)((ImportTMFilesListItemViewModel)s).ItemModel).IntelligentTMMigrationTradosEnabled).ToList()
                        );
                    TMXBatchSettingsView view = new TMXBatchSettingsView(new TMXBatchSettingsViewModel( model ));

                    bool? statusFood = view.ShowDialog();
                    if (statusFood.HasValue && statusFood.Value)
                    {
                        // The busy cursor covers only the loop that writes the new settings back.
                        Cursor.Current = Cursors.AppStarting;
                        foreach (HierarchicalListViewItemViewModelBase sel in manuallySelectedDocuments)
                        {
                            ImportTMFilesListItemTmxModel item = ((ImportTMFilesListItemTmxModel)((ImportTMFilesListItemViewModel)sel).ItemModel);

                            TMXImportSettings modifiedSettings = model.GetModifiedImportSettings( item.ImportSettings );
                            string modifiedLogFilePath = model.GetModifiedLogFilePath( item.LogFilePath );

                            // Settings and log path are written together, and only when AnyChanges
                            // reports a difference for this item.
                            if (model.AnyChanges(item.ImportSettings, modifiedSettings, item.LogFilePath, modifiedLogFilePath ))
                            {
                                item.ImportSettings = modifiedSettings;
                                item.LogFilePath = modifiedLogFilePath;
                            }
                        }

                        Cursor.Current = Cursors.Default;
                    }
                    break;
                case ".csv":
                case ".tsv":
                case ".txt":
                    CSVBatchSettingsModel cSVmodel = new CSVBatchSettingsModel(
                        manuallySelectedDocuments.Select(s => ((ImportTMFilesListItemCsvModel)((ImportTMFilesListItemViewModel)s).ItemModel).ImportSettings).ToList()
                    );
                    CSVBatchSettingsView cSVview = new CSVBatchSettingsView(new CSVBatchSettingsViewModel(cSVmodel));
                    bool? CSVStatusFood = cSVview.ShowDialog();
                    if (CSVStatusFood.HasValue && CSVStatusFood.Value)
                    {
                        Cursor.Current = Cursors.AppStarting;
                        foreach (HierarchicalListViewItemViewModelBase sel in manuallySelectedDocuments)
                        {
                            TMImportConfiguration modifiedSettings = cSVmodel.GetModifiedImportSettings(((ImportTMFilesListItemCsvModel)((ImportTMFilesListItemViewModel)sel).ItemModel).ImportSettings);
                            // CSV-family items are updated through SetImportSettings with their
                            // WarningAndErrorHandler rather than by plain assignment, and only
                            // when AnyChanges reports a difference.
                            if (cSVmodel.AnyChanges(((ImportTMFilesListItemCsvModel)((ImportTMFilesListItemViewModel)sel).ItemModel).ImportSettings, modifiedSettings)) ((ImportTMFilesListItemCsvModel)((ImportTMFilesListItemViewModel)sel).ItemModel).SetImportSettings(modifiedSettings, ((ImportTMFilesListItemViewModel)sel).WarningAndErrorHandler);
                        }

                        Cursor.Current = Cursors.Default;
                    }
                    break;
                case ".sdltm":
                    break;
                default:
                    throw new System.Exception("Unhandled translation memory file extension.");
            }
        }

        /// <summary>
        /// Maps the checked count to the three-state header: 0 gives false, all gives true, and
        /// anything between gives null. Example: 2 of 5 checked gives null. Passing false for
        /// wasClicked leaves the items untouched.
        /// </summary>
        private void setHeaderManualSelectionFromCollection(int selected, int total)
        {
            if (selected == 0)
            {
                setHeaderManualSelection(false, false);
            }
            else if (selected != total)
            {
                setHeaderManualSelection(null, false);
            }
            else
            {
                setHeaderManualSelection(true, false);
            }
        }

        /// <summary>
        /// Ignores an unchanged value. The field is stored before the items are updated, so when
        /// the state recomputed by the following manualSelectionChangeOccurred matches it, that
        /// nested call returns early. A click that arrives as null is stored as false and unchecks
        /// every item; the resulting value is pushed to all items.
        /// </summary>
        private void setHeaderManualSelection(bool? value, bool wasClicked = true)
        {
            if (isHeaderManuallySelected == value) return;

            isHeaderManuallySelected = value;
            if (wasClicked)
            {
                if (!isHeaderManuallySelected.HasValue)
                {
                    isHeaderManuallySelected = false;
                }

                updateIsManuallySelectedPropertyForCollection(isHeaderManuallySelected.Value);
            }

            RaisePropertyChanged("IsHeaderManuallySelected");
        }

        /// <summary>
        /// Sets the state on every node in the collection, non-leaf nodes included, then runs a
        /// single recount for the whole batch.
        /// </summary>
        private void updateIsManuallySelectedPropertyForCollection(bool value)
        {
            foreach (ImportTMFilesListItemViewModel item in base.SuspendableObservableCollection)
            {
                item.SetIsManuallySelected((bool?)value, false, false, false, false, false);
            }

            manualSelectionChangeOccurred();
        }
        #region ErrorsAndWarningsProperties

        /// <summary>
        /// Stops at the first leaf that reports an error; non-leaf nodes are not checked.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                foreach (ImportTMFilesListItemViewModel item in this.SuspendableObservableCollection)
                {
                    if (item.NodeType == NodeTypeEnum.Leaf)
                        if (item.WarningAndErrorHandler.HasError)
                            return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sums ErrorCount over leaves that report HasError. Example: leaves with 2 and 3 errors
        /// give 5.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                int result = 0;

                foreach (ImportTMFilesListItemViewModel item in this.SuspendableObservableCollection)
                {
                    if (item.NodeType == NodeTypeEnum.Leaf)
                        if (item.WarningAndErrorHandler.HasError)
                            result += item.WarningAndErrorHandler.ErrorCount;
                }

                return result;
            }
        }

        /// <summary>
        /// Warning counterparts of the error properties, also limited to leaf nodes.
        /// </summary>
        public bool HasWarnings
        {
            get
            {
                foreach (ImportTMFilesListItemViewModel item in this.SuspendableObservableCollection)
                {
                    if (item.NodeType == NodeTypeEnum.Leaf)
                        if (item.WarningAndErrorHandler.HasWarning)
                            return true;
                }

                return false;
            }
        }

        public int WarningCount
        {
            get
            {
                int result = 0;

                foreach (ImportTMFilesListItemViewModel item in this.SuspendableObservableCollection)
                {
                    if (item.NodeType == NodeTypeEnum.Leaf)
                        if (item.WarningAndErrorHandler.HasWarning)
                            result += item.WarningAndErrorHandler.WarningCount;
                }

                return result;
            }
        }

        #endregion
    }
}
