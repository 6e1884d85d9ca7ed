/*
 * Builds a snapshot of what is selected in the local translation documents list. Each call to
 * OnSelectionChanged first calls Reset and then walks the view model's logically selected items.
 * Languages and folders are collected as they are. Each document, grouped document or division is
 * sorted into GUID sets by kind, and the public Contains/Only flags read those sets. Package
 * information comes from SelectedPackageCollector, which works on the physically selected items.
 * GetSortedSelectedDocumentOrDivisionGuids, RefreshSelectedItems and
 * IsSendTranslationToSourceAvailableForCCConnectedProject then work from this snapshot, so they
 * reflect the state of the last OnSelectionChanged call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.WPF;
using RentaZo.Project.TranslationsTab;

namespace RentaZo.Project;

/// <summary>
/// Holds no resources of its own; Dispose only calls Reset to drop the references to the collected
/// view models and document infos.
/// </summary>
internal class LocalTranslationDocumentSelectionManager : IDisposable
{
	private readonly LocalTranslationDocumentsViewModel documentsViewModel;

	private readonly ProjectDocument projectDocument;

	private List<LocalTranslationLangViewModel> selectedLanguageViewModels;

	private List<LocalTranslationFolderViewModel> selectedFolderViewModels;

	/// <summary>
	/// Holds one entry per selected ungrouped document or division, or one per selected group, so
	/// its count can differ from selectedDocumentsOrDivisions when the view is grouped.
	/// </summary>
	private List<LocalTranslationItemViewModelBase> selectedDocumentOrDivisionViewModels;

	private List<SelectedLocalTranslationItem> selectedDocumentsOrDivisions;

	/// <summary>
	/// The key set that the "Only" properties compare against. A category set can only ever hold
	/// GUIDs that are also added here, so equal counts mean every selected item falls in that
	/// category.
	/// </summary>
	private HashSet<Guid> selectedDocumentOrDivisionGuids;

	private HashSet<HierarchicalListViewFolderIdentifier> selectedDocumentsParentFolderIdentifiers;

	/// <summary>
	/// Category sets filled by OnSelectionChanged. In an ungrouped view each one is keyed by the
	/// item's TranslatableItemId; in a grouped view each one is keyed by the DocumentGuid of each
	/// document info in the group.
	/// </summary>
	private HashSet<Guid> abstractDocs;

	private HashSet<Guid> transitDocs;

	private HashSet<Guid> sdlDocs;

	private HashSet<Guid> tippDocs;

	private HashSet<Guid> handoffDocs;

	private HashSet<Guid> onlineDocs;

	private HashSet<Guid> liveDocs;

	private HashSet<Guid> biddableDocsInCurrentWorkflowPhase;

	private HashSet<Guid> biddableDocs;

	private HashSet<Guid> docDivs;

	private HashSet<Guid> imageDocs;

	private HashSet<Guid> embeddedImageDocs;

	private HashSet<Guid> versionedDocs;

	private HashSet<Guid> parentDocs;

	private HashSet<Guid> embeddedDocs;

	private HashSet<Guid> docsImportedFromPackage;

	/// <summary>
	/// These flags are only set while a document-type logical item is being processed and exactly
	/// one item is physically selected, so they stay false when nothing of document type is in the
	/// logical selection.
	/// </summary>
	private bool singlePhysicallySelectedLanguage;

	private bool singlePhysicallySelectedFolder;

	private bool singlePhysicallySelectedPackage;

	private bool singlePhysicallySelectedDocument;

	/// <summary>
	/// Starts as an empty array rather than null, so callers can enumerate it before any selection
	/// change.
	/// </summary>
	public IReadOnlyCollection<Guid> SelectedPackageIds { get; private set; } = Array.Empty<Guid>();


	public bool SelectionContainsDocsImportedFromPackage => docsImportedFromPackage.Count > 0;

	public bool SelectionContainsAbstractDocs => abstractDocs.Count > 0;

	public bool SelectionContainsTransitDocs => transitDocs.Count > 0;

	public bool SelectionContainsSDLDocs => sdlDocs.Count > 0;

	public bool SelectionContainsTIPPDocs => tippDocs.Count > 0;

	public bool SelectionContainsHandoffDocs => handoffDocs.Count > 0;

	/// <summary>
	/// Requires at least one match, so an empty selection gives false rather than a vacuous true.
	/// With 3 selected GUIDs of which 3 are handoff, the result is true; with 2 of 3 it is false.
	/// </summary>
	public bool SelectionContainsHandoffDocsOnly => handoffDocs.Count > 0 && handoffDocs.Count == selectedDocumentOrDivisionGuids.Count;

	public bool SelectionContainsOnlineDocs => onlineDocs.Count > 0;

	public bool SelectionContainsOnlineDocsOnly => onlineDocs.Count > 0 && onlineDocs.Count == selectedDocumentOrDivisionGuids.Count;

	public bool SelectionContainsLiveDocsOnly => liveDocs.Count > 0 && liveDocs.Count == selectedDocumentOrDivisionGuids.Count;

	public bool SelectionContainsBiddableDocsInCurrentWorkflowPhase => biddableDocsInCurrentWorkflowPhase.Count > 0;

	public bool SelectionContainsBiddableDocsOnly => biddableDocs.Count > 0 && biddableDocs.Count == selectedDocumentOrDivisionGuids.Count;

	public bool SelectionContainsDocDivs => docDivs.Count > 0;

	public bool SelectionContainsImageDocs => imageDocs.Count > 0;

	public bool SelectionContainsImageDocsOnly => imageDocs.Count > 0 && imageDocs.Count == selectedDocumentOrDivisionGuids.Count;

	public bool SelectionContainsEmbeddedImageDocs => embeddedImageDocs.Count > 0;

	public bool SelectionContainsVersionedDocs => versionedDocs.Count > 0;

	public bool SelectionContainsParentDocsOnly => parentDocs.Count > 0 && parentDocs.Count == selectedDocumentOrDivisionGuids.Count;

	public bool SelectionContainsEmbeddedDocs => embeddedDocs.Count > 0;

	/// <summary>
	/// Compares the number of selected non-division items with the project's translation infos for
	/// the current target language, or with all infos when no target language is set. With target
	/// "de", 4 "de" infos and 4 selected documents, the result is true; divisions never count
	/// towards it.
	/// </summary>
	public bool AllDocumentsAreSelected => selectedDocumentsOrDivisions.Count((SelectedLocalTranslationItem d) => !d.IsDocumentDivision) == projectDocument.TranslationInfos.Count((ProjectTranslationDocumentInfo d) => projectDocument.CurrentTargetLangCode == null || d.TargetLangCode == projectDocument.CurrentTargetLangCode);

	public List<LocalTranslationLangViewModel> SelectedLanguageViewModels => selectedLanguageViewModels;

	public List<LocalTranslationFolderViewModel> SelectedFolderViewModels => selectedFolderViewModels;

	public List<SelectedLocalTranslationItem> SelectedDocumentsOrDivisions => selectedDocumentsOrDivisions;

	/// <summary>
	/// ToList builds a new list on each call, and its order follows HashSet enumeration, not the
	/// view's order; use GetSortedSelectedDocumentOrDivisionGuids when the order matters.
	/// </summary>
	public List<Guid> SelectedDocumentOrDivisionGuids => selectedDocumentOrDivisionGuids.ToList();

	/// <summary>
	/// Returns the first entry added during the last OnSelectionChanged, or null when nothing of
	/// document type was selected.
	/// </summary>
	public SelectedLocalTranslationItem SelectedDocumentOrDivision
	{
		get
		{
			if (selectedDocumentsOrDivisions.Count != 0)
			{
				return selectedDocumentsOrDivisions[0];
			}
			return null;
		}
	}

	/// <summary>
	/// Returns the first physically selected item only when one of the single-selection flags is
	/// set; the as cast gives null if that item is not a LocalTranslationItemViewModelBase.
	/// </summary>
	public LocalTranslationItemViewModelBase PhisicallySelectedItem
	{
		get
		{
			if (singlePhysicallySelectedLanguage || singlePhysicallySelectedFolder || singlePhysicallySelectedPackage || singlePhysicallySelectedDocument)
			{
				return documentsViewModel.SelectedItems.First() as LocalTranslationItemViewModelBase;
			}
			return null;
		}
	}

	public int SelectedLanguageCount => selectedLanguageViewModels.Count;

	public int SelectedFolderCount => selectedFolderViewModels.Count;

	public int SelectedTranslationItemCount => selectedDocumentsOrDivisions.Count;

	public bool SinglePhysicallySelectedLanguage => singlePhysicallySelectedLanguage;

	public bool SinglePhysicallySelectedFolder => singlePhysicallySelectedFolder;

	public bool SinglePhysicallySelectedPackage => singlePhysicallySelectedPackage;

	public bool SinglePhysicallySelectedDocument => singlePhysicallySelectedDocument;

	public int SelectedDocumentsParentFolderCount => selectedDocumentsParentFolderIdentifiers.Count;

	/// <summary>
	/// Defaults to true when the project has no server connect info, and also when the server info
	/// leaves EnableBilingualExport null.
	/// </summary>
	public bool IsBilingualExportEnabled => projectDocument.ProjectInfo.ServerProjectConnectInfo?.EnableBilingualExport ?? true;

	public bool OnlyPackagesAreSelected { get; private set; }

	public ProjectInfo.ServerProjectConnectInformation ServerProjectInfo => projectDocument.ProjectInfo.ServerProjectConnectInfo;

	/// <summary>
	/// Calls Reset so that every collection exists before the first selection change; the count and
	/// flag properties would throw on null collections otherwise.
	/// </summary>
	public LocalTranslationDocumentSelectionManager(LocalTranslationDocumentsViewModel documentsViewModel, ProjectDocument projectDocument)
	{
		this.projectDocument = projectDocument;
		this.documentsViewModel = documentsViewModel;
		Reset();
	}

    /// <summary>
    /// Must run after each change in the view's selection, because every property and helper reads
    /// only what this method collected.
    /// </summary>
    public void OnSelectionChanged()
    {
        Reset();

        // Built once per call so that the embedded-document test below is a set lookup and does
        // not scan TranslationInfos for every selected item.
        var projectDocumentBirthIds = new HashSet<Guid>(projectDocument.TranslationInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo.StaticInfo.BirthId));
        foreach (LocalTranslationItemViewModelBase logicallySelectedItem in documentsViewModel.LogicallySelectedItems)
        {
            if (logicallySelectedItem.NodeType == NodeTypeEnum.Language)
            {
                selectedLanguageViewModels.Add(logicallySelectedItem as LocalTranslationLangViewModel);
                continue;
            }
            if (logicallySelectedItem.NodeType == NodeTypeEnum.Folder)
            {
                selectedFolderViewModels.Add(logicallySelectedItem as LocalTranslationFolderViewModel);
                continue;
            }
            // Other node types, such as packages, are not classified here; the package collector
            // at the end covers them.
            if (logicallySelectedItem.NodeType == NodeTypeEnum.Document || logicallySelectedItem.NodeType == NodeTypeEnum.GroupedDocument || logicallySelectedItem.NodeType == NodeTypeEnum.Division)
            {
                // In an ungrouped view each item is a LocalTranslationDocViewModel. A division
                // also carries the DivisionInfo of its LocalTranslationDocDivisionViewModel.
                if (!documentsViewModel.CurrentViewIsGrouped)
                {
                    LocalTranslationDocViewModel localTranslationDocViewModel = logicallySelectedItem as LocalTranslationDocViewModel;
                    SelectedLocalTranslationItem item = ((logicallySelectedItem.NodeType != NodeTypeEnum.Division) ? new SelectedLocalTranslationItem(logicallySelectedItem.Name, localTranslationDocViewModel.DocInfo) : new SelectedLocalTranslationItem(logicallySelectedItem.Name, localTranslationDocViewModel.DocInfo, (localTranslationDocViewModel as LocalTranslationDocDivisionViewModel).DivisionInfo));
                    // This id is the key for every category set and for
                    // selectedDocumentOrDivisionGuids, so the "Only" count comparisons line up.
                    Guid guid = (logicallySelectedItem as ITranslatableItem).TranslatableItemId;
                    if (!localTranslationDocViewModel.DocInfo.HasSkeleton)
                    {
                        abstractDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.IsTransitDocument)
                    {
                        transitDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.IsSDLPackageDocument)
                    {
                        sdlDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.IsTIPPPackageDocument)
                    {
                        tippDocs.Add(guid);
                    }
                    // Type 3 goes to handoffDocs, types 1 and 2 go to onlineDocs, and type 1 also
                    // goes to liveDocs, so every live document also counts as online.
                    if (localTranslationDocViewModel.DocInfo.TranslationDocumentType == 3)
                    {
                        handoffDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.TranslationDocumentType == 2 || localTranslationDocViewModel.DocInfo.TranslationDocumentType == 1)
                    {
                        onlineDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.TranslationDocumentType == 1)
                    {
                        liveDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.WorkflowInfo.UserCanBid())
                    {
                        biddableDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.WorkflowInfo.UserCanBidInCurrentWorkflowPhase())
                    {
                        biddableDocsInCurrentWorkflowPhase.Add(guid);
                    }
                    if (localTranslationDocViewModel.IsDocumentDivision)
                    {
                        docDivs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.IsImage)
                    {
                        imageDocs.Add(guid);
                    }
                    // An image counts as embedded when it has no ExportPath.
                    if (localTranslationDocViewModel.DocInfo.IsImage && localTranslationDocViewModel.DocInfo.ExportPath == null)
                    {
                        embeddedImageDocs.Add(guid);
                    }
                    if (projectDocument.VersionController.HasVersionHistory(localTranslationDocViewModel.DocInfo))
                    {
                        versionedDocs.Add(guid);
                    }
                    // A document counts as a parent when its view model currently has child rows.
                    if (localTranslationDocViewModel.GetChildrenList().Count > 0)
                    {
                        parentDocs.Add(guid);
                    }
                    Guid parentDocumentBirthId = localTranslationDocViewModel.DocInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId;
                    // A document counts as embedded only when its parent birth id is set and names
                    // a document that is in this project, so a parent outside the project does not
                    // count.
                    if (!parentDocumentBirthId.Equals(Guid.Empty) && projectDocumentBirthIds.Contains(localTranslationDocViewModel.DocInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId))
                    {
                        embeddedDocs.Add(guid);
                    }
                    if (localTranslationDocViewModel.DocInfo.PackageId.HasValue)
                    {
                        docsImportedFromPackage.Add(guid);
                    }
                    // The flag is chosen by the node type of the single physically selected item,
                    // not by the logical item now being processed. It is recomputed for each
                    // document item in the loop, with the same result each time.
                    if (documentsViewModel.IsSelectedItemsCountEqualsToOne)
                    {
                        HierarchicalListViewItemViewModelBase hierarchicalListViewItemViewModelBase = documentsViewModel.SelectedItems.First();
                        if (hierarchicalListViewItemViewModelBase.NodeType == NodeTypeEnum.Language)
                        {
                            singlePhysicallySelectedLanguage = true;
                        }
                        else if (hierarchicalListViewItemViewModelBase.NodeType == NodeTypeEnum.Folder)
                        {
                            singlePhysicallySelectedFolder = true;
                        }
                        else if (hierarchicalListViewItemViewModelBase.NodeType == NodeTypeEnum.Package)
                        {
                            singlePhysicallySelectedPackage = true;
                        }
                        else
                        {
                            singlePhysicallySelectedDocument = true;
                        }
                    }
                    // In an ungrouped view these three collections grow together: one view model,
                    // one selected item and one GUID per document or division.
                    selectedDocumentOrDivisionViewModels.Add(localTranslationDocViewModel);
                    selectedDocumentsOrDivisions.Add(item);
                    selectedDocumentOrDivisionGuids.Add(guid);
                    // Feeds SelectedDocumentsParentFolderCount; the set keeps a folder once
                    // however many of its documents are selected.
                    if (localTranslationDocViewModel.ParentFolderIdentifier != null)
                    {
                        selectedDocumentsParentFolderIdentifiers.Add(localTranslationDocViewModel.ParentFolderIdentifier);
                    }
                    continue;
                }
                // Each document info in the group is classified on its own, but the group's
                // children decide parent status for all of them. Grouped items never add to
                // docDivs.
                LocalGroupedTranslationDocViewModel localGroupedTranslationDocViewModel = logicallySelectedItem as LocalGroupedTranslationDocViewModel;
                foreach (ProjectTranslationDocumentInfo docInfo in localGroupedTranslationDocViewModel.DocInfos)
                {
                    if (!docInfo.HasSkeleton)
                    {
                        abstractDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.IsTransitDocument)
                    {
                        transitDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.IsSDLPackageDocument)
                    {
                        sdlDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.IsTIPPPackageDocument)
                    {
                        tippDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.TranslationDocumentType == 3)
                    {
                        handoffDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.TranslationDocumentType == 2 || docInfo.TranslationDocumentType == 1)
                    {
                        onlineDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.TranslationDocumentType == 1)
                    {
                        liveDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.WorkflowInfo.UserCanBid())
                    {
                        biddableDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.WorkflowInfo.UserCanBidInCurrentWorkflowPhase())
                    {
                        biddableDocsInCurrentWorkflowPhase.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.IsImage)
                    {
                        imageDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.IsImage && docInfo.ExportPath == null)
                    {
                        embeddedImageDocs.Add(docInfo.DocumentGuid);
                    }
                    if (projectDocument.VersionController.HasVersionHistory(docInfo))
                    {
                        versionedDocs.Add(docInfo.DocumentGuid);
                    }
                    // The group's own children decide this, so when the group has any children,
                    // every document info in it is marked as a parent.
                    if (localGroupedTranslationDocViewModel.GetChildrenList().Count > 0)
                    {
                        parentDocs.Add(docInfo.DocumentGuid);
                    }
                    Guid parentDocumentBirthId2 = docInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId;
                    if (!parentDocumentBirthId2.Equals(Guid.Empty) && projectDocumentBirthIds.Contains(parentDocumentBirthId2))
                    {
                        embeddedDocs.Add(docInfo.DocumentGuid);
                    }
                    if (docInfo.PackageId.HasValue)
                    {
                        docsImportedFromPackage.Add(docInfo.DocumentGuid);
                    }
                    // A group adds one item and one GUID for each document info it holds, but only
                    // one view model at the end. For a group of 3 infos, 3 items, 3 GUIDs and 1
                    // view model are added.
                    selectedDocumentsOrDivisions.Add(new SelectedLocalTranslationItem(docInfo.Name, docInfo));
                    selectedDocumentOrDivisionGuids.Add(docInfo.DocumentGuid);
                }
                if (documentsViewModel.IsSelectedItemsCountEqualsToOne)
                {
                    HierarchicalListViewItemViewModelBase hierarchicalListViewItemViewModelBase2 = documentsViewModel.SelectedItems.First();
                    if (hierarchicalListViewItemViewModelBase2.NodeType == NodeTypeEnum.Language)
                    {
                        singlePhysicallySelectedLanguage = true;
                    }
                    else if (hierarchicalListViewItemViewModelBase2.NodeType == NodeTypeEnum.Folder)
                    {
                        singlePhysicallySelectedFolder = true;
                    }
                    else if (hierarchicalListViewItemViewModelBase2.NodeType == NodeTypeEnum.Package)
                    {
                        singlePhysicallySelectedPackage = true;
                    }
                    else
                    {
                        // A single grouped row counts as a single document only when it holds
                        // exactly one document info; this cast expects the physically selected
                        // item to be a grouped view model.
                        singlePhysicallySelectedDocument = (hierarchicalListViewItemViewModelBase2 as LocalGroupedTranslationDocViewModel).DocInfos.Count == 1;
                    }
                }
                selectedDocumentOrDivisionViewModels.Add(localGroupedTranslationDocViewModel);
                if (localGroupedTranslationDocViewModel.ParentFolderIdentifier != null)
                {
                    selectedDocumentsParentFolderIdentifiers.Add(localGroupedTranslationDocViewModel.ParentFolderIdentifier);
                }
            }
        }

        // Runs once after the loop, on the physical selection, so package state does not depend on
        // how the items above were classified.
        SelectedPackageCollector.SelectedPackageCollectorResult selectedPackageCollectorResult = new SelectedPackageCollector().Collect(documentsViewModel.SelectedItems);
        OnlyPackagesAreSelected = selectedPackageCollectorResult.OnlyPackagesAreSelected;
        SelectedPackageIds = selectedPackageCollectorResult.SelectedPackageIds;
    }

	/// <summary>
	/// Assigns new collections instead of clearing the old ones, so lists handed out earlier
	/// through the public properties keep their old contents.
	/// </summary>
	public void Reset()
	{
		selectedLanguageViewModels = new List<LocalTranslationLangViewModel>();
		selectedFolderViewModels = new List<LocalTranslationFolderViewModel>();
		selectedDocumentOrDivisionViewModels = new List<LocalTranslationItemViewModelBase>();
		selectedDocumentsOrDivisions = new List<SelectedLocalTranslationItem>();
		selectedDocumentOrDivisionGuids = new HashSet<Guid>();
		selectedDocumentsParentFolderIdentifiers = new HashSet<HierarchicalListViewFolderIdentifier>();
		abstractDocs = new HashSet<Guid>();
		transitDocs = new HashSet<Guid>();
		sdlDocs = new HashSet<Guid>();
		tippDocs = new HashSet<Guid>();
		handoffDocs = new HashSet<Guid>();
		onlineDocs = new HashSet<Guid>();
		liveDocs = new HashSet<Guid>();
		biddableDocs = new HashSet<Guid>();
		biddableDocsInCurrentWorkflowPhase = new HashSet<Guid>();
		docDivs = new HashSet<Guid>();
		imageDocs = new HashSet<Guid>();
		embeddedImageDocs = new HashSet<Guid>();
		versionedDocs = new HashSet<Guid>();
		parentDocs = new HashSet<Guid>();
		embeddedDocs = new HashSet<Guid>();
		docsImportedFromPackage = new HashSet<Guid>();
		singlePhysicallySelectedLanguage = false;
		singlePhysicallySelectedFolder = false;
		singlePhysicallySelectedPackage = false;
		singlePhysicallySelectedDocument = false;
		OnlyPackagesAreSelected = false;
		SelectedPackageIds = Array.Empty<Guid>();
	}

	/// <summary>
	/// Sorts the selected view models by the view's current sort property and direction, with
	/// master-level sorting turned off. Each ungrouped item then adds its DocInfo.DocumentGuid, and
	/// each group adds the GUIDs of its document infos in their stored order.
	/// </summary>
	public List<Guid> GetSortedSelectedDocumentOrDivisionGuids()
	{
		List<HierarchicalListViewItemViewModelBase> source = new List<HierarchicalListViewItemViewModelBase>(selectedDocumentOrDivisionViewModels);
		List<Guid> list = new List<Guid>();
		foreach (LocalTranslationItemViewModelBase item in HierarchicalListViewViewModel.SortItems(source, masterLevelSortingEnabled: false, documentsViewModel.SortPropertyName, documentsViewModel.SortDirection).ToList())
		{
			// For a division this adds the DocumentGuid of its document info, not the
			// TranslatableItemId used by the category sets.
			if (item is LocalTranslationDocViewModel)
			{
				list.Add((item as LocalTranslationDocViewModel).DocInfo.DocumentGuid);
			}
			else
			{
				list.AddRange((item as LocalGroupedTranslationDocViewModel).DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentGuid));
			}
		}
		return list;
	}

	/// <summary>
	/// Refreshes each collected view model once, so a grouped row is refreshed once and not once
	/// per document info.
	/// </summary>
	public void RefreshSelectedItems()
	{
		selectedDocumentOrDivisionViewModels.ForEach(delegate(LocalTranslationItemViewModelBase i)
		{
			i.Refresh();
		});
	}

	/// <summary>
	/// Returns true when no embedded document is selected. It returns false when embedded documents
	/// are selected without any parent, or when the parent of any embedded document is not
	/// selected. It also returns false when a selected parent does not have all of its embedded
	/// children in the project selected. For example, if parent P has 3 children and P plus 2 of
	/// them are selected, the counts are 2 and 3 and the result is false; if all 3 are selected, it
	/// is true.
	/// </summary>
	public bool IsSendTranslationToSourceAvailableForCCConnectedProject()
	{
		if (embeddedDocs.Count == 0)
		{
			return true;
		}
		if (embeddedDocs.Count > 0 && parentDocs.Count == 0)
		{
			return false;
		}
		// Maps each parent's birth id to the number of its selected embedded children.
		Dictionary<Guid, int> dictionary = new Dictionary<Guid, int>();
		foreach (Guid embeddedDocGuid in embeddedDocs)
		{
			ProjectTranslationDocumentInfo docInfo = projectDocument.TranslationInfos.First((ProjectTranslationDocumentInfo doc) => doc.DocumentGuid == embeddedDocGuid);
			// Finds the parent by birth id. An embedded document was only recorded when its parent
			// birth id was among the project's birth ids, so a parent exists for it.
			ProjectTranslationDocumentInfo projectTranslationDocumentInfo = projectDocument.TranslationInfos.First((ProjectTranslationDocumentInfo doc) => doc.DocumentInfo.StaticInfo.BirthId == docInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId);
			if (!parentDocs.Contains(projectTranslationDocumentInfo.DocumentGuid))
			{
				return false;
			}
			if (!dictionary.ContainsKey(projectTranslationDocumentInfo.DocumentInfo.StaticInfo.BirthId))
			{
				dictionary.Add(projectTranslationDocumentInfo.DocumentInfo.StaticInfo.BirthId, 0);
			}
			dictionary[projectTranslationDocumentInfo.DocumentInfo.StaticInfo.BirthId]++;
		}
		foreach (KeyValuePair<Guid, int> birthIdOfParentsWithSelectedChildren in dictionary)
		{
			// Counts every translation info in the project whose parent birth id is this parent's,
			// and compares that with the number of selected children.
			if (projectDocument.TranslationInfos.Count((ProjectTranslationDocumentInfo doc) => doc.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(birthIdOfParentsWithSelectedChildren.Key)) != birthIdOfParentsWithSelectedChildren.Value)
			{
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// After Dispose every collection is empty, so the properties still return empty or false
    /// results rather than throwing.
    /// </summary>
    public void Dispose()
    {
        Reset();
    }
}
