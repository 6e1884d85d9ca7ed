/*
 * Builds and maintains the translations list for one project in one of three modes: active
 * documents, deleted documents or views. ReInit is the main path. It saves selection and collapse
 * state, clears the items and filters the project's documents by the current target language. It
 * then builds nodes with CreateItems (per language, with child documents, divisions and folders)
 * or CreateGroupedItems (one row per language-independent group), optionally under package roots,
 * and finally restores state and rebuilds the sort choices. Display settings are read from and
 * written back to the project's StateInfo appearance record for the current mode, and
 * loadingPersistedSettings stops those write-backs while loading. Search text becomes a filter
 * predicate through one of two lazily created search modules, chosen by whether the grouped
 * all-language view is active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.TranslationsTab;
using RentaZo.Project.TranslationsTab.Local.ViewModel;
using RentaZo.TranslationEnvironment;
using EditionTypes = RentaZo.Activator.Common.Edition.EditionTypes;

namespace RentaZo.Project
{
	/// <summary>
	/// List view model whose contents, appearance record and visible columns all depend on the
	/// ViewMode fixed at construction. The hierarchy and search plumbing come from the base class.
	/// </summary>
	internal class LocalTranslationDocumentsViewModel : TranslationsTabHierarchicalListViewViewModel
	{
		/// <summary>
		/// Supplies the document collections, target languages, packages, project type and the
		/// persisted grid appearance that every Save and Load method writes to.
		/// </summary>
		private readonly ProjectDocument projectDocument;
		private readonly ILocalTranslationDocCommandHandler commandHandler;
		/// <summary>
		/// Chooses the document collection in ReInit and the appearance record in every Save and
		/// Load method; each of those switches throws ApplicationException for any value other than
		/// the three enum members.
		/// </summary>
		private readonly ViewMode viewMode;
		/// <summary>
		/// Strongest activated edition, read once in the constructor; assignment and handoff
		/// columns are offered only when its type is above Basic, so an activation change is not
		/// seen until a new instance is made.
		/// </summary>
		private readonly Edition edition;
		/// <summary>
		/// Created on first use by refreshSearchParser and then reused, so it is localized only
		/// once per instance.
		/// </summary>
		private FreeTextSearchModule groupedViewSearchModule;
		private FreeTextSearchModule defaultSearchModule;

		/// <summary>
		/// Built in the constructor with this instance and the project, and told of every selection
		/// change by onSelectionChanged and at the end of ReInit.
		/// </summary>
		public LocalTranslationDocumentSelectionManager SelectionManager
		{
			get;
		}

		public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand
		{
			get;
			private set;
		}

		public RelayCommand<HierarchicalListViewItemMouseButtonEventArgs> DoubleClickCommand
		{
			get;
			private set;
		}

		public RelayCommand<HierarchicalListViewItemMouseButtonEventArgs> RightClickCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Raised after SelectionManager has been updated, so handlers read the new selection
		/// counts.
		/// </summary>
		public event EventHandler SelectionChanged;

		/// <summary>
		/// The caller must still call LoadPersistedSettings and ReInit; the constructor only reads
		/// display mode, structure, packages, full path and sort settings, and builds no items.
		/// </summary>
		public LocalTranslationDocumentsViewModel(ProjectDocument projectDocument, 
			ILocalTranslationDocCommandHandler commandHandler, ViewMode viewMode)
		{
			this.projectDocument = projectDocument;
			this.commandHandler = commandHandler;
			this.viewMode = viewMode;
			this.edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
			// Empty and null target codes both count as "all languages" here, while
			// CurrentViewIsGrouped and ReInit test only for null.
			this.allLanguageMode = string.IsNullOrEmpty(projectDocument.CurrentTargetLangCode);

			HierarchicalListViewAppearance gridApp;
			// Each ViewMode keeps its own appearance record, so display mode, sort and columns are
			// remembered separately for documents, deleted documents and views.
			if (viewMode == ViewMode.Documents)
			{
				gridApp = projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance;
			}
			else if (viewMode == ViewMode.Views)
			{
				gridApp = projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance;
			}
			else if (viewMode == ViewMode.DeletedDocuments)
			{
				gridApp = projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance;
			}
			else
			{
				throw new ApplicationException("Unexpected case.");
			}
			this.displayMode = (HierarchicalListViewDisplayMode)gridApp.DisplayMode;
			this.showStructure = gridApp.ShowStructure;
			this.showPackages = gridApp.ShowPackages;
			// A flat view that shows neither structure nor packages is opened as hierarchical. For
			// example, a stored FlatView with ShowStructure and ShowPackages both false starts as
			// HierarchicalView.
			if (displayMode == HierarchicalListViewDisplayMode.FlatView && !this.showStructure && !this.showPackages)
			{
				displayMode = HierarchicalListViewDisplayMode.HierarchicalView;
			}
			this.showFullPath = gridApp.ShowFullPath;
			this.sortPropertyName = gridApp.SortPropertyName;
			this.sortDirection = (ListSortDirection)gridApp.SortDirection;

			// Starts with the non-grouped parser; OnCurrentTargetLangChanged and
			// OnGroupDocumentsInAllLangViewChanged switch it later when the grouped view becomes
			// active.
			refreshSearchParser(false);

			this.SelectionManager = new LocalTranslationDocumentSelectionManager(this, projectDocument);
			// The selection command runs only for events whose original source is the list itself,
			// as checked in selectionChangedCanExecute.
			this.SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(onSelectionChanged, selectionChangedCanExecute);
			this.DoubleClickCommand = new RelayCommand<HierarchicalListViewItemMouseButtonEventArgs>(onDoubleClick, doubleClickCanExecute);
			// Right click has no CanExecute, so the context menu opens whatever is selected.
			this.RightClickCommand = new RelayCommand<HierarchicalListViewItemMouseButtonEventArgs>(onRightClick);
		}

		public override bool ShowFullPathButtonIsVisible
		{
			get
			{
				// Views are listed without a full-path choice, so the button is hidden only in
				// that mode.
				return this.viewMode != ViewMode.Views;
			}
		}

		public override bool ShowAssignmentColumnsButtonIsVisible
		{
			get
			{
				// Assignment columns can be toggled only for ungrouped, non-deleted lists in local
				// projects with an edition above Basic.
				return !CurrentViewIsGrouped && viewMode != ViewMode.DeletedDocuments
					&& edition.EditionType > EditionTypes.Basic
					&& projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Local;
			}
		}

		public override bool ThereAreUserAssignments
		{
			get
			{
				// Scans every node in the flat collection, including nested ones, but only
				// Document nodes are checked; it returns true at the first document with a
				// translator or either reviewer set, and false for an empty list.
				foreach (LocalTranslationItemViewModelBase itemViewModel in suspendableObservableCollection)
				{
					if (itemViewModel.NodeType == NodeTypeEnum.Document)
					{
						LocalTranslationDocViewModel docViewModel = itemViewModel as LocalTranslationDocViewModel;
						if ((!string.IsNullOrEmpty(docViewModel.Translator)) ||
							(!string.IsNullOrEmpty(docViewModel.Reviewer1)) ||
							(!string.IsNullOrEmpty(docViewModel.Reviewer2)))
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		public override Visibility GroupDocumentsButtonIsVisible
		{
			get
			{
				// Adds one condition to the base rule: grouping across languages is never offered
				// for views.
				if ((base.GroupDocumentsButtonIsVisible == Visibility.Visible) &&
					(viewMode != ViewMode.Views))
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}

		/// <summary>
		/// True as soon as the project has any package details, even if no listed document belongs
		/// to one.
		/// </summary>
		protected override bool ProjectContainsPackages => this.projectDocument.PackageDetails.Any();

		public override Visibility ShowPackagesButtonIsVisible
		{
			get
			{
				// The package toggle needs the base condition, a non-Views mode and at least one
				// package in the project.
				if ((base.ShowPackagesButtonIsVisible == Visibility.Visible) &&
					this.viewMode != ViewMode.Views &&
					this.ProjectContainsPackages)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public override double NameColumnInitialWidth
		{
			get
			{
				// Local projects get a fixed 400-unit name column; other types keep the base
				// width.
				if (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Local)
				{
					return 400;
				}
				else
				{
					return base.NameColumnInitialWidth;
				}
			}
		}

		/// <summary>
		/// Switches the parser only when the all-language state actually changes. Entering
		/// all-language mode uses the grouped parser if grouping is on; leaving it always returns
		/// to the default parser, because grouping applies only to the all-language view.
		/// </summary>
		public override void OnCurrentTargetLangChanged(bool reInit)
		{
			if (this.AllLanguageMode && !string.IsNullOrEmpty(this.projectDocument.CurrentTargetLangCode))
			{
				this.AllLanguageMode = false;
				refreshSearchParser(false);
			}
			else if (!this.AllLanguageMode && string.IsNullOrEmpty(this.projectDocument.CurrentTargetLangCode))
			{
				this.AllLanguageMode = true;
				refreshSearchParser(this.groupDocumentsInAllLangView);
			}
			// An empty property name tells WPF bindings that every property may have changed,
			// which refreshes all the column visibility flags that depend on the language mode.
			RaisePropertyChanged(string.Empty);
			if (reInit)
			{
				ReInit();
			}
		}

		/// <summary>
		/// Grouping changes the node types in the tree, so the items are rebuilt and the parser is
		/// set to match CurrentViewIsGrouped.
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
		/// Selects the grouped or default search module and builds it on first use. A new module is
		/// localized for the current UI language with English as fallback, or English only when the
		/// UI is already English. The search box helper is replaced on every call, so it always
		/// matches the module in use.
		/// </summary>
		private void refreshSearchParser(bool useGroupedParser)
		{
			bool needsLocalization = false;
			if (useGroupedParser)
			{
				if (this.groupedViewSearchModule == null)
				{
					this.groupedViewSearchModule = new FreeTextSearchModule(new TranslationsTab.Local.ViewModel.LocalGroupedTranslationDocumentSearchConfigurator());
					needsLocalization = true;
				}
				this.searchModule = this.groupedViewSearchModule;
			}
			else
			{
				if (this.defaultSearchModule == null)
				{
					this.defaultSearchModule = new FreeTextSearchModule(new TranslationsTab.Local.ViewModel.LocalTranslationDocumentSearchConfigurator());
					needsLocalization = true;
				}
				this.searchModule = this.defaultSearchModule;
			}
			if (needsLocalization)
			{
				if (UserApplicationData.Instance.CurrentUILanguage != "en")
				{
					this.searchModule.Localize(new string[] { UserApplicationData.Instance.CurrentUILanguage, "en" });
				}
				else
				{
					this.searchModule.Localize(new string[] { "en" });
				}
			}
			// The null third argument is passed as it stands; the helper gets the lexer and global
			// scope of the module now in searchModule.
			SearchBoxViewModel.SearchGuiHelper = new SearchGuiHelper(this.searchModule.LexicalAnalyzer, this.searchModule.GlobalScope, null);
		}

		/// <summary>
		/// Grouping takes effect only when no target language is selected. For example, with code
		/// null and grouping on this is true, but with code "de" and grouping on it is false.
		/// </summary>
		public bool CurrentViewIsGrouped
		{
			get
			{
				return this.projectDocument.CurrentTargetLangCode == null && this.groupDocumentsInAllLangView;
			}
		}

		/// <summary>
		/// Rebuilds every node from the project data while keeping the user's view. Selection and
		/// collapse are saved by stable keys (language code, folder identifier, package id,
		/// document id) rather than by node object, because ClearItems discards the old view models
		/// and new ones are created for the same data.
		/// </summary>
		public void ReInit()
		{
			bool anyItemSelected = false;
			bool anyItemCollapsed = false;
			List<string> selectedLangs = new List<string>();
			List<string> collapsedLangs = new List<string>();
			List<HierarchicalListViewFolderIdentifier> selectedFolders = new List<HierarchicalListViewFolderIdentifier>();
			List<HierarchicalListViewFolderIdentifier> collapsedFolders = new List<HierarchicalListViewFolderIdentifier>();
			Guid? currentPackageId = null;
			List<Guid> selectedDocuments = new List<Guid>();
			List<Guid> selectedPackages = new List<Guid>();
			List<Guid> collapsedPackages = new List<Guid>();
			List<Guid> collapsedDocuments = new List<Guid>();
			string currentLang = null;
			HierarchicalListViewFolderIdentifier currentFolder = null;
			Guid currentDoc = Guid.Empty;

			//Store the selected and collapsed items before clearing the tree
			this.RaisePropertyChanged(nameof(this.ShowPackagesButtonIsVisible));
			// Announces package visibility first, so bindings read the current project state
			// before the tree is rebuilt.
			this.RaisePropertyChanged(nameof(this.ShowPackages));
			// Only collapsed nodes are recorded; new nodes are assumed expanded, so restoring
			// means collapsing the recorded ones again.
			foreach (LocalTranslationItemViewModelBase itemViewModel in suspendableObservableCollection)
			{
				if (itemViewModel.IsSelected)
				{
					anyItemSelected = true;
					if (itemViewModel.NodeType == NodeTypeEnum.Language)
					{
						selectedLangs.Add((itemViewModel as LocalTranslationLangViewModel).Language.LangCode);
						if (base.CurrentItem == itemViewModel)
						{
							currentLang = (itemViewModel as LocalTranslationLangViewModel).Language.LangCode;
						}
					}
					else if (itemViewModel.NodeType == NodeTypeEnum.Folder)
					{
						selectedFolders.Add((itemViewModel as LocalTranslationFolderViewModel).FolderIdentifier);
						if (base.CurrentItem == itemViewModel)
						{
							currentFolder = (itemViewModel as LocalTranslationFolderViewModel).FolderIdentifier;
						}
					}
					else if (itemViewModel.NodeType == NodeTypeEnum.Package)
					{
						Guid packageId = (itemViewModel as LocalTranslationPackageViewModel).PackageId;
						selectedPackages.Add(packageId);
						if (base.CurrentItem == itemViewModel)
						{
							currentPackageId = packageId;
						}
					}
					else
					{
						// Every node that is not a language, folder or package is read through
						// ITranslatableItem, so documents, grouped documents and divisions all
						// share this key.
						selectedDocuments.Add((itemViewModel as ITranslatableItem).TranslatableItemId);
						if (base.CurrentItem == itemViewModel)
						{
							currentDoc = (itemViewModel as ITranslatableItem).TranslatableItemId;
						}
					}
				}
				if (!itemViewModel.IsExpanded)
				{
					anyItemCollapsed = true;
					if (itemViewModel.NodeType == NodeTypeEnum.Language)
					{
						collapsedLangs.Add((itemViewModel as LocalTranslationLangViewModel).Language.LangCode);
					}
					else if (itemViewModel.NodeType == NodeTypeEnum.Folder)
					{
						collapsedFolders.Add((itemViewModel as LocalTranslationFolderViewModel).FolderIdentifier);
					}
					else if (itemViewModel.NodeType == NodeTypeEnum.Package)
					{
						collapsedPackages.Add((itemViewModel as LocalTranslationPackageViewModel).PackageId);
					}
					else
					{
						collapsedDocuments.Add((itemViewModel as ITranslatableItem).TranslatableItemId);
					}
				}
			}

			// Clears all nodes; from here on the saved key lists are the only record of the
			// previous state.
			base.ClearItems();

			ProjectTranslationDocumentInfoCollection documents;
			switch (this.viewMode)
			{
				case ViewMode.Documents:
					documents = this.projectDocument.TranslationInfos;
					break;
				case ViewMode.DeletedDocuments:
					documents = this.projectDocument.DeletedTranslationInfos;
					break;
				case ViewMode.Views:
					documents = this.projectDocument.ViewInfos;
					break;
				default:
					throw new ApplicationException("Unexpected case.");
			}
			ProjectTranslationDocumentInfoCollection filteredDocuments = new ProjectTranslationDocumentInfoCollection();
			// A null current target code keeps every document; otherwise only documents whose
			// TargetLangCode equals it are kept.
			foreach (ProjectTranslationDocumentInfo d in documents)
			{
				if (this.projectDocument.CurrentTargetLangCode == null || d.TargetLangCode == this.projectDocument.CurrentTargetLangCode)
				{
					filteredDocuments.Add(d);
				}
			}

			// The grouped builder is used only while CurrentViewIsGrouped is true; otherwise each
			// language's documents become separate nodes.
			this.AddItems(filteredDocuments, CurrentViewIsGrouped);

			// Restore seleced and collapsed states
			if (anyItemSelected || anyItemCollapsed)
			{
				foreach (LocalTranslationItemViewModelBase itemViewModel in suspendableObservableCollection)
				{
					if (itemViewModel.NodeType == NodeTypeEnum.Language)
					{
						if (selectedLangs.Contains((itemViewModel as LocalTranslationLangViewModel).Language.LangCode))
						{
							itemViewModel.IsSelected = true;
							if (currentLang != null && currentLang.Equals((itemViewModel as LocalTranslationLangViewModel).Language.LangCode))
							{
								// Only the node that was current before the rebuild becomes
								// current again; other matches are just reselected.
								base.UpdateCurrentItem(itemViewModel);
							}
						}
						if (collapsedLangs.Contains((itemViewModel as LocalTranslationLangViewModel).Language.LangCode))
						{
							itemViewModel.IsExpanded = false;
						}
					}
					else if (itemViewModel.NodeType == NodeTypeEnum.Folder)
					{
						if (selectedFolders.Contains((itemViewModel as LocalTranslationFolderViewModel).FolderIdentifier))
						{
							itemViewModel.IsSelected = true;
							if (currentFolder != null && currentFolder.Equals((itemViewModel as LocalTranslationFolderViewModel).FolderIdentifier))
							{
								base.UpdateCurrentItem(itemViewModel);
							}
						}
						if (collapsedFolders.Contains((itemViewModel as LocalTranslationFolderViewModel).FolderIdentifier))
						{
							itemViewModel.IsExpanded = false;
						}
					}
					else if (itemViewModel.NodeType == NodeTypeEnum.Package)
					{
						Guid packageId = (itemViewModel as LocalTranslationPackageViewModel).PackageId;
						if (selectedPackages.Contains(packageId))
						{
							itemViewModel.IsSelected = true;
							if (currentPackageId.HasValue && currentPackageId.Equals(packageId))
							{
								base.UpdateCurrentItem(itemViewModel);
							}
						}
						if (collapsedPackages.Contains(packageId))
						{
							itemViewModel.IsExpanded = false;
						}
					}
					else
					{
						if (selectedDocuments.Contains((itemViewModel as ITranslatableItem).TranslatableItemId))
						{
							itemViewModel.IsSelected = true;
							// Guid.Empty is the "no current document" value, so a document node is
							// made current only when one was actually saved.
							if (!currentDoc.Equals(Guid.Empty) && currentDoc.Equals((itemViewModel as ITranslatableItem).TranslatableItemId))
							{
								base.UpdateCurrentItem(itemViewModel);
							}
						}
						if (collapsedDocuments.Contains((itemViewModel as ITranslatableItem).TranslatableItemId))
						{
							itemViewModel.IsExpanded = false;
						}
					}
				}
			}
			// Sort choices depend on column visibility and mode, so they are rebuilt after every
			// rebuild, which also reapplies the saved sort.
			initializeSortBoxItems();
			// Informs the selection manager directly, because selection was set in code and no
			// command fired.
			SelectionManager.OnSelectionChanged();
		}

		/// <summary>
		/// Adds either the plain node list or one root per package, each holding the nodes built
		/// from that package's documents. With packages shown, a package with no matching document
		/// gets no root. Documents with no package id, or one not in PackageDetails, go under the
		/// shared NotFromPackage root, which is added last.
		/// </summary>
		private void AddItems(ProjectTranslationDocumentInfoCollection documents, bool isGroupped)
		{
			Func<ProjectTranslationDocumentInfoCollection, IEnumerable<HierarchicalListViewItemViewModelBase>> createItems;
			if (isGroupped)
			{
				createItems = CreateGroupedItems;
			}
			else
			{
				createItems = CreateItems;
			}

			if (!this.ShowPackages)
			{
				IEnumerable<HierarchicalListViewItemViewModelBase> itemsToAdd = createItems.Invoke(documents);
				base.AddItemRangeRecursively(itemsToAdd, 1);
			}
			else
			{
				List<HierarchicalListViewItemViewModelBase> itemsToAdd = new List<HierarchicalListViewItemViewModelBase>();
				foreach (ProjectPackageDetails package in this.projectDocument.PackageDetails)
				{
					Guid packageId = package.PackageId;
					// Packages are taken in PackageDetails order, and each one filters the whole
					// document list by its id.
					IEnumerable<ProjectTranslationDocumentInfo> packageDocs = documents.Where((x => x.PackageId == packageId));
					if (packageDocs.Any())
					{
						LocalTranslationPackageViewModel packageRoot = new LocalTranslationPackageViewModel(package);
						AddItemsToPackageRoot(packageRoot, createItems, packageDocs);
						itemsToAdd.Add(packageRoot);
					}
				}

				// A set of known ids, so documents pointing to a removed or unknown package still
				// appear under NotFromPackage instead of being dropped.
				HashSet<Guid> packageIds = this.projectDocument.PackageDetails
					.Select(x => x.PackageId).ToHashSet();
				ProjectTranslationDocumentInfo[] outsidePackageItems = documents
					.Where(d => !d.PackageId.HasValue || !packageIds.Contains(d.PackageId.Value)).ToArray();
				if (outsidePackageItems.Any())
				{
					LocalTranslationPackageViewModel packageRoot =
						LocalTranslationPackageViewModel.NotFromPackage;
					AddItemsToPackageRoot(packageRoot, createItems, outsidePackageItems);
					itemsToAdd.Add(packageRoot);
				}

				base.AddItemRangeRecursively(itemsToAdd, 1);
			}
		}

		/// <summary>
		/// Copies the filtered documents into a ProjectTranslationDocumentInfoCollection, because
		/// both item builders take that type, and adds the built nodes under the package root.
		/// </summary>
		private void AddItemsToPackageRoot(LocalTranslationPackageViewModel packageRoot,
			Func<ProjectTranslationDocumentInfoCollection, IEnumerable<HierarchicalListViewItemViewModelBase>> createItems,
			IEnumerable<ProjectTranslationDocumentInfo> docs)
		{
			ProjectTranslationDocumentInfoCollection docsCollection = new ProjectTranslationDocumentInfoCollection();
			foreach (ProjectTranslationDocumentInfo doc in docs)
			{
				docsCollection.Add(doc);
			}
			IEnumerable<HierarchicalListViewItemViewModelBase> packageItems =
				createItems(docsCollection);
			packageRoot.AddItemRange(packageItems);
		}

		/// <summary>
		/// Builds per-language document nodes. Top-level documents get their divisions as children.
		/// Child documents (non-empty ParentDocumentBirthId) are nested under their parent, in
		/// folders by source directory when ShowStructure is on, or flattened into the language
		/// list when it is off. Children whose parent is not in the list are listed as top-level
		/// documents. Language nodes are added only in all-language mode with more than one target
		/// language.
		/// </summary>
		private IEnumerable<HierarchicalListViewItemViewModelBase> CreateItems(ProjectTranslationDocumentInfoCollection documents)
		{
			Dictionary<string, List<LocalTranslationDocViewModel>> langDocs =
				new Dictionary<string, List<LocalTranslationDocViewModel>>();
			// Every target language gets a list up front, so any document must have a
			// TargetLangCode that is in TargetLangCodes, or the indexer below throws
			// KeyNotFoundException.
			foreach (string langCode in this.projectDocument.TargetLangCodes)
			{
				langDocs.Add(langCode, new List<LocalTranslationDocViewModel>());
			}

			// Groups children by their parent's BirthId; entries are removed as parents are
			// handled, so whatever remains afterwards is orphaned.
			Dictionary<Guid, List<ProjectTranslationDocumentInfo>> childrenDocs =
				new Dictionary<Guid, List<ProjectTranslationDocumentInfo>>();
			foreach (ProjectTranslationDocumentInfo d in documents.Where(d => !d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty)))
			{
				if (childrenDocs.ContainsKey(d.DocumentInfo.StaticInfo.ParentDocumentBirthId))
				{
					childrenDocs[d.DocumentInfo.StaticInfo.ParentDocumentBirthId].Add(d);
				}
				else
				{
					childrenDocs.Add(d.DocumentInfo.StaticInfo.ParentDocumentBirthId, new List<ProjectTranslationDocumentInfo>() { d });
				}
			}

			foreach (ProjectTranslationDocumentInfo d in documents.Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty)))
			{
				LocalTranslationDocViewModel docViewModel = new LocalTranslationDocViewModel(d, this.ShowFullPath, projectDocument, this.commandHandler);
				langDocs[d.TargetLangCode].Add(docViewModel);

				// Division nodes are children of their document node, one per entry in
				// AssignedDivisions; a null or empty array adds none.
				if (d.AssignedDivisions != null && d.AssignedDivisions.Length > 0)
				{
					List<LocalTranslationDocDivisionViewModel> divs = new List<LocalTranslationDocDivisionViewModel>();
					for (int i = 0; i < d.AssignedDivisions.Length; i++)
					{
						divs.Add(new LocalTranslationDocDivisionViewModel(d, this.ShowFullPath, d.AssignedDivisions[i], projectDocument, this.commandHandler));
					}
					docViewModel.AddItemRange(divs);
				}

				// If the document has children, too (in as translations), organize them by path
				if (childrenDocs.ContainsKey(d.DocumentInfo.StaticInfo.BirthId))
				{
					List<ProjectTranslationDocumentInfo> docsOfCurrDoc = childrenDocs[d.DocumentInfo.StaticInfo.BirthId];
					// Path.GetDirectoryName of each child's source path is used twice: here to
					// build folders, and below to group children, so both use the same directory
					// strings.
					IEnumerable<string> allPaths = docsOfCurrDoc.Select(c => Path.GetDirectoryName(c.SourceFilePath));
					// The folder map is built only when structure is shown; without structure it
					// stays null and is never read.
					Dictionary<string, Tuple<LocalTranslationItemViewModelBase, LocalTranslationFolderViewModel>> folders =
						ShowStructure ? createInnerFolderHierarchy(docViewModel, allPaths, d.TargetLangCode) : null;
					IEnumerable<IGrouping<string, ProjectTranslationDocumentInfo>> docsGroupedByPaths =
						childrenDocs[d.DocumentInfo.StaticInfo.BirthId].GroupBy(c => Path.GetDirectoryName(c.SourceFilePath));
					foreach (IGrouping<string, ProjectTranslationDocumentInfo> docsGroup in docsGroupedByPaths)
					{
						string path = docsGroup.Key;
						List<LocalTranslationDocViewModel> docsWithSamePath = new List<LocalTranslationDocViewModel>();
						foreach (ProjectTranslationDocumentInfo childDoc in docsGroup)
						{
							LocalTranslationDocViewModel childDocViewModel = new LocalTranslationDocViewModel(childDoc, this.ShowFullPath, projectDocument, this.commandHandler);
							// A leading backslash is trimmed from child names, so they read as
							// paths relative to the parent, for example "\sub\a.docx" becomes
							// "sub\a.docx".
							childDocViewModel.QualifiedName = childDocViewModel.QualifiedName.TrimStart('\\');
							if (childDoc.AssignedDivisions != null && childDoc.AssignedDivisions.Length > 0)
							{
								List<LocalTranslationDocDivisionViewModel> divs = new List<LocalTranslationDocDivisionViewModel>();
								for (int i = 0; i < childDoc.AssignedDivisions.Length; i++)
								{
									divs.Add(new LocalTranslationDocDivisionViewModel(childDoc, this.ShowFullPath, childDoc.AssignedDivisions[i], projectDocument, this.commandHandler));
								}
								childDocViewModel.AddItemRange(divs);
							}
							docsWithSamePath.Add(childDocViewModel);
						}
						if (ShowStructure)
						{
							// Children in the same directory as the root have an empty directory
							// name, for which no folder is created, so they go directly under the
							// parent document.
							if (string.IsNullOrEmpty(path))
							{
								docViewModel.AddItemRange(docsWithSamePath);
							}
							else
							{
								// Looked up by the directory name. The folder map uses as keys the
								// directory parts rejoined with Path.Combine, which match this
								// name for ordinary backslash paths.
								LocalTranslationFolderViewModel folderViewModel = folders[path].Item2;
								folderViewModel.AddItemRange(docsWithSamePath);
							}
						}
						else
						{
							// Without structure, children stand beside their parent in the same
							// language list instead of under it.
							langDocs[d.TargetLangCode].AddRange(docsWithSamePath);
						}
					}

					// Removing handled parents leaves only orphaned children in the map for the
					// loop after this one.
					childrenDocs.Remove(d.DocumentInfo.StaticInfo.BirthId);
				}
			}

			// Sometimes, when the parent document is not shown for some reason, the child ones will end
			// up in the childrenDocs dictionary. They should be listed as normal (parent) document
			// translations
			foreach (KeyValuePair<Guid, List<ProjectTranslationDocumentInfo>> dKVP in childrenDocs)
			{
				foreach (ProjectTranslationDocumentInfo d in dKVP.Value)
				{
					// Orphaned children are added as plain top-level documents, with no division
					// nodes.
					LocalTranslationDocViewModel docViewModel = new LocalTranslationDocViewModel(d, this.ShowFullPath, projectDocument, this.commandHandler);
					langDocs[d.TargetLangCode].Add(docViewModel);
				}
			}

			// Language nodes appear only when no target is selected and the project has more than
			// one target language. For example, with targets "de" and "fr" and no selection, each
			// language that has documents gets a node, and a language with zero documents gets
			// none.
			if (this.projectDocument.CurrentTargetLangCode == null && projectDocument.TargetLangCodes.Count > 1)
			{
				List<HierarchicalListViewItemViewModelBase> allLangItems =
					new List<HierarchicalListViewItemViewModelBase>();
				foreach (var docsOfLangKVP in langDocs)
				{
					if (docsOfLangKVP.Value.Count > 0)
					{
						LocalTranslationLangViewModel langNodeViewModel = new LocalTranslationLangViewModel(new Language(docsOfLangKVP.Key));
						// Views never get a folder hierarchy; for other modes
						// DocumentHierarchyCreationStrategy builds folders from the documents,
						// using CreateFolderNode for each folder.
						if (this.viewMode != ViewMode.Views && ShowStructure)
						{
							this.HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(docsOfLangKVP.Value, docsOfLangKVP.Key, this.CreateFolderNode);
							langNodeViewModel.AddItemRange(this.CreateHierarchy());
						}
						else
						{
							langNodeViewModel.AddItemRange(docsOfLangKVP.Value);
						}
						if (ShowStructure)
						{
							allLangItems.Add(langNodeViewModel);
						}
						else
						{
							// Without structure the language node is only a container; its
							// children are taken out and the language level is not shown.
							allLangItems.AddRange(langNodeViewModel.GetChildrenList());
						}
					}
				}
				return allLangItems;
			}
			else
			{
				// Don't show lang nodes. Just the docs of that language
				string targetLang = this.projectDocument.CurrentTargetLangCode ?? this.projectDocument.TargetLangCodes[0];
				if (this.viewMode != ViewMode.Views && ShowStructure)
				{
					this.HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(langDocs[targetLang], targetLang, this.CreateFolderNode);
					return this.CreateHierarchy();
				}
				else
				{
					return langDocs[targetLang];
				}
			}
		}

		/// <summary>
		/// Builds one row per set of documents that share a LangIndependentGroupId and a PackageId.
		/// For example, "de" and "fr" translations of one source in the same package become a
		/// single row holding both. Child groups are nested under their parent's row when structure
		/// is shown, or listed beside it; groups with no matching parent are listed at the top
		/// level.
		/// </summary>
		private IEnumerable<HierarchicalListViewItemViewModelBase> CreateGroupedItems(ProjectTranslationDocumentInfoCollection documents)
		{
			Dictionary<Guid, List<LocalGroupedTranslationDocViewModel>> childrenDocs = new Dictionary<Guid, List<LocalGroupedTranslationDocViewModel>>();
			foreach (var childGroup in documents.Where(d => !d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty)).GroupBy(d => new { 
				LangIndepGroupId = d.DocumentInfo.StaticInfo.LangIndependentGroupId, PackageId = d.PackageId }))
			{
				// The parent is found from the first child of the group; SingleOrDefault throws if
				// more than one document in the list has that BirthId.
				ProjectTranslationDocumentInfo parent = documents.SingleOrDefault(d => d.DocumentInfo.StaticInfo.BirthId.Equals(childGroup.First().DocumentInfo.StaticInfo.ParentDocumentBirthId));
				LocalGroupedTranslationDocViewModel docViewModel = new LocalGroupedTranslationDocViewModel(childGroup.ToList(), this.ShowFullPath, projectDocument);
				// A child group with no parent in the list gets a fresh Guid key, which no
				// top-level row can match, so it is left in the map and listed in the final loop.
				Guid key = parent == null ? Guid.NewGuid() : parent.DocumentInfo.StaticInfo.LangIndependentGroupId;
				if (childrenDocs.ContainsKey(key))
				{
					childrenDocs[key].Add(docViewModel);
				}
				else
				{
					childrenDocs.Add(key, new List<LocalGroupedTranslationDocViewModel>(){docViewModel});
				}
			}
			List<LocalGroupedTranslationDocViewModel> allDocs = new List<LocalGroupedTranslationDocViewModel>();
			foreach (var group in documents.Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(Guid.Empty)).GroupBy(d => new { 
				LangIndepGroupId = d.DocumentInfo.StaticInfo.LangIndependentGroupId, PackageId = d.PackageId }))
			{
				LocalGroupedTranslationDocViewModel docViewModel = new LocalGroupedTranslationDocViewModel(group.ToList(), this.ShowFullPath, projectDocument);
				allDocs.Add(docViewModel);
				// A child group attaches only when this row's TranslatableItemId equals the key,
				// which is the parent's LangIndependentGroupId.
				if (childrenDocs.ContainsKey(docViewModel.TranslatableItemId))
				{
					List<LocalGroupedTranslationDocViewModel> childGroup = childrenDocs[docViewModel.TranslatableItemId];
					if (ShowStructure)
					{
						docViewModel.AddItemRange(childGroup);
					}
					else
					{
						allDocs.AddRange(childGroup);
					}
					childrenDocs.Remove(docViewModel.TranslatableItemId);
				}
			}

			// Everything still in the map has no matching parent row and is shown at the top
			// level.
			foreach (KeyValuePair<Guid, List<LocalGroupedTranslationDocViewModel>> childrenKVP in childrenDocs)
			{
				allDocs.AddRange(childrenKVP.Value);
			}

			if (this.viewMode != ViewMode.Views && ShowStructure)
			{
				// "all_lang" is the language key given to the hierarchy strategy for grouped rows,
				// which span several languages.
				this.HierarchyCreationStrategy = new DocumentHierarchyCreationStrategy(allDocs, "all_lang", this.CreateFolderNode);
				return this.CreateHierarchy();
			}
			else
			{
				return allDocs;
			}
		}

		/// <summary>
		/// Builds folder nodes under a document for a set of directory paths and returns them keyed
		/// by path, each with its parent node. The recursion groups paths by their next part and
		/// creates a folder only where some path ends, so directories with no documents of their
		/// own are merged into one node name.
		/// </summary>
		private Dictionary<string, Tuple<LocalTranslationItemViewModelBase, LocalTranslationFolderViewModel>> createInnerFolderHierarchy(LocalTranslationDocViewModel root,
			IEnumerable<string> paths, string targetLangCode)
		{
			IEnumerable<string> distinctPaths = paths.Distinct();
			// (full path, (folder viewmodel)
			Dictionary<string, Tuple<LocalTranslationItemViewModelBase, LocalTranslationFolderViewModel>> folders =
				new Dictionary<string, Tuple<LocalTranslationItemViewModelBase, LocalTranslationFolderViewModel>>();

			// Splits each distinct path on backslashes, dropping empty parts, for example "a\b"
			// becomes ["a","b"] and "" becomes [].
			Dictionary<string, List<string>> pathParts = distinctPaths.ToDictionary(p => p, p => p.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries).ToList());

			Action<string, string, Dictionary<string, List<string>>, LocalTranslationItemViewModelBase> create
				= null;
			// fullPath is the map key built so far; currentPath is the folder name being built,
			// which is reset to a single part after a folder is created and grows while parts are
			// only passed through.
			create = (string fullPath, string currentPath, Dictionary<string, List<string>> currentParts,
				LocalTranslationItemViewModelBase currentParent) =>
			{
				LocalTranslationFolderViewModel currentVM = null;
				// A path with no remaining parts ends at this level, so a folder node is needed
				// here.
				bool firstIsLeaf = currentParts.Any(p => !p.Value.Any());
				if (firstIsLeaf)
				{
					//create a leaf (there might not be any other children)
					KeyValuePair<string, List<string>> leaf = currentParts.First(p => !p.Value.Any());
					// The root call has an empty fullPath; a path that ends there (a document in
					// the parent's own directory) creates no folder.
					if (!string.IsNullOrEmpty(fullPath))
					{
						currentVM = new LocalTranslationFolderViewModel(currentPath,
							new HierarchicalListViewFolderIdentifier(currentPath, targetLangCode));
						folders.Add(fullPath, new Tuple<LocalTranslationItemViewModelBase, LocalTranslationFolderViewModel>(currentParent, currentVM));
						currentParent.AddItem(currentVM);
					}
					// Removes the finished path, so the grouping below sees only paths that go
					// deeper.
					currentParts.Remove(leaf.Key);
				}

				if (!currentParts.Any())
				{
					return;
				}

				// Groups the remaining paths by their next part, and each group recurses with that
				// part removed. For paths "a\b" and "a\c" only, "a" is not a folder, so the leaves
				// are named "a\b" and "a\c" under the root. If "a" is also a path, a folder "a" is
				// created holding folders "b" and "c".
				IEnumerable<IGrouping<string, KeyValuePair<string, List<string>>>> aggregated =
					currentParts.GroupBy(p => p.Value.First());
				foreach (IGrouping<string, KeyValuePair<string, List<string>>> newGroup in aggregated)
				{
					// New folders hang under the folder just created if there is one, otherwise
					// under the current parent.
					create(Path.Combine(fullPath, newGroup.Key), firstIsLeaf ? newGroup.Key : Path.Combine(currentPath, newGroup.Key), newGroup
						.ToDictionary(g => g.Key, g => g.Value.Skip(1).ToList()), currentVM ?? currentParent);
				}
			};

			// Starts at the document node with empty paths; the folders dictionary is filled by
			// side effect.
			create(string.Empty, string.Empty, pathParts, root);
			return folders;
		}

		public void RefreshAllItems()
		{
			// ToList takes a snapshot of the collection, whose ForEach then calls Refresh on every
			// node, nested ones included.
			suspendableObservableCollection.ToList().ForEach(i => (i as LocalTranslationItemViewModelBase).Refresh());
		}

		public void RefreshSelectedItems()
		{
			this.SelectionManager.RefreshSelectedItems();
		}

		/// <summary>
		/// Returns null when the search box is empty; otherwise it returns a predicate that matches
		/// only document nodes of the type shown in the current view, so language, folder, package
		/// and division nodes never match directly.
		/// </summary>
		protected override Predicate<object> GetFilterPredicate()
		{
			Predicate<object> predicate = null;
			string searchText = SearchBoxViewModel.SearchBoxController.GetText();
			if (!string.IsNullOrEmpty(searchText))
			{
				if (!this.CurrentViewIsGrouped)
				{
					// The search text is compiled once per call and the delegate is captured, so
					// each item test runs the compiled function only; the ungrouped parameters
					// also carry ShowFullPath so path searches follow the display setting.
					Func<LocalTranslationDocViewModel, bool> function =
						this.searchModule.GetParseResult<LocalTranslationDocViewModel>(
							new TranslationsFreeTextSearchParams(searchText, this.ShowFullPath)).GetCompiledFunction(false);
					predicate = (object t) => t is LocalTranslationDocViewModel && function.Invoke(t as LocalTranslationDocViewModel);
				}
				else
				{
					// Grouped rows use plain search parameters with no full-path flag, matching
					// the grouped search module.
					Func<LocalGroupedTranslationDocViewModel, bool> function =
						this.searchModule.GetParseResult<LocalGroupedTranslationDocViewModel>(
							new FreeTextSearchParams(searchText)).GetCompiledFunction(false);
					predicate = (object t) => t is LocalGroupedTranslationDocViewModel && function.Invoke(t as LocalGroupedTranslationDocViewModel);
				}
			}

			return predicate;
		}

		/// <summary>
		/// Sorts flat view tree items on UI.
		/// </summary>
		/// <remarks>
		/// Shows numbers in left column.
		/// Doesn't notify propery changed.
		/// </remarks>
		protected override void SortItemsInFlatView()
		{
			// A sort needs a property name; an empty or blank one throws instead of sorting.
			if (string.IsNullOrWhiteSpace(sortPropertyName))
				throw new ApplicationException("The field sortPropertyName should be filled.");

			// preventing collection modification notifications
			base.SuspendableObservableCollection.SuspendChangeNotification = true;

			// Divisions are held back and keyed by their document's DocumentGuid, so each set can
			// be placed right after its document instead of being sorted among the documents.
			List<HierarchicalListViewItemViewModelBase> sortableMasterList = new List<HierarchicalListViewItemViewModelBase>();
			List<HierarchicalListViewItemViewModelBase> unsortableMasterList = new List<HierarchicalListViewItemViewModelBase>();
			Dictionary<Guid, List<HierarchicalListViewItemViewModelBase>> divisions = new Dictionary<Guid, List<HierarchicalListViewItemViewModelBase>>();
			foreach (LocalTranslationItemViewModelBase item in suspendableObservableCollection)
			{
				if (item.NodeType == NodeTypeEnum.DocumentDivision)
				{
					LocalTranslationDocDivisionViewModel idiv = item as LocalTranslationDocDivisionViewModel;
					if (divisions.ContainsKey(idiv.DocInfo.DocumentGuid))
						divisions[idiv.DocInfo.DocumentGuid].Add(idiv);
					else
						divisions[idiv.DocInfo.DocumentGuid] = new List<HierarchicalListViewItemViewModelBase>() { idiv };
				}
				else if (item.GetType().GetProperty(this.sortPropertyName) != null)
				{
					// An item is sortable only if its runtime type has a public property with the
					// sort name, checked by reflection; items without it are kept in their current
					// order at the top.
					sortableMasterList.Add(item);
				}
				else
				{
					unsortableMasterList.Add(item);
				}
			}

			// Only the sortable items are reordered; the unsortable ones only have their own
			// children sorted below.
			List<HierarchicalListViewItemViewModelBase> sortedList = SortItems(sortableMasterList, this.masterLevelSortingEnabled, this.sortPropertyName, this.sortDirection);

			// refres tree contents
			((ObservableCollection<HierarchicalListViewItemViewModelBase>)SuspendableObservableCollection).Clear();
			foreach (HierarchicalListViewItemViewModelBase unsortableItem in unsortableMasterList)
			{
				unsortableItem.SortMyChildren(this.masterLevelSortingEnabled, this.sortPropertyName, this.sortDirection);
				((ObservableCollection<HierarchicalListViewItemViewModelBase>)SuspendableObservableCollection).Add(unsortableItem);
			}
			// Row numbers start at 1, and a single counter is shared by reference, so documents
			// and their divisions are numbered in one running sequence.
			int masterIndex = 1;
			foreach (HierarchicalListViewItemViewModelBase masterItem in sortedList)
			{
				SetRowNumberForItem(masterItem, ref masterIndex);
				((ObservableCollection<HierarchicalListViewItemViewModelBase>)SuspendableObservableCollection).Add(masterItem);
				// Divisions are put back only in the ungrouped view, each set sorted by the same
				// property and placed after its document.
				if (!CurrentViewIsGrouped && masterItem.NodeType == NodeTypeEnum.Document)
				{
					LocalTranslationDocViewModel doc = masterItem as LocalTranslationDocViewModel;
					if (divisions.ContainsKey(doc.DocInfo.DocumentGuid))
						foreach (HierarchicalListViewItemViewModelBase div in SortItems(divisions[doc.DocInfo.DocumentGuid], this.masterLevelSortingEnabled, this.sortPropertyName, this.sortDirection))
						{
							SetRowNumberForItem(div, ref masterIndex);
							((ObservableCollection<HierarchicalListViewItemViewModelBase>)SuspendableObservableCollection).Add(div);
						}
				}
			}

			// restoring collection change notifications
			base.SuspendableObservableCollection.SuspendChangeNotification = false;
		}

		/// <summary>
		/// Creates a folder node for use with DocumentHierarchyCreationStrategy.
		/// </summary>
		/// <param name="folderIdentifier">The HierarchicalListViewFolderIdentifier to use.</param>
		protected HierarchicalListViewItemViewModelBase CreateFolderNode(string path, HierarchicalListViewFolderIdentifier folderIdentifier, IEnumerable<HierarchicalListViewItemViewModelBase> children)
		{
			// Callback given to DocumentHierarchyCreationStrategy; it makes one folder node and
			// adds the already built children under it.
			LocalTranslationFolderViewModel folderViewModel = new LocalTranslationFolderViewModel(path, folderIdentifier);
			folderViewModel.AddItemRange(children);
			return folderViewModel;
		}

		/// <summary>
		/// Writes display mode, structure, packages and full-path flags into the appearance record
		/// of the current ViewMode, the same record the constructor read.
		/// </summary>
		protected override void SaveDisplayMode()
		{
			HierarchicalListViewAppearance gridApp;
			if (this.viewMode == ViewMode.Documents)
			{
				gridApp = this.projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance;
			}
			else if (this.viewMode == ViewMode.Views)
			{
				gridApp = this.projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance;
			}
			else if (this.viewMode == ViewMode.DeletedDocuments)
			{
				gridApp = this.projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance;
			}
			else
			{
				throw new ApplicationException("Unexpected case.");
			}
			gridApp.DisplayMode = (byte)displayMode;
			gridApp.ShowStructure = showStructure;
			gridApp.ShowPackages = showPackages;
			gridApp.ShowFullPath = showFullPath;
		}

		/// <summary>
		/// Skipped while LoadPersistedSettings runs, so setting ColumnSettings from the stored
		/// values does not write them straight back. A null collection is stored as null; otherwise
		/// a new list copy is stored.
		/// </summary>
		protected override void SaveColumnSettings()
		{
			if (loadingPersistedSettings) return;

			if (viewMode == ViewMode.Documents)
				projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnSettings = this.ColumnSettings == null ? null : this.ColumnSettings.ToList();
			else if (viewMode == ViewMode.Views)
				projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnSettings = this.ColumnSettings == null ? null : this.ColumnSettings.ToList();
			else if (viewMode == ViewMode.DeletedDocuments)
				projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnSettings = this.ColumnSettings == null ? null : this.ColumnSettings.ToList();
			else
				throw new ApplicationException("Unexpected case.");
		}

		/// <summary>
		/// Stores the sort property and direction, with the direction cast to byte as the
		/// constructor expects when reading it back.
		/// </summary>
		protected override void SaveSortOrder()
		{
			if (viewMode == ViewMode.Documents)
			{
				projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.SortPropertyName = sortPropertyName;
				projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.SortDirection = (byte)sortDirection;
			}
			else if (viewMode == ViewMode.Views)
			{
				projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.SortPropertyName = sortPropertyName;
				projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.SortDirection = (byte)sortDirection;
			}
			else if (viewMode == ViewMode.DeletedDocuments)
			{
				projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.SortPropertyName = sortPropertyName;
				projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.SortDirection = (byte)sortDirection;
			}
			else
				throw new ApplicationException("Unexpected case.");
		}
		/// <summary>
		/// Stores the given list object as it is, and skips the write during loading for the same
		/// reason as the column settings.
		/// </summary>
		protected override void SaveColumnOrder(List<string> columnOrder)
		{
			if (this.loadingPersistedSettings)
				return;

			if (this.viewMode == ViewMode.Documents)
				projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnOrder = columnOrder;
			else if (this.viewMode == ViewMode.Views)
				projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnOrder = columnOrder;
			else if (this.viewMode == ViewMode.DeletedDocuments)
				projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnOrder = columnOrder;
			else
				throw new ApplicationException("Unexpected case.");
		}
		/// <summary>
		/// Stores whether the details pane is shown, unless settings are being loaded.
		/// </summary>
		protected override void SaveDetailsVisibility()
		{
			if (loadingPersistedSettings) return;

			if (viewMode == ViewMode.Documents)
				projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ShowDetails = DetailsAreVisible;
			else if (viewMode == ViewMode.Views)
				projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ShowDetails = DetailsAreVisible;
			else if (viewMode == ViewMode.DeletedDocuments)
				projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ShowDetails = DetailsAreVisible;
			else
				throw new ApplicationException("Unexpected case.");
		}

		/// <summary>
		/// Stores the grouping flag, unless settings are being loaded.
		/// </summary>
		protected override void SaveGroupDocumentsState()
		{
			if (loadingPersistedSettings) return;

			if (viewMode == ViewMode.Documents)
				projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.GroupDocumentsInAllLangView = GroupDocumentsInAllLangView;
			else if (viewMode == ViewMode.Views)
				projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.GroupDocumentsInAllLangView = GroupDocumentsInAllLangView;
			else if (viewMode == ViewMode.DeletedDocuments)
				projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.GroupDocumentsInAllLangView = GroupDocumentsInAllLangView;
			else
				throw new ApplicationException("Unexpected case.");
		}

		/// <summary>
		/// Copies details visibility, grouping, column settings and column order from the current
		/// mode's appearance record into this view model. The flag is reset in finally, so an
		/// exception does not leave every later Save call disabled.
		/// </summary>
		public override void LoadPersistedSettings()
		{
			try
			{
				loadingPersistedSettings = true;
				if (viewMode == ViewMode.Documents)
				{
					this.DetailsAreVisible = projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ShowDetails;
					this.GroupDocumentsInAllLangView = projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.GroupDocumentsInAllLangView;
					// A missing or empty stored list becomes null, so an empty saved list is
					// treated the same as no saved setting.
					this.ColumnSettings =
						(projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnSettings == null || projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnSettings.Count == 0) ?
						null : new ObservableCollection<HierarchicalListViewColumnSettings>(projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnSettings);
					// A stored null column order leaves the current order unchanged.
					if (projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnOrder != null)
						this.ColumnOrder = projectDocument.ProjectInfo.StateInfo.TranslationDocGridAppearance.ColumnOrder;
				}
				else if (viewMode == ViewMode.Views)
				{
					this.DetailsAreVisible = projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ShowDetails;
					this.GroupDocumentsInAllLangView = projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.GroupDocumentsInAllLangView;
					this.ColumnSettings =
						(projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnSettings == null || projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnSettings.Count == 0) ?
						null : new ObservableCollection<HierarchicalListViewColumnSettings>(projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnSettings);
					if (projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnOrder != null)
						this.ColumnOrder = projectDocument.ProjectInfo.StateInfo.TranslationViewGridAppearance.ColumnOrder;
				}
				else if (viewMode == ViewMode.DeletedDocuments)
				{
					this.DetailsAreVisible = projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ShowDetails;
					this.GroupDocumentsInAllLangView = projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.GroupDocumentsInAllLangView;
					this.ColumnSettings =
						(projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnSettings == null || projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnSettings.Count == 0) ?
						null : new ObservableCollection<HierarchicalListViewColumnSettings>(projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnSettings);
					if (projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnOrder != null)
						this.ColumnOrder = projectDocument.ProjectInfo.StateInfo.DeletedTranslationDocGridAppearance.ColumnOrder;
				}
				else
				{
					throw new ApplicationException("Unexpected case.");
				}
			}
			finally
			{
				loadingPersistedSettings = false;
			}
		}

		public Visibility AssignmentColumnsInitialVisibility
		{
			get
			{
				// Returns Visible for deleted documents, Basic or lower editions, or non-local
				// projects, and Collapsed otherwise.
				if (viewMode == ViewMode.DeletedDocuments || edition.EditionType <= EditionTypes.Basic || projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.Local)
					return Visibility.Visible;
				else
					return Visibility.Collapsed;
			}
		}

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
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject;
			}
		}

		public bool CommentsColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped;
			}
		}

		/// <summary>
		/// The per-document language column is shown only in the ungrouped all-language view; the
		/// grouped view shows the target languages column instead.
		/// </summary>
		public bool DocumentLanguageColumnIsVisible
		{
			get
			{
				return base.AllLanguageMode && !CurrentViewIsGrouped;
			}
		}

		public bool DocumentTargetLanguagesColumnIsVisible
		{
			get
			{
				return base.AllLanguageMode && CurrentViewIsGrouped;
			}
		}

		public bool VersionColumnIsVisible
		{
			get
			{
				// Version is shown for ungrouped lists unless the project is online and the user
				// is not its PM.
				return !CurrentViewIsGrouped && (projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject || projectDocument.UserIsPMInOnlineProject);
			}
		}
		
		public bool UserRoleColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject;
			}
		}

		public bool DeadlineColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && !projectDocument.UserIsPMInOnlineProject;
			}
		}

		public bool HandoffRoleColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.CrossboardProject || projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.CrossboardProjectPackage);
			}
		}

		public bool DeliveryDeadlineColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.CrossboardProject || projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.CrossboardProjectPackage);
			}
		}

		public bool TranslatorColumnIsVisible
		{
			get
			{
				// The translator column needs an ungrouped list and an edition above Basic, and in
				// online projects also a PM user.
				return !CurrentViewIsGrouped && edition.EditionType > EditionTypes.Basic && (projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject || projectDocument.UserIsPMInOnlineProject);
			}
		}

		public bool TranslatorDeadlineColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && projectDocument.UserIsPMInOnlineProject;
			}
		}

		public bool TranslatorHandoffStatusColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && edition.EditionType > EditionTypes.Basic && projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject;
			}
		}

		public bool Reviewer1ColumnIsVisible
		{
			get
			{
				// Since && binds tighter than ||, the bracket means "not online and the highest
				// assignment role is not Translator, or the user is an online PM". All of it is
				// also limited to ungrouped lists and editions above Basic.
				return !CurrentViewIsGrouped && edition.EditionType > EditionTypes.Basic && (projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && projectDocument.GetMaxDocumentAssignmentRole() != DocumentAssignmentRoles.Translator || projectDocument.UserIsPMInOnlineProject);
			}
		}

		public bool Reviewer1DeadlineColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && projectDocument.UserIsPMInOnlineProject;
			}
		}

		public bool Reviewer1HandoffStatusColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && edition.EditionType > EditionTypes.Basic && projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && projectDocument.GetMaxDocumentAssignmentRole() != DocumentAssignmentRoles.Translator;
			}
		}

		public bool Reviewer2ColumnIsVisible
		{
			get
			{
				// Same form as the reviewer 1 rule, except that the highest role must also not be
				// Reviewer1 for non-online projects.
				return !CurrentViewIsGrouped && edition.EditionType > EditionTypes.Basic && (projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && projectDocument.GetMaxDocumentAssignmentRole() != DocumentAssignmentRoles.Translator && projectDocument.GetMaxDocumentAssignmentRole() != DocumentAssignmentRoles.Reviewer1 || projectDocument.UserIsPMInOnlineProject);
			}
		}

		public bool Reviewer2DeadlineColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && projectDocument.UserIsPMInOnlineProject;
			}
		}

		public bool Reviewer2HandoffStatusColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && edition.EditionType > EditionTypes.Basic && projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject && projectDocument.GetMaxDocumentAssignmentRole() != DocumentAssignmentRoles.Translator && projectDocument.GetMaxDocumentAssignmentRole() != DocumentAssignmentRoles.Reviewer1;
			}
		}

		public bool UsersColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject && !projectDocument.UserIsPMInOnlineProject;
			}
		}
		public bool LastChangedColumnIsVisible
		{
			get
			{
				return !CurrentViewIsGrouped && projectDocument.ProjectInfo.CoreInfo.Type != ProjectType.OnlineProject;
			}
		}

		/// <summary>
		/// Selects the specified (if any) existing and searched item in the list.
		/// </summary>
		/// <param name="itemGuids">Guids of items to select. They must be documents or divisions.</param>
		public void SelectItems(List<Guid> itemGuids)
		{
			// Starts from an empty selection, so only the given ids end up selected; ids with no
			// node in the list are ignored.
			ClearSelectedItems();
			foreach (LocalTranslationItemViewModelBase item in suspendableObservableCollection)
			{
				// Only document, grouped document and division nodes are compared; language,
				// folder and package nodes stay unselected.
				if (item.NodeType == NodeTypeEnum.Document || item.NodeType == NodeTypeEnum.GroupedDocument
					|| item.NodeType == NodeTypeEnum.DocumentDivision)
				{
					if (itemGuids.Contains((item as ITranslatableItem).TranslatableItemId))
						item.IsSelected = true;
				}
			}
			// Calls the handler directly with null, which skips the CanExecute check and updates
			// the manager and listeners.
			onSelectionChanged(null);
		}

		/// <summary>
		/// The manager is updated before SelectionChanged is raised, so listeners see the new
		/// state.
		/// </summary>
		private void onSelectionChanged(SelectionChangedEventArgs e)
		{
			SelectionManager.OnSelectionChanged();

			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private bool selectionChangedCanExecute(SelectionChangedEventArgs e)
		{
			// SelectionChanged is a bubbling routed event, so events from selectors inside rows
			// also arrive; only those from the list itself are handled.
			return e.OriginalSource is HierarchicalListView;
		}

		private void onDoubleClick(HierarchicalListViewItemMouseButtonEventArgs e)
		{
			// The tag of the clicked control chooses the action: "ViewEditComments" opens
			// comments, and any other tag or none opens the selection for translation.
			string tag = e.ClickedControlsTag == null ? string.Empty : e.ClickedControlsTag.ToString();
			if (tag == "ViewEditComments")
				commandHandler.ViewEditComments();
			else
				commandHandler.OpenForTranslation();
		}

		private bool doubleClickCanExecute(HierarchicalListViewItemMouseButtonEventArgs e)
		{
			string tag = e.ClickedControlsTag == null ? string.Empty : e.ClickedControlsTag.ToString();
			// Double clicks on the assignment or deadline control are ignored except in online
			// projects, and nothing runs when no item is selected.
			return (tag != "AssignmentOrDeadlineControl" || projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.OnlineProject)
				&& SelectionManager.SelectedTranslationItemCount > 0;
		}

		private void onRightClick(HierarchicalListViewItemMouseButtonEventArgs e)
		{
			// The command handler decides the menu contents; this only forwards the click.
			commandHandler.OpenContextMenu();
		}

		/// <summary>
		/// Rebuilds the sort list in display order from the currently visible columns and mode. If
		/// the saved sort property is still offered, that sort is reapplied with its saved
		/// direction; otherwise the sort falls back to name.
		/// </summary>
		private void initializeSortBoxItems()
		{
			RentaZoResourceManager rm = RentaZoResourceManager.Instance;

			// Read before the list is cleared, because that and the later assignment can reset the
			// current sort.
			string selectedProperty = this.SortPropertyName;
			ListSortDirection selectedDirection = this.SortDirection;
			// Cleared and refilled on each call, so entries for hidden columns do not carry over
			// from the previous layout.
			sortBoxItems.Clear();
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Name"), SortablePropertyNames.SortableName));
			if (this.viewMode != ViewMode.Views && this.DocumentStatusColumnIsVisible)
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.DocumentStatus"), SortablePropertyNames.SortableDocumentStatus));
			if (this.WorkflowStatusColumnIsVisible)
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.WorkflowStatus"), SortablePropertyNames.SortableWorkflowStatus));
			if (this.viewMode != ViewMode.Views && this.VersionColumnIsVisible)
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Version"), SortablePropertyNames.SortableVersion));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.DocumentSize"), SortablePropertyNames.SortableDocumentSize));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.SegmentNumber"), SortablePropertyNames.SortableSegmentNumber));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.WordNumber"), SortablePropertyNames.SortableWordNumber));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.CharacterNumber"), SortablePropertyNames.SortableCharacterNumber));
			if (this.DocumentLanguageColumnIsVisible)
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.DocumentLanguage"), "DocumentLanguage"));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.OverallProgress"), SortablePropertyNames.SortableProgress));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.TRProgress"), SortablePropertyNames.SortableTRProgress));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.R1Progress"), SortablePropertyNames.SortableR1Progress));
			sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.R2Progress"), SortablePropertyNames.SortableR2Progress));
			if (this.viewMode == ViewMode.Documents && this.UserRoleColumnIsVisible)
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.UserRole"), SortablePropertyNames.SortableUserRole));
			// Assignment, handoff and last-changed choices are never offered for deleted
			// documents.
			if (viewMode != ViewMode.DeletedDocuments)
			{
				if (this.TranslatorColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Translator"), "Translator"));
				if (this.Reviewer1ColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Reviewer1"), "Reviewer1"));
				if (this.Reviewer2ColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Reviewer2"), "Reviewer2"));
				if (this.TranslatorHandoffStatusColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.TRHandoffStatus"), SortablePropertyNames.SortableTranslatorHandoffStatus));
				if (this.Reviewer1HandoffStatusColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.R1HandoffStatus"), SortablePropertyNames.SortableReviewer1HandoffStatus));
				if (this.Reviewer2HandoffStatusColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.R2HandoffStatus"), SortablePropertyNames.SortableReviewer2HandoffStatus));
				if (this.LastChangedColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.LastChanged"), SortablePropertyNames.SortableLastChanged));
			}
			// Deadline, handoff role, import path and embedded object choices are offered only for
			// active documents.
			if (viewMode == ViewMode.Documents)
			{
				if (this.DeadlineColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Deadline"), SortablePropertyNames.Deadline));
				if (this.TranslatorDeadlineColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.TranslatorDeadline"), SortablePropertyNames.TranslatorDeadline));
				if (this.Reviewer1DeadlineColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Reviewer1Deadline"), SortablePropertyNames.Reviewer1Deadline));
				if (this.Reviewer2DeadlineColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Reviewer2Deadline"), SortablePropertyNames.Reviewer2Deadline));
				if (this.UsersColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.Users"), SortablePropertyNames.Users));
				if (this.HandoffRoleColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.HandoffRole"), SortablePropertyNames.SortableHandoffRole));
				if (this.DeliveryDeadlineColumnIsVisible)
					sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.DeliveryDeadline"), SortablePropertyNames.DeliveryDeadline));
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.ImportPath"), SortablePropertyNames.FullPath));
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.HasEmbeddedObjects"), SortablePropertyNames.SortableHasEmbeddedObjects));
			}
			if (this.CommentsColumnIsVisible)
				sortBoxItems.Add(new SortBoxItem(rm.GetTrickyString("SortBox.SortBy.HasComments"), SortablePropertyNames.SortableHasComments));
			// For example, a saved "Translator" sort after switching to a Basic edition is not in
			// the list, so the sort falls back to the name property.
			if (string.IsNullOrEmpty(selectedProperty) || !sortBoxItems.Any(i => i.PropertyName.Equals(selectedProperty)))
				SortPropertyName = SortablePropertyNames.SortableName;
			else
				Sort(selectedProperty, selectedDirection);
		}

		/// <summary>
		/// Picks which project collection the list shows and which appearance record it uses:
		/// TranslationInfos, DeletedTranslationInfos or ViewInfos.
		/// </summary>
		internal enum ViewMode
		{
			Documents = 0,
			DeletedDocuments = 1,
			Views = 2
		}
	}
}
