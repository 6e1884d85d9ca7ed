using RentaZo.Controls.WPF;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// View model of the document list of the import configuration dialog: one row for each import
	/// task of the ConfigurationDialogModel, grouped by file type, by folder or not at all, with
	/// the count of rows in error or with warnings (which decide the dialog's OK button). It makes
	/// its rows itself (DocumentListItemCreationFactory), so a variant list (158's corpus import)
	/// makes rows of its own kind. (In no part of the first commit; written from its callers:
	/// ConfigurationDialogViewModel, ImportDocumentListView and 158's corpus import list.)
	/// </summary>
	public class ImportDocumentListViewModel : HierarchicalListViewViewModel, DocumentListItemCreationFactory
	{
		/// <summary>How the rows are grouped.</summary>
		public enum GroupingMode
		{
			FileType,
			Folder,
			NoGroup
		}

		private ConfigurationDialogModel configurationDialogModel;
		private ConfigInfoCollection configInfoCollection;
		private readonly List<ImportDocumentListItemViewModel> documentItems = new List<ImportDocumentListItemViewModel>();
		private GroupingMode grouping = GroupingMode.FileType;
		private bool showErrorsAndWarningsOnly;
		private List<HierarchicalListViewItemViewModelBase> roots = new List<HierarchicalListViewItemViewModelBase>();

		/// <summary>Raised when the count of rows in error or with warnings may have changed.</summary>
		public event Action WarningOrErrorChangeOccurred;

		/// <summary>Raised with the row that range selection (Shift) should extend from.</summary>
		public event Action<ImportDocumentListItemViewModel> ChangeAnchorToItem;

		public ImportDocumentListViewModel()
			: base(true)
		{
		}

		/// <summary>False where the list has no action and languages column (158's corpus import).</summary>
		public virtual bool HasActionAndLanguageColumn
		{
			get { return true; }
		}

		public bool IsDocumentRemovalEnabled
		{
			get { return configurationDialogModel != null && configurationDialogModel.IsDocumentRemovalEnabled; }
		}

		/// <summary>
		/// Makes a row for each task of the model (their configurations listed in one shared
		/// collection) and shows them.
		/// </summary>
		public void SetConfigurationDialogModel(ConfigurationDialogModel configurationDialogModel)
		{
			if (this.configurationDialogModel != null)
				this.configurationDialogModel.ConfigWrapper.ConfigRegistered -= configWrapper_ConfigRegistered;
			this.configurationDialogModel = configurationDialogModel;
			configInfoCollection = new ConfigInfoCollection(configurationDialogModel.ConfigWrapper);
			var viewModelInformation = new ViewModelInformation(configInfoCollection);

			foreach (var item in documentItems)
				unhookItem(item);
			documentItems.Clear();
			foreach (ImportTask importTask in configurationDialogModel.ImportTasks)
			{
				var item = CreateViewModel(CreateModel(importTask, configurationDialogModel.ConfigWrapper, true), configurationDialogModel.GetLanguageList(), viewModelInformation);
				hookItem(item);
				documentItems.Add(item);
			}
			configurationDialogModel.ConfigWrapper.ConfigRegistered += configWrapper_ConfigRegistered;
			rebuildList();
		}

		private void hookItem(ImportDocumentListItemViewModel item)
		{
			item.WarningOrErrorChanged += item_WarningOrErrorChanged;
			item.ManualSelectionChanged += item_ManualSelectionChanged;
		}

		private void unhookItem(ImportDocumentListItemViewModel item)
		{
			item.WarningOrErrorChanged -= item_WarningOrErrorChanged;
			item.ManualSelectionChanged -= item_ManualSelectionChanged;
		}

		private void item_WarningOrErrorChanged()
		{
			raiseWarningOrErrorChanged();
		}

		private void item_ManualSelectionChanged(ImportDocumentListItemViewModel item)
		{
			RaisePropertyChanged("SelectedDocumentsCount");
		}

		private void raiseWarningOrErrorChanged()
		{
			RaisePropertyChanged("HasErrors");
			RaisePropertyChanged("ErrorCount");
			RaisePropertyChanged("HasWarnings");
			RaisePropertyChanged("WarningCount");
			WarningOrErrorChangeOccurred?.Invoke();
		}

		/// <summary>
		/// A server's configurations are listed in the background; those that arrive after the
		/// rows were made are added to the rows' lists on the dialog's thread.
		/// </summary>
		private void configWrapper_ConfigRegistered(object sender, ConfigRegisteredEventArgs e)
		{
			Action update = () =>
			{
				foreach (var item in documentItems)
					item.UpdateConfigList(e.FilterName, e.GuidList);
			};
			var dispatcher = System.Windows.Application.Current?.Dispatcher;
			if (dispatcher != null && !dispatcher.CheckAccess())
				dispatcher.BeginInvoke(update);
			else
				update();
		}

		#region grouping and the rows shown

		public GroupingMode Grouping
		{
			get { return grouping; }
			set
			{
				if (Set(ref grouping, value, "Grouping"))
					rebuildList();
			}
		}

		public bool ShowErrorsAndWarningsOnly
		{
			get { return showErrorsAndWarningsOnly; }
			set
			{
				if (Set(ref showErrorsAndWarningsOnly, value, "ShowErrorsAndWarningsOnly"))
					rebuildList();
			}
		}

		/// <summary>True when rows exist but none is shown (only errors and warnings are shown and there are none).</summary>
		public bool NoDocumentsFound
		{
			get { return documentItems.Count > 0 && SuspendableObservableCollection.Count == 0; }
		}

		private void rebuildList()
		{
			IEnumerable<ImportDocumentListItemViewModel> shown = showErrorsAndWarningsOnly ? documentItems.Where(item => item.HasError || item.HasWarning) : documentItems;
			// The group rows are made again; the document rows leave the old ones.
			foreach (var root in roots)
				detachChildren(root);
			ClearItems();
			roots = createStrategy(shown.ToList()).CreateTree().ToList();
			AddItemRangeRecursively(roots);
			RaisePropertyChanged("NoDocumentsFound");
			RaisePropertyChanged("SelectedDocumentsCount");
			var first = SuspendableObservableCollection.OfType<ImportDocumentListItemViewModel>().FirstOrDefault();
			if (first != null)
				ChangeAnchorToItem?.Invoke(first);
		}

		private static void detachChildren(HierarchicalListViewItemViewModelBase node)
		{
			foreach (var child in node.GetChildrenList().ToList())
			{
				detachChildren(child);
				node.RemoveItem(child);
			}
		}

		private IHierarchyCreationStrategy createStrategy(List<ImportDocumentListItemViewModel> shown)
		{
			switch (grouping)
			{
				case GroupingMode.Folder:
					return new ImportDocumentListFolderCreationStrategy(shown, this);
				case GroupingMode.NoGroup:
					return new ImportDocumentListNoGroupCreationStrategy(shown);
				default:
					return new ImportDocumentListTypeCreationStrategy(shown, this);
			}
		}

		/// <summary>The document rows highlighted to be configured together.</summary>
		public int SelectedDocumentsCount
		{
			get { return documentItems.Count(item => item.IsManuallySelected); }
		}

		#endregion

		#region errors and warnings

		public int ErrorCount
		{
			get { return documentItems.Count(item => item.HasError); }
		}

		public bool HasErrors
		{
			get { return ErrorCount > 0; }
		}

		public int WarningCount
		{
			get { return documentItems.Count(item => item.HasWarning); }
		}

		public bool HasWarnings
		{
			get { return WarningCount > 0; }
		}

		#endregion

		#region the tasks

		/// <summary>
		/// Takes the highlighted documents out of the import (where the dialog allows removal).
		/// </summary>
		public void RemoveSelectedDocuments()
		{
			if (!IsDocumentRemovalEnabled)
				return;
			foreach (var item in documentItems.Where(item => item.IsManuallySelected).ToList())
			{
				unhookItem(item);
				documentItems.Remove(item);
				configurationDialogModel.RemoveSelectedImportTask(item.ItemModel.ImportTask);
			}
			rebuildList();
			raiseWarningOrErrorChanged();
		}

		/// <summary>The tasks still in the list, in the model's order.</summary>
		public IEnumerable<ImportTask> ImportTasks()
		{
			return configurationDialogModel == null ? Enumerable.Empty<ImportTask>() : configurationDialogModel.ImportTasks.ToList();
		}

		/// <summary>Puts each row's choices and the update sections' options on its task.</summary>
		public void FinalizeFilterAndConfigSettingsOnImportTasks(TableRTFupdateModel tableRTFupdateModel, TradosDocRTFupdateModel tradosDocRTFupdateModel, MemoQXLIFFupdateModel memoQXLIFFupdateModel, TableDocxUpdateModel tableDocxUpdateModel)
		{
			using (new ConfigUsageSaveScope())
			{
				foreach (var item in documentItems)
					item.FinalizeFilterAndConfigSettingsOnImportTask(tableRTFupdateModel, tradosDocRTFupdateModel, memoQXLIFFupdateModel, tableDocxUpdateModel);
			}
		}

		#endregion

		#region DocumentListItemCreationFactory

		public virtual ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ConfigWrapper configWrapper)
		{
			return new ImportDocumentListItemViewModel(item, allLanguageCodes, configWrapper);
		}

		public virtual ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ViewModelInformation viewModelInformation)
		{
			return new ImportDocumentListItemViewModel(item, allLanguageCodes, viewModelInformation);
		}

		public virtual ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item)
		{
			return new ImportDocumentListItemViewModel(item);
		}

		public virtual ImportDocumentListItemModel CreateModel(ImportTask itask, ConfigWrapper configWrapper, bool firstTimeInit)
		{
			return new ImportDocumentListItemModel(itask, configWrapper, firstTimeInit);
		}

		public virtual ImportDocumentListItemModel CreateModel(string groupName, string extension, ImportDocumentListItemModel.ImportDocumentListItemType listItemType)
		{
			return new ImportDocumentListItemModel(groupName, extension, listItemType);
		}

		#endregion
	}
}
