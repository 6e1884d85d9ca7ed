/*
 * Presents one server-project document, or a row-range division of one, as a row in a hierarchical
 * translations list. The model is cast to ServerProjectTranslationDocInfo2 through DocInfo, and
 * from it the class builds cell text, status images, tooltips and sort and filter keys. Sizes and
 * progress add the document's own statistics to the totals of its child items that are not
 * ServerTranslationDocDivisionViewModel, and those children are added up recursively through their
 * own members. Assignment combobox setters go through setUserAssignment, which may ask the user to
 * confirm and then replaces or edits the role's entry in DocInfo.Assignments.
 * OnAssignmentOrDeadlineChanged then raises the dependent change notices and marks the project
 * document as changed. Deadline getters use the document's own deadline first and then fall back
 * to the subvendor task deadline, and the assignment commands are built once in each constructor
 * after the fields are set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Languages;
using System.Windows.Media.Imaging;

namespace RentaZo.Project
{
    /// <summary>
    /// Backs both whole documents and divisions. The Sortable*, Filterable* and Size* members
    /// supply the values that ITranslatableItem consumers sort, filter and measure by.
    /// </summary>
    internal class ServerTranslationDocViewModel : ServerTranslationItemViewModelBase, ITranslatableItem
    {
        /// <summary>
        /// Source of project-wide data (package details, project users, user group map, the
        /// originally loaded documents), the server URL, the parent form used for dialogs, and the
        /// target of SetChangedFlag after any assignment or deadline edit.
        /// </summary>
        protected readonly ServerProjectDocument projectDocument;
        /// <summary>
        /// Receives HandleAssign when an assignment button command runs and HandleAddPeople when
        /// the "add new" combobox item is picked.
        /// </summary>
        protected readonly IServerTranslationDocCommandHandler commandHandler;
        #region Public properties
        /// <summary>
        /// CanExecute is true only when the translator cell shows a mixed value. The predicate is
        /// built in initializeCommands.
        /// </summary>
        public RelayCommand TranslatorAssignmentButtonClickCommand { get; private set; }
        public RelayCommand Reviewer1AssignmentButtonClickCommand { get; private set; }
        public RelayCommand Reviewer2AssignmentButtonClickCommand { get; private set; }
        #endregion Public properties

        #region Constructor
        /// <summary>
        /// Whole-document constructor. The node type is Image when docInfo.IsImage is set and
        /// Document otherwise, and the extension comes from the source file path. Fields are
        /// assigned before InitPackageName and initializeCommands because the first reads
        /// projectDocument and the second captures predicates that read DocInfo and commandHandler.
        /// </summary>
        public ServerTranslationDocViewModel(ServerProjectTranslationDocInfo2 docInfo, bool showFullPath,
            ServerProjectDocument projectDocument, IServerTranslationDocCommandHandler commandHandler)
            : base(docInfo.DisplayName, docInfo.QualifiedName,
            showFullPath, docInfo.IsImage ? NodeTypeEnum.Image : NodeTypeEnum.Document,
            docInfo, TranslationsTabViewModelHelper.GetExtension(docInfo.SourceFilePath))
        {
            this.projectDocument = projectDocument;
            this.commandHandler = commandHandler;
            this.InitPackageName();
            initializeCommands();
        }

        /// <summary>
        /// Division constructor. The name shows the row range 1-based: FirstRowIndex 0 and
        /// LastRowIndex 49 give "Report 1 - 50". The model passed to the base is divisionInfo, so
        /// DocInfo here is whatever the as-cast of that object yields, and no extension is given.
        /// </summary>
        public ServerTranslationDocViewModel(ServerProjectTranslationDocInfo2 docInfo, bool showFullPath,
            DocDivisionInfo2 divisionInfo, ServerProjectDocument projectDocument, IServerTranslationDocCommandHandler commandHandler)
            : base(string.Format("{0} {1} - {2}", docInfo.DisplayName, divisionInfo.DynamicInfo.FirstRowIndex + 1, divisionInfo.DynamicInfo.LastRowIndex + 1),
            string.Format("{0} {1} - {2}", docInfo.QualifiedName, divisionInfo.DynamicInfo.FirstRowIndex + 1, divisionInfo.DynamicInfo.LastRowIndex + 1),
            showFullPath, NodeTypeEnum.Division, divisionInfo, string.Empty)
        {
            this.projectDocument = projectDocument;
            this.commandHandler = commandHandler;
            this.InitPackageName();
            initializeCommands();
        }

        /// <summary>
        /// Looks up the package whose PackageId matches the document's and copies its name. The
        /// first matching package wins. With no package id, or a null DocInfo thanks to the
        /// null-conditional read, or no match, PackageName keeps whatever the base class set.
        /// </summary>
        private void InitPackageName()
        {
            Guid? packageId = this.DocInfo?.PackageId;
            if (packageId != null)
            {
                var documentPackage =
                    this.projectDocument.ServerProjectDetailedInfo.PackageDetails.FirstOrDefault(package =>
                        package.PackageId == this.DocInfo.PackageId);
                if ( documentPackage != null)
                {
                    this.PackageName = documentPackage.PackageName;
                }
            }
        }
        #endregion

        #region Public but internal properties ViewModel model
        /// <summary>
        /// Identity used by ITranslatableItem consumers: the document guid, not the qualified name.
        /// </summary>
        public virtual Guid TranslatableItemId { get { return this.DocInfo.DocumentGuid; } }

        /// <summary>
        /// The ViewModel's model object is a doc info object
        /// </summary>
        public virtual ServerProjectTranslationDocInfo2 DocInfo { get { return this.model as ServerProjectTranslationDocInfo2; } }
        /// <summary>
        /// Overridable flag that IsDocument and the three command predicates read to exclude
        /// divisions. It is false for this class itself.
        /// </summary>
        public virtual bool IsDocumentDivision { get { return false; } }

        /// <summary>
        /// Returns the full path to the doc, or to a virtual image.
        /// </summary>
        public override string FullPath
        {
            get
            {
                // Resolved from the original file in the static document info through the helper,
                // which may yield a virtual image path.
                return TranslationsTabViewModelHelper.GetFullPath(this.DocInfo.DocumentInfo.StaticInfo.OriginalFile);
            }
        }

        /// <summary>
        /// Set once ParentFolderIdentifier has been computed. From then on the cached value,
        /// including null, is returned without walking the parents again. Nothing in this class
        /// clears it.
        /// </summary>
        protected bool parentFolderIdentifierIsCalculated;
        /// <summary>
        /// Cached result of the upward walk in ParentFolderIdentifier. It is null when no folder
        /// ancestor was found.
        /// </summary>
        protected HierarchicalListViewFolderIdentifier parentFolderIdentifier;

        /// <summary>
        /// Walks up the parent chain and returns the identifier of the nearest Folder ancestor. The
        /// walk stops with null at a Root or DeletedDirectory node, or when a parent is not a
        /// ServerTranslationItemViewModelBase. For example, an embedded document under a document
        /// inside folder F yields F's identifier.
        /// </summary>
        public HierarchicalListViewFolderIdentifier ParentFolderIdentifier
        {
            get
            {
                if (this.parentFolderIdentifierIsCalculated)
                {
                    return this.parentFolderIdentifier;
                }

                // Reset before the walk so that a chain without any folder caches null rather than
                // an earlier value.
                this.parentFolderIdentifier = null;
                ServerTranslationItemViewModelBase current = this.parent as ServerTranslationItemViewModelBase;
                while (current != null)
                {
                    // A Folder node ends the walk successfully. The cast to
                    // ServerTranslationFolderViewModel assumes every Folder node is of that type.
                    if (current.NodeType == NodeTypeEnum.Folder)
                    {
                        this.parentFolderIdentifier = (current as ServerTranslationFolderViewModel).FolderIdentifier;
                        break;
                    }
                    // Root and DeletedDirectory end the walk without a folder, so documents
                    // directly under them report null.
                    if (current.NodeType == NodeTypeEnum.Root || current.NodeType == NodeTypeEnum.DeletedDirectory)
                    {
                        break;
                    }
                    // Intermediate ancestors are stepped through as ServerTranslationDocViewModel,
                    // reading their parent field, so every non-folder, non-root ancestor on the
                    // chain is expected to be a document view model (for example a document that
                    // embeds this one).
                    current = (current as ServerTranslationDocViewModel).parent as ServerTranslationItemViewModelBase;
                }
                // The flag is set whatever the outcome, so later reads skip the walk even when the
                // answer was null.
                this.parentFolderIdentifierIsCalculated = true;

                return this.parentFolderIdentifier;
            }
        }

        /// <summary>
        /// All documents bind this value to detect changes - if the value is a fixed one, there is no need for changing it and observing it.
        /// </summary>
        public override bool BindDocumentStatusColumn { get { return true; } }

        /// <summary>
        /// All documents bind this value to detect changes - if the value is a fixed one, there is no need for changing it and observing it.
        /// </summary>
        public override bool BindWorkflowStatusColumn { get { return true; } }

        /// <summary>
        /// All documents bind this value to detect changes - if the value is a fixed one, there is no need for changing it and observing it.
        /// </summary>
        public override bool BindVersionColumn { get { return true; } }

        /// <summary>
        /// All documents bind this value to detect changes - if the value is a fixed one, there is no need for changing it and observing it.
        /// </summary>
        public override bool BindDocumentSizeColumn { get { return true; } }

        /// <summary>
        /// All documents bind this value to detect changes - if the value is a fixed one, there is no need for changing it and observing it.
        /// </summary>
        public override bool BindDocumentLanguageColumn { get { return true; } }

        /// <summary>
        /// All documents bind this value to detect changes - if the value is a fixed one, there is no need for changing it and observing it.
        /// </summary>
        public override bool BindProgressColumn { get { return true; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindTranslatorAssignmentStatusColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Translator) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindTranslatorColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Translator) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindTranslatorDeadlineColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Translator) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindReviewer1AssignmentStatusColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Reviewer1) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindReviewer1Column { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Reviewer1) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindReviewer1DeadlineColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Reviewer1) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindReviewer2AssignmentStatusColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Reviewer2) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindReviewer2Column { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Reviewer2) && this.DocInfo.Divisions == null; } }

        /// <summary>
        /// Depends on roles that are available; other values do not change.
        /// </summary>
        public override bool BindReviewer2DeadlineColumn { get { return this.DocInfo.IsRoleAvailableForAssignment(DocumentUserRoles.Reviewer2) && this.DocInfo.Divisions == null; } }

        public override bool BindHandoffRoleColumn { get { return this.DocInfo.WorkflowInfo.HandoffRole != 127; } }

        /// <summary>
        /// The delivery deadline column is bound only when the workflow carries a handoff deadline.
        /// Otherwise the cell stays fixed and empty.
        /// </summary>
        public override bool BindDeliveryDeadlineColumn { get { return this.DocInfo.WorkflowInfo.HandoffDeadline != null; } }
        #endregion

        #region View bindings
        /// <summary>
        /// Document language cell
        /// </summary>
        public string DocumentLanguage { get { return DocInfo.TargetLangCode; } }

        /// <summary>
        /// Document status cell - image
        /// </summary>
        public virtual BitmapImage DocumentStatusImage
        {
            // The load call runs before each lookup so that the shared image table exists the
            // first time any row asks for it. The image is then picked by the document's
            // TranslationStatus code.
            get
            {
                TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();

                return TranslationsTabViewModelHelper.DocumentStatusImages[DocInfo.TranslationStatus];
            }
        }

        /// <summary>
        /// Sharing status cell - image
        /// </summary>
        public virtual BitmapImage WorkflowStatusImage
        {
            // Same pattern as DocumentStatusImage, but keyed by WorkflowStatus in the workflow
            // image table.
            get
            {
                TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();

                return TranslationsTabViewModelHelper.WorkflowStatusImages[DocInfo.WorkflowStatus];
            }
        }

        /// <summary>
        /// Version cell
        /// </summary>
        public string Version
        {
            get
            {
                // A MajorVersion of -1 shows the localized "no version" text. Otherwise the text
                // is major.minor, so MajorVersion 3 and MinorVersion 12 give "3.12".
                if (this.DocInfo.MajorVersion == -1)
                {
                    return RentaZoResourceManager.Instance.GetTrickyString("DocumentVersion.NoVersion");
                }
                return string.Format("{0}.{1}", this.DocInfo.MajorVersion, this.DocInfo.MinorVersion);
            }
        }

        /// <summary>
        /// Size cell
        /// </summary>
        public override string DocumentSize
        {
            // Picks one unit from the user's settings: segments, words, or characters as the
            // fallthrough case, each plain or weighted. When embedded documents exist, the text is
            // "own + children"; otherwise it is the document's own count only.
            get
            {
                // Filters out the embedded documents
                if (this.HasItems && (this.DocInfo.Divisions == null || this.Items.Count > this.DocInfo.Divisions.Length))
                {
                    // Segment mode with embedded documents: own SegmentsAll plus the recursive
                    // SegmentNumber of each non-division child. For example, 120 own segments and
                    // children of 30 and 15 give "120 + 45".
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
                    {
                        return string.Format("{0} + {1}", this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll,
                            this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(
                                i => (i as ServerTranslationItemViewModelBase).SegmentNumber));
                    }
                    // Word mode. The weighted branch below is taken when the user enabled weighted
                    // counts, and the raw WordsAll branch is taken otherwise.
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
                    {
                        // Each half of the weighted text falls back to "?" on its own: the
                        // document part when its analyzed counts are unavailable, and the children
                        // part when any child reports a missing weighted value. Format "0" rounds
                        // to a whole number, so 1234.6 shows as "1235".
                        if (UserApplicationData.Instance.UseWeightedCounts)
                        {
                            // Children's weighted counts are added up through SumWeightedCounts
                            // over the non-division children only, so divisions never add to the
                            // "+" part.
                            WeightedCountsAccumulator childrensWeightedCounts =
                                this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel))
                                    .Select(i => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
                            return string.Format("{0} + {1}",
                                this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                    ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words).ToString("0")
                                    : "?",
                                childrensWeightedCounts.HasMissingValue
                                    ? "?"
                                    : ((float)childrensWeightedCounts.WeightedWords).ToString("0"));
                        }
                        // Unweighted words: own WordsAll plus the recursive WordNumber of the
                        // non-division children.
                        return string.Format("{0} + {1}", this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll,
                            this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(
                                i => (i as ServerTranslationItemViewModelBase).WordNumber));
                    }
                    // Has char count
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        // Character mode with weighted counts. It mirrors the weighted word branch
                        // but reads Chars and WeightedChars.
                        WeightedCountsAccumulator childrensWeightedCounts =
                            this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel))
                                .Select(i => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
                        return string.Format("{0} + {1}",
                            this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars).ToString("0")
                                : "?",
                            childrensWeightedCounts.HasMissingValue
                                ? "?"
                                : ((float)childrensWeightedCounts.WeightedChars).ToString("0"));
                    }
                    // Unweighted characters: own CharsAll plus the recursive CharacterNumber of
                    // the non-division children.
                    return string.Format("{0} + {1}", this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll,
                        this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(
                            i => (i as ServerTranslationItemViewModelBase).CharacterNumber));
                }
                else
                {
                    // No embedded documents, so only the document's own figure is shown, with no
                    // "+" part.
                    if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
                    {
                        return this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll.ToString();
                    }
                    else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
                    {
                        // Weighted words for the document alone. "?" appears when the analysis has
                        // no counts available.
                        if (UserApplicationData.Instance.UseWeightedCounts)
                        {
                            return this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words).ToString("0")
                                : "?";
                        }
                        // Raw word count from the segment statistics.
                        return this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll.ToString();
                    }
                    else // DisplayCharCount
                    {
                        // Weighted characters for the document alone, with the same "?" fallback.
                        if (UserApplicationData.Instance.UseWeightedCounts)
                        {
                            return this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars).ToString("0")
                                : "?";
                        }
                        // Raw character count from the segment statistics.
                        return this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Translation assignment cell - image. The image depicts the assignment status related to translation.
        /// </summary>
        public virtual BitmapImage TranslatorAssignmentStatusImage { get { return getDocumentAssignmentStatusImage(DocumentUserRoles.Translator); } }

        /// <summary>
        /// Translation assignment cell - text. The name of the assigned person is displayed in the combo box.
        /// The name is only displayed if the user is assigned to the translator role. Otherwise nothing is displayed in the cell.
        /// </summary>
        public virtual string TranslatorName { get { return this.DocInfo.TranslatorName; } }

        /// <summary>
        /// Translation assignment cell - Translator option of the combobox
        /// </summary>
        public virtual AssignableServerUser Translator
        {
            // Returns the combobox item for the current translator. It is the empty item when the
            // role is with a subvendor, unassigned, or holds the mixed-value guid.
            get { return getAssignableUserComboboxItem(DocumentUserRoles.Translator); }
            // The current TranslatorId is passed as the old user so that setUserAssignment can
            // tell a new assignment from a change of user.
            set { setUserAssignment(DocumentUserRoles.Translator, this.DocInfo.TranslatorId, value); }
        }

        /// <summary>
        /// Translation assignment cell. Disabled if there is no real document, but a combination of docs, which does not belong to one manager.
        /// Specific document options are disabled if the assignment status for that role is not None and is not partial either.
        /// </summary>
        public virtual LowCostComboboxModesEnum TranslatorAssignmentMode { get { return this.getDocumentAssignmentComboboxMode(DocumentUserRoles.Translator); } }

        /// <summary>
        /// The translator deadline cannot be edited when the subvendor-project rule disables it,
        /// when no translator is assigned (null id), or when the row is locked.
        /// </summary>
        public virtual bool TranslatorDeadlineIsDisabled { get { return this.getDeadlineIsDisabledInSVProject(DocumentUserRoles.Translator) || (this.DocInfo.TranslatorId == null || this.IsLocked); } }

        /// <summary>
        /// Translator deadline cell
        /// </summary>
        public virtual DateTime? TranslatorDeadline
        {
            // In a project created from a handoff package, only the document's own deadline is
            // shown, and it may be null. Otherwise the document deadline wins, and the subvendor
            // translator task deadline, converted to local time, is used only when the document
            // has none. With neither, the result is null.
            get
            {
                if (projectDocument.ServerProjectInfo.CreatedFromHandoffPackage)
                {
                    return this.DocInfo.TranslatorDeadline;
                }
                if (this.DocInfo.TranslatorDeadline != null)
                {
                    return this.DocInfo.TranslatorDeadline;
                }
                return this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Translator] == null ? null : (DateTime?)this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Translator].Deadline.AsLocalDateTime();
            }

            set
            {
                // A cleared date from the picker is ignored. A null deadline is never
                // written. The setter raises change notices and marks the document changed only
                // when the value actually differs.
                if (value.HasValue && this.DocInfo.Assignments[DocumentUserRoles.Translator].Deadline != value.Value)
                {
                    // The deadline is written straight into the role's assignment object, which is
                    // found by role through the Assignments indexer, so the new value also feeds
                    // the TranslatorDeadline getter and the deadline state.
                    this.DocInfo.Assignments[DocumentUserRoles.Translator].Deadline = value.Value;
                    this.OnAssignmentOrDeadlineChanged(DocumentUserRoles.Translator);
                }
            }
        }

        /// <summary>
        /// Reviewer 1 assignment cell - image. The image depicts the assignment status related to review level 1.
        /// </summary>
        public virtual BitmapImage Reviewer1AssignmentStatusImage { get { return getDocumentAssignmentStatusImage(DocumentUserRoles.Reviewer1); } }

        /// <summary>
        /// Reviewer 1 assignment cell - text. The name of the assigned person is displayed in the combo box.
        /// The name is only displayed if the user is assigned to the reviewer 1 role. Otherwise nothing is displayed in the cell.
        /// </summary>
        public virtual string Reviewer1Name { get { return this.DocInfo.Reviewer1Name; } }

        /// <summary>
        /// Reviewer 1 assignment cell - Reviewer 1 option of the combobox
        /// </summary>
        public virtual AssignableServerUser Reviewer1
        {
            // Same rules as Translator: the empty item for a subvendor role, no assignment or a
            // mixed value, and otherwise the assigned reviewer 1.
            get { return getAssignableUserComboboxItem(DocumentUserRoles.Reviewer1); }
            // Passes the current Reviewer1Id as the old user so that setUserAssignment can choose
            // between creating an assignment and changing its user.
            set { setUserAssignment(DocumentUserRoles.Reviewer1, this.DocInfo.Reviewer1Id, value); }
        }

        /// <summary>
        /// Reviewer 1 assignment cell. Disabled if there is no real document, but a combination of docs, which does not belong to one manager.
        /// Specific document options are disabled if the assignment status for that role is not None and is not partial either.
        /// </summary>
        public virtual LowCostComboboxModesEnum Reviewer1AssignmentMode { get { return this.getDocumentAssignmentComboboxMode(DocumentUserRoles.Reviewer1); } }

        /// <summary>
        /// Reviewer 1 deadline cell
        /// </summary>
        public virtual bool Reviewer1DeadlineIsDisabled { get { return this.getDeadlineIsDisabledInSVProject(DocumentUserRoles.Reviewer1) || (this.DocInfo.Reviewer1Id == null || this.IsLocked); } }

        /// <summary>
        /// Reviewer 1 deadline cell
        /// </summary>
        public virtual DateTime? Reviewer1Deadline
        {
            // Same precedence as TranslatorDeadline: handoff-package projects show only the
            // document value. Otherwise the document value comes first and the subvendor reviewer
            // 1 task deadline in local time is the fallback.
            get
            {
                if (projectDocument.ServerProjectInfo.CreatedFromHandoffPackage)
                {
                    return this.DocInfo.Reviewer1Deadline;
                }
                if (this.DocInfo.Reviewer1Deadline != null)
                {
                    return this.DocInfo.Reviewer1Deadline;
                }
                return this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer1] == null ? null : (DateTime?)this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer1].Deadline.AsLocalDateTime();
            }

            // Like the translator setter, a cleared picker value (null) is ignored, and notices
            // and the changed flag fire only when the date actually differs.
            set
            {
                // The comparison is made against the stored assignment deadline, so picking the
                // same date again does not mark the document changed.
                if (value.HasValue && this.DocInfo.Assignments[DocumentUserRoles.Reviewer1].Deadline != value.Value)
                {
                    this.DocInfo.Assignments[DocumentUserRoles.Reviewer1].Deadline = value.Value;
                    this.OnAssignmentOrDeadlineChanged(DocumentUserRoles.Reviewer1);
                }
            }
        }

        /// <summary>
        /// Reviewer 2 assignment cell - image. The image depicts the assignment status related to review level 2.
        /// </summary>
        public virtual BitmapImage Reviewer2AssignmentStatusImage { get { return getDocumentAssignmentStatusImage(DocumentUserRoles.Reviewer2); } }

        /// <summary>
        /// Reviewer 2 assignment cell - text. The name of the assigned person is displayed in the combo box.
        /// The name is only displayed if the user is assigned to the reviewer 2 role. Otherwise nothing is displayed in the cell.
        /// </summary>
        public virtual string Reviewer2Name { get { return this.DocInfo.Reviewer2Name; } }

        /// <summary>
        /// Reviewer 2 assignment cell - Reviewer 2 option of the combobox
        /// </summary>
        public virtual AssignableServerUser Reviewer2
        {
            // Returns the assigned reviewer 2 as a combobox item, or the empty item in the
            // subvendor, unassigned or mixed-value cases.
            get { return getAssignableUserComboboxItem(DocumentUserRoles.Reviewer2); }
            // The current Reviewer2Id is passed as the old user for the create-or-change decision
            // in setUserAssignment.
            set { setUserAssignment(DocumentUserRoles.Reviewer2, this.DocInfo.Reviewer2Id, value); }
        }

        /// <summary>
        /// Reviewer 2 assignment cell. Disabled if there is no real document, but a combination of docs, which does not belong to one manager.
        /// Specific document options are disabled if the assignment status for that role is not None and is not partial either.
        /// </summary>
        public virtual LowCostComboboxModesEnum Reviewer2AssignmentMode { get { return this.getDocumentAssignmentComboboxMode(DocumentUserRoles.Reviewer2); } }

        /// <summary>
        /// Disabled by the subvendor-project rule for reviewer 2, when no reviewer 2 is assigned,
        /// or while the row is locked.
        /// </summary>
        public virtual bool Reviewer2DeadlineIsDisabled { get { return this.getDeadlineIsDisabledInSVProject(DocumentUserRoles.Reviewer2) || (this.DocInfo.Reviewer2Id == null || this.IsLocked); } }

        /// <summary>
        /// Reviewer 2 deadline cell
        /// </summary>
        public virtual DateTime? Reviewer2Deadline
        {
            // Same precedence as the other deadline getters, using the reviewer 2 document
            // deadline and the reviewer 2 subvendor task.
            get
            {
                if (projectDocument.ServerProjectInfo.CreatedFromHandoffPackage)
                {
                    return this.DocInfo.Reviewer2Deadline;
                }
                if (this.DocInfo.Reviewer2Deadline != null)
                {
                    return this.DocInfo.Reviewer2Deadline;
                }
                return this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer2] == null ? null : (DateTime?)this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer2].Deadline.AsLocalDateTime();
            }

            // A null value is ignored. A different date is stored on the reviewer 2 assignment,
            // followed by notices and the changed flag.
            set
            {
                if (value.HasValue && this.DocInfo.Assignments[DocumentUserRoles.Reviewer2].Deadline != value.Value)
                {
                    this.DocInfo.Assignments[DocumentUserRoles.Reviewer2].Deadline = value.Value;
                    this.OnAssignmentOrDeadlineChanged(DocumentUserRoles.Reviewer2);
                }
            }
        }

        /// <summary>
        /// Sharing level cell
        /// </summary>
        public string HandoffRole { get { return DocumentUserRoles.RoleToStringShort(DocInfo.WorkflowInfo.HandoffRole); } }

        /// <summary>
        /// Delivery deadline cell
        /// </summary>
        public string DeliveryDeadline
        {
            // The handoff deadline is converted to local time and formatted with the current
            // culture's short date and short time patterns joined by a space. Under en-US this
            // gives a text such as "3/9/2024 4:05 PM". With no deadline the cell is empty.
            get
            {
                if (this.DocInfo.WorkflowInfo.HandoffDeadline.HasValue)
                {
                    return this.DocInfo.WorkflowInfo.HandoffDeadline.Value.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads DocInfo.TranslatorDeadline directly rather than the TranslatorDeadline property,
        /// so a deadline that comes only from the subvendor task fallback does not take part in
        /// this state.
        /// </summary>
        public virtual DeadlineStatePack TranslatorDeadlineState
        {
            get { return TranslationsTabViewModelHelper.GetDeadlineState(DocInfo.TranslatorDeadline, DocumentUserRoles.Translator, DocInfo.WorkflowStatus); }
        }

        /// <summary>
        /// Built from the document's own reviewer 1 deadline and the workflow status, without the
        /// subvendor task fallback.
        /// </summary>
        public virtual DeadlineStatePack Reviewer1DeadlineState
        {
            get { return TranslationsTabViewModelHelper.GetDeadlineState(DocInfo.Reviewer1Deadline, DocumentUserRoles.Reviewer1, DocInfo.WorkflowStatus); }
        }

        /// <summary>
        /// Built from the document's own reviewer 2 deadline and the workflow status, without the
        /// subvendor task fallback.
        /// </summary>
        public virtual DeadlineStatePack Reviewer2DeadlineState
        {
            get { return TranslationsTabViewModelHelper.GetDeadlineState(DocInfo.Reviewer2Deadline, DocumentUserRoles.Reviewer2, DocInfo.WorkflowStatus); }
        }

        /// <summary>
        /// Project Users for TranslatorCombo
        /// </summary>
        public IEnumerable<AssignableServerUser> ProjectUsersForTranslator { get { return this.GetProjectUsers(DocumentUserRoles.Translator); } }

        /// <summary>
        /// Project Users for Reviewer1Combo
        /// </summary>
        public IEnumerable<AssignableServerUser> ProjectUsersForReviewer1 { get { return this.GetProjectUsers(DocumentUserRoles.Reviewer1); } }

        /// <summary>
        /// Project Users for Reviewer2Combo
        /// </summary>
        public IEnumerable<AssignableServerUser> ProjectUsersForReviewer2 { get { return this.GetProjectUsers(DocumentUserRoles.Reviewer2); } }

        // tooltips
        public string DocumentLanguageTooltip
        {
            // Builds a Language from the target language code on each read and shows its display
            // name.
            get { var lang = new Language(DocInfo.TargetLangCode); return lang.DisplayName; }
        }

        /// <summary>
        /// Loads the shared document-status tooltip table on demand and then picks the entry for
        /// TranslationStatus.
        /// </summary>
        public virtual string DocumentStatusTooltip
        {
            get
            {
                TranslationsTabViewModelHelper.LoadDocumentStatusImagesAndTooltips();

                return TranslationsTabViewModelHelper.DocumentStatusTooltips[DocInfo.TranslationStatus];
            }
        }

        /// <summary>
        /// Loads the shared workflow-status tooltip table on demand and then picks the entry for
        /// WorkflowStatus.
        /// </summary>
        public virtual string WorkflowStatusTooltip
        {
            get
            {
                TranslationsTabViewModelHelper.LoadWorkflowStatusImagesAndTooltips();

                return TranslationsTabViewModelHelper.WorkflowStatusTooltips[DocInfo.WorkflowStatus];
            }
        }

        /// <summary>
        /// Chooses a localized template by unit and by whether embedded documents exist, then fills
        /// in the document's own count and, where the template has one, the children's count. The
        /// unit choice matches DocumentSize: segment, word, and otherwise character.
        /// </summary>
        public override string DocumentSizeTooltip
        {
            get
            {
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
                {
                    // The document counts as having no embedded documents when it has no items at
                    // all, or when it has divisions and the item count does not exceed the
                    // division count. For example, 2 divisions and 2 items means only divisions
                    // are present.
                    if (!this.HasItems || (this.DocInfo.Divisions != null && this.Items.Count <= this.DocInfo.Divisions.Length)) // If there are no embedded docs
                    {
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Document.Tooltip"),
                            DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll);
                    }
                    // Embedded template: own SegmentsAll first, then the recursive segment total
                    // of the non-division children.
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.DocumentWithEmbeddedDocument.Tooltip"),
                        DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll, this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(i => (i as ServerTranslationItemViewModelBase).SegmentNumber));
                }
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
                {
                    // The weighted word templates show "?" for any part whose counts are
                    // unavailable, like the weighted cell text.
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        // In the weighted branches the embedded template is chosen whenever the
                        // row has any items, divisions included. A sliced document without
                        // embedded children therefore uses it, with children's counts taken from
                        // the non-division items only.
                        if (this.HasItems)
                        {
                            WeightedCountsAccumulator childrensWeightedCounts =
                                this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel))
                                    .Select(i => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
                            return string.Format(
                                RentaZoResourceManager.Instance.GetTrickyString(
                                    "WeightedWordNumber.DocumentWithEmbeddedDocument.Tooltip"),
                                this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                    ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words).ToString(
                                        "0")
                                    : "?",
                                childrensWeightedCounts.HasMissingValue
                                    ? "?"
                                    : ((float)childrensWeightedCounts.WeightedWords).ToString("0"));
                        }
                        // With no items, only the document's own weighted words are filled into
                        // the single-value template.
                        return string.Format(
                            RentaZoResourceManager.Instance.GetTrickyString(
                                "WeightedWordNumber.Document.Tooltip"),
                            this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words).ToString("0")
                                : "?");
                    }

                    // Unweighted words use the same embedded-document test as the segment branch.
                    if (!this.HasItems || (this.DocInfo.Divisions != null && this.Items.Count <= this.DocInfo.Divisions.Length)) // If there are no embedded docs
                    {
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Document.Tooltip"),
                            DocInfo.DocumentInfo.SegmentStatistics.WordsAll);
                    }
                    // Embedded template for words: own WordsAll and the recursive word total of
                    // the non-division children.
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.DocumentWithEmbeddedDocument.Tooltip"),
                        DocInfo.DocumentInfo.SegmentStatistics.WordsAll, this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(i => (i as ServerTranslationItemViewModelBase).WordNumber));
                }

                // Has char count
                if (UserApplicationData.Instance.UseWeightedCounts)
                {
                    // Weighted characters follow the weighted word logic, with the embedded
                    // template chosen whenever there are any items.
                    if (this.HasItems)
                    {
                        WeightedCountsAccumulator childrensWeightedCounts =
                            this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel))
                                .Select(i => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
                        return string.Format(
                            RentaZoResourceManager.Instance.GetTrickyString(
                                "WeightedCharacterNumber.DocumentWithEmbeddedDocument.Tooltip"),
                            this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                                ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars).ToString(
                                    "0")
                                : "?",
                            childrensWeightedCounts.HasMissingValue
                                ? "?"
                                : ((float)childrensWeightedCounts.WeightedChars).ToString("0"));
                    }
                    // With no items, only the document's own weighted characters are filled in, or
                    // "?" when the counts are unavailable.
                    return string.Format(
                        RentaZoResourceManager.Instance.GetTrickyString(
                            "WeightedCharacterNumber.Document.Tooltip"),
                        this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable
                            ? ((float)this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars).ToString("0")
                            : "?");
                }

                // Unweighted characters use the same division-aware embedded test as the segment
                // and word branches.
                if (!this.HasItems || (this.DocInfo.Divisions != null && this.Items.Count <= this.DocInfo.Divisions.Length)) // If there are no embedded docs
                {
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Document.Tooltip"),
                        DocInfo.DocumentInfo.SegmentStatistics.CharsAll);
                }
                // Embedded template for characters: own CharsAll and the recursive character total
                // of the non-division children.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.DocumentWithEmbeddedDocument.Tooltip"),
                    DocInfo.DocumentInfo.SegmentStatistics.CharsAll, this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(i => (i as ServerTranslationItemViewModelBase).CharacterNumber));
            }
        }

        /// <summary>
        /// The subvendor tooltip replaces the per-user text when the translator role is with a
        /// subvendor. Otherwise the base class builds the text from the assignments.
        /// </summary>
        public virtual string TranslatorAssignmentStatusTooltip { get { return getDocumentAssignmentStatusTooltip(DocumentUserRoles.Translator); } }

        /// <summary>
        /// Same rule as the translator tooltip, applied to reviewer 1.
        /// </summary>
        public virtual string Reviewer1AssignmentStatusTooltip { get { return getDocumentAssignmentStatusTooltip(DocumentUserRoles.Reviewer1); } }

        /// <summary>
        /// Same rule as the translator tooltip, applied to reviewer 2.
        /// </summary>
        public virtual string Reviewer2AssignmentStatusTooltip { get { return getDocumentAssignmentStatusTooltip(DocumentUserRoles.Reviewer2); } }

        public string HandoffRoleTooltip
        {
            get
            {
                // The tooltip table is loaded on demand before the lookup, as with the status
                // tables.
                TranslationsTabViewModelHelper.LoadHandoffRoleTooltips();
                // A handoff role with no entry in the table gives an empty tooltip rather than an
                // exception.
                if (TranslationsTabViewModelHelper.HandoffRoleTooltips.ContainsKey(DocInfo.WorkflowInfo.HandoffRole))
                {
                    return TranslationsTabViewModelHelper.HandoffRoleTooltips[DocInfo.WorkflowInfo.HandoffRole];
                }
                return string.Empty;
            }
        }
        #endregion

        #region Progress calculations - of the individual document
        /// <summary>
        /// Own SegmentsAll plus each non-division child's SegmentNumber. Those children compute
        /// theirs the same way, so nested embedded documents are counted at every level: 100 own
        /// segments, a child with 20, and that child's child with 5 add up to 125.
        /// </summary>
        protected override int GetSegmentNumber()
        {
            return this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll
                + this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(
                    i => (i as ServerTranslationItemViewModelBase).SegmentNumber);
        }

        /// <summary>
        /// Same recursion as GetSegmentNumber, over WordsAll and WordNumber.
        /// </summary>
        protected override int GetWordNumber()
        {
            return this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll
                + this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(
                    i => (i as ServerTranslationItemViewModelBase).WordNumber);
        }

        /// <summary>
        /// Same recursion as GetSegmentNumber, over CharsAll and CharacterNumber.
        /// </summary>
        protected override int GetCharacterNumber()
        {
            return this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll
                + this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Sum(
                    i => (i as ServerTranslationItemViewModelBase).CharacterNumber);
        }

        /// <summary>
        /// Starts from an empty accumulator, adds the document's analyzed size, then adds the
        /// summed weighted counts of the non-division children. Any missing value among these shows
        /// up as HasMissingValue on the result.
        /// </summary>
        public override WeightedCountsAccumulator GetWeightedCounts()
        {
            var retVal = new WeightedCountsAccumulator();
            retVal += this.DocInfo.DocumentInfo.AnalyzedSize;
            retVal += this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Select(i => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
            return retVal;
        }

        /// <summary>
        /// The has-assigned flags are true when the document's workflow names a user for the role,
        /// or when any division with workflow info has a real assignment for that role (anything
        /// other than NoUserAssignmentInfo). The completed and total counts start from the
        /// document's own statistics and then add the values of each non-division child.
        /// </summary>
        public override void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems, out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned)
        {
            // Check embedded document assignments
            hasTrAssigned = this.DocInfo.WorkflowInfo.TranslatorId.HasValue || (this.DocInfo.Divisions != null && this.DocInfo.Divisions.Any(div => div.WorkflowInfo != null && div.WorkflowInfo.Assignments.Any(ass => ass.RoleId == DocumentUserRoles.Translator && !(ass is NoUserAssignmentInfo))));
            // Reviewer 1 follows the same test as the translator flag above.
            hasR1Assigned = this.DocInfo.WorkflowInfo.Reviewer1Id.HasValue || (this.DocInfo.Divisions != null && this.DocInfo.Divisions.Any(div => div.WorkflowInfo != null && div.WorkflowInfo.Assignments.Any(ass => ass.RoleId == DocumentUserRoles.Reviewer1 && !(ass is NoUserAssignmentInfo))));
            // Reviewer 2 follows the same test as the translator flag above.
            hasR2Assigned = this.DocInfo.WorkflowInfo.Reviewer2Id.HasValue || (this.DocInfo.Divisions != null && this.DocInfo.Divisions.Any(div => div.WorkflowInfo != null && div.WorkflowInfo.Assignments.Any(ass => ass.RoleId == DocumentUserRoles.Reviewer2 && !(ass is NoUserAssignmentInfo))));

            // Gives the six counters their starting values from this document's own segment
            // statistics. The loop below only adds to them, so this call must come first.
            TranslationsTabViewModelHelper.GetProgressValuesCore(DocInfo.DocumentInfo.SegmentStatistics, out trCompletedItems,
                 out trTotalItems, out r1CompletedItems, out r1TotalItems, out r2CompletedItems, out r2TotalItems);

            // Cast requires each non-division child to be a ServerTranslationItemViewModelBase, or
            // the enumeration throws. Each child reports recursively through its own
            // GetProgressValues.
            foreach (var doc in this.Items.Where(i => !(i is ServerTranslationDocDivisionViewModel)).Cast<ServerTranslationItemViewModelBase>())
            {
                int localTrCompletedItems;
                int localTrTotalItems;
                int localR1CompletedItems;
                int localR1TotalItems;
                int localR2CompletedItems;
                int localR2TotalItems;
                bool localHasTrAssigned;
                bool localHasR1Assigned;
                bool localHasR2Assigned;

                // The children's has-assigned outputs are received here but are not merged into
                // this row's flags, which come only from the document and its divisions.
                doc.GetProgressValues(out localTrCompletedItems, out localTrTotalItems, out localR1CompletedItems,
                    out localR1TotalItems, out localR2CompletedItems, out localR2TotalItems,
                    out localHasTrAssigned, out localHasR1Assigned, out localHasR2Assigned);
                trCompletedItems += localTrCompletedItems;
                trTotalItems += localTrTotalItems;
                r1CompletedItems += localR1CompletedItems;
                r1TotalItems += localR1TotalItems;
                r2CompletedItems += localR2CompletedItems;
                r2TotalItems += localR2TotalItems;
            }
        }
        #endregion

        #region Protected functions
        /// <summary>
        /// Called when an assignment or deadline changes, to update the display.
        /// </summary>
        protected void OnAssignmentOrDeadlineChanged(ushort role)
        {
            // Raises the notices for one role's image, name, deadline, deadline state and tooltip,
            // and then marks the project document as changed. A role other than the three handled
            // ones throws before the changed flag is set.
            switch (role)
            {
                case DocumentUserRoles.Translator:
                    this.RaisePropertyChanged("TranslatorAssignmentStatusImage");
                    this.RaisePropertyChanged("TranslatorName");
                    // The combobox item is re-read only in SpecificUser or AddNewUser mode. In the
                    // empty modes the bound item does not follow the assignment.
                    if (this.TranslatorAssignmentMode == LowCostComboboxModesEnum.SpecificUser || this.TranslatorAssignmentMode == LowCostComboboxModesEnum.AddNewUser)
                    {
                        this.RaisePropertyChanged("Translator");
                    }
                    this.RaisePropertyChanged("TranslatorDeadlineIsDisabled");
                    this.RaisePropertyChanged("TranslatorDeadline");
                    this.RaisePropertyChanged("TranslatorDeadlineState");
                    this.RaisePropertyChanged("TranslatorAssignmentStatusTooltip");
                    break;
                case DocumentUserRoles.Reviewer1:
                    this.RaisePropertyChanged("Reviewer1AssignmentStatusImage");
                    this.RaisePropertyChanged("Reviewer1Name");
                    // Reviewer 1 gets the same mode-gated combobox notice as the translator.
                    if (this.Reviewer1AssignmentMode == LowCostComboboxModesEnum.SpecificUser || this.Reviewer1AssignmentMode == LowCostComboboxModesEnum.AddNewUser)
                    {
                        this.RaisePropertyChanged("Reviewer1");
                    }
                    this.RaisePropertyChanged("Reviewer1DeadlineIsDisabled");
                    this.RaisePropertyChanged("Reviewer1Deadline");
                    this.RaisePropertyChanged("Reviewer1DeadlineState");
                    this.RaisePropertyChanged("Reviewer1AssignmentStatusTooltip");
                    break;
                case DocumentUserRoles.Reviewer2:
                    this.RaisePropertyChanged("Reviewer2AssignmentStatusImage");
                    this.RaisePropertyChanged("Reviewer2Name");
                    // Reviewer 2 gets the same mode-gated combobox notice as the translator.
                    if (this.Reviewer2AssignmentMode == LowCostComboboxModesEnum.SpecificUser || this.Reviewer2AssignmentMode == LowCostComboboxModesEnum.AddNewUser)
                    {
                        this.RaisePropertyChanged("Reviewer2");
                    }
                    this.RaisePropertyChanged("Reviewer2DeadlineIsDisabled");
                    this.RaisePropertyChanged("Reviewer2Deadline");
                    this.RaisePropertyChanged("Reviewer2DeadlineState");
                    this.RaisePropertyChanged("Reviewer2AssignmentStatusTooltip");
                    break;
                default:
                    // Only the translator, reviewer 1 and reviewer 2 roles are expected here.
                    throw new ApplicationException("Unexpected case.");
            }
            // Runs after every notice, so the project document learns about the edit once per
            // call.
            this.projectDocument.SetChangedFlag(this);
        }

        /// <summary>
        /// Returns specifically the project users we need to list in assignment combos. No users are added to empty item
        /// such as Clear assignment or Add new people... items.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<AssignableServerUser> GetProjectUsers(ushort role)
        {
            // The list always starts with the empty item and ends with the "add new" item, with
            // the eligible project users sorted by user name between them.
            var allUsers = new List<AssignableServerUser>();
            // The empty item comes first so that picking it goes down the clearing path of
            // setUserAssignment.
            allUsers.Add(AssignableServerUser.CreateEmptyItem());

            // The ServerProjectUserInfo collection gives us all the users that this document can be assigned to
            foreach (ServerProjectUserInfo projUser in this.projectDocument.ServerProjectDetailedInfo.ServerProjectUsers.OrderBy(u => u.UserName))
            {
                // We want to display only existent users who are not disabled!
                if ((projUser.Deleted || projUser.Disabled) && !this.DocInfo.IsDocumentAssignedToUser(projUser.UserSid.Guid)) // If this is not the already assigned person
                    continue;

                // The project might not have certain roles or we might not be authorized to assign make other roles
                if (!projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.AllowPackageCreation
                    && projUser.PackageWorkflowType == UserPackageWorkflowType.PackagesOnly)  // if the creation is not allowed on the sv project, and the person is a 'receive only'
                {
                    // When the project does not allow package creation, users who can only receive
                    // packages are left out for every role.
                    continue;
                }

                // Preventing the selection of in-country reviewers who are not assigned to the secondary reviewer role
                if (role == DocumentUserRoles.Translator)
                {
                    // Only for the translator list: users whose group list contains the built-in
                    // in-country reviewers group are skipped. The ContainsKey check keeps users
                    // without a group entry from throwing.
                    if (this.projectDocument.ServerProjectDetailedInfo.ServerProjectUserGroupMap.ContainsKey(projUser.UserSid.Guid) &&
                        this.projectDocument.ServerProjectDetailedInfo.ServerProjectUserGroupMap[projUser.UserSid.Guid].Any(
                            group => group.Sid == Sid.BuiltInSids.InCountryReviewers))
                    {
                        continue;
                    }
                }

                if (BindTranslatorColumn)
                {
                    Console.WriteLine();
                }
                // Only users with the Normal assignment type are added. The checks above can only
                // remove a user, never add one.
                if (projUser.AssignmentType == ServerProjectUserAssignmentType.Normal)  //will be there only if user can default
                {
                    allUsers.Add(new AssignableServerUser(projUser.UserSid.Guid, projUser.UserName));
                }
            }

            // Picking this item makes setUserAssignment call HandleAddPeople instead of assigning
            // anyone.
            allUsers.Add(AssignableServerUser.CreateAddNewItem()); // The Add people item just has to be there too

            return allUsers;
        }

        /// <summary>
        /// Gets the specific mode of the combo box which is on top of the role of this document.
        /// </summary>
        private LowCostComboboxModesEnum getDocumentAssignmentComboboxMode(ushort role)
        {
            // A role held by a subvendor, or a locked row, shows an empty disabled combobox. A
            // role holding the mixed-value guid (several documents with different users) shows an
            // empty but enabled one, and every other case shows the specific user.
            if (DocInfo.IsAssignedToSubvendorInRole(role) || this.IsLocked)
            {                
                return LowCostComboboxModesEnum.EmptyDisabled;
            }
            if (this.DocInfo.Assignments[role].AssignedUserGuid == ServerProjectTranslationDocInfo2.MultipleUserGuid) // multiple docs
            {
                return LowCostComboboxModesEnum.EmptyEnabled;
            }

            return LowCostComboboxModesEnum.SpecificUser;
        }

        /// <summary>
        /// Returns the item the combobox shows as selected: a new AssignableServerUser built from
        /// the role's id and name, or the empty item when the role is with a subvendor, unassigned
        /// or mixed.
        /// </summary>
        private AssignableServerUser getAssignableUserComboboxItem(ushort role)
        {
            if (DocInfo.IsAssignedToSubvendorInRole(role))
            {
                return AssignableServerUser.CreateEmptyItem(); // These roles cannot be changed for the sub.
            }
            else
            {
                // A role outside the three handled ones throws. A handled role that has no single
                // user falls through to the empty item.
                switch (role)
                {
                    case DocumentUserRoles.Translator:
                        // The mixed-value guid is shown as empty rather than as a user, in line
                        // with the EmptyEnabled combobox mode.
                        if (this.DocInfo.TranslatorId != null
                            && this.DocInfo.TranslatorId != ServerProjectTranslationDocInfo2.MultipleUserGuid) // if value is not multiple value
                        {
                            return new AssignableServerUser(this.DocInfo.TranslatorId.Value, this.DocInfo.TranslatorName);
                        }
                        break;
                    case DocumentUserRoles.Reviewer1:
                        if (this.DocInfo.Reviewer1Id != null
                            && this.DocInfo.Reviewer1Id != ServerProjectTranslationDocInfo2.MultipleUserGuid) // if value is not multiple value
                        {
                            return new AssignableServerUser(this.DocInfo.Reviewer1Id.Value, this.DocInfo.Reviewer1Name);
                        }
                        break;
                    case DocumentUserRoles.Reviewer2:
                        if (this.DocInfo.Reviewer2Id != null
                            && this.DocInfo.Reviewer2Id != ServerProjectTranslationDocInfo2.MultipleUserGuid) // if value is not multiple value
                        {
                            return new AssignableServerUser(this.DocInfo.Reviewer2Id.Value, this.DocInfo.Reviewer2Name);
                        }
                        break;
                    default:
                        throw new ApplicationException("Unexpected case.");
                }
                // Reached by break for a null id or the mixed-value guid.
                return AssignableServerUser.CreateEmptyItem();
            }
        }

        /// <summary>
        /// Called when the value of an assignment combobox changes, so that document is assigned to the user referenced
        /// by the combobox.
        /// </summary>
        private void setUserAssignment(ushort role, Guid? oldUserGuid, AssignableServerUser newUser)
        {
            // A null selection from the binding is ignored and nothing changes.
            if (newUser == null)
            {
                return;
            }

            // If the user selected none for a valid translator assignment
            if (newUser.UserGuid.Equals(Guid.Empty))
            {
                if (oldUserGuid != null) // It should not be a real user
                {
                    // Passing null as the new user means "clear". The confirmation appears only
                    // when that differs from the originally loaded assignment and a package
                    // assignment is in progress for this document and role.
                    if (checkPackageAssignmentInProgress(role, null)
                        && !askForAssignConfirmationForDocsInProgress(role, this.projectDocument.DocumentControl.ParentForm))
                    {
                        return;
                    }
                    // The whole assignment object is replaced, so its deadline and IcrConfigId are
                    // dropped along with the user.
                    this.DocInfo.Assignments[role] = new NoUserAssignmentInfo { RoleId = role };

                    // Notify observers of state change
                    this.OnAssignmentOrDeadlineChanged(role);
                }
            }
            // If the user selected 'add people...', do as if we clicked AddPeople
            else if (AssignableServerUser.IsAddNewItem(newUser))
            {
                // The "add new" item only forwards to the handler. The assignment is left as it
                // was and nothing is marked changed.
                commandHandler.HandleAddPeople();
                return;
            }
            // If we use 'clear' or 'group', we have set this already
            else
            {
                // translator assignment changed
                // and the user wasn't already assigned to the role (because then we don't want to do anything)
                if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 5, 50), projectDocument.ServerURLForServerProject)) // In older versions, a user cannot be assigned to different roles at the same time
                {
                    // On servers below the checked minimum version, a user who is not already in
                    // this role is refused when any other role of the document holds them, in a
                    // single-user or bidding assignment. An error box is shown and nothing
                    // changes.
                    if (oldUserGuid == null || oldUserGuid.Value != newUser.UserGuid)
                    {
                        // check if the newly assigned user is already assigned to any other role
                        foreach (var assignment in this.DocInfo.Assignments.Where(a => a.RoleId != role))
                        {
                            // Both single-user and bidding assignments are checked. Other
                            // assignment kinds in the remaining roles are not compared.
                            if (assignment is SingleUserRoleAssignmentDetailsInfo)
                            {
                                Guid? assignedUserGuid = ((SingleUserRoleAssignmentDetailsInfo)assignment).AssignedUserGuid;
                                if (assignedUserGuid != null && assignedUserGuid.Value == newUser.UserGuid)
                                {
                                    string translatorDoubleAssignmentMessage = RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRoles.Message");
                                    System.Windows.Forms.MessageBox.Show(this.projectDocument.DocumentControl.ParentForm, translatorDoubleAssignmentMessage, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }
                            else if (assignment is BiddingDocumentAssignmentDetailsInfo)
                            {
                                // A bidding assignment blocks the double assignment in the same
                                // way as a single-user one.
                                Guid? assignedUserGuid = ((BiddingDocumentAssignmentDetailsInfo)assignment).AssignedUserGuid;
                                if (assignedUserGuid != null && assignedUserGuid.Value == newUser.UserGuid)
                                {
                                    string translatorDoubleAssignmentMessage = RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRoles.Message");
                                    System.Windows.Forms.MessageBox.Show(this.projectDocument.DocumentControl.ParentForm, translatorDoubleAssignmentMessage, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }
                        }
                    }
                }

                Guid? icrConfigId;
                // The ICR configuration selector can cancel the assignment. In that case nothing
                // below runs, not even the IcrConfigId write.
                if (!TryGetIcrConfigFromSelector(this.projectDocument, newUser, role, out icrConfigId))
                {
                    return;
                }

                // With no previous user, a new single-user assignment is created. Its deadline
                // comes from getDeadlineForNewAssignments: now in UTC, or the subvendor task
                // deadline in subvendor mode.
                if (oldUserGuid == null)
                {
                    this.DocInfo.Assignments[role] = new SingleUserRoleAssignmentDetailsInfo
                    {
                        Deadline = this.getDeadlineForNewAssignments(role),
                        RoleId = role,
                        User = new UserHeaderInfo { UserGuid = newUser.UserGuid, UserName = newUser.UserName },
                    };
                    // Notify observers of state change
                    this.OnAssignmentOrDeadlineChanged(role);
                }
                else if (oldUserGuid.Value != newUser.UserGuid)
                {
                    // A change to a different user asks for confirmation when a package assignment
                    // is in progress, unless the new user matches the originally loaded one.
                    if (checkPackageAssignmentInProgress(role, newUser.UserGuid) && !askForAssignConfirmationForDocsInProgress(role, this.projectDocument.DocumentControl.ParentForm))
                    {
                        return;
                    }
                    // An existing single-user assignment keeps its object and deadline and only
                    // swaps the user.
                    SingleUserRoleAssignmentDetailsInfo singleUserAssignment = (this.DocInfo.Assignments[role] as SingleUserRoleAssignmentDetailsInfo);
                    if (singleUserAssignment != null)
                    {
                        // The stored deadline is marked as UTC without converting its value, so
                        // its ticks stay the same.
                        singleUserAssignment.Deadline = DateTime.SpecifyKind(singleUserAssignment.Deadline, DateTimeKind.Utc);
                        singleUserAssignment.User = new UserHeaderInfo { UserGuid = newUser.UserGuid, UserName = newUser.UserName };
                        // Notify observers of state change
                        this.OnAssignmentOrDeadlineChanged(role);
                    }
                    else
                    {
                        // A bidding assignment is converted to a single-user one only when the
                        // document has been taken (BiddingStatus.DocTaken). In any other bidding
                        // state the assignment and the display stay unchanged.
                        BiddingDocumentAssignmentDetailsInfo biddingDocumentAssignment = (this.DocInfo.Assignments[role] as BiddingDocumentAssignmentDetailsInfo);
                        if (biddingDocumentAssignment != null && biddingDocumentAssignment.BiddingStatus == BiddingStatus.DocTaken)
                        {
                            this.DocInfo.Assignments[role] = new SingleUserRoleAssignmentDetailsInfo
                            {
                                Deadline = DateTime.SpecifyKind(biddingDocumentAssignment.Deadline, DateTimeKind.Utc),
                                RoleId = role,
                                User = new UserHeaderInfo { UserGuid = newUser.UserGuid, UserName = newUser.UserName },
                            };
                            // Notify observers of state change
                            this.OnAssignmentOrDeadlineChanged(role);
                        }
                    }
                }
                // Written on every path that reaches this point, including when the selected user
                // equals the current one, so re-picking the same user can still change the ICR
                // configuration. This write raises no change notice.
                this.DocInfo.Assignments[role].IcrConfigId = icrConfigId;
            }
        }

        /// <summary>
        /// Returns false when the new user equals the assignment as originally loaded from the
        /// server (null meaning none), since going back to that state needs no warning. Otherwise
        /// it asks the project document for in-progress package assignments for this document and
        /// role, and a null or empty answer counts as none.
        /// </summary>
        private bool checkPackageAssignmentInProgress(ushort role, Guid? newUserGuid)
        {
            if (Nullable.Equals(this.projectDocument.ServerProjectDetailedInfo.OriginalDocuments[this.DocInfo.DocumentGuid].Assignments[role].AssignedUserGuid, newUserGuid))
            {
                return false;
            }

            var inPackage = this.projectDocument.GetPackageAssignmentsInProgress(
                new[]{new DocumentRoleId(DocInfo.DocumentGuid, role ) }
            );
            return inPackage != null && inPackage.Any();
        }

        /// <summary>
        /// Shows a modal Reassign / Do not reassign dialog that names the user of the originally
        /// loaded assignment for the role. The callers go ahead with the change only when this
        /// returns true.
        /// </summary>
        private bool askForAssignConfirmationForDocsInProgress(ushort role, Form ownerForm)
        {
            // The original assignment is read as a single-user one, and its user name fills the
            // message placeholder.
            var newAssignment = this.projectDocument.ServerProjectDetailedInfo
                    .OriginalDocuments[this.DocInfo.DocumentGuid].Assignments[role]
                as SingleUserRoleAssignmentDetailsInfo;
            var vm = new DetailedMessageDialogViewModel
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.DoNotReassign"),
                ButtonOkText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.Reassign"),
                Caption = "rentaZo",
                Message = string.Format(RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.Reassign.Message"), newAssignment.User.UserName)
            };
            var dialog = new DetailedMessageDialog(vm);
            return WpfWindowHelper.ShowDialog(dialog, ownerForm);
        }

        /// <summary>
        /// Returns the deadline date stored for a document-role pair.
        /// </summary>
        private DateTime getDeadlineForNewAssignments(ushort role)
        {
            // New assignments default to the current UTC time. In subvendor mode the role's
            // subvendor task deadline, marked as UTC, replaces it when such a task exists.
            DateTime d = DateTime.UtcNow;
            if (this.projectDocument.IsSubvendorMode)
            {
                if (role == DocumentUserRoles.Translator)
                {
                    if (this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Translator] != null)
                    {
                        d = DateTime.SpecifyKind(this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Translator].Deadline.AsUtcDateTime(), DateTimeKind.Utc);
                    }
                }
                else if (role == DocumentUserRoles.Reviewer1)
                {
                    if (this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer1] != null)
                    {
                        d = DateTime.SpecifyKind(this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer1].Deadline.AsUtcDateTime(), DateTimeKind.Utc);
                    }
                }
                else if (role == DocumentUserRoles.Reviewer2)
                {
                    if (this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer2] != null)
                    {
                        d = DateTime.SpecifyKind(this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer2].Deadline.AsUtcDateTime(), DateTimeKind.Utc);
                    }
                }
            }
            return d;
        }

        /// <summary>
        /// Returns true if deadline stored in DocInfo is used to calculate deadline state or color. Effective when this is a document
        /// in a subvendor project.
        /// </summary>
        private bool getDeadlineIsDisabledInSVProject(ushort role)
        {
            // Only applies in subvendor mode; otherwise it is always false. The translator
            // deadline is disabled when a subvendor translator task exists and no reviewer 1 task
            // does. Reviewer 1 is disabled when its task exists and no reviewer 2 task does, and
            // reviewer 2 whenever its task exists. For example, with translator and reviewer 1
            // tasks only, the translator deadline stays editable and the reviewer 1 deadline is
            // disabled.
            if (this.projectDocument.IsSubvendorMode)
            {
                if (role == DocumentUserRoles.Translator)
                {
                    return this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Translator] != null && this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer1] == null;
                }
                else if (role == DocumentUserRoles.Reviewer1)
                {
                    return this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer1] != null && this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer2] == null;
                }
                else if (role == DocumentUserRoles.Reviewer2)
                {
                    return this.DocInfo.WorkflowInfo.SubvendorTasks[DocumentUserRoles.Reviewer2] != null;
                }
            }
            return false;
        }

        private BitmapImage getDocumentAssignmentStatusImage(ushort role)
        {
            // The shared assignment image table is loaded before either lookup below.
            TranslationsTabViewModelHelper.LoadAssignmentStatusImagesAndTooltips();

            // A subvendor role shows the fixed subvendor image. Otherwise the base class picks the
            // image from the role's entry in DocInfo.Assignments.
            if (DocInfo.IsAssignedToSubvendorInRole(role))     // if the document is assigned to subvendor it shows the image instead of the user's name.
            {
                return TranslationsTabViewModelHelper.AssignmentStatusImages["subvendor_assignment"];
            }

            return GetAssignmentStatusImage(role, DocInfo.Assignments);
        }

        private string getDocumentAssignmentStatusTooltip(ushort role)
        {
            // The tooltip table is loaded first. The subvendor text replaces the assignment-based
            // one when the role is with a subvendor.
            TranslationsTabViewModelHelper.LoadAssignmentStatusImagesAndTooltips();

            if (DocInfo.IsAssignedToSubvendorInRole(role)) // if the document is assigned to subvendor it shows the message instead of the user's name.
            {
                return TranslationsTabViewModelHelper.AssignmentStatusTooltips["subvendor_assignment"];
            }

            return GetAssignmentStatusTooltip(role, DocInfo.Assignments);
        }

        /// <summary>
        /// Each command forwards to HandleAssign for its role. Its CanExecute is true only for a
        /// non-division row whose role is not with a subvendor and holds the mixed-value guid,
        /// which is the case where the combobox cannot show a single user.
        /// </summary>
        private void initializeCommands()
        {
            this.TranslatorAssignmentButtonClickCommand = new RelayCommand(() => this.commandHandler.HandleAssign(DocumentUserRoles.Translator),
                () => !this.IsDocumentDivision &&
                    !this.DocInfo.IsAssignedToSubvendorInRole(DocumentUserRoles.Translator)
                    && this.DocInfo.Assignments[DocumentUserRoles.Translator].AssignedUserGuid != null
                    && this.DocInfo.Assignments[DocumentUserRoles.Translator].AssignedUserGuid.Value.Equals(ServerProjectTranslationDocInfo2.MultipleUserGuid));

            // Same predicate as the translator command, applied to reviewer 1.
            this.Reviewer1AssignmentButtonClickCommand = new RelayCommand(() => this.commandHandler.HandleAssign(DocumentUserRoles.Reviewer1),
                () => !this.IsDocumentDivision &&
                            !this.DocInfo.IsAssignedToSubvendorInRole(DocumentUserRoles.Reviewer1)
                            && this.DocInfo.Assignments[DocumentUserRoles.Reviewer1].AssignedUserGuid != null
                            && this.DocInfo.Assignments[DocumentUserRoles.Reviewer1].AssignedUserGuid.Value.Equals(ServerProjectTranslationDocInfo2.MultipleUserGuid));

            // Same predicate as the translator command, applied to reviewer 2.
            this.Reviewer2AssignmentButtonClickCommand = new RelayCommand(() => this.commandHandler.HandleAssign(DocumentUserRoles.Reviewer2),
                () => !this.IsDocumentDivision &&
                            !this.DocInfo.IsAssignedToSubvendorInRole(DocumentUserRoles.Reviewer2)
                            && this.DocInfo.Assignments[DocumentUserRoles.Reviewer2].AssignedUserGuid != null
                            && this.DocInfo.Assignments[DocumentUserRoles.Reviewer2].AssignedUserGuid.Value.Equals(ServerProjectTranslationDocInfo2.MultipleUserGuid));
        }

        #endregion

        /// <summary>
        /// When the project's user list changes, the three user lists and every per-role cell are
        /// re-raised. Eligibility, combobox modes and names can all change with the users even
        /// though the document itself did not.
        /// </summary>
        public override void OnProjectUsersChanged()
        {
            this.RaisePropertyChanged("ProjectUsersForTranslator");
            this.RaisePropertyChanged("ProjectUsersForReviewer1");
            this.RaisePropertyChanged("ProjectUsersForReviewer2");

            this.RaisePropertyChanged("TranslatorAssignmentStatusImage");
            this.RaisePropertyChanged("Translator");
            this.RaisePropertyChanged("TranslatorAssignmentMode");
            this.RaisePropertyChanged("TranslatorDeadlineIsDisabled");
            this.RaisePropertyChanged("TranslatorDeadline");
            this.RaisePropertyChanged("TranslatorColor");

            this.RaisePropertyChanged("TranslatorAssignmentStatusTooltip");
            this.RaisePropertyChanged("Reviewer1AssignmentStatusImage");
            this.RaisePropertyChanged("Reviewer1");
            this.RaisePropertyChanged("Reviewer1AssignmentMode");
            this.RaisePropertyChanged("Reviewer1DeadlineIsDisabled");
            this.RaisePropertyChanged("Reviewer1Deadline");
            this.RaisePropertyChanged("Reviewer1Color");

            this.RaisePropertyChanged("Reviewer1AssignmentStatusTooltip");
            this.RaisePropertyChanged("Reviewer2AssignmentStatusImage");
            this.RaisePropertyChanged("Reviewer2");
            this.RaisePropertyChanged("Reviewer2AssignmentMode");
            this.RaisePropertyChanged("Reviewer2DeadlineIsDisabled");
            this.RaisePropertyChanged("Reviewer2Deadline");
            this.RaisePropertyChanged("Reviewer2Color");

            this.RaisePropertyChanged("Reviewer2AssignmentStatusTooltip");
        }

        #region ITranslatableDoc Members

        /// <summary>
        /// The raw status code is the sort key, so rows sort in code order rather than by tooltip
        /// text.
        /// </summary>
        public virtual ushort SortableDocumentStatus
        {
            get { return this.DocInfo.TranslationStatus; }
        }

        public virtual ushort SortableWorkflowStatus
        {
            get { return this.DocInfo.WorkflowStatus; }
        }

        public virtual double SortableVersion
        {
            // Major plus minor/1000, so 2.15 sorts as 2.015. The ordering matches the
            // "major.minor" text while the minor version stays below 1000, and a -1 major (no
            // version) sorts before every versioned row.
            get { return (double)this.DocInfo.MajorVersion + ((double)this.DocInfo.MinorVersion / 1000); }
        }

        /// <summary>
        /// Uses the same unit choice as DocumentSize, and embedded children are included through
        /// the Get* methods. An unavailable weighted value gives -1, which sorts before any real
        /// size. Weighted values round half away from zero, so 12.5 becomes 13.
        /// </summary>
        public int SortableDocumentSize
        {
            get
            {
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
                {
                    return this.GetSegmentNumber();
                }
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        var weightedCounts = this.GetWeightedCounts();
                        return weightedCounts.HasMissingValue ? -1 : (int)Math.Round(weightedCounts.WeightedWords, MidpointRounding.AwayFromZero);
                    }
                    return this.GetWordNumber();
                }
                if (UserApplicationData.Instance.UseWeightedCounts)
                {
                    var weightedCounts = this.GetWeightedCounts();
                    return weightedCounts.HasMissingValue ? -1 : (int)Math.Round(weightedCounts.WeightedChars, MidpointRounding.AwayFromZero);
                }
                return this.GetCharacterNumber();
            }
        }

        public int SortableSegmentNumber
        {
            get { return this.GetSegmentNumber(); }
        }

        public int SortableWordNumber
        {
            get { return this.GetWordNumber(); }
        }

        public int SortableCharacterNumber
        {
            get { return this.GetCharacterNumber(); }
        }

        public double SortableProgress
        {
            get
            {
                // Makes sure the cached progress is calculated before the fields are read.
                this.EnsureProgressIsSet();

                // Reviewer 2 progress dominates, then reviewer 1 scaled by 1/1000, then translator
                // scaled by 1/1000000. Values 50, 100 and 100 give 50 + 0.1 + 0.0001 = 50.1001, so
                // rows are ordered by reviewer 2 progress first.
                return this.progress.Reviewer2ProgressValue
                    + (this.progress.Reviewer1ProgressValue / 1000.0)
                    + (this.progress.TranslatorProgressValue / 1000000.0);
            }
        }

        public double SortableTRProgress
        {
            // Each single-role key makes sure progress is calculated before reading its field.
            get { this.EnsureProgressIsSet(); return this.progress.TranslatorProgressValue; }
        }

        public double SortableR1Progress
        {
            get { this.EnsureProgressIsSet(); return this.progress.Reviewer1ProgressValue; }
        }

        public double SortableR2Progress
        {
            get { this.EnsureProgressIsSet(); return this.progress.Reviewer2ProgressValue; }
        }

        public virtual string SortableTranslator
        {
            // A null name sorts as an empty string, ahead of any assigned name.
            get { return this.DocInfo.TranslatorName ?? string.Empty; }
        }

        public virtual DateTime SortableTranslatorDeadline
        {
            // Uses the displayed deadline, including the subvendor fallback. A missing deadline
            // sorts as DateTime.MinValue, before every real date.
            get { return this.TranslatorDeadline ?? DateTime.MinValue; }
        }
        public virtual string SortableReviewer1
        {
            // A missing reviewer 1 name sorts as empty.
            get { return this.DocInfo.Reviewer1Name ?? string.Empty; }
        }

        public virtual DateTime SortableReviewer1Deadline
        {
            // Same fallback as the translator key: the displayed deadline, or DateTime.MinValue.
            get { return this.Reviewer1Deadline ?? DateTime.MinValue; }
        }

        public virtual string SortableReviewer2
        {
            // A missing reviewer 2 name sorts as empty.
            get { return this.DocInfo.Reviewer2Name ?? string.Empty; }
        }

        public virtual DateTime SortableReviewer2Deadline
        {
            // Same fallback as the translator key: the displayed deadline, or DateTime.MinValue.
            get { return this.Reviewer2Deadline ?? DateTime.MinValue; }
        }

        public virtual ushort SortableHandoffRole
        {
            // The raw handoff role code is the sort key.
            get { return this.DocInfo.WorkflowInfo.HandoffRole; }
        }

        public virtual DateTime SortableDeliveryDeadline
        {
            // We're supposed to show the deadline in the user's local time zone
            get { return this.DocInfo.WorkflowInfo.HandoffDeadline == null ? DateTime.MinValue : this.DocInfo.WorkflowInfo.HandoffDeadline.Value.ToLocalTime(); }
        }

        public virtual bool SortableHasEmbeddedObjects
        {
            // True when any child is not a division, so divisions alone do not count as embedded
            // objects.
            get { return this.Items.Any(i => !(i is ServerTranslationDocDivisionViewModel)); }
        }

        public virtual bool SortableFullyAssigned
        {
            // True when no role holds NoUserAssignmentInfo. An empty assignment collection also
            // yields true, because All is true on no elements.
            get { return this.DocInfo.Assignments.All(a => !(a is NoUserAssignmentInfo)); }
        }

        public DateTime FilterableTranslatorDeadline
        {
            // Filtering uses the same displayed deadline and MinValue fallback as sorting.
            get { return this.TranslatorDeadline ?? DateTime.MinValue; }
        }
        public DateTime FilterableReviewer1Deadline
        {
            // Same displayed deadline and MinValue fallback as the reviewer 1 sort key.
            get { return this.Reviewer1Deadline ?? DateTime.MinValue; }
        }
        public DateTime FilterableReviewer2Deadline
        {
            // Same displayed deadline and MinValue fallback as the reviewer 2 sort key.
            get { return this.Reviewer2Deadline ?? DateTime.MinValue; }
        }

        public virtual bool IsEmbedded
        {
            get { return this.DocInfo.DocumentInfo.StaticInfo.ParentDocumentBirthId != Guid.Empty; }
        }

        public virtual bool IsDocument
        {
            // Images and divisions are excluded, so a division row of a text document reports
            // false.
            get { return !this.DocInfo.DocumentInfo.IsImage && !IsDocumentDivision; }
        }

        public virtual bool IsSliced
        {
            // A null division array and an empty one both mean not sliced.
            get { return this.DocInfo.Divisions != null && this.DocInfo.Divisions.Length > 0; }
        }
        public virtual bool IsUnassigned
        {
            // Looks only at the document-level ids. Assignments held only by its divisions still
            // leave the document counted as unassigned.
            get { return !this.DocInfo.TranslatorId.HasValue && !this.DocInfo.Reviewer1Id.HasValue && !this.DocInfo.Reviewer2Id.HasValue; }
        }
        /// <summary>
        /// Uses the same unit choice as DocumentSize but reads only the document's own size
        /// members, so embedded children are not included here, unlike SortableDocumentSize.
        /// </summary>
        public virtual int SizeInCurrentUnit
        {
            get
            {
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
                {
                    return SizeInSegments;
                }
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        return SizeInWeightedWords;
                    }
                    return SizeInWords;
                }
                if (UserApplicationData.Instance.UseWeightedCounts)
                {
                    return SizeInWeightedCharacters;
                }
                return SizeInCharacters;
            }
        }

        public virtual int SizeInSegments
        {
            // The document's own segment count, without embedded children.
            get { return this.DocInfo.DocumentInfo.SegmentStatistics.SegmentsAll; }
        }

        public virtual int SizeInWords
        {
            // The document's own word count, without embedded children.
            get { return this.DocInfo.DocumentInfo.SegmentStatistics.WordsAll; }
        }

        public virtual int SizeInWeightedWords
        {
            get
            {
                // -1 marks weighted counts that are not available. Callers must treat it as
                // "unknown", not as a size.
                if (!this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                {
                    return -1;
                }
                // Rounded half away from zero, so 99.5 weighted words become 100.
                return (int)Math.Round(this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Words, MidpointRounding.AwayFromZero);
            }
        }

        public virtual int SizeInCharacters
        {
            // The document's own character count, without embedded children.
            get { return this.DocInfo.DocumentInfo.SegmentStatistics.CharsAll; }
        }

        public virtual int SizeInWeightedCharacters
        {
            get
            {
                // -1 marks weighted character counts that are not available.
                if (!this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.CountsAvailable)
                {
                    return -1;
                }
                // Rounded half away from zero, like SizeInWeightedWords.
                return (int)Math.Round(this.DocInfo.DocumentInfo.AnalyzedSize.WeightedCounts.Chars, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the PackageName set by InitPackageName.
        /// </summary>
        string ITranslatableItem.PackageName => this.PackageName;

        #endregion
    }
}
