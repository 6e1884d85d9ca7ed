/*
 * Wraps an import-list item model as a row of a hierarchical list, where document rows carry their
 * own source-language, target-language and settings warnings and errors, and other rows summarise
 * their descendants. Each row reads its state from an ImportTMFilesWarningAndErrorHandler. When
 * that handler reports a change, the row raises its problem properties and walks up the parent
 * chain so each ancestor refreshes its aggregate flag, icon and tooltip. Group aggregates are
 * shown only while the group is collapsed, so toggling expansion re-raises them. A tri-state
 * manual selection is pushed down to children and recomputed upward from them, and it drives
 * IsSelected, the selection anchor and a list-level notification.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// Each instance is either a Document node, whose values come from its own handler and model,
    /// or another node type whose values are derived recursively from Items; every child access
    /// casts the child to this class.
    /// </summary>
    public class ImportTMFilesListItemViewModel : HierarchicalListViewItemViewModelBase
    {
        /// <summary>
        /// Signature of ManualSelectionWasChanged, which is invoked at the end of
        /// SetIsManuallySelected when alertList is set.
        /// </summary>
        public delegate void ManualSelectionChangeOccurred();
        /// <summary>
        /// Invoked with this row when a selection change is made with setAsAnchor, which only the
        /// IsManuallySelected setter passes, so a subscriber learns which row to use as the anchor.
        /// </summary>
        public ImportTMFilesListItemViewModel.AnchorChangeNeeded ChangeAnchorToCurrent;
        private void onChangeAnchorToCurrent()
        {
            this.ChangeAnchorToCurrent?.Invoke(this);
        }

        /// <summary>
        /// Extension, the two languages and ImportSettingsLinkText read straight through to the
        /// model and keep no copy, so bindings see a new value only after a PropertyChanged for
        /// that name; the class raises one for the two languages after reading finishes or the
        /// settings form returns true.
        /// </summary>
        public string Extension
        {
            get
            {
                return this.ItemModel.Extension;
            }
        }
        public string SourceLanguage
        {
            get
            {
                return this.ItemModel.SourceLang;
            }
        }
        public string TargetLanguage
        {
            get
            {
                return this.ItemModel.TargetLang;
            }
        }
        public string ImportSettingsLinkText
        {
            get
            {
                return this.ItemModel.ImportSettingsLinkText;
            }
        }
        /// <summary>
        /// Set once in the constructor; enabled only while the model has non-empty link text, and
        /// running it opens the model's settings form.
        /// </summary>
        public RelayCommand ImportSettingsCommand
        {
            get;
            private set;
        }
        public bool IsDocumentNode
        {
            get
            {
                return this.ItemModel.Type == NodeTypeEnum.Document;
            }
        }
        /// <summary>
        /// Document rows get a one-unit right border; every other node type gets none.
        /// </summary>
        public Thickness BorderThickness
        {
            get
            {
                if (this.ItemModel.Type != NodeTypeEnum.Document)
                {
                    return ImportTMFilesListItemViewModel.filteTypeBorderThickness;
                }
                return ImportTMFilesListItemViewModel.documentBorderThickness;
            }
        }
        public delegate void AnchorChangeNeeded(ImportTMFilesListItemViewModel itemViewModel);
        /// <summary>
        /// Invoked by this row after a warning or error change whose alertList flag is set; a
        /// change propagated to ancestors invokes it on each of them as well.
        /// </summary>
        public ImportTMFilesListViewModel.WarningOrErrorChangeOccurredDelegate WarningOrErrorChangeOccurred;
        /// <summary>
        /// Holds the warning and error state of a document. Other rows get one from the
        /// parameterless constructor, and the problem properties of those rows read their children
        /// rather than this handler.
        /// </summary>
        public ImportTMFilesWarningAndErrorHandler WarningAndErrorHandler;
        private void onWarningOrErrorChangeOccurred()
        {
            if (this.WarningOrErrorChangeOccurred != null)
            {
                this.WarningOrErrorChangeOccurred();
            }
        }

        /// <summary>
        /// Documents answer from their handler; any other node is true when some descendant
        /// document is, found by recursing through Items, so a node with no children is false. The
        /// error-only and warning-only variants below follow the same pattern.
        /// </summary>
        private bool hasSourceLanguageWarningOrError
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasSourceLanguageWarningOrError;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSourceLanguageWarningOrError);
            }
        }
        private bool hasSourceLanguageError
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasSourceLanguageError;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSourceLanguageError);
            }
        }
        private bool hasSourceLanguageWarning
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasSourceLanguageWarning;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSourceLanguageWarning);
            }
        }
        /// <summary>
        /// A document reports its own state. A group reports a problem only while collapsed and
        /// only if some descendant has one; an expanded group returns false, leaving the marker to
        /// its visible children.
        /// </summary>
        public bool HasSourceLanguageProblem
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.hasSourceLanguageWarningOrError;
                }
                if (!base.IsExpanded)
                {
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSourceLanguageWarningOrError))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// For a collapsed group an error anywhere below wins over a warning: one descendant error
        /// and three warnings give ErrorIcon. Expanded groups and groups with nothing below get
        /// DefaultIcon.
        /// </summary>
        public string SourceLanguageProblemIcon
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.SourceLanguageProblemIcon;
                }
                if (!base.IsExpanded)
                {
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSourceLanguageError))
                    {
                        return ImportTMFilesWarningAndErrorHandler.ErrorIcon;
                    }
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSourceLanguageWarning))
                    {
                        return ImportTMFilesWarningAndErrorHandler.WarningIcon;
                    }
                }
                return ImportTMFilesWarningAndErrorHandler.DefaultIcon;
            }
        }
        /// <summary>
        /// A document contributes at most one, however many errors its handler holds; groups sum
        /// their children recursively. Example: a folder with an erroring document, a clean
        /// document and a sub-folder holding one erroring document yields 2.
        /// </summary>
        private int countSourceLanguageErrors
        {
            get
            {
                int i = 0;
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    if (this.hasSourceLanguageError)
                    {
                        i++;
                    }
                }
                else
                {
					foreach (ImportTMFilesListItemViewModel itemViewModel in base.Items)
					{
						i += itemViewModel.countSourceLanguageErrors;
					}
                }
                return i;
            }
        }
        /// <summary>
        /// Counts documents with a warning the same way; a document whose handler reports both
        /// flags adds one to each tally.
        /// </summary>
        private int countSourceLanguageWarnings
        {
            get
            {
                int i = 0;
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    if (this.hasSourceLanguageWarning)
                    {
                        i++;
                    }
                }
                else
                {
					foreach (ImportTMFilesListItemViewModel itemViewModel in base.Items)
					{
						i += itemViewModel.countSourceLanguageWarnings;
					}
                }
                return i;
            }
        }
        /// <summary>
        /// A collapsed group builds its text from the descendant counts, so 2 erroring documents
        /// and 1 warning document give the MultipleErrorsAndOneWarning text formatted with 2; an
        /// expanded group has an empty tooltip.
        /// </summary>
        public string SourceLanguageProblemTooltip
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.SourceLanguageProblemTooltip;
                }
                if (!base.IsExpanded)
                {
                    return this.getNonExpandedGroupNodeErrorAndWarningTooltip(this.countSourceLanguageWarnings, this.countSourceLanguageErrors);
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Target-language counterparts of the source-language members above, with the same
        /// document-versus-group rules, precedence and counting.
        /// </summary>
        private bool hasTargetLanguageWarningOrError
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasTargetLanguageWarningOrError;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasTargetLanguageWarningOrError);
            }
        }
        private bool hasTargetLanguageError
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasTargetLanguageError;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasTargetLanguageError);
            }
        }
        private bool hasTargetLanguageWarning
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasTargetLanguageWarning;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasTargetLanguageWarning);
            }
        }
        /// <summary>
        /// Only a collapsed group with a target-language problem somewhere below returns true;
        /// documents answer from their handler.
        /// </summary>
        public bool HasTargetLanguageProblem
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.hasTargetLanguageWarningOrError;
                }
                if (!base.IsExpanded)
                {
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasTargetLanguageWarningOrError))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Error beats warning for collapsed groups; expanded or problem-free groups get
        /// DefaultIcon.
        /// </summary>
        public string TargetLanguageProblemIcon
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.TargetLanguageProblemIcon;
                }
                if (!base.IsExpanded)
                {
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasTargetLanguageError))
                    {
                        return ImportTMFilesWarningAndErrorHandler.ErrorIcon;
                    }
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasTargetLanguageWarning))
                    {
                        return ImportTMFilesWarningAndErrorHandler.WarningIcon;
                    }
                }
                return ImportTMFilesWarningAndErrorHandler.DefaultIcon;
            }
        }
        /// <summary>
        /// Documents count at most once; groups sum over all descendants.
        /// </summary>
        private int countTargetLanguageErrors
        {
            get
            {
                int i = 0;
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    if (this.hasTargetLanguageError)
                    {
                        i++;
                    }
                }
                else
                {
					foreach (ImportTMFilesListItemViewModel itemViewModel in base.Items)
					{
						i += itemViewModel.countTargetLanguageErrors;
					}
                }
                return i;
            }
        }
        /// <summary>
        /// Same recursion as the error count, applied to target-language warnings.
        /// </summary>
        private int countTargetLanguageWarnings
        {
            get
            {
                int i = 0;
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    if (this.hasTargetLanguageWarning)
                    {
                        i++;
                    }
                }
                else
                {
					foreach (ImportTMFilesListItemViewModel itemViewModel in base.Items)
					{
						i += itemViewModel.countTargetLanguageWarnings;
					}
                }
                return i;
            }
        }
        /// <summary>
        /// Collapsed groups summarise descendant counts; expanded groups return an empty string.
        /// </summary>
        public string TargetLanguageProblemTooltip
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.TargetLanguageProblemTooltip;
                }
                if (!base.IsExpanded)
                {
                    return this.getNonExpandedGroupNodeErrorAndWarningTooltip(this.countTargetLanguageWarnings, this.countTargetLanguageErrors);
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Settings counterparts of the language members: documents read the handler, groups
        /// recurse through Items.
        /// </summary>
        private bool hasSettingsWarningOrError
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasSettingsWarningOrError;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSettingsWarningOrError);
            }
        }
        private bool hasSettingsError
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasSettingsError;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSettingsError);
            }
        }
        private bool hasSettingsWarning
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.HasSettingsWarning;
                }
                return base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSettingsWarning);
            }
        }
        /// <summary>
        /// True for a group only while collapsed and only when some descendant document has a
        /// settings warning or error.
        /// </summary>
        public bool HasSettingsProblem
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.hasSettingsWarningOrError;
                }
                if (!base.IsExpanded)
                {
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSettingsWarningOrError))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Error first, then warning, then DefaultIcon, with the group cases only while collapsed.
        /// </summary>
        public string SettingsProblemIcon
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.SettingsProblemIcon;
                }
                if (!base.IsExpanded)
                {
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSettingsError))
                    {
                        return ImportTMFilesWarningAndErrorHandler.ErrorIcon;
                    }
                    if (base.Items.Any((HierarchicalListViewItemViewModelBase item) => (item as ImportTMFilesListItemViewModel).hasSettingsWarning))
                    {
                        return ImportTMFilesWarningAndErrorHandler.WarningIcon;
                    }
                }
                return ImportTMFilesWarningAndErrorHandler.DefaultIcon;
            }
        }
        /// <summary>
        /// Each document adds at most one; groups add up their children.
        /// </summary>
        private int countSettingsErrors
        {
            get
            {
                int i = 0;
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    if (this.hasSettingsError)
                    {
                        i++;
                    }
                }
                else
                {
					foreach (ImportTMFilesListItemViewModel itemViewModel in base.Items)
					{
						i += itemViewModel.countSettingsErrors;
					}
                }
                return i;
            }
        }
        private int countSettingsWarnings
        {
            get
            {
                int i = 0;
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    if (this.hasSettingsWarning)
                    {
                        i++;
                    }
                }
                else
                {
					foreach (ImportTMFilesListItemViewModel itemViewModel in base.Items)
					{
						i += itemViewModel.countSettingsWarnings;
					}
                }
                return i;
            }
        }
        /// <summary>
        /// Collapsed groups summarise descendant counts; expanded groups return an empty string.
        /// </summary>
        public string SettingsProblemTooltip
        {
            get
            {
                if (this.NodeType == NodeTypeEnum.Document)
                {
                    return this.WarningAndErrorHandler.SettingsProblemTooltip;
                }
                if (!base.IsExpanded)
                {
                    return this.getNonExpandedGroupNodeErrorAndWarningTooltip(this.countSettingsWarnings, this.countSettingsErrors);
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Subscribed to the handler's source-language event. Raises the three bound properties,
        /// then with alertParent repeats on the parent with the same flags so each ancestor up to
        /// the root recomputes its aggregate. Because the parent call comes before this row's list
        /// callback and alertList is passed along, every row on the path invokes its own
        /// WarningOrErrorChangeOccurred, the root's first.
        /// </summary>
        private void sourceLanguageWarningAndErrorChanged(bool alertParent, bool alertList)
        {
            base.RaisePropertyChanged("HasSourceLanguageProblem");
            base.RaisePropertyChanged("SourceLanguageProblemIcon");
            base.RaisePropertyChanged("SourceLanguageProblemTooltip");
            if (alertParent && base.HasParent)
            {
                (this.parent as ImportTMFilesListItemViewModel).sourceLanguageWarningAndErrorChanged(alertParent, alertList);
            }
            if (alertList)
            {
                this.onWarningOrErrorChangeOccurred();
            }
        }
        /// <summary>
        /// Same upward propagation for target-language changes, with ancestors' callbacks running
        /// before this row's.
        /// </summary>
        private void targetLanguageWarningAndErrorChanged(bool alertParent, bool alertList)
        {
            base.RaisePropertyChanged("HasTargetLanguageProblem");
            base.RaisePropertyChanged("TargetLanguageProblemIcon");
            base.RaisePropertyChanged("TargetLanguageProblemTooltip");
            if (alertParent && base.HasParent)
            {
                (this.parent as ImportTMFilesListItemViewModel).targetLanguageWarningAndErrorChanged(alertParent, alertList);
            }
            if (alertList)
            {
                this.onWarningOrErrorChangeOccurred();
            }
        }
        /// <summary>
        /// Same upward propagation for settings changes.
        /// </summary>
        private void settingsWarningAndErrorChanged(bool alertParent, bool alertList)
        {
            base.RaisePropertyChanged("HasSettingsProblem");
            base.RaisePropertyChanged("SettingsProblemIcon");
            base.RaisePropertyChanged("SettingsProblemTooltip");
            if (alertParent && base.HasParent)
            {
                (this.parent as ImportTMFilesListItemViewModel).settingsWarningAndErrorChanged(alertParent, alertList);
            }
            if (alertList)
            {
                this.onWarningOrErrorChangeOccurred();
            }
        }
        /// <summary>
        /// A group's aggregates depend on IsExpanded, so a toggle re-raises all nine properties
        /// without walking up or alerting the list; the ancestors' values and the warning state
        /// itself do not depend on this row's expansion.
        /// </summary>
        private void expandedChangedWarningAndErrorHandling(HierarchicalListViewItemViewModelBase senderDataContext, bool newValue)
        {
            this.sourceLanguageWarningAndErrorChanged(false, false);
            this.targetLanguageWarningAndErrorChanged(false, false);
            this.settingsWarningAndErrorChanged(false, false);
        }
        /// <summary>
        /// Picks one of nine resource strings by whether each count is zero, one or more. Strings
        /// with a single "multiple" count get that count as {0}; the multiple-and-multiple string
        /// gets errorCount as {0} and warningCount as {1}. Both counts zero give an empty string,
        /// so a clean collapsed group shows no tooltip.
        /// </summary>
        private string getNonExpandedGroupNodeErrorAndWarningTooltip(int warningCount, int errorCount)
        {
            if (errorCount == 0)
            {
                if (warningCount == 0)
                    return String.Empty;
                if (warningCount == 1)
                    return RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.OneWarning");
                return String.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.MultipleWarnings"), warningCount);
            }

            if (errorCount == 1)
            {
                if (warningCount == 0)
                    return RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.OneError");
                if (warningCount == 1)
                    return RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.OneErrorAndOneWarning");
                return String.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.OneErrorAndMultipleWarnings"), warningCount);
            }

            if (warningCount == 0)
                return String.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.MultipleErrors"), errorCount);
            if (warningCount == 1)
                return String.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.MultipleErrorsAndOneWarning"), errorCount);
            return String.Format(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListItemViewModel.GroupWarningTooltip.MultipleErrorsAndMultipleWarnings"), errorCount, warningCount);
        }

        /// <summary>
        /// Folders get 0 and all other node types 1, so a sort on this key keeps folders apart from
        /// the other nodes.
        /// </summary>
        public override int MasterLevelSortKey
        {
            get
            {
                return this.NodeType == NodeTypeEnum.Folder ? 0 : 1;
            }
        }
        public override string SortableName
        {
            get
            {
                return this.ItemModel.SortableName;
            }
        }
        /// <summary>
        /// Sort keys for the language and settings columns; they return the same model values as
        /// the displayed properties.
        /// </summary>
        public string SortableSourceLang
        {
            get
            {
                return this.ItemModel.SourceLang;
            }
        }
        public string SortableTargetLang
        {
            get
            {
                return this.ItemModel.TargetLang;
            }
        }
        public string SortableImportSettings
        {
            get
            {
                return this.ItemModel.ImportSettingsLinkText;
            }
        }
        /// <summary>
        /// Checked in order: an always-transparent row stays transparent whatever its state; an
        /// unselected row is WhiteSmoke on hover or when colored, else transparent; a selected row
        /// gets a light grey brush parsed from "#DDD", a new instance on each read.
        /// </summary>
        public Brush ItemBackground
        {
            get
            {
                if (base.IsAlwaysTransparent)
                {
                    return Brushes.Transparent;
                }
                if (!base.IsSelected)
                {
                    if (base.IsMouseOver)
                    {
                        return Brushes.WhiteSmoke;
                    }
                    if (base.IsColoredBackground)
                    {
                        return Brushes.WhiteSmoke;
                    }
                    return Brushes.Transparent;
                }
                else
                {
                    SolidColorBrush cInSelectedState = (SolidColorBrush)new BrushConverter().ConvertFrom("#DDD");
                    return cInSelectedState;
                }
            }
        }
        /// <summary>
        /// The base class's model viewed as the import model; being an as-cast, it yields null for
        /// any other model type.
        /// </summary>
        public ImportTMFilesListItemModelBase ItemModel
        {
            get
            {
                return this.model as ImportTMFilesListItemModelBase;
            }
        }
        /// <summary>
        /// Starts unselected; null marks a group whose children differ, and is kept only when
        /// SetIsManuallySelected is called with canBeNull.
        /// </summary>
        private bool? isManuallySelected = new bool?(false);
        /// <summary>
        /// The base receives the file-name part of item.Name as well as the full name. Document
        /// rows get a handler built from their model, others an empty one; the handler must be
        /// assigned before addEventHandlers subscribes to its events.
        /// </summary>
        public ImportTMFilesListItemViewModel(ImportTMFilesListItemModelBase item)
            : base(System.IO.Path.GetFileName(item.Name), item.Name, false, item.Type, item, item.Extension)
        {
            this.ImportSettingsCommand = new RelayCommand(new Action(this.executeImportSettings), new Func<bool>(this.importSettingsCanExecute));
            // When the model finishes reading, onReadingFinishedChangeOccurred refreshes the
            // languages and runs the error check.
            item.ReadingFinishedChange += new ImportTMFilesListItemModelBase.ReadingFinishedChangeOccurred(this.onReadingFinishedChangeOccurred);
            if (item.Type == NodeTypeEnum.Document)
            {
                WarningAndErrorHandler = new ImportTMFilesWarningAndErrorHandler(item);
            }
            else
            {
                WarningAndErrorHandler = new ImportTMFilesWarningAndErrorHandler();
            }
            addEventHandlers();
        }

        /// <summary>
        /// Called from the constructor after WarningAndErrorHandler is assigned.
        /// </summary>
        private void addEventHandlers()
        {
            this.OnIsExpandedChanged += new IsExpandedChangedDelegate(expandedChangedWarningAndErrorHandling);
            WarningAndErrorHandler.SourceLanguageWarningAndErrorChanged += sourceLanguageWarningAndErrorChanged;
            WarningAndErrorHandler.TargetLanguageWarningAndErrorChanged += targetLanguageWarningAndErrorChanged;
            WarningAndErrorHandler.SettingsWarningAndErrorChanged += settingsWarningAndErrorChanged;
        }

        /// <summary>
        /// Detaches the four subscriptions made by addEventHandlers; the model's
        /// ReadingFinishedChange subscription from the constructor stays attached.
        /// </summary>
        public void RemoveEventHandlers()
        {
            this.OnIsExpandedChanged -= new HierarchicalListViewItemViewModelBase.IsExpandedChangedDelegate(this.expandedChangedWarningAndErrorHandling);
            WarningAndErrorHandler.SourceLanguageWarningAndErrorChanged -= sourceLanguageWarningAndErrorChanged;
            WarningAndErrorHandler.TargetLanguageWarningAndErrorChanged -= targetLanguageWarningAndErrorChanged;
            WarningAndErrorHandler.SettingsWarningAndErrorChanged -= settingsWarningAndErrorChanged;
        }

        private bool importSettingsCanExecute()
        {
            return !string.IsNullOrEmpty(this.ItemModel.ImportSettingsLinkText);
        }
        /// <summary>
        /// The row's handler is handed to the form, and only when the form returns true are the two
        /// language properties re-raised.
        /// </summary>
        private void executeImportSettings()
        {
            if (this.ItemModel.ShowImportSettingsForm(this.WarningAndErrorHandler))
            {
                base.RaisePropertyChanged("SourceLanguage");
                base.RaisePropertyChanged("TargetLanguage");
            }
        }

        public bool ReadingFinished
        {
            get
            {
                return ItemModel.ReadingFinished;
            }
        }
        public delegate void ReadingFinishedChangeOccurred();
        /// <summary>
        /// Forwarded to listeners after this row has refreshed its languages and checked its model.
        /// </summary>
        public ImportTMFilesListItemViewModel.ReadingFinishedChangeOccurred ReadingFinishedChange;
        /// <summary>
        /// Runs when the model finishes reading: the languages are re-raised first, then the model
        /// checks itself against this row's handler, and only after that is ReadingFinishedChange
        /// forwarded, so listeners run after the check.
        /// </summary>
        private void onReadingFinishedChangeOccurred()
        {
            base.RaisePropertyChanged("SourceLanguage");
            base.RaisePropertyChanged("TargetLanguage");
            ItemModel.CheckForErrorsAndWarnings(WarningAndErrorHandler);
            if (this.ReadingFinishedChange != null)
            {
                this.ReadingFinishedChange();
            }
        }

        /// <summary>
        /// Recursive calls on children and parents pass alertList false, so a user change invokes
        /// this once, from the row that was changed.
        /// </summary>
        public ManualSelectionChangeOccurred ManualSelectionWasChanged;
        private void onManualSelectionChangeOccurred()
        {
            if (this.ManualSelectionWasChanged != null)
                this.ManualSelectionWasChanged();
        }


        /// <summary>
        /// The setter is the user-facing path: it pushes to children, recomputes the parent, alerts
        /// the list and makes this row the anchor; a null from a tri-state check box becomes false
        /// because canBeNull is left false.
        /// </summary>
        public bool? IsManuallySelected
        {
            get
            {
                return isManuallySelected;
            }
            set
            {
                SetIsManuallySelected(value, true, true, true, false, true);
            }
        }
        /// <summary>
        /// The equality check runs before null is coerced, so assigning null over false goes on and
        /// re-applies false, updating children and raising events again. Children are called with
        /// canBeNull false, so a null pushed down becomes false for them.
        /// </summary>
        public void SetIsManuallySelected(bool? value, bool updateChildren, bool updateParent, bool alertList, bool canBeNull = false, bool setAsAnchor = false)
        {
            if (isManuallySelected == value) return;  // no change, no infinite loop

            isManuallySelected = value;
            if (!canBeNull && !isManuallySelected.HasValue)
                isManuallySelected = false;

            // update children: they should have the same value
            // no need to update parent, no need to alert list (callers will be fine)
            if (updateChildren && HasItems)
                foreach (ImportTMFilesListItemViewModel child in Items)
                    child.SetIsManuallySelected(isManuallySelected, true, false, false);

            // update parent: it will check if all children are the same and set self accordingly
            // no need to update children, no need to alert list (callers will be fine)
            if (updateParent && HasParent)
                (parent as ImportTMFilesListItemViewModel).updateManualSelectionStatus();

            // no infinite loop here: it will alert parent about new state, so parent (if any)
            // will run updateManualSelectionStatus(), but the value there won't change, so we're out of this loop
            RaisePropertyChanged("IsManuallySelected");

            // IsSelected follows IsManuallySelected
            if (isManuallySelected == true && !IsSelected)
            {
                // A null value matches neither check and leaves IsSelected as it is, so a mixed
                // group keeps its current selection.
                IsSelected = true;
            }

            if (isManuallySelected == false && IsSelected)
                IsSelected = false;

            // Anchoring comes after the selection and IsSelected updates, so the subscriber sees
            // the row in its final state.
            if (setAsAnchor)
            {
                onChangeAnchorToCurrent();
            }

            if (alertList)
            {
                onManualSelectionChangeOccurred();
            }
        }

        /// <summary>
        /// Example: children true, true, false give null, shown as mixed; children all true give
        /// true, which also selects this row. Passing updateParent repeats the check one level up,
        /// and the climb stops where SetIsManuallySelected finds the value unchanged; a row without
        /// children does nothing.
        /// </summary>
        private void updateManualSelectionStatus()
        {
            // update self: based on children, set value
            // no need to update children, alert parent (if any, will be called at the end),
            // alert list (caller will be fine with this)
            // change value only if all children are the same
            if (HasItems)
            {
                bool? allSame = (Items[0] as ImportTMFilesListItemViewModel).IsManuallySelected;
                foreach (ImportTMFilesListItemViewModel child in Items)
                    if (child.IsManuallySelected != allSame)
                    {
                        allSame = null;
                        break;
                    }

                SetIsManuallySelected(allSame, false, true, false, canBeNull: true);
            }
        }

        /// <summary>
        /// Shared by every row through BorderThickness: documents get a one-unit right border,
        /// other node types none.
        /// </summary>
        private static Thickness documentBorderThickness = new Thickness(0, 0, 1, 0);
        private static Thickness filteTypeBorderThickness = new Thickness(0, 0, 0, 0);
    }
}
