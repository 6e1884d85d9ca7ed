using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// A row of the import document list: one import task (a data item), or a folder or file type
	/// group (a folder node) whose settings stand for the documents below it. Holds the row's
	/// filter and configuration choice, its import action and target languages, and whether the
	/// row is highlighted to be configured with the others (IsManuallySelected).
	/// (In no part of the first commit; written from its callers: the list view and its view
	/// model, the creation strategies, the directory tree nodes, the group update scope and 158's
	/// corpus import variant.)
	/// </summary>
	public class ImportDocumentListItemViewModel : HierarchicalListViewItemViewModelBase
	{
		/// <summary>
		/// An observable collection that a bound list keeps in step with: an item is inserted at
		/// its place in the model's order (or appended when the place is past the end).
		/// </summary>
		public class ObservableCollectionWithInsert<T> : ObservableCollection<T>
		{
			public void InsertItemViewModel(int index, T item)
			{
				if (index < 0 || index > Count)
					index = Count;
				InsertItem(index, item);
			}
		}

		private readonly ImportDocumentListItemModel itemModel;
		private ObservableCollection<LanguageItemViewModel> languageList;
		private bool isColoredBackground;
		private bool isManuallySelected;
		private bool selectingFromDocuments;
		private bool propagatingToDocuments;

		public ImportDocumentListItemModel ItemModel
		{
			get { return itemModel; }
		}

		public FilterAndConfigController FilterAndConfigController { get; private set; }

		/// <summary>The guid of the configuration chosen for the row (DocConverterConfigFormReused's name for it).</summary>
		public Guid ConfigurationGuid
		{
			get { return FilterAndConfigController != null ? FilterAndConfigController.SelectedConfigGuid : Guid.Empty; }
		}

		/// <summary>Raised when the row's errors or warnings may have changed.</summary>
		public event Action WarningOrErrorChanged;

		/// <summary>Raised when the row's highlight (IsManuallySelected) changes.</summary>
		public event Action<ImportDocumentListItemViewModel> ManualSelectionChanged;

		#region constructors

		/// <summary>A group node (folder or file type), or a row whose settings come later.</summary>
		public ImportDocumentListItemViewModel(ImportDocumentListItemModel item)
		{
			itemModel = item;
			NodeType = item.ListItemType == ImportDocumentListItemModel.ImportDocumentListItemType.Task ? NodeTypeEnum.DataItem : NodeTypeEnum.Folder;
			base.Name = item.Name;
		}

		/// <summary>A document row with a configuration list of its own around the shared wrapper.</summary>
		public ImportDocumentListItemViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ConfigWrapper configWrapper)
			: this(item, allLanguageCodes, new ViewModelInformation(new ConfigInfoCollection(configWrapper)))
		{
		}

		/// <summary>A document row whose configurations are listed in the list's shared collection.</summary>
		public ImportDocumentListItemViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ViewModelInformation viewModelInformation)
			: this(item)
		{
			setLanguageList(allLanguageCodes);
			if (item.ImportTask != null)
				initFilterAndConfig(viewModelInformation.ConfigInfoCollection);
		}

		#endregion

		#region names

		/// <summary>The full path of the document, or the group's name.</summary>
		public string QualifiedName
		{
			get { return itemModel.FullName; }
		}

		public string Extension
		{
			get { return itemModel.Extension ?? string.Empty; }
		}

		public override string FullPath
		{
			get { return itemModel.FullName; }
		}

		public bool IsDocument
		{
			get { return itemModel.ListItemType == ImportDocumentListItemModel.ImportDocumentListItemType.Task; }
		}

		/// <summary>Group rows are shown with a coloured background.</summary>
		public bool IsColoredBackground
		{
			get { return isColoredBackground; }
			set { Set(ref isColoredBackground, value, "IsColoredBackground"); }
		}

		#endregion

		#region the tree

		/// <summary>The document rows at or below this row.</summary>
		public IEnumerable<ImportDocumentListItemViewModel> GetDocumentItems()
		{
			if (IsDocument)
				return new[] { this };
			return GetChildrenList().OfType<ImportDocumentListItemViewModel>().SelectMany(child => child.GetDocumentItems());
		}

		/// <summary>
		/// Disposing the scope recomputes a group node's selected configuration and filter list
		/// from the rows added meanwhile.
		/// </summary>
		public GroupNodeUpdateScope GetUpdateScope()
		{
			return new GroupNodeUpdateScope(this);
		}

		#endregion

		#region highlight (the rows configured together)

		public bool IsManuallySelected
		{
			get { return isManuallySelected; }
			private set
			{
				if (Set(ref isManuallySelected, value, "IsManuallySelected"))
					ManualSelectionChanged?.Invoke(this);
			}
		}

		/// <summary>
		/// Sets the row's highlight. Clearing always clears the rows below too; setting does so when
		/// applyToChildren is given. With checkParents, a parent whose rows are now all highlighted
		/// is highlighted as well (the lowest folders that hold only highlighted rows). With
		/// notifyList the list is told that the highlight changed (its counter and links follow).
		/// calledFromParent and calledFromChild mark the recursive calls.
		/// </summary>
		public void SetIsManuallySelected(bool isSelected, bool applyToChildren, bool checkParents, bool notifyList, bool calledFromParent, bool calledFromChild)
		{
			if (!isSelected || applyToChildren)
			{
				foreach (var child in GetChildrenList().OfType<ImportDocumentListItemViewModel>())
					child.SetIsManuallySelected(isSelected, applyToChildren, false, false, true, false);
			}

			if (notifyList)
				IsManuallySelected = isSelected;
			else
				Set(ref isManuallySelected, isSelected, "IsManuallySelected");

			if (checkParents && !calledFromParent && Parent is ImportDocumentListItemViewModel parent)
			{
				bool allHighlighted = parent.GetChildrenList().OfType<ImportDocumentListItemViewModel>().All(child => child.IsManuallySelected);
				if (allHighlighted != parent.IsManuallySelected)
				{
					if (allHighlighted)
						parent.SetIsManuallySelected(true, false, true, notifyList, false, true);
					else
						parent.setOwnHighlight(false, notifyList);
				}
			}
		}

		private void setOwnHighlight(bool isSelected, bool notifyList)
		{
			if (notifyList)
				IsManuallySelected = isSelected;
			else
				Set(ref isManuallySelected, isSelected, "IsManuallySelected");
		}

		#endregion

		#region action and languages

		public ImportDocumentListItemModel.ImportAction Action
		{
			get
			{
				if (IsDocument)
					return itemModel.Action;
				var actions = GetDocumentItems().Select(doc => doc.Action).Distinct().ToList();
				return actions.Count == 1 ? actions[0] : ImportDocumentListItemModel.ImportAction.Various;
			}
		}

		public bool ImportAsNewAvailable
		{
			get { return IsDocument ? itemModel.ImportAsNewAvailable : GetDocumentItems().Any(doc => doc.ImportAsNewAvailable); }
		}

		public bool ReimportAvailable
		{
			get { return IsDocument ? itemModel.ReimportAvailable : GetDocumentItems().Any(doc => doc.ReimportAvailable); }
		}

		public bool UpdateAvailable
		{
			get { return IsDocument ? itemModel.UpdateAvailable : GetDocumentItems().Any(doc => doc.UpdateAvailable); }
		}

		public bool IsImportAsNew
		{
			get { return Action == ImportDocumentListItemModel.ImportAction.ImportAsNew; }
			set { if (value) ChangeImportAction(ImportDocumentListItemModel.ImportAction.ImportAsNew); }
		}

		public bool IsReimport
		{
			get { return Action == ImportDocumentListItemModel.ImportAction.Reimport; }
			set { if (value) ChangeImportAction(ImportDocumentListItemModel.ImportAction.Reimport); }
		}

		public bool IsUpdate
		{
			get { return Action == ImportDocumentListItemModel.ImportAction.Update; }
			set { if (value) ChangeImportAction(ImportDocumentListItemModel.ImportAction.Update); }
		}

		/// <summary>The action and the target languages as the column shows them.</summary>
		public string ActionAndLanguages
		{
			get
			{
				string action = RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ImportDocumentListItemViewModel.Action." + Action.ToString());
				string languages = IsDocument ? itemModel.TargetLanguages
					: string.Join(", ", GetDocumentItems().SelectMany(doc => doc.LanguageList.Where(l => l.LanguageChecked == true).Select(l => l.LanguageCode)).Distinct());
				return string.IsNullOrEmpty(languages) ? action : action + " (" + languages + ")";
			}
		}

		/// <summary>
		/// Sets the action of the document, or of each document below the group that offers it.
		/// </summary>
		public void ChangeImportAction(ImportDocumentListItemModel.ImportAction action)
		{
			if (IsDocument)
			{
				if (!isActionAvailable(action))
					return;
				itemModel.ChangeImportAction(action);
			}
			else
			{
				foreach (var doc in GetDocumentItems())
					doc.ChangeImportAction(action);
			}
			raiseActionChanged();
			if (Parent is ImportDocumentListItemViewModel parent)
				parent.raiseActionChanged();
		}

		private bool isActionAvailable(ImportDocumentListItemModel.ImportAction action)
		{
			switch (action)
			{
				case ImportDocumentListItemModel.ImportAction.ImportAsNew:
					return itemModel.ImportAsNewAvailable;
				case ImportDocumentListItemModel.ImportAction.Reimport:
					return itemModel.ReimportAvailable;
				case ImportDocumentListItemModel.ImportAction.Update:
					return itemModel.UpdateAvailable;
				default:
					return false;
			}
		}

		private void raiseActionChanged()
		{
			RaisePropertyChanged("Action");
			RaisePropertyChanged("IsImportAsNew");
			RaisePropertyChanged("IsReimport");
			RaisePropertyChanged("IsUpdate");
			RaisePropertyChanged("ActionAndLanguages");
			WarningOrErrorChanged?.Invoke();
		}

		/// <summary>
		/// The target language boxes. A group's boxes are worked out from its documents each time:
		/// checked when every document that can take the language has it, unchecked when none has,
		/// mixed (null) otherwise.
		/// </summary>
		public ObservableCollection<LanguageItemViewModel> LanguageList
		{
			get
			{
				if (!IsDocument)
					setLanguageList(groupLanguageList());
				return languageList;
			}
		}

		private ObservableCollection<LanguageItemViewModel> groupLanguageList()
		{
			var docs = GetDocumentItems().ToList();
			var result = new ObservableCollection<LanguageItemViewModel>();
			foreach (string code in docs.SelectMany(doc => doc.LanguageList.Select(l => l.LanguageCode)).Distinct())
			{
				var states = docs.Select(doc => doc.LanguageList.FirstOrDefault(l => l.LanguageCode == code)).Where(l => l != null && l.IsEnabled).Select(l => l.LanguageChecked).Distinct().ToList();
				var lang = new LanguageItemViewModel(new LanguageItemModel(code, false, true))
				{
					IsEnabled = states.Count > 0,
					LanguageChecked = states.Count == 1 ? states[0] : (bool?)null
				};
				result.Add(lang);
			}
			return result;
		}

		private void setLanguageList(ObservableCollection<LanguageItemViewModel> languages)
		{
			if (languageList != null)
				foreach (var lang in languageList)
					lang.PropertyChanged -= language_PropertyChanged;
			languageList = languages ?? new ObservableCollection<LanguageItemViewModel>();
			foreach (var lang in languageList)
			{
				if (IsDocument)
				{
					lang.IsEnabled = itemModel.PossibleLanguageList.Contains(lang.LanguageCode);
					lang.LanguageChecked = itemModel.ContainsTargetLanguage(lang.LanguageCode);
				}
				lang.PropertyChanged += language_PropertyChanged;
			}
		}

		private void language_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "LanguageChecked")
				return;
			var lang = (LanguageItemViewModel)sender;
			if (IsDocument)
			{
				// Unchecked boxes are left out, so the model drops those languages.
				itemModel.ChangeTargetLanguagesForNode(languageList.Where(l => l.LanguageChecked != false));
			}
			else if (lang.LanguageChecked != null)
			{
				foreach (var doc in GetDocumentItems())
				{
					var docLang = doc.LanguageList.FirstOrDefault(l => l.LanguageCode == lang.LanguageCode);
					if (docLang != null && docLang.IsEnabled)
						docLang.LanguageChecked = lang.LanguageChecked;
				}
			}
			RaisePropertyChanged("ActionAndLanguages");
			WarningOrErrorChanged?.Invoke();
		}

		#endregion

		#region filter and configuration

		private void initFilterAndConfig(ConfigInfoCollection configInfoCollection)
		{
			// The document's own entries: its extra options and, for a reimport, the
			// configurations its earlier imports used.
			var ownConfigs = itemModel.AddExtraOption();
			if (itemModel.TranslationDocAspect != null && itemModel.TranslationDocAspect.MatchesForReimport != null)
			{
				foreach (var match in itemModel.TranslationDocAspect.MatchesForReimport.Where(m => m != null && m.Config != null && m.ImportMetaData != null))
				{
					var reimportConfig = new ImportConfigWithResourceInfo(match.Config, match.ImportMetaData) { ReimportSuffix = ConfigInfoCollection.ReimportSuffix.Stored };
					Guid key = ConfigWrapper.GetCommonUniqueConfigGuid(ReimportContainerPrefix.stored.ToString() + match.MultiDocGroupId.ToString());
					if (!ownConfigs.ContainsKey(key))
						ownConfigs.Add(key, reimportConfig);
				}
			}
			configInfoCollection.AddExtraConfigs(ownConfigs);
			FilterAndConfigController = new FilterAndConfigController(configInfoCollection, ownConfigs.Keys);
			FilterAndConfigController.SelectedConfigChanged += filterAndConfigController_SelectedConfigChanged;
			FilterAndConfigController.SelectConfig(initialConfigGuid(configInfoCollection, ownConfigs));
		}

		/// <summary>
		/// The entry the task's current settings stand for: the bilingual option for a bilingual
		/// file, the stored configuration of a reimport, else the task's configuration.
		/// </summary>
		private Guid initialConfigGuid(ConfigInfoCollection configInfoCollection, Dictionary<Guid, ImportConfigWithResourceInfo> ownConfigs)
		{
			var options = itemModel.ImportTask.ImportOptions;
			var bilingual = ownConfigs.FirstOrDefault(c => c.Value.IsBilingual);
			if (options.BilingualFormat != ImportOptions.BilingualFormats.No && bilingual.Value != null)
				return bilingual.Key;
			if (itemModel.Action == ImportDocumentListItemModel.ImportAction.Reimport)
			{
				var reimport = ownConfigs.FirstOrDefault(c => c.Value.IsReimport);
				if (reimport.Value != null)
					return reimport.Key;
			}
			return configInfoCollection.FindOrRegisterConfig(options.ImportConfig, options.ImportMetaData, itemModel.Name);
		}

		private void filterAndConfigController_SelectedConfigChanged()
		{
			if (!IsDocument && !selectingFromDocuments)
			{
				// A choice on a group goes to each document below that lists it.
				Guid selected = FilterAndConfigController.SelectedConfigGuid;
				propagatingToDocuments = true;
				try
				{
					foreach (var doc in GetDocumentItems())
					{
						if (doc.FilterAndConfigController != null && doc.FilterAndConfigController.ContainsConfig(selected))
							doc.FilterAndConfigController.SelectConfig(selected);
					}
				}
				finally
				{
					propagatingToDocuments = false;
				}
				foreach (var group in GetChildrenList().OfType<ImportDocumentListItemViewModel>().Where(child => !child.IsDocument))
					group.refreshGroupSelections();
			}
			RaisePropertyChanged("FilterAndConfiguration");
			if (Parent is ImportDocumentListItemViewModel parent && parent.FilterAndConfigController != null && !parent.isPropagatingToDocuments())
				parent.SetSelectedConfigGuidForGroupNode();
			WarningOrErrorChanged?.Invoke();
		}

		/// <summary>The chosen configuration as the column shows it (empty for mixed choices).</summary>
		public string FilterAndConfiguration
		{
			get
			{
				var selected = FilterAndConfigController?.GetSelectedConfig();
				return selected == null ? string.Empty : selected.FilterName + ": " + selected.ToString();
			}
		}

		/// <summary>The group's choice: the configuration every document below has chosen, or none when they differ.</summary>
		public void SetSelectedConfigGuidForGroupNode()
		{
			if (IsDocument)
				return;
			if (FilterAndConfigController == null)
				SetFilterAndConfigurationItemListForGroupNode();
			if (FilterAndConfigController == null)
				return;
			var selectedGuids = GetDocumentItems().Where(doc => doc.FilterAndConfigController != null).Select(doc => doc.FilterAndConfigController.SelectedConfigGuid).Distinct().ToList();
			selectFromDocuments(selectedGuids.Count == 1 ? selectedGuids[0] : Guid.Empty);
		}

		/// <summary>Works out the choices of the groups at and below this one, lowest first.</summary>
		private void refreshGroupSelections()
		{
			foreach (var group in GetChildrenList().OfType<ImportDocumentListItemViewModel>().Where(child => !child.IsDocument))
				group.refreshGroupSelections();
			SetSelectedConfigGuidForGroupNode();
		}

		/// <summary>Sets the group's choice from its documents, without handing it down to them again.</summary>
		private void selectFromDocuments(Guid configGuid)
		{
			selectingFromDocuments = true;
			try
			{
				FilterAndConfigController.SelectConfig(configGuid);
			}
			finally
			{
				selectingFromDocuments = false;
			}
		}

		/// <summary>True while this group or one above it hands a choice down to the documents.</summary>
		private bool isPropagatingToDocuments()
		{
			return propagatingToDocuments || (Parent is ImportDocumentListItemViewModel parent && parent.isPropagatingToDocuments());
		}

		/// <summary>The group's filter list: every filter and configuration that a document below lists.</summary>
		public void SetFilterAndConfigurationItemListForGroupNode()
		{
			if (IsDocument)
				return;
			var docs = GetDocumentItems().Where(doc => doc.FilterAndConfigController != null).ToList();
			if (docs.Count == 0)
				return;
			var configInfoCollection = docs[0].FilterAndConfigController.ConfigInfoCollection;
			var ownConfigs = docs.SelectMany(doc => doc.FilterAndConfigController.OwnConfigGuids).Distinct().ToList();
			Guid selected = FilterAndConfigController != null ? FilterAndConfigController.SelectedConfigGuid : Guid.Empty;
			if (FilterAndConfigController != null)
				FilterAndConfigController.SelectedConfigChanged -= filterAndConfigController_SelectedConfigChanged;
			FilterAndConfigController = new FilterAndConfigController(configInfoCollection, ownConfigs);
			FilterAndConfigController.SelectedConfigChanged += filterAndConfigController_SelectedConfigChanged;
			selectFromDocuments(selected);
			RaisePropertyChanged("FilterAndConfigController");
		}

		/// <summary>Lists configurations registered meanwhile (a server's, loaded in the background).</summary>
		public void UpdateConfigList(string filterName, List<Guid> guidList)
		{
			FilterAndConfigController?.UpdateConfigList(filterName, guidList);
		}

		/// <summary>Puts the configuration and its metadata on the task.</summary>
		public void SetConfigForModel(ImportConfigWithResourceInfo config)
		{
			if (config == null || config.Config == null || itemModel.ImportTask == null)
				return;
			itemModel.SetImportConfigAndMetaData(config.GetConfigAndMetaData());
			// A server configuration the user picked counts as used (ConfigUsageSaveScope saves it).
			if (config.IsRemote && config.GetResourceInfo() != null)
				ConfigUsageSettings.Instance.IncreaseConfigUsage(config.GetResourceInfo().Guid, config.GetResourceInfo().Url, config.ConverterName);
		}

		/// <summary>
		/// Puts the row's choices on its task: a bilingual file that keeps its bilingual option is
		/// updated with the options of its format; any other choice is a filter configuration, and
		/// a bilingual file imported with one is imported as a monolingual file.
		/// </summary>
		public virtual void FinalizeFilterAndConfigSettingsOnImportTask(TableRTFupdateModel tableRTFupdateModel, TradosDocRTFupdateModel tradosDocRTFupdateModel, MemoQXLIFFupdateModel memoQXLIFFupdateModel, TableDocxUpdateModel tableDocxUpdateModel)
		{
			if (!IsDocument || FilterAndConfigController == null)
				return;
			var options = itemModel.ImportTask.ImportOptions;
			ImportConfigWithResourceInfo selectedConfig = FilterAndConfigController.GetSelectedConfig();
			if (options.BilingualFormat != ImportOptions.BilingualFormats.No && (selectedConfig == null || selectedConfig.IsBilingual))
			{
				var aspect = itemModel.TranslationDocAspect;
				if (aspect != null && aspect.ImportAction == TranslationDocImportOptions.ImportActions.Update)
					aspect.DocUpdateOptions = docUpdateOptions(options.BilingualFormat, tableRTFupdateModel, tradosDocRTFupdateModel, memoQXLIFFupdateModel, tableDocxUpdateModel);
				return;
			}
			if (selectedConfig != null && !selectedConfig.IsBilingual && options.BilingualFormat != ImportOptions.BilingualFormats.No)
				options.BilingualFormat = ImportOptions.BilingualFormats.No;
			SetConfigForModel(selectedConfig);
		}

		private static DocUpdateOptionsBase docUpdateOptions(ImportOptions.BilingualFormats format, TableRTFupdateModel tableRTFupdateModel, TradosDocRTFupdateModel tradosDocRTFupdateModel, MemoQXLIFFupdateModel memoQXLIFFupdateModel, TableDocxUpdateModel tableDocxUpdateModel)
		{
			switch (format)
			{
				case ImportOptions.BilingualFormats.TableRTF:
					return new DocUpdateOptionsTableRTF
					{
						TagFormattingMustMatch = tableRTFupdateModel.TagFormattingMustMatch,
						SourceMustBeIdentical = tableRTFupdateModel.SourceMustBeIdentical,
						ChangeTrackingEnabled = tableRTFupdateModel.ChangeTrackingEnabled
					};
				case ImportOptions.BilingualFormats.BilingRTF:
					return new DocUpdateOptionsBilingRTF { SourceMustBeIdentical = tradosDocRTFupdateModel.SourceMustBeIdentical };
				case ImportOptions.BilingualFormats.XLIFF:
					return new DocUpdateOptionsMQXLIFF
					{
						UseReceivedSegmentationIfPossible = memoQXLIFFupdateModel.UseReceivedSegmentationIfPossible,
						MakeChangedRowsEdited = memoQXLIFFupdateModel.MakeChangedRowsEdited
					};
				case ImportOptions.BilingualFormats.TableDocx:
					return new DocUpdateOptionsTableDocx
					{
						TagFormattingMustMatch = tableDocxUpdateModel.TagFormattingMustMatch,
						SourceMustBeIdentical = tableDocxUpdateModel.SourceMustBeIdentical,
						ChangeTrackingEnabled = tableDocxUpdateModel.ChangeTrackingEnabled
					};
				default:
					return null;
			}
		}

		#endregion

		#region errors and warnings

		/// <summary>
		/// A document that cannot be imported as set: an error the examination found, no target
		/// language, or no configuration for a file that needs one.
		/// </summary>
		public bool HasError
		{
			get
			{
				if (!IsDocument)
					return false;
				var task = itemModel.ImportTask;
				if (task.KnownProblem.ToString().EndsWith("Error", StringComparison.Ordinal))
					return true;
				if (itemModel.TranslationDocAspect != null && (task.ImportOptions.TargetLangCodes == null || task.ImportOptions.TargetLangCodes.Count == 0))
					return true;
				return task.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.No && FilterAndConfigController != null && FilterAndConfigController.GetSelectedConfig() == null;
			}
		}

		/// <summary>A document the examination warns about (and that has no error).</summary>
		public bool HasWarning
		{
			get
			{
				return IsDocument && !HasError && itemModel.ImportTask.KnownProblem.ToString().EndsWith("Warning", StringComparison.Ordinal);
			}
		}

		#endregion
	}

	/// <summary>
	/// The filter and configuration choice of a row of the import document list: the filters with
	/// their configurations (the shared ones and the row's own entries), the popup's search text,
	/// and the configuration chosen. (In no part of the first commit; written from 158's corpus
	/// import item and FilterAndConfigurationItemViewModel.)
	/// </summary>
	public class FilterAndConfigController
	{
		private readonly List<Guid> ownConfigGuids;
		private readonly ObservableCollection<FilterAndConfigurationItemViewModel> filterList = new ObservableCollection<FilterAndConfigurationItemViewModel>();
		private string searchText = string.Empty;

		public ConfigInfoCollection ConfigInfoCollection { get; private set; }

		public IEnumerable<Guid> OwnConfigGuids
		{
			get { return ownConfigGuids; }
		}

		public Guid SelectedConfigGuid { get; private set; }

		public event Action SelectedConfigChanged;

		public FilterAndConfigController(ConfigInfoCollection configInfoCollection, IEnumerable<Guid> ownConfigGuids)
		{
			ConfigInfoCollection = configInfoCollection;
			this.ownConfigGuids = ownConfigGuids.ToList();
			foreach (var filter in configInfoCollection.GetSortedConfigGuidsGroupedByFilterNames(this.ownConfigGuids))
				addFilter(filter.Key, filter.Value);
		}

		/// <summary>The filters that match the popup's search text.</summary>
		public IEnumerable<FilterAndConfigurationItemViewModel> FilterList
		{
			get { return filterList.Where(filter => filter.MatchesSearch(searchText)).ToList(); }
		}

		public string SearchText
		{
			get { return searchText; }
			set { searchText = value ?? string.Empty; }
		}

		private FilterAndConfigurationItemViewModel addFilter(string filterName, List<Guid> guidList)
		{
			var filter = new FilterAndConfigurationItemViewModel(new FilterAndConfigurationItemModel(filterName));
			filter.UpdateConfigList(guidList, ConfigInfoCollection);
			filter.PropertyChanged += filter_PropertyChanged;
			filterList.Add(filter);
			return filter;
		}

		private void filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedByUSer")
				SelectConfig(((FilterAndConfigurationItemViewModel)sender).SelectedByUSer);
		}

		public bool ContainsConfig(Guid configGuid)
		{
			return filterList.Any(filter => filter.ContainsConfigGuid(configGuid));
		}

		/// <summary>Marks this configuration as the chosen one in its filter and no other (Guid.Empty: none).</summary>
		public void SelectConfig(Guid configGuid)
		{
			foreach (var filter in filterList)
				filter.InitSelectedConfig(filter.ContainsConfigGuid(configGuid) ? configGuid : Guid.Empty);
			if (SelectedConfigGuid != configGuid)
			{
				SelectedConfigGuid = configGuid;
				SelectedConfigChanged?.Invoke();
			}
		}

		/// <summary>The chosen configuration, or null when none is chosen.</summary>
		public ImportConfigWithResourceInfo GetSelectedConfig()
		{
			if (SelectedConfigGuid == Guid.Empty)
				return null;
			return ConfigInfoCollection.GetConfigByGuid(SelectedConfigGuid);
		}

		/// <summary>Lists the filter's configurations registered meanwhile (keys of the ConfigRegistered event).</summary>
		public void UpdateConfigList(string filterName, List<Guid> guidList)
		{
			var filter = filterList.FirstOrDefault(f => f.FilterName == filterName) ?? addFilter(filterName, new List<Guid>());
			filter.UpdateConfigList(guidList, ConfigInfoCollection);
		}
	}

	/// <summary>
	/// What the rows of one import document list share when they are made: the collection their
	/// configurations are listed in. (In no part of the first commit; written from
	/// DocumentListItemCreationFactory and 158's corpus import list.)
	/// </summary>
	public class ViewModelInformation
	{
		public ConfigInfoCollection ConfigInfoCollection { get; private set; }

		public ViewModelInformation(ConfigInfoCollection configInfoCollection)
		{
			ConfigInfoCollection = configInfoCollection;
		}
	}
}
