/*
 * Provides the reference-file corpus import dialog and the corpus-specific list-item model, item
 * view model and list view model that plug into the general import document list. The list view
 * model's factory overrides make the base list build the corpus variants for every row. The item
 * model always reports the Import action, turns off the translation aspect and multilingual
 * configuration, and adds a binary corpus config option. When settings are finalized, the item
 * view model turns that binary choice into a LiveDocs binary-import aspect. Callers must hand the
 * window its view model through SetViewModel, and the dialog closes with a true result when Import
 * is clicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments.GUI.Import.CorpusImportReferenceFileDialog;
using RentaZo.ReferenceDocuments.Import;
using RentaZo.Utils;

namespace RentaZo.ReferenceDocuments.GUI.Import
{
    public partial class CorpusImportReferenceFileDialogView : Window
    {
        public CorpusImportReferenceFileDialogView()
        {
            InitializeComponent();

            // Localized texts from the executing assembly are applied only at run time, so the
            // designer shows the window without them.
            if (!WPFDesignHelper.IsDesigning()) ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        // This method can be used externally to initialize the ViewModel.
        internal void SetViewModel(CorpusImportReferenceFileDialogViewModel viewModel)
        {
            // All bindings take their source from DataContext, so a null view model is rejected
            // with an ApplicationException and DataContext is left as it was.
            if (null != viewModel)
            {
                DataContext = viewModel;
            }
            else
            {
                throw new ApplicationException("CorpusImportReferenceFileDialogViewModel can not be NULL.");
            }
        }

        private void ImportButton_Clicked(object sender, RoutedEventArgs e)
        {
            // A caller that opened the window with ShowDialog sees true only through this button.
            DialogResult = true;
            Close();
        }
    }

    /// <summary>
    /// CorpusImportReferenceFileDialog-specific variant of ImportDocumentListItemModel:
    /// </summary>
    public class CorpusImportDocumentListItemModel : RentaZo.DocConverterConfiguration.ImportDocumentListItemModel
    {
        public CorpusImportDocumentListItemModel(ImportTask itask, ConfigWrapper configWrapper, bool firstTimeInit) : base(itask, configWrapper, firstTimeInit) { }

        public CorpusImportDocumentListItemModel(string groupName, string extension, ImportDocumentListItemModel.ImportDocumentListItemType listItemType) : base(groupName, extension, listItemType) { }
        /// <summary>
        /// Reference files have no translation aspect, so the base class finds null here.
        /// </summary>
        public override TranslationDocImportOptions TranslationDocAspect => null;
        public override bool IsMultilingualConfigEnabled => false;
        public override bool IsFilterAndConfigChangeAlwaysAvailable => true;
        /// <summary>
        /// Import is returned whatever value Action currently holds.
        /// </summary>
        public override ImportAction GetAction()
        {
            return ImportAction.Import;
        }

        /// <summary>
        /// Left empty so that action and language values are never copied from the model.
        /// </summary>
        public override void UpdateActionAndLanguageRetaledAttributes(bool firstTimeInit)
        {
            // We don't use action and language for Reference Files at the moment, so skip updating them from Model here.
        }

        /// <summary>
        /// A value equal to the current Action leaves the property untouched.
        /// </summary>
        public override void ChangeImportAction(ImportAction itemImportAction)
        {
            if (itemImportAction != Action)
            {
                Action = itemImportAction;
            }
        }

        /// <summary>
        /// The base options are gathered first and the corpus option is appended to them.
        /// Dictionary.Add throws ArgumentException if the base dictionary already holds the same
        /// Guid.
        /// </summary>
        public override Dictionary<Guid, ImportConfigWithResourceInfo> AddExtraOption()
        {
            Dictionary<Guid, ImportConfigWithResourceInfo> extraOptionList = base.AddExtraOption();
            addExtraOptionForCorpusImport(extraOptionList);
            return extraOptionList;
        }

        private void addExtraOptionForCorpusImport(Dictionary<Guid, ImportConfigWithResourceInfo> extraOptionList)
        {
            // The key is the common unique Guid derived from the same localized name that is
            // stored in Name. IsBinary = true marks this as the option that
            // FinalizeFilterAndConfigSettingsOnImportTask turns into a binary import.
            extraOptionList.Add(ConfigWrapper.GetCommonUniqueConfigGuid(RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.ReferenceFileCorpusImportConfigName")),
                            new ImportConfigWithResourceInfo()
                            {
                                Name = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.ReferenceFileCorpusImportConfigName"),
                                ConverterName = string.Empty,
                                FilterName = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.SpecificCorpusImportFilterName"),
                                IsBinary = true,
                            });
        }
    }

    public class CorpusImportDocumentListItemViewModel : ImportDocumentListItemViewModel
    {
        public CorpusImportDocumentListItemViewModel(ImportDocumentListItemModel item) : base(item) { }

        public CorpusImportDocumentListItemViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ConfigWrapper configWrapper) : base(item, allLanguageCodes, configWrapper) { }

        public CorpusImportDocumentListItemViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ViewModelInformation viewModelInformation) : base(item, allLanguageCodes, viewModelInformation) { }

        /// <summary>
        /// Only the selected config and the bilingual format decide the outcome here. A binary
        /// config replaces the task's aspect with a new LiveDocsImportOptions that has
        /// ImportAsBinary set, no keywords and an empty description. A monolingual item with any
        /// other config, including none, gets that config through SetConfigForModel. Every other
        /// case leaves the task as it is.
        /// </summary>
        public override void FinalizeFilterAndConfigSettingsOnImportTask(TableRTFupdateModel tableRTFupdateModel, TradosDocRTFupdateModel tradosDocRTFupdateModel, MemoQXLIFFupdateModel memoQXLIFFupdateModel, TableDocxUpdateModel tableDocxUpdateModel)
        {
            //if ExtraOptionsConfigFile is Null, it mean Extra option isn't selected and in normal case selection is BilingualForamat
            ImportConfigWithResourceInfo selectedConfig = FilterAndConfigController.GetSelectedConfig();
            if (selectedConfig != null && selectedConfig.IsBinary)
            {
                ItemModel.ImportTask.ImportOptions.SetAspect(new RentaZo.ReferenceDocuments.Import.LiveDocsImportOptions() { ImportAsBinary = true, Keywords = new List<string>(), Description = string.Empty });
            }
            else if (ItemModel.BilingualFormat == ImportOptions.BilingualFormats.Monolingual)
            {
                SetConfigForModel(selectedConfig);
            }
        }
    }


    public class CorpusImportDocumentListViewModel : ImportDocumentListViewModel
    {
        public CorpusImportDocumentListViewModel() { }

        /// <summary>
        /// Hides the action and language column, matching the item model, which ignores both.
        /// </summary>
        public override bool HasActionAndLanguageColumn { get { return false; } }
        /// <summary>
        /// These factory overloads let the base list create corpus item view models without knowing
        /// their type.
        /// </summary>
        public override ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ConfigWrapper configWrapper)
        {
            return new CorpusImportDocumentListItemViewModel(item, allLanguageCodes, configWrapper);
        }

        public override ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ViewModelInformation viewModelInformation)
        {
            return new CorpusImportDocumentListItemViewModel(item, allLanguageCodes, viewModelInformation);
        }

        public override ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item)
        {
            return new CorpusImportDocumentListItemViewModel(item);
        }

        /// <summary>
        /// The model factories likewise make every row a CorpusImportDocumentListItemModel, so the
        /// corpus overrides and the extra option take effect.
        /// </summary>
        public override ImportDocumentListItemModel CreateModel(ImportTask itask, ConfigWrapper configWrapper, bool firstTimeInit)
        {
            return new CorpusImportDocumentListItemModel(itask, configWrapper, firstTimeInit);
        }

        public override ImportDocumentListItemModel CreateModel(string groupName, string extension, ImportDocumentListItemModel.ImportDocumentListItemType listItemType)
        {
            return new CorpusImportDocumentListItemModel(groupName, extension, listItemType);
        }
    }
}
