/*
 * Works out, on each command-UI refresh, which project commands and context-menu items in the
 * server project document list are hidden, visible or enabled. handleUpdateCommandUI runs in three
 * passes: it sets IsHidden on command bindings from project-wide state (content-source connection
 * flags, subvendor mode, view mode, server version and auth codes), then sets menu-item visibility
 * from the current selection, then sets IsEnabled from the selection. Several menu items read
 * IsHidden back from CommandBindingTable, so the hidden-state pass has to run before them. Nothing
 * is cached between calls, so each result follows from projectDocument and
 * translationDocumentsViewModel as they are at call time. The handoff helper properties read the
 * project's package details and feed IsDeliverProjectHidden.
 */
namespace RentaZo.Project
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using RentaZo.Activator.Common;
	using RentaZo.ApplicationFramework;
	using RentaZo.Common;
	using RentaZo.Common.Activation;
	using RentaZo.Common.Application;
	using RentaZo.Controls.WPF;
	using RentaZo.Networking.Common.ServerProject;
	using RentaZo.Networking.Common.ServerProject.Package;
	using RentaZo.Security;

	internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
	{
		/// <summary>
		/// Every assignment is recomputed on each call, so a change to the project or to the
		/// selection shows up at the next refresh. The method keeps no state of its own.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			// The three import commands and reimport (below) share one rule: hidden when the
			// project is content connected or the user works in subvendor mode. Whether they are
			// also enabled is decided separately in the enabled-commands region.
			this.CommandBindingTable[AppCommands.ImportDocument].IsHidden =
				this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsContentConnected ||
				this.projectDocument.IsSubvendorMode;
			this.CommandBindingTable[AppCommands.ImportDocumentWithOptions].IsHidden =
				this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsContentConnected ||
				this.projectDocument.IsSubvendorMode;
			this.CommandBindingTable[AppCommands.ImportDocumentFolderStructure].IsHidden =
				this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsContentConnected ||
				this.projectDocument.IsSubvendorMode;
			// Removal is gated on ProjectIsCCConnected rather than ProjectIsContentConnected, the
			// flag the import commands use, and subvendor mode plays no part in hiding it.
			this.CommandBindingTable[AppCommands.RemoveTranslationDocument].IsHidden =
				this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected;
			this.CommandBindingTable[AppCommands.ReimportDocument].IsHidden =
				this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsContentConnected ||
				this.projectDocument.IsSubvendorMode;
			// Always enabled here. Its hidden state is not assigned in this method.
			this.CommandBindingTable[AppCommands.ImportHandoffUpdatePackage].IsEnabled = true;

			// GetChangesFromSource, ContentConnected, SendTranslationToSource and
			// TestGettingChanges are all shown only for CC-connected projects. This is the reverse
			// of the rule that hides RemoveTranslationDocument.
			this.CommandBindingTable[AppCommands.GetChangesFromSource].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected;

			this.CommandBindingTable[AppCommands.ContentConnected].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected;
			// AddCGJobsToProject and SendJobsToCG are shown only when the project is CG connected.
			this.CommandBindingTable[AppCommands.AddCGJobsToProject].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCGConnected;
			this.CommandBindingTable[AppCommands.SendJobsToCG].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCGConnected;
			this.CommandBindingTable[AppCommands.SendTranslationToSource].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected;
			this.CommandBindingTable[AppCommands.TestGettingChanges].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected;
			// Shown only in subvendor mode. Its IsEnabled in the enabled region uses the same
			// flag, so whenever it is visible it is also enabled.
			this.CommandBindingTable[AppCommands.UpdateFromBilingual].IsHidden = !this.projectDocument.IsSubvendorMode;
			// Shown only when the activation lookup returns exactly 1. Any other return value, 0
			// included, hides the command.
			this.CommandBindingTable[AppCommands.ExportLeverage].IsHidden =
				ActivationHandler.GetAuthCode(1005) != 1;
			this.CommandBindingTable[AppCommands.ExportTransitProject].IsHidden =
				!this.projectDocument.ServerProjectInfo.TransitPackageProject;
			// CommitAll, Statistics, LQAStatistics, PreTranslateAll and XTranslate are all hidden
			// in the SubvendorCheck view mode.
			this.CommandBindingTable[AppCommands.CommitAll].IsHidden =
				this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck;
			// Hidden in subvendor check view, or when the server is older than RentaZo78 and
			// server auth code 1150 is 0. A server at or above that version shows it regardless of
			// the auth code.
			this.CommandBindingTable[AppCommands.AsiaOnline].IsHidden =
				this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck ||
				(!((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.RentaZo78,
					 this.projectDocument.ServerProjectDetailedInfo.ServerUrl) &&
				 AuthCodeHandler.GetServerAuthCode(1150,
					 this.projectDocument.ServerProjectDetailedInfo.ServerUrl) == 0);
			// Hidden state comes from the handoff checks in IsDeliverProjectHidden. Its enabled
			// state is set separately in the enabled region.
			this.CommandBindingTable[AppCommands.DeliverProject].IsHidden = this.IsDeliverProjectHidden();
			// Both image-pack commands are hidden unless at least one project document is an
			// image. For a project with no documents, Any returns false, so both are hidden.
			// ImportImageLocalizationPack is later enabled by the same test, so whenever it is
			// shown it is also enabled.
			this.CommandBindingTable[AppCommands.ExportImageLocalizationPack].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.Documents.Any(d => d.IsImage);
			this.CommandBindingTable[AppCommands.ImportImageLocalizationPack].IsHidden =
				!this.projectDocument.ServerProjectDetailedInfo.Documents.Any(d => d.IsImage);
			// Hidden in subvendor mode or when the server is below version 7.0.0. The version
			// check uses ServerURLForServerProject, while the AsiaOnline check above uses
			// ServerProjectDetailedInfo.ServerUrl.
			this.CommandBindingTable[AppCommands.WrapUp].IsHidden = this.projectDocument.IsSubvendorMode ||
			                                                        !((ClientSessionManagerLogic)ClientSessionManager.Instance)
				                                                        .IsServerVersionMinimum(new RentaZoVersion(7, 0, 0),
					                                                        this.projectDocument
						                                                        .ServerURLForServerProject);
			this.CommandBindingTable[AppCommands.Statistics].IsHidden =
				this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck;
			this.CommandBindingTable[AppCommands.LQAStatistics].IsHidden =
				this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck;
			this.CommandBindingTable[AppCommands.PreTranslateAll].IsHidden =
				this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck;
			this.CommandBindingTable[AppCommands.XTranslate].IsHidden =
				this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck;
			// The expand and collapse items and their separator exist only in the flat view. In
			// any other display mode all four are hidden.
			if (this.translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView)
			{
				// The single expand/collapse toggle needs exactly one physically selected
				// language, folder or package. One physically selected document also qualifies,
				// but only when the selection holds parent documents alone. For example, a single
				// selected folder shows the toggle, and two selected folders hide it.
				if (this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedLanguage ||
				    this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedFolder ||
				    (this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedPackage ||
				     (this.translationDocumentsViewModel.SelectionManager.SinglePhysicallySelectedDocument &&
				      this.translationDocumentsViewModel.SelectionManager.SelectionContainsParentDocsOnly)))
				{
					this.tsmiExpandCollapse.Visible = true;
				}
				else
				{
					this.tsmiExpandCollapse.Visible = false;
				}

				this.tsmiExpandAll.Visible = true;
				this.tsmiCollapseAll.Visible = true;
				this.tss1.Visible = true;
			}
			else
			{
				this.tss1.Visible = false;
				this.tsmiCollapseAll.Visible = false;
				this.tsmiExpandAll.Visible = false;
				this.tsmiExpandCollapse.Visible = false;
			}

			// Needs the ReimportDocument binding to be unhidden, as computed earlier in this call.
			// It also needs no selected folders or languages and no embedded documents in the
			// selection. This sets visibility only; the command's enabled state is set further
			// down.
			this.tsmiReimportDocument.Visible =
				!this.CommandBindingTable[AppCommands.ReimportDocument].IsHidden &&
				this.translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 &&
				this.translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedDocs;
			// ExportBilingual's IsHidden is not assigned in this method, so this reads whatever
			// value the binding already holds. Image documents in the selection also hide the
			// item.
			this.tsmiExportBilingual.Visible = !this.CommandBindingTable[AppCommands.ExportBilingual].IsHidden &&
			                                   !this.translationDocumentsViewModel.SelectionManager
				                                   .SelectionContainsImageDocs;
			// The separator follows the same SubvendorCheck rule as the commands hidden above.
			this.tss3.Visible =
				!(this.projectDocument.ServerProjectInfo.ViewMode == ServerProjectViewMode.SubvendorCheck);
			// Slicing is hidden for projects that allow package creation, projects created from a
			// handoff package, and subvendor mode.
			this.CommandBindingTable[AppCommands.Slice].IsHidden =
				this.projectDocument.ServerProjectInfo.AllowPackageCreation ||
				this.projectDocument.ServerProjectInfo.CreatedFromHandoffPackage ||
				this.projectDocument.IsSubvendorMode;
			// Because && short-circuits, SelectedDocumentOrDivision is dereferenced only after the
			// single-item test has passed. The selected document must not be a division and must
			// have more than one segment. For example, a document with SegmentsAll = 1 hides the
			// item, and one with 2 shows it.
			this.tsmiSlice.Visible = !this.CommandBindingTable[AppCommands.Slice].IsHidden &&
			                         this.translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 &&
			                         this.translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
			                         this.translationDocumentsViewModel.SelectionManager
				                         .SelectedTranslationItemCount == 1 &&
			                         !this.translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocs &&
			                         !this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision
				                         .IsDocumentDivision &&
			                         !this.translationDocumentsViewModel.SelectionManager
				                         .SelectionContainsDocsWithDivs &&
			                         this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision
				                         .DocInfo.ProgressInfo.SegmentsAll > 1;
			// This is the counterpart of the slice item: it needs SelectionContainsDocsWithDivs to
			// be true, while tsmiSlice needs it false. The two items are therefore never visible
			// together.
			this.tsmiReconsolidate.Visible = this.translationDocumentsViewModel.SelectionManager.SelectedFolderCount==
			                                 0 &&
			                                 this.translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
			                                 this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1 &&
			                                 this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithDivs &&
			                                 !this.projectDocument.IsSubvendorMode;
			// Starts out disabled and is enabled only in the branch below. When there is no
			// selected item or no user group map, its Visible value stays as it was.
			this.tsmiInCountryReview.Enabled = false;
			if (this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision != null && this.projectDocument.ServerProjectDetailedInfo.ServerProjectUserGroupMap != null)
			{
				// The assignment count decides both whether the submenu is enabled and which
				// edit-configuration entry it shows.
				int icrAssignmentCount = GetIcrAssignmentCount();
				bool hasSelection =
					this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount >= 1;
				bool hasSingleSelection =
					this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1;
				bool hasIcrAssignments = icrAssignmentCount > 0;
				this.tsmiInCountryReview.Visible = true;
				if (hasSelection && hasIcrAssignments)
				{
					this.tsmiInCountryReview.Enabled = true;
					// Exactly one of the two edit entries is visible. A count of 1 shows
					// EditConfig, and a count of 3 shows EditConfigForRoles.
					bool hasMultipleIcrAssignments = icrAssignmentCount > 1;
					this.tsmiInCountryReviewEditConfig.Visible = !hasMultipleIcrAssignments;
					this.tsmiInCountryReviewEditConfigForRoles.Visible = hasMultipleIcrAssignments;
					// Copying the URL and opening read-only on the web need exactly one selected
					// item. With two items selected the submenu is enabled, but these two entries
					// are disabled.
					this.tsmiInCountryReviewCopyUrl.Enabled = hasSingleSelection;
					this.tsmiInCountryReviewOpenReadonlyOnWeb.Enabled = hasSingleSelection;
				}
				else
				{
					this.tsmiInCountryReview.Enabled = false;
				}
			}

			// HistoryReports' IsHidden is read from the binding table and is not set here. The
			// item also needs no folders, no languages and no image documents in the selection.
			this.tsmiHistoryReports.Visible = !this.CommandBindingTable[AppCommands.HistoryReports].IsHidden &&
			                                  this.translationDocumentsViewModel.SelectionManager.SelectedFolderCount ==
			                                  0 &&
			                                  this.translationDocumentsViewModel.SelectionManager
				                                  .SelectedLanguageCount == 0 &&
			                                  !this.translationDocumentsViewModel.SelectionManager
				                                  .SelectionContainsImageDocs;
			// Shown only when the project records document version history and the selection has
			// no image documents.
			this.tsmiCreateSnapshot.Visible =
				this.projectDocument.RecordDocumentVersionHistory &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocs;

			#region enabled commands

			// The three import commands are enabled only outside subvendor mode and only for
			// projects not created from a handoff package.
			this.CommandBindingTable[AppCommands.ImportDocument].IsEnabled = !this.projectDocument.IsSubvendorMode &&
			                                                                 !this.projectDocument
				                                                                 .ServerProjectDetailedInfo
				                                                                 .ServerProjectInfo
				                                                                 .CreatedFromHandoffPackage;

			this.CommandBindingTable[AppCommands.ImportDocumentWithOptions].IsEnabled =
				!this.projectDocument.IsSubvendorMode && !this.projectDocument.ServerProjectDetailedInfo
					.ServerProjectInfo
					.CreatedFromHandoffPackage;
			this.CommandBindingTable[AppCommands.ImportDocumentFolderStructure].IsEnabled =
				!this.projectDocument.IsSubvendorMode && !this.projectDocument.ServerProjectDetailedInfo
					.ServerProjectInfo
					.CreatedFromHandoffPackage;
			// True when any selected document is of one of the three package-related kinds. This
			// both blocks the document-removal path and picks the package tooltip below.
			bool containsPackageDocs = this.translationDocumentsViewModel.SelectionManager
				             .SelectionContainsTransitDocs ||
			             this.translationDocumentsViewModel.SelectionManager.SelectionContainsSDLDocs ||
			             this.translationDocumentsViewModel.SelectionManager
				             .SelectionContainsDocsImportedFromPackage;
			// This package-removal path needs a selection made only of packages, an active session
			// on the project's server, and a server at or above the package-removal minimum
			// version.
			bool canRemovePackages = this.translationDocumentsViewModel.SelectionManager.OnlyPackagesAreSelected &&
			             ((ClientSessionManagerLogic)ClientSessionManager.Instance).HasValidActiveSession(this.projectDocument
				             .ServerURLForServerProject) &&
			             ((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(
				             ServerMinVersions.RemovePackageFromProject,
				             this.projectDocument.ServerURLForServerProject);
			// Removal is enabled when either path holds. For example, two plain documents selected
			// in a normal project pass the document path. Adding a document imported from a
			// package blocks that path, and removal then depends on canRemovePackages alone.
			bool canRemoveDocuments =
				(!this.projectDocument.IsSubvendorMode &&
				 this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				 !this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.CreatedFromHandoffPackage &&
				 !this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs && !containsPackageDocs) ||
				canRemovePackages;
			this.CommandBindingTable[AppCommands.RemoveTranslationDocument].IsEnabled = canRemoveDocuments;
			// The package-specific tooltip appears only when removal is disabled and package
			// documents are in the selection. In every other case the general tooltip is used.
			this.CommandBindingTable[AppCommands.RemoveTranslationDocument].SetTooltip(
				!canRemoveDocuments & containsPackageDocs
					? RentaZoResourceManager.Instance.GetTrickyString(
						"Commands.RemoveTranslationDocument.Tooltip.PackageDocuments")
					: RentaZoResourceManager.Instance.GetTrickyString(
						"Commands.RemoveTranslationDocument.Tooltip"), "");
			// Reimport needs a project not created from a handoff package and not in subvendor
			// mode. All selected items must share a single MultiDocGroupId or a single
			// LangIndependentGroupId, and none may be a package-type or embedded document. For
			// example, three documents whose MultiDocGroupIds are A, A, A give a distinct count of
			// 1 and pass. An empty selection gives 0 for both counts and disables the command.
			CommandBinding commandBinding = this.CommandBindingTable[AppCommands.ReimportDocument];
				bool isEnabled;
				if (!this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.CreatedFromHandoffPackage &&
				    !this.projectDocument.IsSubvendorMode && (
					    (from d in this.translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions
					     select d.DocInfo.DocumentInfo.StaticInfo.MultiDocGroupId).Distinct().Count() == 1 ||
					    (from d in this.translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions
					     select d.DocInfo.DocumentInfo.StaticInfo.LangIndependentGroupId).Distinct().Count()
					    == 1)
				    && (!this.translationDocumentsViewModel.SelectionManager.SelectionContainsSDLDocs &&
				        !this.translationDocumentsViewModel.SelectionManager.SelectionContainsTransitDocs &&
				        !this.translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedDocs &&
				        !this.translationDocumentsViewModel.SelectionManager
					        .SelectionContainsDocsImportedFromPackage))
				{
					isEnabled = true;
				}
				else
				{
					isEnabled = false;
				}

			commandBinding.IsEnabled = isEnabled;

			// History reports need exactly one selected item and no divisions.
			this.CommandBindingTable[AppCommands.HistoryReports].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;

			this.CommandBindingTable[AppCommands.OpenInWebTrans].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;
			this.CommandBindingTable[AppCommands.SendJobsToCG].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			this.CommandBindingTable[AppCommands.ExportBilingual].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			// Unlike the plain export commands, the export dialog is also blocked in transit
			// package projects and when abstract documents are selected.
			this.CommandBindingTable[AppCommands.ExportDialog].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.projectDocument.ServerProjectInfo.TransitPackageProject &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsAbstractDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			this.CommandBindingTable[AppCommands.ExportStoredPath].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsAbstractDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsTIPPDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedImageDocs;
			// checkOnlyXMLFilesInSelection comes last, so it runs only when every cheaper
			// selection test has already passed.
			this.CommandBindingTable[AppCommands.ExportLeverage].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsAbstractDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsTIPPDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedImageDocs &&
				this.checkOnlyXMLFilesInSelection();
			// CommitAll, Statistics and PreTranslateAll are disabled when a document and its own
			// child divisions are selected together. Only CommitAll also requires a non-empty
			// selection.
			this.CommandBindingTable[AppCommands.CommitAll].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithTheirChildDivisions;
			// Enabled even with nothing selected, as long as no divisions are part of the
			// selection.
			this.CommandBindingTable[AppCommands.AsiaOnline].IsEnabled =
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			this.CommandBindingTable[AppCommands.DeliverProject].IsEnabled = this.IsDeliverProjectEnabled();
			this.CommandBindingTable[AppCommands.ExportImageLocalizationPack].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 && (
					this.translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocs ||
					this.translationDocumentsViewModel.SelectionManager.SelectionContainsEmbeddedImageDocs);
			this.CommandBindingTable[AppCommands.ImportImageLocalizationPack].IsEnabled = this.projectDocument
				.ServerProjectDetailedInfo.Documents
				.Any((ServerProjectTranslationDocInfo2 d) => d.IsImage);
			// Disabled once the project state is WrappedUp.
			this.CommandBindingTable[AppCommands.WrapUp].IsEnabled =
				this.projectDocument.ServerProjectInfo.ProjectState != ProjectState.WrappedUp;
			// Scoped locking needs at least one project document and a server that meets the
			// site-locking minimum version.
			this.CommandBindingTable[AppCommands.ScopedLock].IsEnabled =
				this.projectDocument.ServerProjectDetailedInfo.Documents.Count > 0 &&
				((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(
					ServerMinVersions.ServerSiteLockingUnlocking,
					this.projectDocument.ServerURLForServerProject);
			this.CommandBindingTable[AppCommands.Statistics].IsEnabled =
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithTheirChildDivisions;
			this.CommandBindingTable[AppCommands.PreTranslateAll].IsEnabled =
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithTheirChildDivisions;
			this.CommandBindingTable[AppCommands.XTranslate].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			this.CommandBindingTable[AppCommands.ChangeExportPath].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsSDLDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsTIPPDocs;
			// Rejects documents that contain divisions, and rejects mixing undivided documents
			// with divisions. For example, two divisions alone enable Assign, and one undivided
			// document plus one division disable it. ChangeWorkflowStatus uses the same rule,
			// while AutoAssign applies only the first test.
			this.CommandBindingTable[AppCommands.Assign].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithDivs &&
				(!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithoutDivs ||
				 !this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs);
			this.CommandBindingTable[AppCommands.AutoAssign].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithDivs;
			this.CommandBindingTable[AppCommands.ChangeWorkflowStatus].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithDivs &&
				(!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithoutDivs ||
				 !this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs);
			this.CommandBindingTable[AppCommands.ExportDocAsHTML].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			this.CommandBindingTable[AppCommands.CreateDocSnapshot].IsEnabled =
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			// This shared flag gates the four path and location commands. It also gates
			// SendTranslationToSource in projects that are not CC connected.
			bool hasDocumentSelection = this.translationDocumentsViewModel.SelectionManager
				                  .SelectedTranslationItemCount > 0 &&
			                  !this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocDivs;
			this.CommandBindingTable[AppCommands.CopyFullPath].IsEnabled = hasDocumentSelection;
			this.CommandBindingTable[AppCommands.CopyRelativePath].IsEnabled = hasDocumentSelection;
			this.CommandBindingTable[AppCommands.CopyFileName].IsEnabled = hasDocumentSelection;
			this.CommandBindingTable[AppCommands.OpenLocation].IsEnabled = hasDocumentSelection;
			// CC-connected projects hand the decision to the selection manager instead of using
			// the plain selection test.
			this.CommandBindingTable[AppCommands.SendTranslationToSource].IsEnabled = this.projectDocument
				                                                                          .ServerProjectDetailedInfo
				                                                                          .ContentSourceConnectionInfo
				                                                                          .ProjectIsCCConnected
				? this.translationDocumentsViewModel.SelectionManager
					.IsSendTranslationToSourceAvailableForCCConnectedProject()
				: hasDocumentSelection;
			this.CommandBindingTable[AppCommands.ImagePack].IsEnabled = this.projectDocument
				.ServerProjectDetailedInfo.Documents
				.Any((ServerProjectTranslationDocInfo2 d) => d.IsImage);
			// Matches the tsmiSlice visibility rule above, except that subvendor mode is not
			// tested here. In that mode the command is hidden anyway.
			this.CommandBindingTable[AppCommands.Slice].IsEnabled =
				!this.projectDocument.ServerProjectInfo.AllowPackageCreation &&
				!this.projectDocument.ServerProjectInfo.CreatedFromHandoffPackage &&
				this.translationDocumentsViewModel.SelectionManager.SelectedFolderCount == 0 &&
				this.translationDocumentsViewModel.SelectionManager.SelectedLanguageCount == 0 &&
				this.translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 1 &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsImageDocs &&
				!this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision
					.IsDocumentDivision &&
				!this.translationDocumentsViewModel.SelectionManager.SelectionContainsDocsWithDivs &&
				this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo
					.ProgressInfo.SegmentsAll > 1;
			this.CommandBindingTable[AppCommands.UpdateFromBilingual].IsEnabled =
				this.projectDocument.IsSubvendorMode;

			#endregion

			// Shows the Collapse label when the physically selected item is expanded and Expand
			// otherwise. The label is left unchanged when nothing is physically selected.
			if (this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem != null)
			{
				this.tsmiExpandCollapse.Text =
					this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded
						? RentaZoResourceManager.Instance.GetTrickyString(
							"LocalTranslationsTab.ContextMenuStripItem.Collapse")
						: RentaZoResourceManager.Instance.GetTrickyString(
							"LocalTranslationsTab.ContextMenuStripItem.Expand");
			}
		}

		/// <summary>
		/// Gets the handoff packages found among the package details of the project.
		/// </summary>
		/// <value>The handoff packages in project.</value>
		private IReadOnlyCollection<ServerProjectHandoffPackageDetails> HandoffPackagesInProject
		{
			// Each read filters PackageDetails by type into a new list and wraps it read-only.
			// Repeated reads therefore rescan the details and return different collection
			// instances.
			get
			{
				List<ServerProjectHandoffPackageDetails> packages = new List<ServerProjectHandoffPackageDetails>();
				packages.AddRange(this.projectDocument.ServerProjectDetailedInfo.PackageDetails.OfType<ServerProjectHandoffPackageDetails>());
				return new System.Collections.ObjectModel.ReadOnlyCollection<ServerProjectHandoffPackageDetails>(packages);
			}
		}

		/// <summary>
		/// Indicates whether any handoff package is imported in project
		/// </summary>
		/// <value><c>true</c> if [has handoff imported into project]; otherwise, <c>false</c>.</value>
		private bool HasHandoffImportedIntoProject
		{
			get
			{
				// True as soon as one package detail is of the handoff type. Each call rebuilds
				// the collection through HandoffPackagesInProject.
				return this.HandoffPackagesInProject.Any();
			}
		}

		/// <summary>
		/// Indicates the project is created from a Handoff packages
		/// </summary>
		/// <value><c>true</c> if [is project created from handoff]; otherwise, <c>false</c>.</value>
		private bool IsProjectCreatedFromHandoff
		{
			get
			{
				return this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.CreatedFromHandoffPackage;
			}
		}

		/// <summary>
		/// Determines whether [is deliver project hidden].
		/// </summary>
		/// <returns><c>true</c> if [is deliver project hidden]; otherwise, <c>false</c>.</returns>
		private bool IsDeliverProjectHidden()
		{
			// Delivery is hidden only when both handoff conditions fail. A project created from a
			// handoff package shows the command, as does a project with at least one imported
			// handoff package, even if it was created some other way.
			return !this.IsProjectCreatedFromHandoff && !this.HasHandoffImportedIntoProject;
		}
	}
}
