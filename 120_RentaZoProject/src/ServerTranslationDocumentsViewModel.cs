/*
 * Shows the documents of a server project in a hierarchical or flat list view, either the active
 * documents or the deleted ones, as chosen by the constructor flag. ReInit records selection and
 * collapsed rows by stable keys, clears the list and rebuilds it from ServerProjectDetailedInfo,
 * filtered by the current target language. AddItems picks CreateItems (one row per language copy)
 * or CreateGroupedItems (one row across languages) and can wrap the result under package roots,
 * after which the old state and the sort choices are restored. Search text is compiled by one of
 * two cached search modules that match the view. Display settings are loaded from, and saved to,
 * one of two appearance records in UserApplicationData.
 */
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.TranslationsTab;
using RentaZo.Project.TranslationsTab.Online.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Reflection;
using RentaZo.Common;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project
{
	/// <summary>
	/// Members such as allLanguageMode, displayMode, showStructure, showPackages, sortPropertyName,
	/// sortDirection and searchModule are not declared here, so they come from the base type; this
	/// class assigns them.
	/// </summary>
	internal class ServerTranslationDocumentsViewModel : TranslationsTabHierarchicalListViewViewModel
	{
		private readonly ServerProjectDocument projectDocument;
		private readonly IServerTranslationDocCommandHandler commandHandler;
		/// <summary>
		/// Chooses which appearance record is read and written (OnlinePMDeletedDocGridAppearance or
		/// OnlinePMDocGridAppearance) and which document collection ReInit lists. It also drops the
		/// assignment and deadline entries from the sort choices.
		/// </summary>
		private readonly bool showDeletedDocuments;
		/// <summary>
		/// Created the first time the grouped view needs it and reused afterwards, so each module
		/// is built and localized only once.
		/// </summary>
		private FreeTextSearchModule groupedViewSearchModule;
		private FreeTextSearchModule defaultSearchModule;

		public ServerTranslationDocumentSelectionManager SelectionManager { get; private set; }
		public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; private set; }
		public RelayCommand<HierarchicalListViewItemMouseButtonEventArgs> DoubleClickCommand { get; private set; }
		public RelayCommand<HierarchicalListViewItemMouseButtonEventArgs> RightClickCommand { get; private set; }
		public event EventHandler SelectionChanged;

		public ServerTranslationDocumentsViewModel(ServerProjectDocument projectDocument, IServerTranslationDocCommandHandler commandHandler, bool showDeletedDocuments)
		{
			this.projectDocument = projectDocument;
			this.commandHandler = commandHandler;
			this.showDeletedDocuments = showDeletedDocuments;

			// An empty code counts as no language here, the same as null.
			allLanguageMode = string.IsNullOrEmpty(projectDocument.CurrentTargetLangCode);

			var appearance = showDeletedDocuments
				? UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance
				: UserApplicationData.Instance.OnlinePMDocGridAppearance;

			displayMode = (HierarchicalListViewDisplayMode)appearance.DisplayMode;
			showStructure = appearance.ShowStructure;
			showPackages = appearance.ShowPackages;
			// A hierarchical view with neither folders nor packages has nothing to nest, so it
			// falls back to flat. The stored record keeps its old mode until SaveDisplayMode
			// writes the new one.
			if (displayMode == HierarchicalListViewDisplayMode.HierarchicalView && !showStructure && !showPackages)
			{
				displayMode = HierarchicalListViewDisplayMode.FlatView;
			}
			showFullPath = appearance.ShowFullPath;
			sortPropertyName = appearance.SortPropertyName;
			sortDirection = (ListSortDirection)appearance.SortDirection;
			// Starts with the per-document parser. The grouped parser is only chosen later, by
			// OnCurrentTargetLangChanged or OnGroupDocumentsInAllLangViewChanged.
			refreshSearchParser(false);

			// ReInit ends by calling SelectionManager.OnSelectionChanged, so ReInit cannot run
			// until this line has executed.
			SelectionManager = new ServerTranslationDocumentSelectionManager(this, projectDocument);
			// selectionChangedCanExecute accepts only events whose OriginalSource is the
			// HierarchicalListView itself. Selection changes that bubble up from other controls
			// inside the list are therefore ignored.
			SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(onSelectionChanged, selectionChangedCanExecute);
			DoubleClickCommand = new RelayCommand<HierarchicalListViewItemMouseButtonEventArgs>(onDoubleClick, doubleClickCanExecute);
			RightClickCommand = new RelayCommand<HierarchicalListViewItemMouseButtonEventArgs>(onRightClick);
		}

		public override double NameColumnInitialWidth
		{
			get
			{
				// The grouped all-language view has its own fixed starting width for the name
				// column. Every other view keeps the width from the base class.
				if (GroupDocumentsInAllLangView)
				{
					return 400d;
				}
				else
				{
					return base.NameColumnInitialWidth;
				}
			}
		}

		/// <summary>
		/// AllLanguageMode changes only when the mode actually switches. Entering all-language mode
		/// picks the grouped parser if grouping is on, and leaving it always picks the per-document
		/// parser. For example, going from "de" to no language sets AllLanguageMode to true and
		/// uses the grouped parser when GroupDocumentsInAllLangView is set. Going from "de" to "fr"
		/// changes neither the mode nor the parser.
		/// </summary>
		public override void OnCurrentTargetLangChanged(bool reInit)
		{
			if (AllLanguageMode && !string.IsNullOrEmpty(projectDocument.CurrentTargetLangCode))
			{
				AllLanguageMode = false;
				refreshSearchParser(false);
			}
			else if (!AllLanguageMode && string.IsNullOrEmpty(projectDocument.CurrentTargetLangCode))
			{
				AllLanguageMode = true;
				refreshSearchParser(GroupDocumentsInAllLangView);
			}

			// An empty property name tells WPF bindings that every property has changed. That
			// makes them re-read all the ...ColumnIsVisible getters, which depend on the language
			// mode.
			RaisePropertyChanged(string.Empty);

			if (reInit)
			{
				ReInit();
			}
		}

		/// <summary>
		/// The rows are rebuilt first and the parser is switched afterwards. The grouped parser is
		/// used only when CurrentViewIsGrouped is true, meaning no target language is selected and
		/// grouping is on.
		/// </summary>
		protected override void OnGroupDocumentsInAllLangViewChanged()
		{
			ReInit();
			refreshSearchParser(CurrentViewIsGrouped);
		}

		protected override void OnShowStructureChanged()
		{
			base.OnShowStructureChanged();
			ReInit();
		}

		protected override void OnShowPackagesChanged()
		{
			base.OnShowPackagesChanged();
			ReInit();
		}

		/// <summary>
		/// Sets the base searchModule to the cached module for the view and builds that module on
		/// first use. Only a newly built module gets localized.
		/// </summary>
		private void refreshSearchParser(bool useGroupedParser)
		{
			var isNewModule = false;
			if (useGroupedParser)
			{
				if(groupedViewSearchModule == null)
				{
					groupedViewSearchModule = new FreeTextSearchModule(new ServerGroupedTranslationDocumentSearchConfigurator());
					isNewModule = true;
				}
				searchModule = groupedViewSearchModule;
			}
			else
			{
				if(defaultSearchModule == null)
				{
					defaultSearchModule = new FreeTextSearchModule(new ServerTranslationDocumentSearchConfigurator());
					isNewModule = true;
				}
				searchModule = defaultSearchModule;
			}

			if (isNewModule)
			{
				var currentUILanguage = UserApplicationData.Instance.CurrentUILanguage;
				// A non-English UI language is passed to Localize together with "en". English
				// alone is passed as just "en".
				if (currentUILanguage != "en")
				{
					searchModule.Localize(currentUILanguage, "en");
				}
				else
				{
					searchModule.Localize("en");
				}
			}
			// The search box helper is replaced on every call, even when the module was reused, so
			// the box always uses the lexer and scope of the active module.
			SearchBoxViewModel.SearchGuiHelper = new SearchGuiHelper(searchModule.LexicalAnalyzer, searchModule.GlobalScope);
		}

		/// <summary>
		/// The target-language code is compared with null only, so grouping needs the code to be
		/// null and GroupDocumentsInAllLangView to be true.
		/// </summary>
		public bool CurrentViewIsGrouped
		{
			get
			{
				return projectDocument.CurrentTargetLangCode == null && GroupDocumentsInAllLangView;
			}
		}

		/// <summary>
		/// The view models are recreated on every rebuild, so selection and collapsed state are
		/// recorded by keys that survive it. Those keys are the language code, the folder
		/// identifier, the package id and the translatable item id. They are matched again against
		/// the new rows. The current item is remembered only if it was selected.
		/// </summary>
		public void ReInit()
		{
			var somethingIsSelected = false;
			var somethingIsNotExpanded = false;
			var selectedTargetLanguages = new List<string>();
			var notExpandedTargetLanguages = new List<string>();
			var selectedFolders = new List<HierarchicalListViewFolderIdentifier>();
			var notExpandedFolders = new List<HierarchicalListViewFolderIdentifier>();
			Guid? selectedPackage = null;
			var selectedPackages = new List<Guid>();
			var notExpandedPackages = new List<Guid>();
			var selectedItems = new List<Guid>();
			var notExpandedItems = new List<Guid>();
			string selectedLanguage = null;
			HierarchicalListViewFolderIdentifier selectedFolder = null;
			var selectedItemGuid = Guid.Empty;

			RaisePropertyChanged(nameof(ShowPackagesButtonIsVisible));
			RaisePropertyChanged(nameof(ShowPackages));

			// Every row must be a ServerTranslationItemViewModelBase, or this cast throws. Which
			// key a row contributes depends on its NodeType.
			foreach (ServerTranslationItemViewModelBase item in SuspendableObservableCollection)
			{
				if (item.IsSelected)
				{
					somethingIsSelected = true;
					if (item.NodeType == NodeTypeEnum.TargetLanguage)
					{
						selectedTargetLanguages.Add((item as ServerTranslationLangViewModel).Language.LangCode);
						if (CurrentItem == item)
						{
							selectedLanguage = (item as ServerTranslationLangViewModel).Language.LangCode;
						}
					}
					else if (item.NodeType == NodeTypeEnum.Folder)
					{
						selectedFolders.Add((item as ServerTranslationFolderViewModel).FolderIdentifier);
						if (CurrentItem == item)
						{
							selectedFolder = (item as ServerTranslationFolderViewModel).FolderIdentifier;
						}
					}
					else if (item.NodeType == NodeTypeEnum.PackageRoot)
					{
						var packageId = (item as ServerTranslationPackageViewModel).PackageId;
						selectedPackages.Add(packageId);
						if (CurrentItem == item)
						{
							selectedPackage = packageId;
						}
					}
					else
					{
						// Every node type other than language, folder and package root must
						// implement ITranslatableItem, because otherwise the 'as' cast gives null
						// and the property access throws.
						selectedItems.Add((item as ITranslatableItem).TranslatableItemId);
						if (CurrentItem == item)
						{
							selectedItemGuid = (item as ITranslatableItem).TranslatableItemId;
						}
					}
				}
				if (!item.IsExpanded)
				{
					somethingIsNotExpanded = true;
					if (item.NodeType == NodeTypeEnum.TargetLanguage)
					{
						notExpandedTargetLanguages.Add((item as ServerTranslationLangViewModel).Language.LangCode);
					}
					else if (item.NodeType == NodeTypeEnum.Folder)
					{
						notExpandedFolders.Add((item as ServerTranslationFolderViewModel).FolderIdentifier);
					}
					else if (item.NodeType == NodeTypeEnum.PackageRoot)
					{
						notExpandedPackages.Add((item as ServerTranslationPackageViewModel).PackageId);
					}
					else
					{
						notExpandedItems.Add((item as ITranslatableItem).TranslatableItemId);
					}
				}
			}
			// Clearing must come after the walk above, because the walk reads the rows that are
			// about to be removed.
			ClearItems();

			var translationItems = new ServerProjectTranslationDocInfoCollection2();
			var collection = showDeletedDocuments ? projectDocument.ServerProjectDetailedInfo.DeletedDocuments : projectDocument.ServerProjectDetailedInfo.Documents;

			foreach (var translationDocInfo in collection)
			{
				// A null current language keeps documents of every language. A code such as "fr"
				// keeps only documents whose TargetLangCode is "fr".
				if (projectDocument.CurrentTargetLangCode == null || translationDocInfo.TargetLangCode == projectDocument.CurrentTargetLangCode)
				{
					translationItems.Add(translationDocInfo);
				}
			}

			AddItems(translationItems, CurrentViewIsGrouped);

			// The restore pass runs only when something was selected or collapsed before the
			// rebuild. Otherwise the new rows stay as AddItems created them.
			if (somethingIsSelected || somethingIsNotExpanded)
			{
				foreach (ServerTranslationItemViewModelBase item in suspendableObservableCollection)
				{
					if (item.NodeType == NodeTypeEnum.TargetLanguage)
					{
						if (selectedTargetLanguages.Contains((item as ServerTranslationLangViewModel).Language.LangCode))
						{
							item.IsSelected = true;
							// Of all the rows that are selected again, only the one whose key
							// matched the old CurrentItem becomes current again.
							if (selectedLanguage != null && selectedLanguage.Equals((item as ServerTranslationLangViewModel).Language.LangCode))
							{
								UpdateCurrentItem(item);
							}
						}
						if (notExpandedTargetLanguages.Contains((item as ServerTranslationLangViewModel).Language.LangCode))
						{
							item.IsExpanded = false;
						}
					}
					else if (item.NodeType == NodeTypeEnum.Folder)
					{
						if (selectedFolders.Contains((item as ServerTranslationFolderViewModel).FolderIdentifier))
						{
							item.IsSelected = true;
							if (selectedFolder != null && selectedFolder.Equals((item as ServerTranslationFolderViewModel).FolderIdentifier))
							{
								UpdateCurrentItem(item);
							}
						}
						if (notExpandedFolders.Contains((item as ServerTranslationFolderViewModel).FolderIdentifier))
						{
							item.IsExpanded = false;
						}
					}
					else if (item.NodeType == NodeTypeEnum.PackageRoot)
					{
						var packageId = (item as ServerTranslationPackageViewModel).PackageId;
						if (selectedPackages.Contains(packageId))
						{
							item.IsSelected = true;
							if (selectedPackage != null && selectedPackage.Equals(packageId))
							{
								UpdateCurrentItem(item);
							}
						}
						if (notExpandedPackages.Contains(packageId))
						{
							item.IsExpanded = false;
						}
					}
					else
					{
						if (selectedItems.Contains((item as ITranslatableItem).TranslatableItemId))
						{
							item.IsSelected = true;
							if (!selectedItemGuid.Equals(Guid.Empty) && selectedItemGuid.Equals((item as ITranslatableItem).TranslatableItemId))
							{
								UpdateCurrentItem(item);
							}
						}
						if (notExpandedItems.Contains((item as ITranslatableItem).TranslatableItemId))
						{
							item.IsExpanded = false;
						}
					}
				}
			}

			// The sort choices depend on column visibility, which depends on the grouped state, so
			// they are rebuilt after the rows. The selection manager is then synced with the
			// restored selection.
			initializeSortBoxItems();
            SelectionManager.OnSelectionChanged();
		}

		/// <summary>
		/// Without packages, the builder's output is added directly. With packages, each package in
		/// PackageDetails order that has at least one matching document gets a root filled by its
		/// own builder run, so folders and language roots are built per package. For example, A in
		/// P1, B with no package, and C in P9 (not in PackageDetails) give a P1 root holding A and
		/// a NotFromPackage root holding B and C.
		/// </summary>
		private void AddItems(ServerProjectTranslationDocInfoCollection2 documents, bool isGroupped)
		{
			Func<ServerProjectTranslationDocInfoCollection2, IEnumerable<HierarchicalListViewItemViewModelBase>> createItemsMethod;

			if (isGroupped)
			{
				createItemsMethod = CreateGroupedItems;
			}
			else
			{
				createItemsMethod = CreateItems;
			}

			if (!ShowPackages)
			{
				var items = createItemsMethod(documents);
				AddItemRangeRecursively(items);
			}
			else
			{
				var roots = new List<HierarchicalListViewItemViewModelBase>();
				foreach (var package in projectDocument.ServerProjectDetailedInfo.PackageDetails)
				{
					var packageId = package.PackageId;
					// This is a lazy query. It is evaluated by Any and again when the documents
					// are copied in AddItemsToPackageRoot.
					var docs = documents.Where(x => x.PackageId == packageId);
					if (docs.Any())
					{
						var packageRoot = new ServerTranslationPackageViewModel(package);
						AddItemsToPackageRoot(packageRoot, createItemsMethod, docs);
						roots.Add(packageRoot);
					}
				}

				var packageIds = projectDocument.ServerProjectDetailedInfo.PackageDetails.Select(x => x.PackageId).ToHashSet();
				// Documents with no PackageId, or with an id missing from PackageDetails, end up
				// here instead of being dropped.
				var docsNotFromPackage = documents.Where(d => d.PackageId == null || !packageIds.Contains(d.PackageId.Value)).ToArray();

				if (docsNotFromPackage.Any())
				{
					var nonPackageNode = ServerTranslationPackageViewModel.NotFromPackage;
					AddItemsToPackageRoot(nonPackageNode, createItemsMethod, docsNotFromPackage);
					roots.Add(nonPackageNode);
				}

				AddItemRangeRecursively(roots);
			}
		}

		/// <summary>
		/// The builders take a ServerProjectTranslationDocInfoCollection2, so the package's
		/// documents are copied into a new one before the builder runs.
		/// </summary>
		private void AddItemsToPackageRoot(ServerTranslationPackageViewModel packageRoot, Func<ServerProjectTranslationDocInfoCollection2, IEnumerable<HierarchicalListViewItemViewModelBase>> createItems, IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			var infoCollection = new ServerProjectTranslationDocInfoCollection2();
			foreach (var docInfo in docs)
			{
				infoCollection.Add(docInfo);
			}
			var items = createItems(infoCollection);
			packageRoot.AddItemRange(items);
		}

		/// <summary>
		/// Documents are bucketed by target language, and the buckets are seeded from
		/// projectDocument.TargetLangCodes. A document whose TargetLangCode is not in that list
		/// therefore throws at the bucket indexer. Top-level documents get their divisions as
		/// children. Child documents go under their parent, or beside it, depending on
		/// ShowStructure. The buckets are then returned either under language roots or as a single
		/// language's list.
		/// </summary>
		private IEnumerable<HierarchicalListViewItemViewModelBase> CreateItems(ServerProjectTranslationDocInfoCollection2 documents)
		{
			var targetLanguageItems = new Dictionary<string, List<ServerTranslationDocViewModel>>();
			foreach (var langCode in projectDocument.TargetLangCodes)
			{
				targetLanguageItems.Add(langCode, new List<ServerTranslationDocViewModel>());
			}
			var childDocumentsByParentGuid = new Dictionary<Guid, List<ServerProjectTranslationDocInfo2>>();
			// A document with a non-empty ParentDocumentBirthId is a child. Children are collected
			// by that id so that each parent finds them through its own BirthId.
			foreach (var document in documents.Where(d => !d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty)))
			{
				if (childDocumentsByParentGuid.ContainsKey(document.DocumentInfo.StaticInfo.ParentDocumentBirthId))
				{
					childDocumentsByParentGuid[document.DocumentInfo.StaticInfo.ParentDocumentBirthId].Add(document);
				}
				else
				{
					childDocumentsByParentGuid.Add(document.DocumentInfo.StaticInfo.ParentDocumentBirthId, new List<ServerProjectTranslationDocInfo2>() { document });
				}
			}

			foreach (var document in documents.Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty)))
			{
				var documentViewModel = new ServerTranslationDocViewModel(document, ShowFullPath, projectDocument, commandHandler);
				targetLanguageItems[document.TargetLangCode].Add(documentViewModel);
				if (document.Divisions != null)
				{
					var divisions = new List<HierarchicalListViewItemViewModelBase>();
					foreach (var division in document.Divisions)
					{
						divisions.Add(new ServerTranslationDocDivisionViewModel(document, ShowFullPath, division, projectDocument, commandHandler));
					}
					documentViewModel.AddItemRange(divisions);
				}

				if (childDocumentsByParentGuid.ContainsKey(document.DocumentInfo.StaticInfo.BirthId))
				{
					var childDocuments = childDocumentsByParentGuid[document.DocumentInfo.StaticInfo.BirthId];

					// Each child's folder is the directory part of its SourceFilePath. folderTree
					// maps each such directory string to the folder node created for it under the
					// parent document.
					var sourceFileFolders = childDocuments.Select(c => Path.GetDirectoryName(c.SourceFilePath));
					var folderTree = ShowStructure ? createInnerFolderHierarchy(documentViewModel, sourceFileFolders, document.TargetLangCode) : null;

					var childDocsBySourcePath = childDocumentsByParentGuid[document.DocumentInfo.StaticInfo.BirthId].GroupBy(d => Path.GetDirectoryName(d.SourceFilePath));
					foreach (var pathGroup in childDocsBySourcePath)
					{
						var pathKey = pathGroup.Key;

						var innerChildDocItemVMs = new List<ServerTranslationDocViewModel>();
						foreach (var innerChildDoc in pathGroup)
						{
							var innerChildDocVM = new ServerTranslationDocViewModel(innerChildDoc, ShowFullPath, projectDocument, commandHandler);
							// Leading backslashes are trimmed from the child's QualifiedName.
							innerChildDocVM.QualifiedName = innerChildDocVM.QualifiedName.TrimStart('\\');
							if (innerChildDoc.Divisions != null)
							{
								var divisions = new List<HierarchicalListViewItemViewModelBase>();
								foreach (var division in innerChildDoc.Divisions)
								{
									divisions.Add(new ServerTranslationDocDivisionViewModel(innerChildDoc, ShowFullPath, division, projectDocument, commandHandler));
								}
								innerChildDocVM.AddItemRange(divisions);
							}

							innerChildDocItemVMs.Add(innerChildDocVM);
						}

						if (ShowStructure)
						{
							// A child whose source path has no directory part hangs directly under
							// the parent document. createInnerFolderHierarchy never creates a
							// folder for an empty path, so that case must not be looked up in
							// folderTree.
							if (string.IsNullOrEmpty(pathKey))
							{
								documentViewModel.AddItemRange(innerChildDocItemVMs);
							}
							else
							{
								var parentFolder = folderTree[pathKey].Item2;
								parentFolder.AddItemRange(innerChildDocItemVMs);
							}
						}
						else
						{
							// Without structure, the children are listed beside their parent in
							// the language bucket instead of nested under it.
							targetLanguageItems[document.TargetLangCode].AddRange(innerChildDocItemVMs);
						}
					}

					// Removing the handled parent leaves only orphans in the map, that is,
					// children whose parent is not in this document set.
					childDocumentsByParentGuid.Remove(document.DocumentInfo.StaticInfo.BirthId);
				}
			}

			// Orphans are added flat to their own language bucket, without divisions and without
			// folders.
			foreach (var childDocGroup in childDocumentsByParentGuid)
			{
				foreach (var child in childDocGroup.Value)
				{
					var childDocVM = new ServerTranslationDocViewModel(child, ShowFullPath, projectDocument, commandHandler);
					targetLanguageItems[child.TargetLangCode].Add(childDocVM);
				}
			}

			// Language roots appear only when no language is selected and the project has more
			// than one target language. With ShowStructure, each root holds a folder hierarchy of
			// that language's documents. Without it, the root is only a temporary container and
			// its children are returned directly. For example, languages de and fr with structure
			// off give the de and fr documents with no language rows.
			if (projectDocument.CurrentTargetLangCode == null && projectDocument.TargetLangCodes.Count > 1)
			{
				var rootItems = new List<HierarchicalListViewItemViewModelBase>();

				foreach (var kvp in targetLanguageItems)
				{
					// A language with no documents in this set, for example inside one package,
					// gets no root.
					if (kvp.Value.Count == 0)
					{
						continue;
					}

					var langRootVM = new ServerTranslationLangViewModel(new RentaZo.Languages.Language(kvp.Key));

					if (ShowStructure)
					{
						// CreateHierarchy works from HierarchyCreationStrategy, so the strategy
						// must be reassigned just before each call. Here it is replaced for every
						// language.
						HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(kvp.Value, kvp.Key, CreateFolderNode);
						langRootVM.AddItemRange(CreateHierarchy());
					}
					else
					{
						langRootVM.AddItemRange(kvp.Value);
					}

					if (ShowStructure)
					{
						rootItems.Add(langRootVM);
					}
					else
					{
						rootItems.AddRange(langRootVM.GetChildrenList());
					}
				}

				return rootItems;
			}
			else
			{
				// Uses the selected language, or the only target language when none is selected.
				// This branch is also taken when there is just one target language, and it needs
				// at least one to exist.
				var lang = projectDocument.CurrentTargetLangCode ?? projectDocument.TargetLangCodes[0];
				if (ShowStructure)
				{
					HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(targetLanguageItems[lang], lang, CreateFolderNode);
					return CreateHierarchy();
				}
				else
				{
					return targetLanguageItems[lang];
				}
			}
		}

		/// <summary>
		/// Documents are grouped by (LangIndependentGroupId, PackageId), so that one row stands for
		/// the same document in every target language. Child groups are keyed by their parent's
		/// LangIndependentGroupId, and each parent row looks them up by its TranslatableItemId.
		/// Without ShowStructure, the children follow their parent in the flat result. With it,
		/// they are nested and a folder hierarchy is built over all rows.
		/// </summary>
		private IEnumerable<HierarchicalListViewItemViewModelBase> CreateGroupedItems(ServerProjectTranslationDocInfoCollection2 documents)
		{
			var childDocumentsByParentGuid = new Dictionary<Guid, List<ServerGroupedTranslationDocViewModel>>();
			foreach (var childGroup in documents
				.Where(d => !d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty))
				.GroupBy(d => new
				{
					d.DocumentInfo.StaticInfo.LangIndependentGroupId,
					d.PackageId
				}))
			{
				// The parent is found by matching the first child's ParentDocumentBirthId against
				// every BirthId in the set. SingleOrDefault throws if two documents share that
				// BirthId.
				var targetLanguages = documents.SingleOrDefault(d => d.DocumentInfo.StaticInfo.BirthId.Equals(childGroup.First().DocumentInfo.StaticInfo.ParentDocumentBirthId));
				var childGroupVM = new ServerGroupedTranslationDocViewModel(childGroup.ToList(), ShowFullPath, projectDocument);
				// When the parent is not in the set, a fresh Guid is used as the key. No parent
				// row can match it, so the group ends up among the leftovers added at the end.
				var parentId = targetLanguages == null ? Guid.NewGuid() : targetLanguages.DocumentInfo.StaticInfo.LangIndependentGroupId;
				if (childDocumentsByParentGuid.ContainsKey(parentId))
				{
					childDocumentsByParentGuid[parentId].Add(childGroupVM);
				}
				else
				{
					childDocumentsByParentGuid.Add(parentId, new List<ServerGroupedTranslationDocViewModel>() { childGroupVM });
				}
			}

			var result = new List<ServerGroupedTranslationDocViewModel>();
			foreach (var document in documents.Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty))
				.GroupBy(d => new
				{
					d.DocumentInfo.StaticInfo.LangIndependentGroupId,
					d.PackageId
				}))
			{
				var documentViewModel = new ServerGroupedTranslationDocViewModel(document.ToList(), ShowFullPath, projectDocument);
				result.Add(documentViewModel);
				if (childDocumentsByParentGuid.ContainsKey(documentViewModel.TranslatableItemId))
				{
					var children = childDocumentsByParentGuid[documentViewModel.TranslatableItemId];
					if (ShowStructure)
					{
						documentViewModel.AddItemRange(children);
					}
					else
					{
						result.AddRange(children);
					}
					childDocumentsByParentGuid.Remove(documentViewModel.TranslatableItemId);
				}
			}

			foreach(var childDoc in childDocumentsByParentGuid)
			{
				result.AddRange(childDoc.Value);
			}

			if (ShowStructure)
			{
				// "all_lang" is passed where the per-language builder passes a language code,
				// because grouped rows span all languages.
				HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(result, "all_lang", CreateFolderNode);
				return CreateHierarchy();
			}
			else
			{
				return result;
			}
		}

		/// <summary>
		/// Builds folder nodes under a parent document for the directories of its child documents.
		/// Each distinct path is split on backslashes, and the recursion groups entries by their
		/// next segment. A folder is created only where a path ends. Its label covers the segments
		/// since the previous folder, and its key is the full path. For example, "a\b" and "a\b\c"
		/// give a folder "a\b" (key "a\b") holding a folder "c" (key "a\b\c").
		/// </summary>
		private Dictionary<string, Tuple<ServerTranslationItemViewModelBase, ServerTranslationFolderViewModel>> createInnerFolderHierarchy(ServerTranslationDocViewModel root, IEnumerable<string> paths, string targetLangCode)
		{
			var folders = new Dictionary<string, Tuple<ServerTranslationItemViewModelBase, ServerTranslationFolderViewModel>>();
			// RemoveEmptyEntries means that an empty path becomes an empty segment list. An empty
			// list is used up at the top level, so no folder is created for it.
			var flatSourcePaths = paths.Distinct().ToDictionary(p => p, p => p.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries).ToList());

			Action<string, string, Dictionary<string, List<string>>, ServerTranslationItemViewModelBase> createFoldersAction = null;
			createFoldersAction = (fullPath, currentPath, currentParts, currentParent) =>
			{
				ServerTranslationFolderViewModel folderVm = null;

				// An entry with no segments left means that a directory ends at this level. That
				// is where a folder is created, named by currentPath and registered under
				// fullPath.
				var hasRestorableNull = currentParts.Any(p => !p.Value.Any());
				if (hasRestorableNull)
				{
					var nullPart = currentParts.First(p => !p.Value.Any());
					if (!string.IsNullOrEmpty(fullPath))
					{
						folderVm = new ServerTranslationFolderViewModel(currentPath, new HierarchicalListViewFolderIdentifier(currentPath, targetLangCode));
						folders.Add(fullPath, new Tuple<ServerTranslationItemViewModelBase, ServerTranslationFolderViewModel>(currentParent, folderVm));
						currentParent.AddItem(folderVm);
					}
					currentParts.Remove(nullPart.Key);
				}

				if (!currentParts.Any())
				{
					return;
				}

				var nextChildren = currentParts.GroupBy(p => p.Value.First());
				foreach (var child in nextChildren)
				{
					// After a folder has been created, the label restarts from the next segment.
					// Without one, segments keep accumulating into a single compound label. The
					// full path always accumulates, so keys stay equal to the original directory
					// strings.
					var nextPath = hasRestorableNull ? child.Key : Path.Combine(currentPath, child.Key);
					var nextFullPath = Path.Combine(fullPath, child.Key);
					// Skip(1) drops the segment consumed at this level before the recursion goes
					// deeper.
					var nextParts = child.ToDictionary(g => g.Key, g => g.Value.Skip(1).ToList());
					// Deeper folders attach to the folder just created, or to the current parent
					// when this level created none.
					var nextParent = folderVm ?? currentParent;
					createFoldersAction(nextFullPath, nextPath, nextParts, nextParent);
				}
			};
			createFoldersAction(string.Empty, string.Empty, flatSourcePaths, root);

			return folders;
		}

		/// <summary>
		/// Uses the same grouping as CreateGroupedItems. Here, however, children are always nested
		/// under their parent row whatever ShowStructure is, the folder hierarchy is always built,
		/// and the result is added straight to the list instead of returned.
		/// </summary>
		private void addGroupedItems(ServerProjectTranslationDocInfoCollection2 documents)
		{
			var childDocumentsByParentGuid = new Dictionary<Guid, List<ServerGroupedTranslationDocViewModel>>();
			foreach (var childGroup in documents
				.Where(d => !d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty))
				.GroupBy(d => new
				{
					d.DocumentInfo.StaticInfo.LangIndependentGroupId,
					d.PackageId
				}))
			{
				var targetLanguages = documents.SingleOrDefault(d => d.DocumentInfo.StaticInfo.BirthId.Equals(childGroup.First().DocumentInfo.StaticInfo.ParentDocumentBirthId));
				var childGroupVM = new ServerGroupedTranslationDocViewModel(childGroup.ToList(), ShowFullPath, projectDocument);
				var parentId = targetLanguages == null ? Guid.NewGuid() : targetLanguages.DocumentInfo.StaticInfo.LangIndependentGroupId;
				if (childDocumentsByParentGuid.ContainsKey(parentId))
				{
					childDocumentsByParentGuid[parentId].Add(childGroupVM);
				}
				else
				{
					childDocumentsByParentGuid.Add(parentId, new List<ServerGroupedTranslationDocViewModel>() { childGroupVM });
				}
			}

			var result = new List<ServerGroupedTranslationDocViewModel>();
			foreach (var document in documents.Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty))
				.GroupBy(d => new
				{
					d.DocumentInfo.StaticInfo.LangIndependentGroupId,
					d.PackageId
				}))
			{
				var documentViewModel = new ServerGroupedTranslationDocViewModel(document.ToList(), ShowFullPath, projectDocument);
				if (childDocumentsByParentGuid.ContainsKey(documentViewModel.TranslatableItemId))
				{
					documentViewModel.AddItemRange(childDocumentsByParentGuid[documentViewModel.TranslatableItemId]);
					result.Add(documentViewModel);
					childDocumentsByParentGuid.Remove(documentViewModel.TranslatableItemId);
				}
				else
				{
					result.Add(documentViewModel);
				}
			}

			foreach (var childDoc in childDocumentsByParentGuid)
			{
				result.AddRange(childDoc.Value);
			}

			HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(result, "all_lang", CreateFolderNode);
			AddItemRangeRecursively(CreateHierarchy());
		}

		public void RefreshAllItems()
		{
			// Goes over a copy of the flat collection and calls Refresh on every row. The
			// null-conditional covers a collection that does not exist yet.
			this.suspendableObservableCollection?.ToList().ForEach(i => (i as ServerTranslationItemViewModelBase).Refresh());
		}

		public void RefreshSelectedItems()
		{
			SelectionManager.RefreshSelectedItems();
		}

		/// <summary>
		/// Returns null when the search box is empty. Otherwise it compiles the text with the
		/// active searchModule. In the per-document view, the parameters also carry ShowFullPath.
		/// In the grouped view, only grouped rows can match. Rows of any other runtime type fail
		/// the type test in the predicate.
		/// </summary>
		protected override Predicate<object> GetFilterPredicate()
		{
			Predicate<object> filter = null;
			string text = SearchBoxViewModel.SearchBoxController.GetText();
			if (!string.IsNullOrEmpty(text))
			{
				if (!CurrentViewIsGrouped)
				{
					var parseResult = searchModule.GetParseResult<ServerTranslationDocViewModel>(new TranslationsFreeTextSearchParams(text, ShowFullPath));
					var function = parseResult.GetCompiledFunction(false);
					filter = (object t) => (t is ServerTranslationDocViewModel) && function((t as ServerTranslationDocViewModel));
				}
				else
				{
					var function = searchModule.GetParseResult<ServerGroupedTranslationDocViewModel>(new FreeTextSearchParams(text)).GetCompiledFunction(false);
					filter = (object t) => (t is ServerGroupedTranslationDocViewModel) && function((t as ServerGroupedTranslationDocViewModel));
				}
			}
			return filter;
		}

		/// <summary>
		/// Requires a sort property and throws otherwise. Division rows are collected per owning
		/// document. Rows whose runtime type has a property named sortPropertyName are sorted. All
		/// other rows go first, in their existing order, with their own children sorted. In the
		/// per-document view, each sorted document or child document is followed by its sorted
		/// divisions. A division is put back only after its owning document.
		/// </summary>
		protected override void SortItemsInFlatView()
		{
			if (string.IsNullOrWhiteSpace(sortPropertyName))
			{
				throw new ApplicationException("The field sortPropertyName should be filled.");
			}
			// Change notifications stay suspended while the collection is cleared and refilled,
			// and are turned back on at the end.
			SuspendableObservableCollection.SuspendChangeNotification = true;
			var itemsWithPropertyName = new List<HierarchicalListViewItemViewModelBase>();
			var itemsWithoutPropertyName = new List<HierarchicalListViewItemViewModelBase>();
			var divisionItemsByDocGuid = new Dictionary<Guid, List<HierarchicalListViewItemViewModelBase>>();

			foreach (ServerTranslationItemViewModelBase item in SuspendableObservableCollection)
			{
				if (item.NodeType == NodeTypeEnum.Division)
				{
					var divisionItem = item as ServerTranslationDocDivisionViewModel;
					if (divisionItemsByDocGuid.ContainsKey(divisionItem.DocInfo.DocumentGuid))
					{
						divisionItemsByDocGuid[divisionItem.DocInfo.DocumentGuid].Add(divisionItem);
					}
					else
					{
						divisionItemsByDocGuid[divisionItem.DocInfo.DocumentGuid] = new List<HierarchicalListViewItemViewModelBase>() { divisionItem };
					}
				}
				else if (item.GetType().GetProperty(sortPropertyName) != null)
				{
					itemsWithPropertyName.Add(item);
				}
				else
				{
					itemsWithoutPropertyName.Add(item);
				}
			}

			var sortedListWithPropertyName = SortItems(itemsWithPropertyName, masterLevelSortingEnabled, sortPropertyName, sortDirection);

			SuspendableObservableCollection.Clear();
			foreach (var item in itemsWithoutPropertyName)
			{
				item.SortMyChildren(masterLevelSortingEnabled, sortPropertyName, sortDirection);
				SuspendableObservableCollection.Add(item);
			}

			// The row numbers run through the sorted rows and their divisions together. The rows
			// placed first, before the sorted ones, are not numbered here.
			var index = 1;
			foreach (var item in sortedListWithPropertyName)
			{
				SetRowNumberForItem(item, ref index);
				SuspendableObservableCollection.Add(item);
				if (!CurrentViewIsGrouped && (item.NodeType == NodeTypeEnum.Document || item.NodeType == NodeTypeEnum.ChildDocument))
				{
					var doc = item as ServerTranslationDocViewModel;
					if (divisionItemsByDocGuid.ContainsKey(doc.DocInfo.DocumentGuid))
					{
						foreach (var division in SortItems(divisionItemsByDocGuid[doc.DocInfo.DocumentGuid], masterLevelSortingEnabled, sortPropertyName, sortDirection))
						{
							SetRowNumberForItem(division, ref index);
							SuspendableObservableCollection.Add(division);
						}
					}
				}
			}

			SuspendableObservableCollection.SuspendChangeNotification = false;
		}

		/// <summary>
		/// Passed to DocumentHierarchyCreationStrategy as the factory for folder rows. Each folder
		/// receives its children as soon as it is created.
		/// </summary>
		protected HierarchicalListViewItemViewModelBase CreateFolderNode(string path, HierarchicalListViewFolderIdentifier folderIdentifier, IEnumerable<HierarchicalListViewItemViewModelBase> children)
		{
			var item = new ServerTranslationFolderViewModel(path, folderIdentifier);
			item.AddItemRange(children);
			return item;
		}

		protected override void SaveDisplayMode()
        {
            // The mode is stored as its byte value.
            byte displayModeByte = (byte)displayMode;
			// Unlike the other Save methods, this one only updates the in-memory record and does
			// not call saveUserAppData. It also runs even while settings are loading.
			var appearance = showDeletedDocuments
				? UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance
				: UserApplicationData.Instance.OnlinePMDocGridAppearance;

			appearance.DisplayMode = displayModeByte;
			appearance.ShowStructure = showStructure;
			appearance.ShowPackages = showPackages;
			appearance.ShowFullPath = showFullPath;
        }

        protected override void SaveColumnSettings()
        {
            // Skipped while LoadPersistedSettings is assigning properties, so that loading does
            // not write back the values it is reading.
            if (loadingPersistedSettings)
            {
                return;
            }

            if (!showDeletedDocuments)
            {
                // Saves a copy as a list, or null when there are no column settings.
                UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnSettings = ColumnSettings == null ? null : ColumnSettings.ToList();
            }
            else
            {
                UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnSettings = ColumnSettings == null ? null : ColumnSettings.ToList();
            }

			UserApplicationData.Instance.saveUserAppData();
        }

        /// <summary>
        /// There is no loading guard here. The direction is stored as a byte, which the constructor
        /// casts back to ListSortDirection.
        /// </summary>
        protected override void SaveSortOrder()
        {
            if (!showDeletedDocuments)
            {
                UserApplicationData.Instance.OnlinePMDocGridAppearance.SortPropertyName = sortPropertyName;
                UserApplicationData.Instance.OnlinePMDocGridAppearance.SortDirection = (byte)sortDirection;
            }
            else
            {
                UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.SortPropertyName = sortPropertyName;
                UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.SortDirection = (byte)sortDirection;
            }

            UserApplicationData.Instance.saveUserAppData();
        }

        protected override void SaveColumnOrder(List<string> columnOrder)
        {
            if (loadingPersistedSettings)
            {
                return;
            }

            if (!showDeletedDocuments)
            {
                UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnOrder = columnOrder;
            }
            else
            {
                UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnOrder = columnOrder;
            }

			UserApplicationData.Instance.saveUserAppData();
        }

        protected override void SaveDetailsVisibility()
        {
            if (loadingPersistedSettings)
            {
                return;
            }

            if (!showDeletedDocuments)
            {
                UserApplicationData.Instance.OnlinePMDocGridAppearance.ShowDetails = DetailsAreVisible;
            }
            else
            {
                UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ShowDetails = DetailsAreVisible;
            }

			UserApplicationData.Instance.saveUserAppData();
		}

		protected override void SaveGroupDocumentsState()
		{
			if (loadingPersistedSettings)
			{
				return;
			}

			if (!showDeletedDocuments)
			{
				UserApplicationData.Instance.OnlinePMDocGridAppearance.GroupDocumentsInAllLangView = GroupDocumentsInAllLangView;
			}
			else
			{
				UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.GroupDocumentsInAllLangView = GroupDocumentsInAllLangView;
			}
			UserApplicationData.Instance.saveUserAppData();
		}

		/// <summary>
		/// The loading flag is set inside try and cleared in finally, so saving resumes even if a
		/// read throws. Grouping is allowed only when the project has more than one target
		/// language. An empty saved column list counts as no settings. A missing column order
		/// leaves the current order unchanged.
		/// </summary>
		public override void LoadPersistedSettings()
        {
            try
            {
                loadingPersistedSettings = true;
                if (!showDeletedDocuments)
                {
                    DetailsAreVisible = UserApplicationData.Instance.OnlinePMDocGridAppearance.ShowDetails;
                    GroupDocumentsInAllLangView = projectDocument.TargetLangCodes.Count > 1 && UserApplicationData.Instance.OnlinePMDocGridAppearance.GroupDocumentsInAllLangView;
                    ColumnSettings = UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnSettings == null || UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnSettings.Count == 0 ? null : new ObservableCollection<HierarchicalListViewColumnSettings>(UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnSettings);
                    if (UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnOrder != null)
                    {
                        ColumnOrder = UserApplicationData.Instance.OnlinePMDocGridAppearance.ColumnOrder;
                    }
                }
                else
                {
                    DetailsAreVisible = UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ShowDetails;
                    GroupDocumentsInAllLangView = projectDocument.TargetLangCodes.Count > 1 && UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.GroupDocumentsInAllLangView;
                    ColumnSettings = UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnSettings == null || UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnSettings.Count == 0 ? null : new ObservableCollection<HierarchicalListViewColumnSettings>(UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnSettings);
                    if (UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnOrder != null)
                    {
                        ColumnOrder = UserApplicationData.Instance.OnlinePMDeletedDocGridAppearance.ColumnOrder;
                    }
                }
            }
            finally
            {
                loadingPersistedSettings = false;
            }
        }

        /// <summary>
        /// Grouped rows merge the copies of a document across languages, so the status, version and
        /// assignment columns are shown only in the per-document view.
        /// </summary>
        public bool DocumentStatusColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool WorkflowStatusColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        /// <summary>
        /// In all-language mode, the per-document view shows one language per row, while the
        /// grouped view shows a list of target languages instead.
        /// </summary>
        public bool DocumentLanguageColumnIsVisible
        {
            get
            {
                return AllLanguageMode && !CurrentViewIsGrouped;
            }
        }

        public bool DocumentTargetLanguagesColumnIsVisible
        {
            get
            {
                return AllLanguageMode && CurrentViewIsGrouped;
            }
        }

        public bool VersionColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool TranslatorAssignmentStatusColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool TranslatorColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool TranslatorDeadlineColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool Reviewer1AssignmentStatusColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool Reviewer1ColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool Reviewer1DeadlineColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool Reviewer2AssignmentStatusColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool Reviewer2ColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

        public bool Reviewer2DeadlineColumnIsVisible
        {
            get
            {
                return !CurrentViewIsGrouped;
            }
        }

		public bool HandoffRoleColumnIsVisible
        {
            get
            {
				return projectDocument.ServerProjectInfo.CreatedFromHandoffPackage;
            }
        }

		/// <summary>
		/// The packages button stays hidden unless the base class shows it and the project has at
		/// least one package.
		/// </summary>
		protected override bool ProjectContainsPackages => projectDocument.ServerProjectDetailedInfo.PackageDetails.Any();

		public override Visibility ShowPackagesButtonIsVisible => base.ShowPackagesButtonIsVisible != Visibility.Visible || !ProjectContainsPackages ? Visibility.Collapsed : Visibility.Visible;

        public bool DeliveryDeadlineColumnIsVisible
        {
            get
            {
				return projectDocument.ServerProjectInfo.CreatedFromHandoffPackage;
            }
        }

        /// <summary>
        /// Clears the selection, then selects documents and child documents by DocumentGuid and
        /// divisions by DivisionGuid. Rows of other types are left unselected. onSelectionChanged
        /// ignores its argument, so passing null still syncs the selection manager and raises
        /// SelectionChanged.
        /// </summary>
        public void SelectItems(List<Guid> itemGuids)
        {
            ClearSelectedItems(null);
            foreach (ServerTranslationItemViewModelBase item in suspendableObservableCollection)
            {
                if (item.NodeType == NodeTypeEnum.Document ||
                    item.NodeType == NodeTypeEnum.ChildDocument)
                {
                    if (itemGuids.Contains((item as ServerTranslationDocViewModel).DocInfo.DocumentGuid))
                    {
                        item.IsSelected = true;
                    }
                }
                else if (item.NodeType == NodeTypeEnum.Division)
                {
                    if (itemGuids.Contains((item as ServerTranslationDocDivisionViewModel).DivisionInfo.DivisionGuid))
                    {
                        item.IsSelected = true;
                    }
                }
            }
            onSelectionChanged(null);
        }

        private void onSelectionChanged(SelectionChangedEventArgs e)
        {
            SelectionManager.OnSelectionChanged();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool selectionChangedCanExecute(SelectionChangedEventArgs e)
        {
            return e.OriginalSource is HierarchicalListView;
        }

        /// <summary>
        /// If opening fails with a CommunicationException, the project is removed from the list of
        /// opened online projects and the exception is thrown again to the caller.
        /// </summary>
        private void onDoubleClick(HierarchicalListViewItemMouseButtonEventArgs e)
        {
            try
            {
                commandHandler.OpenForTranslation();
            }
            catch (CommunicationException ex)
            {
                ManageOnlineProjectManager.Instance.TryRemoveProjectFromOpenedOnlineProjects(projectDocument.ServerProjectGuid);
                throw ex;
            }
        }

        /// <summary>
        /// A double click on a control tagged "AssignmentOrDeadlineControl" does not open anything,
        /// and opening needs at least one selected translation item.
        /// </summary>
        private bool doubleClickCanExecute(HierarchicalListViewItemMouseButtonEventArgs e)
        {
            var tag = e.ClickedControlsTag == null 
                ? string.Empty 
                : e.ClickedControlsTag.ToString();

            return tag != "AssignmentOrDeadlineControl" && SelectionManager.SelectedTranslationItemCount > 0;
        }

        private void onRightClick(HierarchicalListViewItemMouseButtonEventArgs e)
        {
            commandHandler.OpenContextMenu();
        }

        /// <summary>
        /// Rebuilds the sort choices to match the visible columns. Each choice's property name is
        /// what SortItemsInFlatView looks up by reflection. The current sort is read before the
        /// list is cleared. If it is no longer offered, for example SortableTranslator after
        /// switching to the grouped view, sorting falls back to SortableName. Otherwise the
        /// previous sort is applied again.
        /// </summary>
        private void initializeSortBoxItems()
        {
			var resource = RentaZoResourceManager.Instance;
			var selectedProperty = SortPropertyName;
            var selectedSortOrder = SortDirection;
            sortBoxItems.Clear();
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Name"), "SortableName"));

            if (DocumentStatusColumnIsVisible)
            {
                sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.DocumentStatus"), "SortableDocumentStatus"));
            }
            if (WorkflowStatusColumnIsVisible)
            {
                sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.WorkflowStatus"), "SortableWorkflowStatus"));
            }
            if (VersionColumnIsVisible)
            {
                sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Version"), "SortableVersion"));
            }

            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.DocumentSize"), "SortableDocumentSize"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.SegmentNumber"), "SortableSegmentNumber"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.WordNumber"), "SortableWordNumber"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.CharacterNumber"), "SortableCharacterNumber"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.DocumentLanguage"), "DocumentLanguage"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.OverallProgress"), "SortableProgress"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.TRProgress"), "SortableTRProgress"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.R1Progress"), "SortableR1Progress"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.R2Progress"), "SortableR2Progress"));

            // Deleted documents get no choices for translator, reviewer or deadline.
            if (!showDeletedDocuments)
            {
                if (TranslatorColumnIsVisible)
                {
                    sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Translator"), "SortableTranslator"));
                }
                if (Reviewer1ColumnIsVisible)
                {
                    sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Reviewer1"), "SortableReviewer1"));
                }
                if (Reviewer2ColumnIsVisible)
                {
                    sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Reviewer2"), "SortableReviewer2"));
                }
                if (TranslatorDeadlineColumnIsVisible)
                {
                    sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.TranslatorDeadline"), "SortableTranslatorDeadline"));
                }
                if (Reviewer1DeadlineColumnIsVisible)
                {
                    sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Reviewer1Deadline"), "SortableReviewer1Deadline"));
                }
                if (Reviewer2DeadlineColumnIsVisible)
                {
                    sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.Reviewer2Deadline"), "SortableReviewer2Deadline"));
                }
            }

            if (HandoffRoleColumnIsVisible)
            {
                sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.HandoffRole"), "SortableHandoffRole"));
            }
            if (DeliveryDeadlineColumnIsVisible)
            {
                sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.DeliveryDeadline"), "SortableDeliveryDeadline"));
            }

            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.ImportPath"), "FullPath"));
            sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.HasEmbeddedObjects"), "SortableHasEmbeddedObjects"));

            // "Fully assigned" is offered only for active documents when all three assignee
            // columns are visible.
            if (!showDeletedDocuments && TranslatorColumnIsVisible && Reviewer1ColumnIsVisible && Reviewer2ColumnIsVisible)
            {
                sortBoxItems.Add(new SortBoxItem(resource.GetTrickyString("SortBox.SortBy.FullyAssigned"), "SortableFullyAssigned"));
            }

            if (string.IsNullOrEmpty(selectedProperty) || !sortBoxItems.Any(i => i.PropertyName.Equals(selectedProperty)))
            {
                SortPropertyName = "SortableName";
            }
            else
            {
                Sort(selectedProperty, selectedSortOrder);
            }
        }
    }
}
