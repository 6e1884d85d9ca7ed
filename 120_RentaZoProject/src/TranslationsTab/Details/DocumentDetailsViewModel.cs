/*
 * Shows the details of one translation document: its name, type, import and export paths, import
 * filter, editing and locking state, counts, target language, assignment, and embedded documents
 * and images. One of two Apply overloads fills it. The server overload fetches the filter details
 * on a background task after a delay. The local overload reads import metadata from the document's
 * storage directory. Each Apply stores filter state, such as the online flag, filter name, storage
 * directory and the default/custom/stored flags, and openFilterConfigWindow later reads that state
 * to load the configuration and show it in a locked modal dialog. The step commands scroll the
 * horizontal strip of embedded items one container at a time.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;

namespace RentaZo.Project.TranslationsTab.Details
{
    /// <summary>
    /// Holds the state of one document at a time, and calling either Apply again replaces the shown
    /// values. Dispose only releases the cancellation source of the online filter fetch.
    /// </summary>
    internal class DocumentDetailsViewModel : ViewModelBase, IDisposable
    {
        #region Fields

        #region DocumentProperties
        private string name;
        private string type;
        /// <summary>
        /// Each Visibility field pairs with the text field above it. The fill methods set it to
        /// Collapsed when the value is missing or meaningless, and they do so without clearing the
        /// text, so the old text stays but is hidden.
        /// </summary>
        private Visibility typeVisibility;
        private string importPath;
        private Visibility importPathVisibility;
        private string exportPath;
        private Visibility exportPathVisibility;
        private string importFilter;
        private Visibility importFilterVisibility;
        /// <summary>
        /// Holds a localized display text for the editing state, not a flag; segmentLockingAllowed
        /// works the same way.
        /// </summary>
        private string sourceEditingDisabled;
        private string segmentLockingAllowed;
        /// <summary>
        /// The counts come from the server progress info or from the local document record,
        /// depending on which Apply ran last.
        /// </summary>
        private int numOfSegments;
        private int numOfWords;
        private int numOfChars;
        private string targetLanguage;
        #endregion

        #region AssignmentProperties
        private AssignmentDetailsViewModel assignmentDetails;
        #endregion

        #region EmbeddedDocumentProperties
        /// <summary>
        /// Both collections are null when the document has no embedded items or is a view. Each
        /// Apply replaces them with new collections rather than clearing them.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo> embeddedDocuments;
        private System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo> embeddedImages;
        #endregion

        #region StepToEmbeddedDocumentCommand
        /// <summary>
        /// Both step commands receive the ScrollViewer of the embedded-items strip as their command
        /// parameter.
        /// </summary>
        private RelayCommand<System.Windows.Controls.ScrollViewer> stepRightCommand;
        private RelayCommand<System.Windows.Controls.ScrollViewer> stepLeftCommand;
        #endregion

        #region OpenFilterConfigCommand
        private RelayCommand openFilterConfigCommand;
        /// <summary>
        /// Static, so one converter pool is created on first use and shared by every instance of
        /// this view model.
        /// </summary>
        private static ConverterPool _converterPool;
        #endregion

        #endregion

        #region Properties
        #region DocumentProperties
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get => name;

            set => Set(() => Name, ref name, value);
        }
        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get => type;

            set => Set(() => Type, ref type, value);
        }
        /// <summary>
        /// The visibility of Type.
        /// </summary>
        public Visibility TypeVisibility
        {
            get => typeVisibility;

            set => Set(() => TypeVisibility, ref typeVisibility, value);
        }
        /// <summary>
        /// ImportPath
        /// </summary>
        public string ImportPath
        {
            get => importPath;

            set => Set(() => ImportPath, ref importPath, value);
        }
        /// <summary>
        /// The visibility of ImportPath.
        /// </summary>
        public Visibility ImportPathVisibility
        {
            get => importPathVisibility;

            set => Set(() => ImportPathVisibility, ref importPathVisibility, value);
        }
        /// <summary>
        /// ExportPath
        /// </summary>
        public string ExportPath
        {
            get => exportPath;

            set => Set(() => ExportPath, ref exportPath, value);
        }
        /// <summary>
        /// The visibility of ExportPath.
        /// </summary>
        public Visibility ExportPathVisibility
        {
            get => exportPathVisibility;

            set => Set(() => ExportPathVisibility, ref exportPathVisibility, value);
        }
        /// <summary>
        /// ImportFilter
        /// </summary>
        public string ImportFilter
        {
            get => importFilter;

            set => Set(() => ImportFilter, ref importFilter, value);
        }
        /// <summary>
        /// The visibility of ImportFilter.
        /// </summary>
        public Visibility ImportFilterVisibility
        {
            get => importFilterVisibility;

            set => Set(() => ImportFilterVisibility, ref importFilterVisibility, value);
        }
        /// <summary>
        /// SegmentEditing
        /// </summary>
        public string SourceEditingDisabled
        {
            get => sourceEditingDisabled;

            set => Set(() => SourceEditingDisabled, ref sourceEditingDisabled, value);
        }
        /// <summary>
        /// Segment Locking
        /// </summary>
        public string SegmentLockingAllowed
        {
            get => segmentLockingAllowed;

            set => Set(() => SegmentLockingAllowed, ref segmentLockingAllowed, value);
        }
        /// <summary>
        /// # Segments
        /// </summary>
        public int NumOfSegments
        {
            get => numOfSegments;

            set => Set(() => NumOfSegments, ref numOfSegments, value);
        }
        /// <summary>
        /// # Words
        /// </summary>
        public int NumOfWords
        {
            get => numOfWords;

            set => Set(() => NumOfWords, ref numOfWords, value);
        }
        /// <summary>
        /// # Chars
        /// </summary>
        public int NumOfChars
        {
            get => numOfChars;

            set => Set(() => NumOfChars, ref numOfChars, value);
        }
        /// <summary>
        /// Language
        /// </summary>
        public string TargetLanguage
        {
            get => targetLanguage;

            set => Set(() => TargetLanguage, ref targetLanguage, value);
        }
        #endregion
        #region AssignmentProperties
        /// <summary>
        /// The TargetAssignmentDetails.
        /// </summary>
        public AssignmentDetailsViewModel AssignmentDetails
        {
            get => assignmentDetails;

            set => Set(() => AssignmentDetails, ref assignmentDetails, value);
        }
        #endregion
        #region EmbeddedDocuments
        /// <summary>
        /// Emmbedded documents or images
        /// </summary>
        public bool HasEmbeddedStuff { get => HasEmbeddedDocuments || HasEmbeddedImages; set { } }

        /// <summary>
        /// Does this document contains any embedded documents
        /// </summary>
        public bool HasEmbeddedDocuments
        {
            // Computed on each read, so adding items to the collection raises no change for this
            // property. Apply raises the change by hand after filling the collection.
            get => EmbeddedDocuments != null && EmbeddedDocuments.Count > 0;

            // Assigned values are discarded; the value always follows the collection.
            set { }
        }

        /// <summary>
        /// Embedded documents in this document
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo> EmbeddedDocuments
        {
            get => embeddedDocuments;

            set => Set(() => EmbeddedDocuments, ref embeddedDocuments, value);
        }

        /// <summary>
        /// Does this document contains any embedded images
        /// </summary>
        public bool HasEmbeddedImages
        {
            // Same rule as HasEmbeddedDocuments, applied to the image collection.
            get => EmbeddedImages != null && EmbeddedImages.Count > 0;

            set { }
        }

        /// <summary>
        /// Embedded images in this document
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo> EmbeddedImages
        {
            get => embeddedImages;

            set => Set(() => EmbeddedImages, ref embeddedImages, value);
        }
        #endregion
        #region StepToEmbeddedDocumentCommand
        /// <summary>
        /// The Command to use the Step Right button. 
        /// </summary>
        public ICommand StepRight { get => stepRightCommand; }

        /// <summary>
        /// Moves the strip one item to the right. It finds the leftmost item that is still at least
        /// partly visible and aligns the next item with the viewport's left edge.
        /// </summary>
        private void stepRight(System.Windows.Controls.ScrollViewer scrollViewer)
        {
            // The walk starts at the ScrollViewer itself and goes up the visual tree to the
            // nearest ItemsControl, whose containers are measured below.
            var itemsControl = FindAncestorByType<System.Windows.Controls.ItemsControl>(scrollViewer);
            // Picks the first item whose right edge lies past the viewport's left edge, which is
            // the leftmost item still partly visible. The tiny threshold stops an item that ends
            // exactly at the edge from counting because of rounding.
            int firstItemIndex = findFirstItemIndex(itemsControl, scrollViewer, (left, right) => right > 0.00001);

            // Already at the last item, so there is nothing further right. An empty list also
            // stops here, because the index is 0 and the count minus one is -1.
            if (firstItemIndex >= itemsControl.Items.Count - 1)
            {
                return;
            }

            // Example with items 100 wide at offset 150: item 1 spans -50 to 50 and is found, so
            // item 2, at left 50, is aligned and the offset becomes 150 + 50 = 200.
            scrollToIndex(itemsControl, scrollViewer, firstItemIndex + 1);
        }

        /// <summary>
        /// The Command to use the Step Left button. 
        /// </summary>
        public ICommand StepLeft { get => stepLeftCommand; }

        /// <summary>
        /// Moves the strip one item to the left by aligning the item before the first item that
        /// starts inside the viewport. A partly hidden item at the left edge is therefore revealed
        /// first.
        /// </summary>
        private void stepLeft(System.Windows.Controls.ScrollViewer scrollViewer)
        {
            ItemsControl itemsControl = FindAncestorByType<System.Windows.Controls.ItemsControl>(scrollViewer);
            // Picks the first item whose left edge is at or after the viewport's left edge,
            // allowing for rounding.
            int firstItemIndex = findFirstItemIndex(itemsControl, scrollViewer, (left, right) => left > -0.00001);

            // No earlier item exists. The search also returns 0 when no item matches, so that case
            // stops here too.
            if (firstItemIndex <= 0)
            {
                return;
            }

            // Example with items 100 wide at offset 150: item 2 at left 50 is found, and item 1 at
            // left -50 is aligned, giving offset -50 + 150 = 100.
            scrollToIndex(itemsControl, scrollViewer, firstItemIndex - 1);
        }

        /// <summary>
        /// Returns the index of the first container, in item order, whose left and right edges
        /// satisfy the predicate. The edges are measured in ScrollViewer coordinates, where 0 is
        /// the viewport's left edge and items already scrolled past are negative. Returns 0 when no
        /// container matches.
        /// </summary>
        private int findFirstItemIndex(ItemsControl itemsControl, System.Windows.Controls.ScrollViewer scrollViewer, Func<double, double, bool> predicate)
        {
            int firstItemIndex = 0;

            for (int i = 0; i < itemsControl.Items.Count; i++)
            {
                var container = itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.FrameworkElement;
                // Maps the container's top-left corner into ScrollViewer coordinates, which gives
                // its horizontal position relative to the visible area.
                double left = container.TransformToAncestor(scrollViewer).Transform(new System.Windows.Point(0, 0)).X;
                double right = left + container.ActualWidth;
                if (predicate(left, right))
                {
                    firstItemIndex = i;
                    break;
                }
            }

            return firstItemIndex;
        }

        /// <summary>
        /// Aligns the left edge of the container at the given index with the left edge of the
        /// viewport.
        /// </summary>
        private void scrollToIndex(ItemsControl itemsControl, System.Windows.Controls.ScrollViewer scrollViewer, int index)
        {
            var element = itemsControl.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement;
            var pos = element.TransformToAncestor(scrollViewer).Transform(new System.Windows.Point(0, 0));
            // The container's position relative to the viewport plus the current offset gives its
            // position within the whole content, which is exactly the offset that brings it to the
            // left edge.
            double scrollPosHorizontal = pos.X + scrollViewer.HorizontalOffset;
            scrollViewer.ScrollToHorizontalOffset(scrollPosHorizontal);
        }
        #endregion
        #region OpenFilterConfigCommand
        /// <summary>
        /// The Command to use the filter config button. 
        /// </summary>
        public ICommand OpenFilterConfig { get => openFilterConfigCommand; }

        /// <summary>
        /// Created on first read and reused afterwards; here it is only passed on when local import
        /// metadata configurations are loaded.
        /// </summary>
        private ConverterPool converterPool
        {
            get
            {
                if (_converterPool == null)
                {
                    _converterPool = DocumentConverterFactory.CreateConverterPool();
                }
                return _converterPool;
            }
        }

        /// <summary>
        /// Loads the current document's filter configuration and shows it in a modal configuration
        /// dialog with filter and configuration locked. The method returns silently at each point
        /// where no configuration can be obtained.
        /// </summary>
        private void openFilterConfigWindow()
        {
            DocumentConverterConfigurationBase docConvConfig;
            RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo filterConfigInfo;

            // Online documents read the configuration bytes from the server; local documents read
            // the import metadata in their storage directory.
            if (isOnlineProject)
            {
                // Does nothing until the background filter fetch has finished, because that fetch
                // sets the default, custom and stored flags used for the label below.
                if (!isFilterConfigLoaded)
                    return;

                var filterConfigBytes = serverProjectManager.GetImportFilterConfiguration(serverProjectGuid, serverDocumentGuid);
                if (filterConfigBytes == null)
                    return;

                // Decodes the bytes as text with StreamReader defaults and parses them as a
                // configuration for this document's filter.
                using (MemoryStream ms = new MemoryStream(filterConfigBytes))
                using (var sr = new StreamReader(ms))
                {
                    docConvConfig = DocumentConverterFactory.GetOriginalConverterConfigFromXmlText(
                        sr.ReadToEnd(),
                        filterName);
                }

                // A null result is retried as a chained converter configuration. Its first
                // filter's configuration is used only when that filter is this document's filter.
                if (docConvConfig == null)
                {
                    // A new stream is needed because the first reader was read to the end and
                    // disposed with its stream.
                    using (MemoryStream ms = new MemoryStream(filterConfigBytes))
                    using (var sr = new StreamReader(ms))
                    {
                        var chainedConfig = DocumentConverterFactory.GetConverterConfigFromXmlText(
                            sr.ReadToEnd(),
                            "RentaZo.DocConverters.ChainedConverter.ChainedConverter") as IChainedConfig;

                        if (chainedConfig != null && chainedConfig.FirstFilterConfigurationConverterName == filterName)
                        {
                            docConvConfig = chainedConfig.GetFirstFilterConfiguration();
                        }
                    }
                }
            }
            else
            {
                // Without import metadata there is no configuration to load, so no dialog opens.
                if (!hasImportMetadata)
                    return;

                // Same two-step lookup as the online branch: first a configuration for this
                // document's filter, then the first filter of a chained configuration.
                docConvConfig = ImportMetaData.LoadImportMetaDataConfiguration(localSkeletonDirectory, filterName, converterPool);
                if (docConvConfig == null)
                {
                    var chainedConfig = ImportMetaData.LoadImportMetaDataConfiguration(localSkeletonDirectory, "RentaZo.DocConverters.ChainedConverter.ChainedConverter", converterPool) as IChainedConfig;
                    if (chainedConfig != null && chainedConfig.FirstFilterConfigurationConverterName == filterName)
                    {
                        docConvConfig = chainedConfig.GetFirstFilterConfiguration();
                    }
                }
            }

            // Both branches can end without a configuration, and the dialog is then not shown.
            if (docConvConfig == null)
                return;

            // Labels the configuration as Custom or Default, or by its stored name when it is
            // neither.
            string description = isCustomFilterConfig ? LocalizedStrings.Custom : (isDefaultFilterConfig ? LocalizedStrings.Default : filterConfigName);
            // Built with an empty Guid, the label chosen above, the default flag and the filter
            // name.
            filterConfigInfo = new RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo(
                Guid.Empty,
                description,
                "dummyDescription",
                true,
                isDefaultFilterConfig,
                filterName);

            // The save callback only returns true. The dialog is modal, owned by the active
            // Windows Forms form, and disposed when it closes.
            using (var form = new DocConverterConfigForm(filterConfigInfo, docConvConfig, (ResourceEditSaveDelegate)((IResourceEditForm dlg) => true)))
            {
                form.LockFilterAndConfig = true;
                form.ShowDialog(Form.ActiveForm);
            }
        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Wires the three commands to their private handlers. None has a CanExecute check, so all
        /// three are always enabled.
        /// </summary>
        public DocumentDetailsViewModel()
        {
            this.stepRightCommand = new RelayCommand<System.Windows.Controls.ScrollViewer>(
                (scrollViewer) => { this.stepRight(scrollViewer); });
            this.stepLeftCommand = new RelayCommand<System.Windows.Controls.ScrollViewer>(
                (scrollViewer) => { this.stepLeft(scrollViewer); });
            this.openFilterConfigCommand = new RelayCommand(() => { this.openFilterConfigWindow(); });
        }
        #endregion

        /// <summary>
        /// This state is set by Apply and the fill methods and read later by
        /// openFilterConfigWindow.
        /// </summary>
        private bool isOnlineProject;
        private IServerProjectManager serverProjectManager;
        private Guid serverProjectGuid;
        private Guid serverDocumentGuid;
        /// <summary>
        /// Storage directory of a local document, or empty when the document has none.
        /// </summary>
        private string localSkeletonDirectory;
        private bool hasImportMetadata;
        private string filterName;
        private bool isDefaultFilterConfig;
        private bool isCustomFilterConfig;
        private string filterConfigName;
        /// <summary>
        /// False while an online filter fetch is pending. It becomes true when that fetch finishes
        /// or when a local filter is filled.
        /// </summary>
        private bool isFilterConfigLoaded;
        /// <summary>
        /// Cancelled whenever another document is applied; it is replaced for each new online
        /// fetch.
        /// </summary>
        private System.Threading.CancellationTokenSource asyncCancellationSource;

        /// <summary>
        /// Fills the view model from a server project document. The server fields are stored first
        /// because the background filter fetch and the filter dialog both use them.
        /// </summary>
        public void Apply(ServerProjectTranslationDocInfo2 model, ServerProjectTranslationDocInfo2[] embeddedDocs, Guid projectGuid, IServerProjectManager serverProjectManager, ServerProjectInfo serverProjectInfo)
        {
            this.isOnlineProject = true;
            this.serverProjectManager = serverProjectManager;
            this.serverProjectGuid = projectGuid;
            this.serverDocumentGuid = model.DocumentGuid;

            Name = model.Name;
            fillType(model.DocumentInfo);
            fillImportPath(model.DocumentInfo);
            fillExportPath(model.DocumentInfo);
            fillOnlineImportFilter(model, projectGuid);
            // Source editing shows as disabled when either the project forbids it or the
            // document's own flag disables it. For example, a project that allows editing and a
            // document that disables it together give disabled.
            SourceEditingDisabled = !serverProjectInfo.SourceTextEditingIsAllowed || model.DocumentInfo.DynamicInfo.SourceEditingDisabled ?
                LocalizedStrings.SourceEditingDisabled : LocalizedStrings.SourceEditingEnabled;
            // Segment locking shows as enabled only when both the project and the document allow
            // it.
            SegmentLockingAllowed = serverProjectInfo.SegmentLockingAllowed && model.DocumentInfo.DynamicInfo.SegmentLockingAllowed ?
                LocalizedStrings.SegmentLockingEnabled : LocalizedStrings.SegmentLockingDisabled;
            NumOfSegments = model.ProgressInfo.SegmentsAll;
            NumOfWords = model.ProgressInfo.WordsAll;
            NumOfChars = model.ProgressInfo.CharsAll;
            TargetLanguage = new Language(model.TargetLangCode).DisplayName;
            AssignmentDetails = new AssignmentDetailsViewModel(model);

            // Embedded items are split by their image flag into images and other documents. The
            // Has flags are raised by hand because they are computed getters over the new
            // collections.
            if (embeddedDocs != null && embeddedDocs.Length > 0)
            {
                EmbeddedDocuments = new System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo>();
                EmbeddedImages = new System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo>();

                foreach (var embeddedDoc in embeddedDocs)
                {
                    EmbeddedDocDisplayInfo embeddedDocMessage = new EmbeddedDocDisplayInfo
                    {
                        Name = embeddedDoc.Name,
                        Icon = getTypeIcon(System.IO.Path.GetExtension(embeddedDoc.SourceFilePath))
                    };

                    if (embeddedDoc.DocumentInfo.IsImage)
                    {
                        EmbeddedImages.Add(embeddedDocMessage);
                    }
                    else
                    {
                        EmbeddedDocuments.Add(embeddedDocMessage);
                    }
                }
                
                RaisePropertyChanged(() => HasEmbeddedDocuments);
                RaisePropertyChanged(() => HasEmbeddedImages);
                RaisePropertyChanged(() => HasEmbeddedStuff);
            }
            else
            {
                // Null collections make all three Has flags read false.
                EmbeddedDocuments = EmbeddedImages = null;
                RaisePropertyChanged(() => HasEmbeddedDocuments);
                RaisePropertyChanged(() => HasEmbeddedImages);
                RaisePropertyChanged(() => HasEmbeddedStuff);
            }
        }

        /// <summary>
        /// Fills the view model from a local project document. A null serverProjectInfo adds no
        /// project-level restriction to editing or locking.
        /// </summary>
        public void Apply(ProjectTranslationDocumentInfo model, ProjectTranslationDocumentInfo[] embeddedDocs, string projectDirectory, ProjectInfo.ServerProjectConnectInformation serverProjectInfo)
        {
            this.isOnlineProject = false;
            // Cancels any pending online fetch, so its result cannot overwrite the local filter
            // text; the task checks its token before assigning anything.
            this.asyncCancellationSource?.Cancel();

            Name = model.Name;
            fillType(model.DocumentInfo);
            fillImportPath(model.DocumentInfo);
            fillExportPath(model.DocumentInfo);
            fillLocalImportFilter(model, projectDirectory);
            // With null connect information only the document's own flag decides; otherwise the
            // project setting can also disable editing.
            SourceEditingDisabled = (serverProjectInfo != null && !serverProjectInfo.SourceTextEditingIsAllowed) || model.DocumentInfo.DynamicInfo.SourceEditingDisabled ?
                LocalizedStrings.SourceEditingDisabled : LocalizedStrings.SourceEditingEnabled;
            // Locking is enabled when the document allows it and either there is no connect
            // information or the project allows it.
            SegmentLockingAllowed = ((serverProjectInfo == null || serverProjectInfo.SegmentLockingAllowed) && model.DocumentInfo.DynamicInfo.SegmentLockingAllowed) ? 
                LocalizedStrings.SegmentLockingEnabled : LocalizedStrings.SegmentLockingDisabled;
            NumOfSegments = model.AllSegmentCount;
            NumOfWords = model.AllWordCount;
            NumOfChars = model.AllCharCount;
            TargetLanguage = new Language(model.TargetLangCode).DisplayName;
            AssignmentDetails = new AssignmentDetailsViewModel(model);

            // Views never list embedded items, even when some are passed in.
            if (!model.IsView && (embeddedDocs != null) && embeddedDocs.Length > 0)
            {
                EmbeddedDocuments = new System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo>();
                EmbeddedImages = new System.Collections.ObjectModel.ObservableCollection<EmbeddedDocDisplayInfo>();

                foreach (var embeddedDoc in embeddedDocs)
                {
                    EmbeddedDocDisplayInfo embeddedDocMessage = new EmbeddedDocDisplayInfo
                    {
                        Name = embeddedDoc.Name,
                        Icon = getTypeIcon(System.IO.Path.GetExtension(embeddedDoc.SourceFilePath))
                    };

                    if (embeddedDoc.IsImage)
                    {
                        EmbeddedImages.Add(embeddedDocMessage);
                    }
                    else
                    {
                        EmbeddedDocuments.Add(embeddedDocMessage);
                    }
                }

                RaisePropertyChanged(() => HasEmbeddedDocuments);
                RaisePropertyChanged(() => HasEmbeddedImages);
                RaisePropertyChanged(() => HasEmbeddedStuff);
            }
            else
            {
                EmbeddedDocuments = EmbeddedImages = null;
                RaisePropertyChanged(() => HasEmbeddedDocuments);
                RaisePropertyChanged(() => HasEmbeddedImages);
                RaisePropertyChanged(() => HasEmbeddedStuff);
            }
        }

        /// <summary>
        /// Views show a localized View type. Otherwise the type is derived from the source file
        /// extension, and when there is no extension the row is hidden while the previous Type text
        /// remains.
        /// </summary>
        private void fillType(DocumentInfo docInfo)
        {
            if (docInfo.IsView)
            {
                Type = LocalizedStrings.View;
                TypeVisibility = Visibility.Visible;
                return;
            }

            string extension = getExtension(docInfo.SourceFilePath);
            if (string.IsNullOrWhiteSpace(extension))
            {
                TypeVisibility = Visibility.Collapsed;
                return;
            }

            Type = getTypeDescription(extension);
            TypeVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Views and documents without a source path hide the row; the old ImportPath text stays in
        /// place but is not shown.
        /// </summary>
        private void fillImportPath(DocumentInfo docInfo)
        {
            if (docInfo.IsView || string.IsNullOrWhiteSpace(docInfo.SourceFilePath))
            {
                ImportPathVisibility = Visibility.Collapsed;
                return;
            }

            ImportPath = docInfo.SourceFilePath;
            ImportPathVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Same rule as the import path, applied to the export path.
        /// </summary>
        private void fillExportPath(DocumentInfo docInfo)
        {
            if (docInfo.IsView || string.IsNullOrWhiteSpace(docInfo.ExportPath))
            {
                ExportPathVisibility = Visibility.Collapsed;
                return;
            }

            ExportPath = docInfo.ExportPath;
            ExportPathVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the filter label and the dialog state from import metadata read synchronously from
        /// the document's storage directory.
        /// </summary>
        private void fillLocalImportFilter(ProjectTranslationDocumentInfo model, string projectDirectory)
        {
            // An unknown filter name yields no converter and hides the row.
            var converter = DocumentConverterFactory.GetConverterByFilterName(model.FilterName, null);
            if (converter == null)
            {
                ImportFilterVisibility = Visibility.Collapsed;
                return;
            }

            var localizedConverter = new LocalizedConverter(converter);
            // Import metadata is read only when the document has a storage directory.
            var importMetadata = model.DocumentInfo.StaticInfo.StorageDirectoryName == null ?
                null :
                ImportMetaData.LoadImportMetaData(model.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory),
                false);

            this.hasImportMetadata = importMetadata != null;
            this.localSkeletonDirectory = model.DocumentInfo.StaticInfo.StorageDirectoryName == null ? string.Empty : model.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory);
            this.filterName = model.FilterName;
            // Local data is already complete at this point, so the filter dialog may open right
            // away.
            this.isFilterConfigLoaded = true;

            // Missing metadata is treated as the default configuration, labelled with the
            // converter's localized name.
            if (importMetadata == null || importMetadata.Type == MetaDataType.Default)
            {
                ImportFilter = localizedConverter.ToString();
                this.isDefaultFilterConfig = true;
                this.isCustomFilterConfig = false;
            }
            else if (importMetadata.Type == MetaDataType.Custom)
            {
                // Unnamed custom configurations use the localized custom format. Named ones show
                // as name plus converter; for example, name A with converter text B gives A (B).
                if (string.IsNullOrEmpty(importMetadata.Name))
                {
                    ImportFilter = string.Format(LocalizedStrings.CustomFilterConfigFormat, localizedConverter);
                }
                else
                {
                    ImportFilter = string.Format("{0} ({1})", importMetadata.Name, localizedConverter);
                }
                this.isCustomFilterConfig = true;
                this.isDefaultFilterConfig = false;
            }
            else if (importMetadata.Type == MetaDataType.Stored)
            {
                // A stored configuration keeps its name, which the dialog uses as its label.
                ImportFilter = string.Format("{0} ({1})", importMetadata.Name, localizedConverter);
                this.isDefaultFilterConfig = this.isCustomFilterConfig = false;
                this.filterConfigName = importMetadata.Name;
            }

            ImportFilterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows a loading text at once, then fetches the filter configuration details on a
        /// background task. Every new call cancels the previous fetch, so only the latest
        /// document's result is applied.
        /// </summary>
        private void fillOnlineImportFilter(ServerProjectTranslationDocInfo2 model, Guid projectGuid)
        {
            // Cancels the previous fetch before anything else, so a late result for an earlier
            // document is dropped.
            if (this.asyncCancellationSource != null)
            {
                this.asyncCancellationSource.Cancel();
            }

            // Set before the converter check, so even when the row is hidden the stored filter
            // name belongs to this document.
            this.filterName = model.DocumentInfo.FilterName;

            var converter = DocumentConverterFactory.GetConverterByFilterName(model.DocumentInfo.FilterName, null);
            if (converter == null)
            {
                ImportFilterVisibility = Visibility.Collapsed;
                return;
            }

            var localizedConverter = new LocalizedConverter(converter);
            // Each fetch gets a new source; the old one was cancelled above and is disposed here.
            if (this.asyncCancellationSource != null)
            {
                this.asyncCancellationSource.Dispose();
            }
            this.asyncCancellationSource = new System.Threading.CancellationTokenSource();
            System.Threading.CancellationToken token = this.asyncCancellationSource.Token;
            // The loading text and the cleared loaded flag keep the filter dialog closed until the
            // fetch completes.
            ImportFilter = LocalizedStrings.Loading;
            this.isFilterConfigLoaded = false;
            ImportFilterVisibility = Visibility.Visible;
            // LongRunning asks for a dedicated thread because the body sleeps and then waits on
            // the server. Passing the token also skips the task when it is cancelled before it
            // starts.
            System.Threading.Tasks.Task.Factory.StartNew(
                () =>
                {
                    // Waits 700 ms and then rechecks cancellation, so selecting another document
                    // within that time avoids the server call entirely.
                    System.Threading.Thread.Sleep(700);
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    var responseItemType = serverProjectManager.GetDocumentDetails(projectGuid, model.DocumentGuid);
                    // Checked again after the call, so a result for a document that is no longer
                    // shown is discarded.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    // A null response is shown like the default configuration.
                    if (responseItemType == null)
                    {
                        ImportFilter = localizedConverter.ToString();
                        this.isDefaultFilterConfig = true;
                        this.isCustomFilterConfig = false;
                    }
                    else if (responseItemType.ConfigType == FilterConfigType.Default)
                    {
                        ImportFilter = localizedConverter.ToString();
                        this.isDefaultFilterConfig = true;
                        this.isCustomFilterConfig = false;
                    }
                    else if (responseItemType.ConfigType == FilterConfigType.Custom)
                    {
                        if (string.IsNullOrEmpty(responseItemType.FilterConfigName))
                        {
                            ImportFilter = string.Format(LocalizedStrings.CustomFilterConfigFormat, localizedConverter);
                        }
                        else
                        {
                            ImportFilter = string.Format("{0} ({1})", responseItemType.FilterConfigName, localizedConverter);
                        }
                        this.isDefaultFilterConfig = false;
                        this.isCustomFilterConfig = true;
                    }
                    else if (responseItemType.ConfigType == FilterConfigType.Stored)
                    {
                        ImportFilter = string.Format("{0} ({1})", responseItemType.FilterConfigName, localizedConverter);
                        this.isDefaultFilterConfig = this.isCustomFilterConfig = false;
                        this.filterConfigName = responseItemType.FilterConfigName;
                    }

                    // Only now may the filter dialog open. Fetches that were cancelled never reach
                    // this line.
                    this.isFilterConfigLoaded = true;

                }, token, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);

        }

        /// <summary>
        /// Returns the file extension including its dot, or empty. Paths carrying a suffix after a
        /// colon are also handled.
        /// </summary>
        private static string getExtension(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            string extension = System.IO.Path.GetExtension(path);
            if (!string.IsNullOrWhiteSpace(extension))
            {
                return extension;
            }

            // With no extension found, the lookup is retried on the text before the last colon;
            // for example, C:\d\a.xlsx:part gives .xlsx. A path whose only colon belongs to the
            // drive letter, like C:\d\noext, leaves just C and yields empty.
            int colonPos = path.LastIndexOf(':');
            if (colonPos < 0)
            {
                return string.Empty;
            }

            return System.IO.Path.GetExtension(path.Substring(0, colonPos));
        }

        /// <summary>
        /// Upper-cases the extension, keeping its dot, and appends the file type description; for
        /// example, .docx becomes .DOCX followed by the description in parentheses.
        /// </summary>
        private static string getTypeDescription(string extension)
        {
            return string.Format("{0} ({1})", extension.ToUpper(), RentaZo.Controls.FileTypes.FileTypeManager.Instance.GetFileTypeDescriptor(extension).Description);
        }

        /// <summary>
        /// Looks up the icon in the same file type registry that supplies the type description.
        /// </summary>
        private static System.Windows.Media.ImageSource getTypeIcon(string extension)
        {
            return RentaZo.Controls.FileTypes.FileTypeManager.Instance.GetFileTypeDescriptor(extension).Icon;
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its own subtree, before the next sibling.
        /// Returns the first match, or null when none is found.
        /// </summary>
        public static T GetVisualChild<T>(System.Windows.DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                    child = GetVisualChild<T>(v);
                if (child != null)
                    break;
            }
            return child;
        }

        /// <summary>
        /// Tests depObj itself first, then walks up the visual parents until a T is found. Returns
        /// null once the walk passes the root.
        /// </summary>
        public static T FindAncestorByType<T>(System.Windows.DependencyObject depObj)
            where T : System.Windows.DependencyObject
        {
            if (depObj == null)
                return null;

            if (depObj is T)
                return (T)depObj;

            return FindAncestorByType<T>(System.Windows.Media.VisualTreeHelper.GetParent(depObj));
        }

        /// <summary>
        /// Releases the cancellation source of the last online fetch without cancelling it.
        /// </summary>
        public void Dispose()
        {
            if (this.asyncCancellationSource != null)
            {
                this.asyncCancellationSource.Dispose();
            }
        }
    }
}
