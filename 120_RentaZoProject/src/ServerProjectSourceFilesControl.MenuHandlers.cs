/*
 * Implements the command handlers behind a server project's source-file list: translations-tab
 * actions, the context menu, and the file and project menu commands. Most handlers read the
 * current selection through translationDocumentsViewModel.SelectionManager or GetSelectedDocuments
 * and ask for confirmation with a MessageBox or dialog. They then hand the real work to a
 * controller, a client job or one of projectDocument's managers. Many of them end by refreshing
 * shared state, such as ReInitDocumentList(true), the overview data or the reports registry, so
 * the list and reports show what changed on the server. Shared state is held in projectDocument,
 * languageMode and the current target language code.
 */
namespace RentaZo.Project
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Security.Principal;
	using System.Text;
	using System.Windows.Forms;
	using System.Web.Services;
    
    using ApplicationFramework;
	using Common;
	using CoreStructures;
	using CoreStructures.Versioning;
	using Controls;
	using Controls.Application;
	using CommonControls;
	using Networking.Common.ServerProject;
	using Networking.Common.ServerProject.Package;
	using Controls.Job;
	using Security;
	using Translation;
	using TranslationsTab.Online;
	using Utils;
	using Project.ServerProject;
	using Project.ServerProject.CMSGateway;
	using Project.ServerProject.PackageHub;
	
	// System actions (i.e. buttons) for project source files.
	internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
	{
		#region TranslationsTab

		/// <summary>
		/// Raises AddPeople only when it has subscribers; with none, the call does nothing.
		/// </summary>
		public void HandleAddPeople()
		{
			if (AddPeople != null) {
				AddPeople();
			}
		}

		/// <summary>
		/// Passes the role straight to handleAssignCore, which does all of the work.
		/// </summary>
		public void HandleAssign(ushort role)
		{
			this.handleAssignCore(role);
		}

		/// <summary>
		/// Works out which open modes to offer, then runs the chosen one. A local copy counts only
		/// when a registry entry holds an authoritative local copy whose server project GUID
		/// matches this document. Web translation is offered only when the server's web address
		/// passes AuthTokenHelper validation.
		/// </summary>
		public void OpenForTranslation()
		{
			bool hasLocalCopy = false;
			bool webTransAvailable = false;
			// The loop does not stop at the first match; further matches leave hasLocalCopy true.
			foreach (ProjectAdminInfoBlock info in ProjectRegisty.projectList) {
				if (info.LocalCopyInfo != null && info.AuthoritativeLocalCopy
					&& info.LocalCopyInfo.ServerProjectGuid.Equals(projectDocument.DocumentControl.Document.ServerProjectGuid)) {
					hasLocalCopy = true;
				}
			}

			// The address is fetched from the server's main config only while the field is null,
			// so later calls reuse the cached value without a remote call.
			if (miroNexAddress == null) {
				miroNexAddress = RemotingObjectFactory.GetServerMainConfigManager(projectDocument.ServerURLForServerProject).GetServerInfo().QTermWebAddress;
			}
			if (AuthTokenHelper.MiroNexAddressIsValid(miroNexAddress)) {
				webTransAvailable = true;
			}

			var optionsView = new OpenProjectDocumentOptionsView(hasLocalCopy, webTransAvailable);
			// GetValueOrDefault turns a null dialog result into false, so closing the dialog
			// without choosing counts as cancel.
			if (optionsView.ShowDialog().GetValueOrDefault()) {
				switch (optionsView.Result) {
					case OpenProjectDocumentOptionsView.Results.CheckOut:
						projectDocument.DocumentControl.OnCheckoutProject();
						break;
					case OpenProjectDocumentOptionsView.Results.OpenLocalCopy:
						// If the matching local copy is already the attached project, the main
						// window is brought forward instead of opening the copy a second time.
						if (isLocalCopyOpen()) {
							MainWindowManager.Instance.ActivateWindow();
						} else {
							projectDocument.DocumentControl.OnOpenLocalCopy();
						}
						break;
					case OpenProjectDocumentOptionsView.Results.OpenInWebTrans:
						handleOpenInWebTrans();
						break;
				}
			}
		}

		/// <summary>
		/// Uses the same match as OpenForTranslation, and also requires the entry's CoreInfo.ID to
		/// equal ProjectRegisty.AttachedProjectID. It returns true on the first such entry.
		/// </summary>
		private bool isLocalCopyOpen()
		{
			foreach (ProjectAdminInfoBlock info in ProjectRegisty.projectList) {
				if (info.LocalCopyInfo != null && info.AuthoritativeLocalCopy
					&& info.LocalCopyInfo.ServerProjectGuid.Equals(projectDocument.DocumentControl.Document.ServerProjectGuid)
					&& ProjectRegisty.AttachedProjectID.Equals(info.CoreInfo.ID)) {
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Context menu handling
		/// <summary>
		/// this opens the context menu of a document
		/// </summary>
		public virtual void OpenContextMenu()
		{
			// Cursor.Position is in screen coordinates, so the menu opens where the mouse is.
			contextMenuStrip.Show(Cursor.Position);
		}

		#endregion

		#region File menu

		/// <summary>
		/// Creates a minor version, with a user comment, for each selected document, after
		/// validating the project status and warning about documents without history.
		/// </summary>
		private void handleCreateDocumentSnapshot()
		{
			// With nothing selected, nothing is asked or created.
			if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 0) {
				return;
			}

			if (!validateProjectStatusChanged()) {
				return;
			}

			ServerProjectTranslationDocInfoCollection2 documents = GetSelectedDocuments();
			// Only the first document without version history triggers the question. Yes breaks
			// out of the loop, so later documents are not checked again; No cancels the whole
			// operation.
			foreach (var doc in documents) {
				if (!projectDocument.VersionController.HasVersionHistory(doc.DocumentInfo)) {
					if (MessageBox.Show(base.ParentForm,
						RentaZoResourceManager.Instance.GetString("Versioning.CreateSnapshot.NotAllDocsHaveVersion.Text"),
						RentaZoResourceManager.Instance.GetString("Versioning.CreateSnapshot.NotAllDocsHaveVersion.Caption"),
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
						break;
					} else {
						return;
					}
				}
			}

			using (var form = new Project.Dialogs.Versioning.CreateDocumentSnapshotForm()) {
				if (form.ShowDialog(base.ParentForm) != DialogResult.OK) {
					return;
				}

				var fp = new DelayedProgressForm(base.ParentForm, RentaZoResourceManager.Instance.GetString("Versioning.CreateSnapshot.ProgressAction"));
				// All creations run inside one progress form. Suspending the list refresh event
				// avoids one GUI refresh per document.
				fp.Do(() => {
					try {
						// suppress UI refreshing for the time of the creations
						GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.TranslationDocumentList);

						foreach (var doc in documents) {
							// Each document gets a minor version tagged BeforeImport, with the
							// active login for this server and the comment entered in the form.
							projectDocument.VersionController.CreateMinor(doc.DocumentInfo, new MinorVersionCreateParams(
								MinorCreationReason.BeforeImport,
								ClientSessionManager.Instance.GetActiveLoginName(projectDocument.ServerURLForServerProject),
								null,
								form.Comment));
						}
					}
					finally {
						// Being in finally, the event is resumed and the list reloaded even if a
						// creation throws. One changed event is then fired for this project.
						GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.TranslationDocumentList);
						projectDocument.ServerProjectDetailedInfo.Documents = projectDocument.ProjectManager.ListServerProjectTranslationDocs2(projectDocument.ServerProjectGuid);
						GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TranslationDocumentList, projectDocument.ServerProjectGuid, null);
					}
				});
			}
		}

		/// <summary>
		/// Runs the import-from-source controller with its flag set to false and waits for the
		/// progress form to close. It then reloads the list and invalidates overview and report
		/// data so open views pick up new versions.
		/// </summary>
		private void handleGetChangesFromSource()
		{
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(
				new ServerProjectImportFromCCController(projectDocument.ServerURLForServerProject, projectDocument.ServerProjectGuid, false),
				ParentForm);
			ReInitDocumentList(true);
			// Tell documents that there's new version, in case one of them is open.
			projectDocument.DocumentControl.InvalidateOverviewData();
			projectDocument.ReportController.InvalidateReportsRegistry();
		}

		/// <summary>
		/// Calls the same controller as handleGetChangesFromSource but with the flag set to true.
		/// Nothing is refreshed afterwards.
		/// </summary>
		private void handleTestGettingChanges()
		{
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(
				new ServerProjectImportFromCCController(projectDocument.ServerURLForServerProject, projectDocument.ServerProjectGuid, true),
				ParentForm);
		}

		/// <summary>
		/// Collects document GUIDs according to the selection and language mode, then runs the
		/// export-to-source controller for them.
		/// </summary>
		private void handleSendTranslationToSource()
		{
			if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount > 0) {
				// The warning appears only in SelectedLang mode on a project with more than one
				// target language; anything but OK cancels.
				if (this.languageMode == LanguageMode.SelectedLang && projectDocument.TargetLangCodes.Count > 1) {
					// Warn user of only one language being sent back if we're in more than one language mode and we're only
					// sending back one language.
					string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingTranslationToSource.Caption");
					string message = string.Format(
						RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingOneLangToSource.Text"),
						projectDocument.CurrentTargetLang.DisplayName);
					if (MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) {
						return;
					}
				}

				List<Guid> docGuids = new List<Guid>();
				// With a partial selection, the user decides the scope. Yes sends every project
				// document in scope: all of them in AllLangs mode, otherwise only those in the
				// current target language. No sends the selection; Cancel or closing the box
				// returns without exporting.
				if (!translationDocumentsViewModel.SelectionManager.AllItemsAreSelected) {
					string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingTranslationToSource.Caption");
					string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.SendingOneDocToSource.Text");
					DialogResult result = MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
					if (result == DialogResult.Yes) {
						foreach (ServerProjectTranslationDocInfo2 doc in projectDocument.ServerProjectDetailedInfo.Documents) {
							if ((this.languageMode == LanguageMode.AllLangs) || (doc.TargetLangCode == projectDocument.CurrentTargetLangCode)) {
								docGuids.Add(doc.DocumentGuid);
							}
						}
					} else if (result == DialogResult.No) {
                        // The selection is passed to WithChildDocuments over the project's full
                        // document list, and the GUIDs of the documents it returns are sent.
                        var docGuidsIncludingOriginalDocsOfPretranslated =
                            projectDocument.ServerProjectDetailedInfo.Documents
                                                .WithChildDocuments(this.GetSelectedDocuments())
                                                .Select(docInfo => docInfo.DocumentGuid).ToList();
                        docGuids.AddRange(docGuidsIncludingOriginalDocsOfPretranslated);
					}
					else {
						return;
					}
				}
				else {
					// When every item is selected, the selected documents are sent as they are,
					// with no question asked.
					foreach (ServerProjectTranslationDocInfo2 doc in GetSelectedDocuments()) {
						docGuids.Add(doc.DocumentGuid);
					}
				}

				// The controller gets the GUIDs as an array. The reports registry is invalidated
				// afterwards because sending changes report data.
				ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(
					new ServerProjectExportToCCController(projectDocument.ServerURLForServerProject, projectDocument.ServerProjectGuid, docGuids.ToArray()),
					ParentForm);

				projectDocument.ReportController.InvalidateReportsRegistry();
			}
		}

		/// <summary>
		/// Runs the checks in a fixed order: gateway availability, connection lookup by the
		/// project's stored connection ID, CMS license, then connector license. Each failure shows
		/// its own message and stops. The connector license check needs the connection found
		/// earlier, because the connector comes from it.
		/// </summary>
		private void handleAddCGJobsToProject()
		{
			string rentazoServerURL = projectDocument.ServerURLForServerProject;

			// check rentaZo server version
			if (!CGServiceChecker.IsCMSGatewayAvailable(rentazoServerURL)) {
				CGServiceChecker.DisplayMessageUnavailable();
				return;
			}

			// get CG connection
			Networking.Common.CMSGateway.CGConnectionInfo cgConnection;
			if (!CGConnectionChecker.TryGetCGConnection(rentazoServerURL, projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.CGConnectionInfo.Id, out cgConnection)) {
				CGConnectionChecker.DisplayMessageUnavailable();
				return;
			}

			// check CMS license for CG connection's CMS connector
			if (!CGActivationChecker.HasCMSLicense(rentazoServerURL)) {
				CGActivationChecker.DisplayMessageNoCMSLicense();
				return;
			}
			if (!CGActivationChecker.HasLicenseForCMSConnector(rentazoServerURL, cgConnection.Connector)) {
				CGActivationChecker.DisplayMessageNoCMSConnectorLicense(cgConnection.Connector.Name);
				return;
			}

			// After the import job, the list, overview data and reports are all refreshed so the
			// added documents appear.
			ImportContentFromCGClientJob.Execute(ParentForm, rentazoServerURL, projectDocument.ServerProjectInfo, cgConnection);

			ReInitDocumentList(true);

			// Tell documents that there's new version, in case one of them is open.
			projectDocument.DocumentControl.InvalidateOverviewData();

			// reports needs to refresh to reflect added documents
			projectDocument.ReportController.InvalidateReportsRegistry();
		}

		/// <summary>
		/// Uses the same gateway and connection checks as handleAddCGJobsToProject but skips the
		/// license checks. It then exports only the selected documents' GUIDs.
		/// </summary>
		private void handleSendJobsToCG()
		{
			string rentazoServerURL = projectDocument.ServerURLForServerProject;

			// check rentaZo server version
			if (!CGServiceChecker.IsCMSGatewayAvailable(rentazoServerURL)) {
				CGServiceChecker.DisplayMessageUnavailable();
				return;
			}

			// get CG connection
			Networking.Common.CMSGateway.CGConnectionInfo cgConnection;
			if (!CGConnectionChecker.TryGetCGConnection(rentazoServerURL, projectDocument.ServerProjectDetailedInfo.ContentSourceConnectionInfo.CGConnectionInfo.Id, out cgConnection)) {
				CGConnectionChecker.DisplayMessageUnavailable();
				return;
			}

			ExportContentToCGClientJob.Execute(ParentForm, rentazoServerURL, projectDocument.ServerProjectInfo.Guid,
				GetSelectedDocuments().Select(d => d.DocumentGuid).ToArray());
		}

		private void handleAsiaOnline()
		{
			// warn about dirty state
			if (!projectDocument.WarnUserOfPendingChanges()) {
				// A false result from the pending-changes warning cancels before the selection is
				// read.
				return;
			}

			// get docs
			ServerProjectTranslationDocInfoCollection2 selectedDocs = GetSelectedDocuments();
			// Only a single distinct target language among the selected documents is passed in the
			// language pair. For example, a selection spanning two target languages yields a null
			// target.
			Guid[] selectedDocGuids = selectedDocs.Select(d => d.DocumentGuid).ToArray();
			// This list covers the whole project, not the selection: every document in AllLangs
			// mode, otherwise those whose target language equals currentTargetLangIsoCode.
			Guid[] allDocsInSelectedLangGuids = projectDocument.ServerProjectDetailedInfo.Documents
				.Where(d => ((this.languageMode == LanguageMode.AllLangs) || (d.TargetLangCode == this.currentTargetLangIsoCode)))
				.Select(d => d.DocumentGuid).ToArray();

			// get language info
			IEnumerable<string> selectedTargetLanguages = selectedDocs.Select(d => d.TargetLangCode).Distinct();

			// open options
			using (AOOptionsForm optionsForm = new AOOptionsForm(
				projectDocument.ServerProjectDetailedInfo.ServerUrl,
				projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
				selectedDocGuids,
				allDocsInSelectedLangGuids,
				new LanguagePair(
					projectDocument.ServerProjectDetailedInfo.SourceLangCode,
					selectedTargetLanguages.Count() == 1 ? selectedTargetLanguages.First() : null))) {
				// Setting Owner ties the options form to the parent window. The dialog result is
				// not used here.
				optionsForm.Owner = ParentForm;
				optionsForm.ShowDialog();
			}
		}

		private void handleConfirmAndUpdate()
		{
			// wwarn about dirty state
			if (!projectDocument.WarnUserOfPendingChanges()) {
				return;
			}

			// The controller gets both the selected documents and the selected
			// document-or-division GUIDs, plus the current target language. The list is reloaded
			// afterwards in all cases.
			SPConfirmAllController.Execute(projectDocument, GetSelectedDocuments(),
				translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivisionGuids.ToArray(), ParentForm, currentTargetLangIsoCode);

			ReInitDocumentList(true);
		}

		private void handleImportHandoffPackage()
		{
			// When the import reports false, nothing is refreshed.
			if (!HandoffPackageImportOnServerController.ImportUpdatePackage(ParentForm, projectDocument.ServerProjectInfo.Guid, projectDocument.ServerURLForServerProject,
				projectDocument.ServerProjectDetailedInfo.MasterProjectInfo, projectDocument.Name, projectDocument.ServerProjectDetailedInfo.Documents)) {
				return;
			}

			// re-init
			string targetLangToSelect = projectDocument.CurrentTargetLangCode;
			// The target language is saved before the refresh so it can be reselected after the
			// selector is rebuilt. The order is: server info, project resources, document control,
			// selector, then selection.
			projectDocument.RefreshServerProjectDetailedInfo();
			projectDocument.InitOrReInitProjectResources(null);
			projectDocument.DocumentControl.ReInit(false);
			projectDocument.DocumentControl.UpdateCurrentLanguageSelector();
			projectDocument.DocumentControl.SelectLangInLanguageSelector(targetLangToSelect);
		}

		private void handleDeliver()
		{
			ServerProjectTranslationDocInfoCollection2 selectedProjectView = GetSelectedDocuments();

			// Yields the shared package ID when all selected documents carry the same one, and
			// null when that shared value is null or nothing is selected.
			Guid? packageIdToDeliver = selectedProjectView.Select(doc => doc.PackageId).Distinct().SingleOrDefault();

			// A null package ID matches every project document; otherwise only documents in that
			// package are kept.
			List<ServerProjectTranslationDocInfo2> docsWithSamePackageId =
				projectDocument.ServerProjectDetailedInfo.Documents.OfType<ServerProjectTranslationDocInfo2>()
					.Where(info => packageIdToDeliver == null || info.PackageId == packageIdToDeliver).ToList();

			// Applies when one document is selected but its package holds more. Yes widens the
			// delivery to the whole package (for example 1 becomes 3 documents), No keeps the
			// single document, and Cancel aborts.
			if (selectedProjectView.Count == 1 && docsWithSamePackageId.Count > 1) {
				// 'Selected only' or 'All' delivery as it's not possible to choose a single docment to be wrapped in a package.
				var caption = RentaZoResourceManager.Instance.GetString("Project.Deliver.SingleDocument.Caption");
				var question = RentaZoResourceManager.Instance.GetString("Project.Deliver.SingleDocument.Message");
				var result = MessageBox.Show(ParentForm, question, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				switch (result) {
					case DialogResult.Yes:
						selectedProjectView.Clear();
						selectedProjectView.AddRange(docsWithSamePackageId);
						break;
					case DialogResult.No:
						break;
					default:
						return;
				}
			}

			// Each document GUID is mapped to its workflow handoff role. The list is reloaded only
			// when the controller reports success.
			if (HandoffCreateDeliveryOnServerController.Execute(ParentForm, projectDocument,
				selectedProjectView.ToDictionary(d => d.DocumentGuid, d => d.WorkflowInfo.HandoffRole), packageIdToDeliver)) {
				ReInitDocumentList(true);
			}
		}

		private void handleExportTransitPackage()
		{
			// The export stops silently when the activation check says activation is needed.
			if (ActivationChecker.NeedsActivation(90, null)) {
				return;
			}

			// Any transit document without a skeleton anywhere in the project blocks the export,
			// whatever is selected.
			foreach (ServerProjectTranslationDocInfo2 doc in projectDocument.ServerProjectDetailedInfo.Documents) {
				if (!doc.HasSkeleton && doc.IsTransitDocument) {
					MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Transit.ExportTransitProject.AbstractDoc.Text"),
						RentaZoResourceManager.Instance.GetString("Transit.ExportTransitProject.AbstractDoc.Caption"),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			using (var dlg = new ExportTransitProjectForm(projectDocument)) {
				dlg.ShowDialog(base.ParentForm);
			}
		}

		private void handleExportImageLocalizationPack()
		{
			// Non-image documents in the selection are dropped. An all-text selection passes an
			// empty list to the export job.
			var imageDocs = GetSelectedDocuments()
				.Where(d => d.IsImage)
				.Select(d => d.DocumentInfo)
				.ToList();
			ServerImageLocalizationPackExportJob.CreateLocalizationPackage(imageDocs,
				projectDocument.Name,
				projectDocument.ServerURLForServerProject,
				projectDocument.ServerProjectGuid,
				base.ParentForm);
		}

		private void handleImportImageLocalizationPack()
		{
			string importPackagePath;
			// The dialog accepts one existing zip file. Cancel returns before any job is created.
			using (var dlgImportLocalizationPackage = new OpenFileDialog()) {
				dlgImportLocalizationPackage.Multiselect = false;
				dlgImportLocalizationPackage.CheckFileExists = true;
				dlgImportLocalizationPackage.CheckPathExists = true;
				dlgImportLocalizationPackage.RestoreDirectory = true;
				dlgImportLocalizationPackage.ShowHelp = false;
				dlgImportLocalizationPackage.DereferenceLinks = true;
				dlgImportLocalizationPackage.Filter = "*.zip|*.zip";
				if (dlgImportLocalizationPackage.ShowDialog() != DialogResult.OK) {
					return;
				}
				// The path is copied out before the dialog is disposed at the end of the using
				// block.
				importPackagePath = dlgImportLocalizationPackage.FileName;
			}
			var controller = new ServerImageLocalizationPackImportJob(importPackagePath, 
				projectDocument.ServerURLForServerProject, 
				projectDocument.ServerProjectInfo.Guid);
			ClientJobExecuter.ExecuteWithProgressForm(controller, base.ParentForm, false, false);
		}
		#endregion

		#region Project menu

		private void handleScopeLock()
		{
			// Whether documents are selected is passed to the form so it can set up its buttons.
			// The lock job runs only after OK.
			bool hasSelectedDocs = this.GetSelectedDocuments().Count > 0;

			using (var scopeLockForm = new LockScopeSelectionForm()) {
				scopeLockForm.SetUpTheFormButtonsDependingOnLocalOrOnlineMode(false, false, hasSelectedDocs);
				if (scopeLockForm.ShowDialog() == DialogResult.OK) {
					var scopeLockJob = new Project.ServerProject.LockUnlockSegments.ServerLockUnlockJob(this.projectDocument, scopeLockForm.Settings);
					ClientJobExecuter.ExecuteWithProgressForm(scopeLockJob, this.ParentForm, false, false);
				}
			}
		}

		private void handleWrapUp()
		{
			string caption = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Caption");
			string message = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Message");
			// After the server call, the WrapUp command is disabled and the local project state is
			// set to WrappedUp, so the UI matches without a reload.
			if (MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
				projectDocument.ProjectManager.WrapUpProject(projectDocument.ServerProjectInfo.Guid);
                this.CommandBindingTable[AppCommands.WrapUp].IsEnabled = false;
				projectDocument.ServerProjectInfo.ProjectState = ProjectState.WrappedUp;
			}
		}

		private void handleReconsolidate()
		{
			if (!projectDocument.WarnUserOfPendingChanges()) {
				return;
			}

			// show confirmation
			string caption = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Reconsolidate.Caption");
			string message = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Reconsolidate.Message");
			if (MessageBox.Show(base.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
				// Only the single SelectedDocumentOrDivision is used. Its document GUID is sent
				// for range reconsolidation, and the list is reloaded afterwards.
				ServerProjectTranslationDocInfo2 docInfo = this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo;
				projectDocument.ProjectManager.ReconsolidateDocumentRanges(projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, docInfo.DocumentGuid);
				this.ReInitDocumentList(true);
			}
		}

		#endregion
	}
}
