/*
 * Classifies the current selection in a server project's translation document list into sets and
 * flags that other code reads through the boolean and count properties. OnSelectionChanged first
 * calls Reset and then walks the logically selected items. Languages and folders are kept as view
 * models. Documents and divisions, or grouped document rows, are sorted by GUID into category
 * sets. The physically selected items decide the single-selection flags and the package ids. All
 * properties reflect the last OnSelectionChanged or Reset, and RefreshSelectedItems and the
 * embedded-document check read that same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.TranslationsTab;

namespace RentaZo.Project;

internal class ServerTranslationDocumentSelectionManager
{
    private readonly ServerTranslationDocumentsViewModel documentsViewModel;

    private readonly ServerProjectDocument projectDocument;

    private List<ServerTranslationLangViewModel> selectedLanguageViewModels;

    private List<ServerTranslationFolderViewModel> selectedFolderViewModels;

    private List<ServerTranslationItemViewModelBase> selectedDocumentOrDivisionViewModels;

    /// <summary>
    /// One entry per selected document or division in the flat view, or one per DocInfo inside each
    /// selected grouped row.
    /// </summary>
    private List<SelectedServerTranslationItem> selectedDocumentsOrDivisions;

    /// <summary>
    /// Holds TranslatableItemId values in the flat view and DocumentGuid values in the grouped
    /// view; the category sets below use the same key for the same view.
    /// </summary>
    private HashSet<Guid> selectedDocumentOrDivisionGuids;

    private HashSet<HierarchicalListViewFolderIdentifier> selectedDocumentsParentFolderIdentifiers;

    /// <summary>
    /// Documents whose DocInfo has no skeleton (HasSkeleton is false).
    /// </summary>
    private HashSet<Guid> abstractDocs;

    private HashSet<Guid> docsWithDivs;

    private HashSet<Guid> docsWithoutDivs;

    private HashSet<Guid> docDivs;

    private HashSet<Guid> sdlDocs;

    private HashSet<Guid> tippDocs;

    private HashSet<Guid> transitDocs;

    private HashSet<Guid> embeddedDocs;

    private HashSet<Guid> imageDocs;

    private HashSet<Guid> embeddedImageDocs;

    /// <summary>
    /// Entries are "documentGuid-divisionGuid" strings, added only in the flat view when a document
    /// and one of its divisions are both selected.
    /// </summary>
    private HashSet<string> docsWithTheirChildDivisions;

    /// <summary>
    /// Items whose view model has children; in the grouped view every DocInfo of a row with
    /// children is added.
    /// </summary>
    private HashSet<Guid> parentDocs;

    private HashSet<Guid> docsImportedFromPackage;

    /// <summary>
    /// These four flags can only become true while a document, grouped document or division is
    /// being classified, and only when exactly one item is physically selected.
    /// </summary>
    private bool singlePhysicallySelectedLanguage;

    private bool singlePhysicallySelectedFolder;

    private bool singlePhysicallySelectedPackage;

    private bool singlePhysicallySelectedDocument;

    public IReadOnlyCollection<Guid> SelectedPackageIds { get; private set; } = Array.Empty<Guid>();


    public bool SelectionContainsDocsImportedFromPackage => docsImportedFromPackage.Count > 0;

    public bool SelectionContainsAbstractDocs => abstractDocs.Count > 0;

    public bool SelectionContainsDocsWithDivs => docsWithDivs.Count > 0;

    public bool SelectionContainsDocsWithoutDivs => docsWithoutDivs.Count > 0;

    public bool SelectionContainsDocDivs => docDivs.Count > 0;

    public bool SelectionContainsSDLDocs => sdlDocs.Count > 0;

    public bool SelectionContainsTIPPDocs => tippDocs.Count > 0;

    public bool SelectionContainsTransitDocs => transitDocs.Count > 0;

    public bool SelectionContainsEmbeddedDocs => embeddedDocs.Count > 0;

    public bool SelectionContainsImageDocs => imageDocs.Count > 0;

    public bool SelectionContainsEmbeddedImageDocs => embeddedImageDocs.Count > 0;

    public bool SelectionContainsDocsWithTheirChildDivisions => docsWithTheirChildDivisions.Count > 0;

    /// <summary>
    /// The selected GUID set receives every id that parentDocs receives, so equal counts mean every
    /// selected item is a parent; an empty selection gives 0 == 0 and so true.
    /// </summary>
    public bool SelectionContainsParentDocsOnly => parentDocs.Count == selectedDocumentOrDivisionGuids.Count;

    /// <summary>
    /// Compares counts, not identities: selected non-division entries against project documents in
    /// the current target language, or all documents when CurrentTargetLangCode is null; e.g. 3
    /// "de" and 2 "fr" documents with "de" current needs 3 selected non-division entries.
    /// </summary>
    public bool AllItemsAreSelected =>
        selectedDocumentsOrDivisions.Count((SelectedServerTranslationItem d) => !d.IsDocumentDivision) ==
        projectDocument.ServerProjectDetailedInfo.Documents.Count((ServerProjectTranslationDocInfo2 d) =>
            projectDocument.CurrentTargetLangCode == null || d.TargetLangCode == projectDocument.CurrentTargetLangCode);

    public List<ServerTranslationLangViewModel> SelectedLanguageViewModels => selectedLanguageViewModels;

    public List<ServerTranslationFolderViewModel> SelectedFolderViewModels => selectedFolderViewModels;

    public List<SelectedServerTranslationItem> SelectedDocumentsOrDivisions => selectedDocumentsOrDivisions;

    /// <summary>
    /// ToList builds a new list on each read, so callers cannot change the internal set.
    /// </summary>
    public List<Guid> SelectedDocumentOrDivisionGuids =>
        selectedDocumentOrDivisionGuids.ToList();

    /// <summary>
    /// The first entry follows the order of LogicallySelectedItems; null when nothing is selected.
    /// </summary>
    public SelectedServerTranslationItem SelectedDocumentOrDivision =>
        (selectedDocumentsOrDivisions.Count == 0) ? null : selectedDocumentsOrDivisions[0];

    public ServerTranslationItemViewModelBase PhisicallySelectedItem
    {
        get
        {
            // True only when exactly one item is physically selected, so First() has an element to
            // return.
            if (singlePhysicallySelectedLanguage || singlePhysicallySelectedFolder || singlePhysicallySelectedPackage ||
                singlePhysicallySelectedDocument)
            {
                return documentsViewModel.SelectedItems.First() as ServerTranslationItemViewModelBase;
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

    public bool OnlyPackagesAreSelected { get; private set; }

    public ServerTranslationDocumentSelectionManager(ServerTranslationDocumentsViewModel documentsViewModel, ServerProjectDocument projectDocument)
    {
        this.projectDocument = projectDocument;
        this.documentsViewModel = documentsViewModel;
        // Reset runs here so that every collection is non-null before the first
        // OnSelectionChanged; otherwise the Count-based properties would throw.
        Reset();
    }

    public void OnSelectionChanged()
    {
        Reset();
        // Birth ids of every project document, built once per call and used in the flat view to
        // test whether a selected document's parent exists in the project.
        var projectDocumentBirthIds = new HashSet<Guid>(projectDocument.ServerProjectDetailedInfo.Documents.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.StaticInfo.BirthId));
        foreach (ServerTranslationItemViewModelBase selectedItem in documentsViewModel.LogicallySelectedItems)
        {
            if (selectedItem.NodeType == NodeTypeEnum.Language)
            {
                selectedLanguageViewModels.Add(selectedItem as ServerTranslationLangViewModel);
                continue;
            }

            if (selectedItem.NodeType == NodeTypeEnum.Folder)
            {
                selectedFolderViewModels.Add(selectedItem as ServerTranslationFolderViewModel);
                continue;
            }

            // Node types other than language, folder, document, grouped document and division are
            // skipped here; package information comes only from SelectedPackageCollector at the
            // end.
            if (selectedItem.NodeType != NodeTypeEnum.Doc && selectedItem.NodeType != NodeTypeEnum.DocGrouped && selectedItem.NodeType != NodeTypeEnum.DocDivision)
            {
                continue;
            }

            // In the flat view each selected item is one document or division view model; a
            // division is read through the same document view model type and then cast for its
            // DivisionInfo.
            if (!documentsViewModel.CurrentViewIsGrouped)
            {
                var viewModel = selectedItem as ServerTranslationDocViewModel;
                // Division entries also carry the division info and the item's lock state; plain
                // document entries carry only name and DocInfo.
                var item = ((selectedItem.NodeType != NodeTypeEnum.DocDivision) ? new SelectedServerTranslationItem(selectedItem.Name, viewModel.DocInfo) : new SelectedServerTranslationItem(selectedItem.Name, viewModel.DocInfo, (viewModel as ServerTranslationDocDivisionViewModel).DivisionInfo, selectedItem.IsLocked));
                Guid value = (selectedItem as ITranslatableItem).TranslatableItemId;
                if (!viewModel.DocInfo.HasSkeleton)
                {
                    abstractDocs.Add(value);
                }

                // For a selected document, each of its divisions already recorded in docDivs
                // yields a pair key built from DocumentGuid and DivisionGuid.
                if (!viewModel.IsDocumentDivision && viewModel.DocInfo.Divisions != null)
                {
                    docsWithDivs.Add(value);
                    foreach (var division in viewModel.DocInfo.Divisions)
                    {
                        if (docDivs.Contains(division.DivisionGuid))
                        {
                            docsWithTheirChildDivisions.Add($"{viewModel.DocInfo.DocumentGuid}-{division.DivisionGuid}");
                        }
                    }
                }

                // For a selected division, the pair key is added when its document's DocumentGuid
                // is already in docsWithDivs, which covers a division visited after its document.
                if (viewModel.IsDocumentDivision)
                {
                    docDivs.Add(value);
                    if (docsWithDivs.Contains(viewModel.DocInfo.DocumentGuid))
                    {
                        docsWithTheirChildDivisions.Add($"{viewModel.DocInfo.DocumentGuid}-{value}");
                    }
                }

                // The test reads DocInfo.Divisions, so a division entry is classified by the
                // divisions list of the DocInfo it carries.
                if (viewModel.DocInfo.Divisions == null)
                {
                    docsWithoutDivs.Add(value);
                }

                if (viewModel.DocInfo.IsSDLPackageDocument)
                {
                    sdlDocs.Add(value);
                }

                if (viewModel.DocInfo.IsTIPPPackageDocument)
                {
                    tippDocs.Add(value);
                }

                if (viewModel.DocInfo.IsTransitDocument)
                {
                    transitDocs.Add(value);
                }

                // Guid.Empty marks a document with no parent, so it is excluded before the lookup;
                // the parent must also exist in this project for the item to count as embedded.
                var parentDocumentBirthId = viewModel.DocInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId;
                if (!parentDocumentBirthId.Equals(Guid.Empty) && projectDocumentBirthIds.Contains(viewModel.DocInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId))
                {
                    embeddedDocs.Add(value);
                    if (viewModel.DocInfo.IsImage)
                    {
                        embeddedImageDocs.Add(value);
                    }
                }

                if (viewModel.DocInfo.IsImage)
                {
                    imageDocs.Add(value);
                }

                // A document counts as a parent when its view model currently has children,
                // whatever their node type.
                if (viewModel.GetChildrenList().Count > 0)
                {
                    parentDocs.Add(value);
                }

                if (viewModel.DocInfo.PackageId.HasValue)
                {
                    docsImportedFromPackage.Add(value);
                }

                // The flags depend on the single physically selected item, not on the logical item
                // being processed; any node type other than language, folder or package counts as
                // a document.
                if (documentsViewModel.IsSelectedItemsCountEqualsToOne)
                {
                    var firstSelectedItem = documentsViewModel.SelectedItems.First();
                    if (firstSelectedItem.NodeType == NodeTypeEnum.Language)
                    {
                        singlePhysicallySelectedLanguage = true;
                    }
                    else if (firstSelectedItem.NodeType == NodeTypeEnum.Folder)
                    {
                        singlePhysicallySelectedFolder = true;
                    }
                    else if (firstSelectedItem.NodeType == NodeTypeEnum.PackageDocument)
                    {
                        singlePhysicallySelectedPackage = true;
                    }
                    else
                    {
                        singlePhysicallySelectedDocument = true;
                    }
                }

                // The view model is kept for RefreshSelectedItems, and the parent folder
                // identifiers go into a hash set, so documents sharing a folder count once in
                // SelectedDocumentsParentFolderCount.
                selectedDocumentOrDivisionViewModels.Add(viewModel);
                selectedDocumentsOrDivisions.Add(item);
                selectedDocumentOrDivisionGuids.Add(value);
                if (viewModel.ParentFolderIdentifier != null)
                {
                    selectedDocumentsParentFolderIdentifiers.Add(viewModel.ParentFolderIdentifier);
                }
            }
            else
            {
                // A grouped row can stand for several DocInfos, and each is classified by its
                // DocumentGuid; divisions are not tracked here, so docDivs and
                // docsWithTheirChildDivisions stay empty for grouped rows.
                var groupedViewModel = selectedItem as ServerGroupedTranslationDocViewModel;
                foreach (var docInfo in groupedViewModel.DocInfos)
                {
                    if (!docInfo.HasSkeleton)
                    {
                        abstractDocs.Add(docInfo.DocumentGuid);
                    }

                    if (docInfo.Divisions != null)
                    {
                        docsWithDivs.Add(docInfo.DocumentGuid);
                    }

                    if (docInfo.Divisions == null)
                    {
                        docsWithoutDivs.Add(docInfo.DocumentGuid);
                    }

                    if (docInfo.IsSDLPackageDocument)
                    {
                        sdlDocs.Add(docInfo.DocumentGuid);
                    }

                    if (docInfo.IsTIPPPackageDocument)
                    {
                        tippDocs.Add(docInfo.DocumentGuid);
                    }

                    if (docInfo.IsTransitDocument)
                    {
                        transitDocs.Add(docInfo.DocumentGuid);
                    }

                    // The grouped view uses IsEmbeddedDocument on the project's document list
                    // instead of the birth-id set built above.
                    if (projectDocument.ServerProjectDetailedInfo.Documents.IsEmbeddedDocument(docInfo))
                    {
                        embeddedDocs.Add(docInfo.DocumentGuid);
                        if (docInfo.IsImage)
                        {
                            embeddedImageDocs.Add(docInfo.DocumentGuid);
                        }
                    }

                    if (docInfo.IsImage)
                    {
                        imageDocs.Add(docInfo.DocumentGuid);
                    }

                    // The children test is made once for the row, so either all of its DocInfos
                    // are parents or none are.
                    if (groupedViewModel.GetChildrenList().Count > 0)
                    {
                        parentDocs.Add(docInfo.DocumentGuid);
                    }

                    if (docInfo.PackageId.HasValue)
                    {
                        docsImportedFromPackage.Add(docInfo.DocumentGuid);
                    }

                    // Grouped entries carry no division info or lock state.
                    selectedDocumentsOrDivisions.Add(new SelectedServerTranslationItem(docInfo.Name, docInfo));
                    selectedDocumentOrDivisionGuids.Add(docInfo.DocumentGuid);
                }

                if (documentsViewModel.IsSelectedItemsCountEqualsToOne)
                {
                    var firstSelectedItem = documentsViewModel.SelectedItems.First();
                    if (firstSelectedItem.NodeType == NodeTypeEnum.Language)
                    {
                        singlePhysicallySelectedLanguage = true;
                    }
                    else if (firstSelectedItem.NodeType == NodeTypeEnum.Folder)
                    {
                        singlePhysicallySelectedFolder = true;
                    }
                    else if (firstSelectedItem.NodeType == NodeTypeEnum.PackageDocument)
                    {
                        singlePhysicallySelectedPackage = true;
                    }
                    else
                    {
                        // A single grouped row counts as one selected document only when it holds
                        // exactly one DocInfo; a row with several leaves every flag false.
                        singlePhysicallySelectedDocument = (firstSelectedItem as ServerGroupedTranslationDocViewModel).DocInfos.Count == 1;
                    }
                }

                // Only one view model is kept per grouped row, even though several entries were
                // added to the selected lists.
                selectedDocumentOrDivisionViewModels.Add(groupedViewModel);
                if (groupedViewModel.ParentFolderIdentifier != null)
                {
                    selectedDocumentsParentFolderIdentifiers.Add(groupedViewModel.ParentFolderIdentifier);
                }
            }
        }

        // Package ids and the packages-only flag are taken from the physical selection, separately
        // from the logical walk above.
        var selectedPackageCollectorResult = new SelectedPackageCollector().Collect(documentsViewModel.SelectedItems);
        OnlyPackagesAreSelected = selectedPackageCollectorResult.OnlyPackagesAreSelected;
        SelectedPackageIds = selectedPackageCollectorResult.SelectedPackageIds;
    }

    /// <summary>
    /// New collection instances replace the old ones, so lists previously returned by the
    /// SelectedLanguageViewModels, SelectedFolderViewModels or SelectedDocumentsOrDivisions
    /// properties keep their old contents.
    /// </summary>
    public void Reset()
    {
        selectedLanguageViewModels = new List<ServerTranslationLangViewModel>();
        selectedFolderViewModels = new List<ServerTranslationFolderViewModel>();
        selectedDocumentOrDivisionViewModels = new List<ServerTranslationItemViewModelBase>();
        selectedDocumentsOrDivisions = new List<SelectedServerTranslationItem>();
        selectedDocumentOrDivisionGuids = new HashSet<Guid>();
        selectedDocumentsParentFolderIdentifiers = new HashSet<HierarchicalListViewFolderIdentifier>();
        abstractDocs =new HashSet<Guid>();
        docsWithDivs =new HashSet<Guid>();
        docsWithoutDivs = new HashSet<Guid>();
        docDivs = new HashSet<Guid>();
        sdlDocs = new HashSet<Guid>();
        tippDocs = new HashSet<Guid>();
        transitDocs = new HashSet<Guid>();
        embeddedDocs = new HashSet<Guid>();
        imageDocs = new HashSet<Guid>();
        embeddedImageDocs = new HashSet<Guid>();
        docsWithTheirChildDivisions = new HashSet<string>();
        parentDocs = new HashSet<Guid>();
        docsImportedFromPackage = new HashSet<Guid>();
        singlePhysicallySelectedLanguage = false;
        singlePhysicallySelectedFolder = false;
        singlePhysicallySelectedPackage = false;
        singlePhysicallySelectedDocument = false;
        OnlyPackagesAreSelected = false;
        SelectedPackageIds = Array.Empty<Guid>();
    }

    public void RefreshSelectedItems()
    {
        // Refreshes each recorded document, division or grouped-row view model; languages and
        // folders are not refreshed.
        selectedDocumentOrDivisionViewModels.ForEach(delegate(ServerTranslationItemViewModelBase i)
        {
            i.Refresh();
        });
    }

    /// <summary>
    /// Returns true when there are no embedded documents, or when every selected embedded
    /// document's parent is selected and every such parent has all of its embedded children
    /// selected; e.g. parent P with 3 children in the project gives false with P plus 2 children
    /// selected and true with P plus all 3.
    /// </summary>
    public bool IsSendTranslationToSourceAvailableForCCConnectedProject()
    {
        if (embeddedDocs.Count == 0)
        {
            return true;
        }

        // Embedded documents are selected but no parent is, so no embedded document can have its
        // parent selected.
        if (embeddedDocs.Count > 0 && parentDocs.Count == 0)
        {
            return false;
        }

        var dictionary = new Dictionary<Guid, int>();
        foreach (var embeddedDocGuid in embeddedDocs)
        {
            // First throws InvalidOperationException when no project document matches, so each
            // embedded GUID must be a DocumentGuid in the project, and its parent must be found by
            // birth id.
            var docInfo = projectDocument.ServerProjectDetailedInfo.Documents.First((ServerProjectTranslationDocInfo2 doc) => doc.DocumentGuid == embeddedDocGuid);
            var serverProjectTranslationDocInfo = projectDocument.ServerProjectDetailedInfo.Documents.First((ServerProjectTranslationDocInfo2 doc) => doc.DocumentInfo.StaticInfo.BirthId == docInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId);
            if (!parentDocs.Contains(serverProjectTranslationDocInfo.DocumentGuid))
            {
                return false;
            }

            // Counts the selected embedded children per parent birth id.
            if (!dictionary.ContainsKey(serverProjectTranslationDocInfo.DocumentInfo.StaticInfo.BirthId))
            {
                dictionary.Add(serverProjectTranslationDocInfo.DocumentInfo.StaticInfo.BirthId, 0);
            }

            dictionary[serverProjectTranslationDocInfo.DocumentInfo.StaticInfo.BirthId]++;
        }

        foreach (var birthIdOfParentsWithSelectedChildren in dictionary)
        {
            // Counts every project document whose parent is this birth id, with no filter on
            // target language; the selected child count must equal it exactly.
            var num = projectDocument.ServerProjectDetailedInfo.Documents.Count((ServerProjectTranslationDocInfo2 doc) => doc.DocumentInfo.StaticInfo.ParentDocumentBirthId.Equals(birthIdOfParentsWithSelectedChildren.Key));
            if (birthIdOfParentsWithSelectedChildren.Value != num)
            {
                return false;
            }
        }

        return true;
    }
}
