/*
 * Holds part of the server project manager's source-file control: the rules for enabling project
 * delivery, a count of In-Country Review roles, the lookup of localized command and menu texts,
 * and the document import flows. Each import handler follows the same order. It warns about
 * pending changes, notes whether the project had no documents, and prepares a
 * ServerImportController. It then queues the import as a project job and either refreshes the list
 * and shows the import report at once or defers the refresh. When the project started out empty,
 * the handler finally adjusts the list display mode and recomputes command states.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project {
	/// <summary>
	/// A control to show source files (and translation docs, and jobs - they are just the source files' children) of a project
	/// for the server project manager.
	/// </summary>
	internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler {

		
		/// <summary>
		/// Is deliver project command enabled?
		/// </summary>
		/// <returns>true, if deliver project command should be enabled, false otherwise.</returns>
		private bool IsDeliverProjectEnabled() {
			// When a handoff has been imported into the project, delivery needs a non-empty
			// selection whose documents all belong to one handoff package of this project.
			if (HasHandoffImportedIntoProject) {
				var selectedDocuments = GetSelectedDocuments();
				if (!selectedDocuments.Any()) {
					return false;
				}

				// Package ids of the project's handoffs, used only as the membership test for the
				// selected documents' single package.
				var handoffPackageGuids = HandoffPackagesInProject
					.Select(package => package.PackageId).ToHashSet();
				// PackageId is nullable, so documents outside any package add a null entry. For
				// example, two documents from package A plus one without a package give the set
				// {A, null}, whose count of 2 disables delivery.
				var packageGuids = selectedDocuments.Select(doc => doc.PackageId)
					.ToHashSet();

				// don't allow delivery if selection contains different handoffs
				if (packageGuids.Count != 1) {
					return false;
				}

				// The count is exactly one at this point, so Single returns that id. It is null
				// when no selected document has a package, and delivery is then disabled.
				var deliveredPackageGuid = packageGuids.Single();
				return deliveredPackageGuid != null && handoffPackageGuids.Contains(deliveredPackageGuid.Value);
			}

			// Without an imported handoff, delivery is allowed only for projects created from a
			// handoff and only when at least one translation item is selected.
			return IsProjectCreatedFromHandoff && translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0;
		}

		/// <summary>
		/// Get the count of InCountry Review assignments.
		/// </summary>
		private int GetIcrAssignmentCount() {
			// The result counts distinct roles, not assignments, so it ranges from 0 to 2. For
			// example, three assignments all with role 2000 give 1, and one assignment each of
			// roles 2000 and 3000 give 2.
			int count = 0;
			// Assignments are filtered against the documents or divisions currently selected in
			// the view model, so the count follows the selection.
			var filteredAssignments = IcrUserAssignmentClientAssistant.FilterIcrAssignments(projectDocument, this.translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions);
			count += filteredAssignments.Any(ai => ai.RoleId == 2000) ? 1 : 0;
			count += filteredAssignments.Any(ai => ai.RoleId == 3000) ? 1 : 0;
			return count;
		}

		/// <summary>
		/// The command id is appended to a fixed key prefix. For example, command id "X" reads
		/// "ProjectSourceFilesControl.Commands.Link.X".
		/// </summary>
		protected override string getLinkString(string commandId) {
			return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Link." + commandId);
		}

		protected override string getMenuString(string commandId) {
			// Menu texts come from the "Commands." key space, which is separate from the link
			// texts above.
			string resStr = RentaZoResourceManager.Instance.GetTrickyString("Commands." + commandId);
			// Line breaks in the resource text become spaces so the text fits on a single menu
			// line.
			return resStr.Replace(Environment.NewLine, " ");
		}

		/// <summary>
		/// Returns keyboard focus to the document grid after any command run finishes.
		/// </summary>
		private void onCommandExectionFinished(object sender, EventArgs e) {
			FocusDocumentGrid();
		}


		#region Localize context menu items
		/// <summary>
		/// Add a key combination (like Alt+L) to the end of a text (like L-Link: start linking source and target edit boxes)
		/// https://stackoverflow.com/a/6806742/3547185
		/// </summary>
		/// <param name="linkLabelText">A heading or a command label where we would like to add key marker character</param>
		/// <param name="commandKey">The key (a-z) which should be added</param>
		/// <returns>The modified command text</returns>
		static string AddCommandKey(string linkLabelText, char commandKey) {
			// The search runs on a lowercased copy, so only a lowercase commandKey can match. The
			// index found there is then used to split the original text. For example, "Link" with
			// 'l' gives i = 0 and "&Link", which WinForms shows with an underlined L.
			int i = linkLabelText.ToLowerInvariant().IndexOf(commandKey);
			if (i != -1)
				return string.Format("{0}&{1}", linkLabelText.Substring(0, i), linkLabelText.Substring(i));
			// If the key letter is absent, it is appended in parentheses as the mnemonic. For
			// example, "Open" with 'x' becomes "Open (&x)".
			return string.Format("{0} (&{1})", linkLabelText, commandKey);
		}

		/// <summary>
		/// Each menu item text is read from a key under
		/// "OnlineTranslationsTab.ContextMenuStripItem.". The key usually matches the item name
		/// without its tsmi prefix, but the characters item reads "BaseProgressCharacters".
		/// </summary>
		private void localizeContextMenuItems() {
			tsmiExpandCollapse.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Expand");
			tsmiExpandAll.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExpandAll");
			tsmiCollapseAll.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.CollapseAll");
			tsmiRemove.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Remove");
			tsmiReimportDocument.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ReimportDocument");
			tsmiExportBilingual.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExportBilingual");
			tsmiExportDialog.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExportDialog");
			tsmiExportStoredPath.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExportStoredPath");
			tsmiExportAsHTML.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExportAsHTML");
			tsmiExportToHTMLWithDefaults.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExportToHTMLWithDefaults");
			tsmiExportToHTMLSpecifySettings.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ExportToHTMLSpecifySettings");
			tsmiSendJobsToCG.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.SendJobsToCG");
			tsmiStatistics.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Statistics");
			tsmiPreTranslate.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.PreTranslate");
			tsmiXTranslate.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.XTranslate");
			tsmiConfirmAndUpdateRows.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ConfirmAndUpdateRows");
			tsmiSlice.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Slice");
			tsmiReconsolidate.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Reconsolidate");
			tsmiAssign.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Assign");
			tsmiAutoAssign.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.AutoAssign");
			tsmiInCountryReview.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReview");
			tsmiInCountryReviewOpenReadonlyOnWeb.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReviewOpenReadonlyOnWeb");
			tsmiInCountryReviewCopyUrl.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReviewCopyUrl");
			tsmiInCountryReviewEditConfig.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReviewEditConfig");
			tsmiInCountryReviewEditConfigForRoles.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReviewEditConfigForRoles");
			tsmiInCountryReviewEditConfigForRolesRev1.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReviewEditConfigForRolesRev1");
			tsmiInCountryReviewEditConfigForRolesRev2.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.InCountryReviewEditConfigForRolesRev2");
			tsmiChangeWorkflowStatus.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ChangeWorkflowStatus");
			tsmiHistoryReports.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.HistoryReports");
			tsmiCreateSnapshot.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.CreateSnapshot");
			tsmiImport.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Import");
			tsmiImportWithOptions.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ImportWithOptions");
			tsmiImages.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Images");
			tsmiPrepareImageLocalizationPack.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.PrepareImageLocalizationPack");
			tsmiImportLocalizedImages.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.ImportLocalizedImages");
			tsmiEnablePreviewForTranslations.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.EnablePreviewForTranslations");
			tsmiBaseProgressOn.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.BaseProgressOn");
			tsmiBaseProgressOnSegments.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.BaseProgressOnSegments");
			tsmiBaseProgressOnWords.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.BaseProgressOnWords");
			tsmiBaseProgressOnCharacters.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.BaseProgressCharacters");
			tsmiWeightedCounts.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.WeightedCounts");
			tsmiCopyPath.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.CopyPath");
			tsmiCopyFullPath.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.CopyFullPath");
			tsmiCopyRelativePath.Text = RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.CopyRelativePath");
		}

		#endregion

		/// <summary>Shows import source options and executes import.
		/// Should not be static: client confirms import, not server.</summary>

		#region Imports
		private void handleImportDocument() {
			// If the warning returns false, the method leaves before any import and skips the
			// empty-project display and command updates further down.
			if (!projectDocument.WarnUserOfPendingChanges()) {
				return;
			}

			// This is captured before the import because the display-mode switch and command
			// refresh at the end apply only to the project's first import.
			bool wasEmptyBeforeImport = projectDocument.ServerProjectDetailedInfo.Documents.Count == 0;

			// The first document may be an imported document.  But we can set the import options for it.
			ServerImportController importController = new ServerImportController(projectDocument);
			// If Prepare returns false, no job is queued, but the empty-project checks below still
			// run against the unchanged document list.
			if (importController.Prepare(ParentForm)) {
				// The job is queued with waitUntilReady, and status.IsFinished tells whether it
				// completed during that wait.
				var status = ServerProjectJobExecuter.QueueProjectSpecificJob(importController, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name, waitUntilReady: true);

				if (status.IsFinished) {
					// After a finished import, the document list and overview data are rebuilt
					// before the report is shown. Documents the user checks in the report are then
					// removed through the same controller.
					ReInitDocumentList(true);
					projectDocument.DocumentControl.InvalidateOverviewData();
					if (importController.Reports != null) {
						string[] checkedDocIdsToRemove = ImportReportHandler.ShowImportReport(importController.Reports, ParentForm);
						importController.RemoveDocuments(ParentForm, checkedDocIdsToRemove);
					}

				} else {
					// If the job is still running, the list refresh is left to the controller once
					// the job completes.
					importController.RefreshDocumentListWhenFinished();
				}
			}

			// After a first import in flat view, the hierarchical view is chosen only if some
			// document has a non-empty ParentDocumentBirthId, meaning it has a parent document.
			if (wasEmptyBeforeImport && translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView) {
				if (projectDocument.ServerProjectDetailedInfo.Documents.Any(d => {
					var guid = d.DocumentInfo.StaticInfo.ParentDocumentBirthId;
					return guid != Guid.Empty;
				})) {
					translationDocumentsViewModel.DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
				}
			}

			// The document count has just changed from zero, so command enablement is recomputed.
			if (wasEmptyBeforeImport) {
				UpdateCommandUI();
			}
		}

		/// <summary>
		/// Same flow as handleImportDocument, except that the controller opens its import
		/// configuration form during Prepare.
		/// </summary>
		private void handleImportDocumentWithOptions() {
			if (!projectDocument.WarnUserOfPendingChanges()) {
				return;
			}
			bool wasEmptyBeforeImport = projectDocument.ServerProjectDetailedInfo.Documents.Count == 0;

			// The first document may be an imported document.  But we can set the import options for it.
			ServerImportController importController = new ServerImportController(projectDocument) { ShowImportConfigForm = true };
			if (importController.Prepare(ParentForm)) {
				var status = ServerProjectJobExecuter.QueueProjectSpecificJob(importController, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name, waitUntilReady: true);

				if (status.IsFinished) {
					ReInitDocumentList(true);
					projectDocument.DocumentControl.InvalidateOverviewData();
					if (importController.Reports != null) {
						string[] checkedDocIdsToRemove = ImportReportHandler.ShowImportReport(importController.Reports, ParentForm);
						importController.RemoveDocuments(ParentForm, checkedDocIdsToRemove);
					}

				} else {

					importController.RefreshDocumentListWhenFinished();
				}
			}

			if (wasEmptyBeforeImport && translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView) {
				if (projectDocument.ServerProjectDetailedInfo.Documents.Any(d => {
					var guid = d.DocumentInfo.StaticInfo.ParentDocumentBirthId;
					return guid != Guid.Empty;
				})) {
					translationDocumentsViewModel.DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
				}
			}

			if (wasEmptyBeforeImport) {
				UpdateCommandUI();
			}
		}

		/// <summary>
		/// Imports a chosen folder tree. The dialog supplies the base folder, the export path rule
		/// and the importable files, and the controller is built from them.
		/// </summary>
		private void handleImportDocumentFolderStructure() {
			if (!projectDocument.WarnUserOfPendingChanges()) {
				return;
			}
			bool wasEmptyBeforeImport = projectDocument.ServerProjectDetailedInfo.Documents.Count == 0;

            HashSet<string> filterExtensions = new HashSet<string>();
			if (!string.IsNullOrEmpty(projectDocument.ServerProjectInfo.ParentTemplateName)) {
				// The parent template is made available before its filter configurations are read;
				// this only happens when a template name is set.
				projectDocument.EnsureParentTemplateIsSet();
				foreach (var filterConfig in projectDocument.ParentTemplate.ProjectLightResorces.FilterConfigurations) {
					var extension = Path.GetExtension(filterConfig.PathOrFileNameRule);
                    if (!string.IsNullOrEmpty(extension) && !extension.Contains("*") && !extension.Contains("?")) {
                        filterExtensions.Add("*" + extension.ToLower());
                    }
                }
            }

			// The dialog receives the project's export path rule and the collected patterns, and
			// the using block disposes it once the import flow finishes.
			using (ImportFolderStructureForm imps = new ImportFolderStructureForm(projectDocument.ProjectFolderExportPathRule, filterExtensions.ToList())) {
				// The current source file paths of the project's documents are passed to the
				// dialog.
				imps.AddProjectFiles(projectDocument.ServerProjectDetailedInfo.Documents.Select(s => s.SourceFilePath));
				// Cancelling returns immediately, which also skips the empty-project display and
				// command updates.
				if (imps.ShowDialog(ParentForm) != DialogResult.OK) {
					return;
				}

				// The first document may be an imported document.  But we can set the import options for it.
				ServerImportController importController = new ServerImportController(projectDocument) {
						ExportPathRule = imps.SelectedExportPathRule,
						BasePath = imps.SelectedFolder,
						SourceFiles = imps.ImportableFiles.ToArray(),
						ShowImportConfigForm = true,
					};
				// The controller carries the dialog's selected folder, export path rule and
				// importable files, and its configuration form is shown.
				if (importController.Prepare(ParentForm)) {
					var status = ServerProjectJobExecuter.QueueProjectSpecificJob(importController, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name, waitUntilReady: true);

					if (status.IsFinished) {
						ReInitDocumentList(true);
						projectDocument.DocumentControl.InvalidateOverviewData();
						if (importController.Reports != null) {
							string[] checkedDocIdsToRemove = ImportReportHandler.ShowImportReport(importController.Reports, ParentForm);
							importController.RemoveDocuments(ParentForm, checkedDocIdsToRemove);
						}

					} else {

						importController.RefreshDocumentListWhenFinished();
					}
				}
			}

			// Unlike the other import handlers, this one switches to the hierarchical view after a
			// first import whenever any document now exists, whether or not it has a parent.
			if (wasEmptyBeforeImport && translationDocumentsViewModel.DisplayMode == HierarchicalListViewDisplayMode.FlatView && projectDocument.ServerProjectDetailedInfo.Documents.Count > 0) {
				translationDocumentsViewModel.DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
			}

			if (wasEmptyBeforeImport) {
				UpdateCommandUI();
			}
		}
		#endregion

		#region Subvendor specific stuff (update from their delivery)
		private void handleUpdateFromBilingual() {
			// The command applies only in subvendor mode and throws InvalidOperationException
			// otherwise.
			if (!projectDocument.IsSubvendorMode) {
				throw new InvalidOperationException("This command is only for subvendor managers.");
			}
			// The update from a subvendor's delivery runs the plain document import flow.
			handleImportDocument();
		}
		#endregion Subvendor specific stuff

	}
}
