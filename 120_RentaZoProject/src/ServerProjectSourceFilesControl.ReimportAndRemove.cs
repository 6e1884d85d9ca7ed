/*
 * Handles commands on the documents and packages selected in a server project's source file list:
 * reimporting a source file, showing version history, opening documents in the web translation
 * page, running XTranslate, removing documents or packages, and bilingual export. Each handler
 * reads the selection from translationDocumentsViewModel.SelectionManager and works against
 * projectDocument's cached ServerProjectDetailedInfo. Removal edits that cached data first so the
 * list updates at once, then sends one ServerProjectModificationRequest to the server through
 * StartProjectModificationJob. Reimport and export run as modal queued jobs and only show reports
 * when the returned status says the job finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Project.TranslationsTab;
using RentaZo.Security;

namespace RentaZo.Project
{
    partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
    {
        #region Reimport

        void handleReimportDocument()
        {
            // If the user declines to deal with pending changes, the reimport stops before
            // anything is asked or changed.
            if (!projectDocument.WarnUserOfPendingChanges())
                return;

            // The whole selection must share one MultiDocGroupId or, failing that, one
            // LangIndependentGroupId; otherwise the command silently does nothing. A single
            // selected item always passes, since each check then counts one distinct value.
            if(translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo.DocumentInfo.StaticInfo.MultiDocGroupId).Distinct().Count() != 1)
                if (translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions.Select(d => d.DocInfo.DocumentInfo.StaticInfo.LangIndependentGroupId).Distinct().Count() != 1)
                    return;

            // Every later step uses this one document's group ids and target language, even when
            // several items from the same group are selected.
            DocumentInfo docInfo = translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo;
            // Counts project documents whose MultiDocGroupId equals that of this document (looked
            // up again by guid). If more than one shares it, the user is asked to confirm, and
            // answering No ends the reimport.
            if (projectDocument.ServerProjectDetailedInfo.Documents.Count(x => x.DocumentInfo.StaticInfo.MultiDocGroupId == projectDocument.ServerProjectDetailedInfo.Documents[docInfo.DocumentGuid].DocumentInfo.StaticInfo.MultiDocGroupId) > 1)
                if (MessageBox.Show(base.ParentForm, RentaZoResourceManager.Instance.GetString("Project.ReimportTranslation.MultiDocGroup.Text"), RentaZoResourceManager.Instance.GetString("Project.ReimportTranslation.MultiDocGroup.Caption"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

            string sourceFilePath = null;
            // When the original source file still exists, Yes reuses it, No opens a file browser
            // and Cancel aborts; when it is gone, the browser opens directly.
            if (File.Exists(docInfo.SourceFilePath))
            {
                DialogResult questionToReimport;
                questionToReimport = MessageBox.Show(base.ParentForm, RentaZoResourceManager.Instance.GetString("Project.ReimportTranslation.SameFile.Text"), RentaZoResourceManager.Instance.GetString("Project.ReimportTranslation.SameFile.Caption"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (questionToReimport)
                {
                    case DialogResult.Yes:
                        sourceFilePath = docInfo.SourceFilePath;
                        break;

                    case DialogResult.No:
                        sourceFilePath = browseFileToImport();
                        if (sourceFilePath == null)
                            return;
                        break;

                    case DialogResult.Cancel:
                        return;
                }
            }
            else
            {
                sourceFilePath = browseFileToImport();
                if (sourceFilePath == null)
                    return;
            }

            // The result is negated into ReimportExportPathReEvaluate, so export paths are
            // evaluated again only when the chosen file does not sit in the project's imported
            // folder structure.
            bool sourceFileIsImportedWithFolderStructure = ExportPathHelper.IsImportedWithFolderStructure(sourceFilePath, docInfo,
                projectDocument.ServerProjectInfo, projectDocument.ServerProjectDetailedInfo.RelativePathBase, projectDocument.ProjectFolderExportPathRule);

            // The controller imports exactly one file, with its own directory as base path, and
            // shows the import configuration form.
            ServerImportController importController = new ServerImportController(projectDocument)
            {
                ShowImportConfigForm = true,
                SourceFiles = new string[] { sourceFilePath },
                BasePath = System.IO.Path.GetDirectoryName(sourceFilePath),
                ReimportExportPathReEvaluate = !sourceFileIsImportedWithFolderStructure
            };

            // In multilingual mode this collects each project target language that has at least
            // one document in the same multi-doc or language-independent group. For example, with
            // targets de, fr and it and group documents only in de and fr, the set is {de, fr}. In
            // other modes only the document's own target language is used.
            HashSet<string> langCodes = new HashSet<string>();

            if (languageMode == LanguageMode.MultiLingual)
                langCodes.UnionWith(
                    projectDocument.TargetLangCodes.Where(
                        l => projectDocument.ServerProjectDetailedInfo.Documents.Any(
                            d => d.TargetLangCode == l
                                 && (d.DocumentInfo.StaticInfo.MultiDocGroupId == docInfo.StaticInfo.MultiDocGroupId ||
                                     d.DocumentInfo.StaticInfo.LangIndependentGroupId == docInfo.StaticInfo.LangIndependentGroupId)
                            )));
            else
                langCodes.Add(docInfo.TargetLangCode);

            // The hint for this file lists the guids of all project documents in either of the two
            // groups, plus the collected language codes. The dictionary gets only this one key,
            // because the controller is newly created.
            importController.ReimportMatchHints.Add(sourceFilePath, new ProjectImportControllerBase.ReimportMatchHint(
                  projectDocument.ServerProjectDetailedInfo.Documents
                        .Where(d => d.DocumentInfo.StaticInfo.MultiDocGroupId == docInfo.StaticInfo.MultiDocGroupId || d.DocumentInfo.StaticInfo.LangIndependentGroupId == docInfo.StaticInfo.LangIndependentGroupId)
                        .Select(d => d.DocumentGuid), langCodes.ToArray()));

            // Nothing is queued unless Prepare returns true, for example when the user cancels the
            // configuration form.
            if (importController.Prepare(base.ParentForm))
            {
                QueuedJobStatus status = ServerProjectJobExecuter.QueueProjectSpecificJob(importController, this.ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name, modal: true);
                // Only a finished job reloads the list from the server and invalidates the
                // overview. The guids returned by the report dialog are then passed to
                // RemoveDocuments. An unfinished job instead leaves the refresh to the controller.
                if (status.IsFinished)
                {
                    ReInitDocumentList(true);
                    projectDocument.DocumentControl.InvalidateOverviewData();
                    if (importController.Reports != null)
                    {
                        string[] importedDocReportGuids = ImportReportHandler.ShowImportReport(importController.Reports, base.ParentForm);
                        importController.RemoveDocuments(this.ParentForm, importedDocReportGuids);
                    }
                }
                else
                    importController.RefreshDocumentListWhenFinished();
            }
        }

        /// <summary>
        /// Returns the single chosen path, or null when the dialog yields nothing or anything other
        /// than exactly one file.
        /// </summary>
        string browseFileToImport()
        {
            string[] filePaths = GetImportableFileNames.ShowOpenFileDialogAndGetFileNames(base.ParentForm, multiSelect: false);
            if (filePaths == null || filePaths.Length != 1)
                return null;
            return filePaths[0];
        }

        #endregion Reimport

        void handleHistoryReports()
        {
            // History is shown only for exactly one selected item, and only after the project
            // status check passes.
            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount != 1)
                return;
            if (!validateProjectStatusChanged())
                return;
            using (HistoryGraphReportsForm frmVersioningHistory = new HistoryGraphReportsForm(projectDocument, translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo.DocumentInfo))
            {
                frmVersioningHistory.ShowDialog(base.ParentForm);

                // The list is reloaded from the server only when a version was reverted in the
                // dialog.
                if (frmVersioningHistory.VersionReverted)
                    ReInitDocumentList(true);
            }
        }

        void handleOpenInWebTrans()
        {
            // The web address is fetched from the server configuration only while the field is
            // null, so later calls reuse the cached value.
            if (miroNexAddress == null)
                miroNexAddress =  RemotingObjectFactory.GetServerMainConfigManager(projectDocument.ServerURLForServerProject).GetServerInfo().QTermWebAddress;

            if(AuthTokenHelper.MiroNexAddressIsValid(miroNexAddress))
            {
                const int MaximumUrlLength = 1950;
                var selectedDocuments = translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions;
                // The first selected item becomes the main document in the URL; First throws when
                // the selection is empty.
                var currentDocument = selectedDocuments.First();
                Guid projectGuid = projectDocument.ServerProjectGuid;
                string url = $"/webtrans/Translation.aspx?prj={projectGuid}&doc={currentDocument.DocInfo.DocumentGuid}&canBid=False&firstRowIdx=&lastRowIdx=";
                if (currentDocument.IsDocumentDivision)
                    url += "&division=" + currentDocument.DivisionInfo.DivisionGuid;

                if (selectedDocuments.Count > 1)
                {
                    // Remaining items are joined with commas, each division as document guid and
                    // division guid separated by an underscore. For example, an extra document g1
                    // and a division d2 of g2 give "otherDocs=g1,g2_d2".
                    url += $"&otherDocs={selectedDocuments.Skip(1).Select(d => d.IsDocumentDivision ? $"{d.DocInfo.DocumentGuid}_{d.DivisionInfo.DivisionGuid}" : d.DocInfo.DocumentGuid.ToString()).Aggregate((i, j) => i + "," + j)}";
                }

                string completeUrl = AuthTokenHelper.GetMQWebUrlWithAuthToken(projectDocument.ServerURLForServerProject, miroNexAddress, url);
                // The limit applies to the full URL including the auth token part. A URL of 1950
                // characters or more is not opened and an exception is thrown instead.
                if (completeUrl.Length < MaximumUrlLength)
                    Process.Start(completeUrl);
                else
                    throw new Exception("Too many documents for the url");

            }
            else
            {
                ShowInvalidMiroNexAddressMessageBox();
            }
        }

        void handleXTranslate()
        {
            // At least one item must be selected and the project status check must pass.
            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 0)
                return;
            if (!validateProjectStatusChanged())
                return;

            ServerProjectTranslationDocInfoCollection2 documents = GetSelectedDocuments();

            // A single document with MajorVersion 1 or lower shows a warning and cancels the whole
            // operation, not just that document.
            foreach (ServerProjectTranslationDocInfo2 docInfo in documents)
            {
                if (docInfo.MajorVersion <= 1)
                {
                    MessageBox.Show(base.ParentForm, RentaZoResourceManager.Instance.GetString("Project.VersionInfoNotFound"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            using (XTranslateForm myForm = new XTranslateForm())
            {
                // Stored preferences seed the form and are saved back only when the user confirms
                // with OK.
                myForm.MyParams = XTranslateOptionsHelper.LoadUserPreferences();
                myForm.InitForm(projectDocument, documents.Select(d => d.DocumentInfo).ToList());
                if (myForm.ShowDialog(base.ParentForm) != DialogResult.OK)
                    return;

                XTranslateOptionsHelper.SaveUserPreferences(myForm.MyParams);

                // The selection is read again through GetSelectedDocuments rather than reusing the
                // documents collection checked above.
                ServerProjectXTranslateOperation.Execute(ParentForm, projectDocument.ServerProjectGuid, projectDocument.ServerURLForServerProject,
                    GetSelectedDocuments(), myForm.MyParams, projectDocument.Name);
            }
            if (projectDocument.RecordDocumentVersionHistory)
            {
                //We need the changes to reconstruct the history
                ReInitDocumentList(true);
            }
        }

        void HandleRemoveTranslationDocumentOrPackage()
        {
            // Package removal applies only when nothing but packages is selected; any other
            // selection goes down the document removal path.
            if (translationDocumentsViewModel.SelectionManager.OnlyPackagesAreSelected)
            {
                HandleRemovePackages();
            }
            else
            {
                HandleRemoveTranslationDocument();
            }
        }

        private void HandleRemovePackages()
        {
            // An empty package selection does nothing.
            IReadOnlyCollection<Guid> packageIdsToRemove = this.translationDocumentsViewModel.SelectionManager.SelectedPackageIds;
            if (packageIdsToRemove.Count == 0)
                return;

            bool onlyOnePackageIdIsSelected = packageIdsToRemove.Count == 1;
            // Chooses between the single and multiple resource keys. For one package the message
            // text is formatted with that package's name.
            var resourceNamePrefix =
                onlyOnePackageIdIsSelected ? "Project.RemovePackage.Single" : "Project.RemovePackage.Multiple";
            var captionText = RentaZoResourceManager.Instance.GetString(resourceNamePrefix + ".Caption");
            var messageText = RentaZoResourceManager.Instance.GetString(resourceNamePrefix + ".Text");
            var yesButtonText = RentaZoResourceManager.Instance.GetString(resourceNamePrefix + ".YesButtonText");
            var noButtonText = RentaZoResourceManager.Instance.GetString(resourceNamePrefix + ".NoButtonText");

            if (onlyOnePackageIdIsSelected)
            {
                // First throws if the selected package id is missing from the cached
                // PackageDetails.
                var packageName = this.projectDocument.ServerProjectDetailedInfo.PackageDetails
                    .First(package => package.PackageId == packageIdsToRemove.Single()).PackageName;
                messageText = string.Format(messageText, packageName);
            }

            var dialog = new DetailedMessageDialog(new DetailedMessageDialogViewModel
            {
                Caption = captionText,
                Message = messageText,
                ButtonOkText = yesButtonText,
                ButtonCancelText = noButtonText
            })
            {
                ShowInTaskbar = false, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            // The confirm button carries the "Yes" text, so a true result means the user agreed to
            // remove.
            bool yesClicked = WpfWindowHelper.ShowDialog(dialog, ParentForm);

            if (!yesClicked)
                return;

            // Collects every document assigned to one of the removed packages. Documents without a
            // PackageId are never included.
            var documents =
                this.projectDocument.ServerProjectDetailedInfo.Documents.Where(doc =>
                    doc.PackageId != null && packageIdsToRemove.Contains((Guid) doc.PackageId)).ToArray();

            // The cached documents and packages are removed before the server request is built.
            // The request then carries both the package ids and a Remove change for each collected
            // document.
            RemoveDocumentsFromGui(documents);
            RemovePackagesFromGui(packageIdsToRemove);

            var request = new ServerProjectModificationRequest
            {
                PackageIdsToRemove = packageIdsToRemove.ToArray(),
                DocumentChanges = documents.Select(doc => new DocumentChange{ DocumentGuid = doc.DocumentGuid, Task = DocumentChange.ChangeOperations.Remove}).ToList()
            };
            
            StartProjectModificationJob(request);
        }

        void HandleRemoveTranslationDocument()
        {
            if (translationDocumentsViewModel.SelectionManager.SelectedTranslationItemCount == 0)
                return;

            ServerProjectTranslationDocInfoCollection2 documents = GetSelectedDocuments();

            List<string> errors = new List<string>();

            // With one document, the user is warned when it has child documents or is embedded in
            // a parent. With several, a warning appears only when a child or parent is left out of
            // the selection; a null result from the collection's guid indexer counts as not
            // selected.
            if (documents.Count == 1)
            {
                if (projectDocument.ServerProjectDetailedInfo.Documents.HasChildDocuments(documents[0]))
                    errors.Add(string.Format(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.HasChildren"), documents[0].Name));

                if (projectDocument.ServerProjectDetailedInfo.Documents.IsEmbeddedDocument(documents[0]))
                    errors.Add(string.Format(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.IsEmbedded"), documents[0].Name, projectDocument.ServerProjectDetailedInfo.Documents.GetParentDocument(documents[0]).Name));
            }
            else
            {
                if (documents.Any(doc => projectDocument.ServerProjectDetailedInfo.Documents.GetChildDocuments(doc).Any(child => documents[child.DocumentGuid] == null)))
                    errors.Add(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.HasChildrenMultiple"));

                if (documents.Any(doc => projectDocument.ServerProjectDetailedInfo.Documents.IsEmbeddedDocument(doc) && documents[projectDocument.ServerProjectDetailedInfo.Documents.GetParentDocument(doc).DocumentGuid] == null))
                    errors.Add(RentaZoResourceManager.Instance.GetString("Project.RemoveTranslation.IsEmbeddedMultiple"));
            }

            string questionText = RentaZoResourceManager.Instance.GetString("Server.ServerAdministratorForm.RemoveTranslationDoc.Text");
            string questionCaption = RentaZoResourceManager.Instance.GetString("Server.ServerAdministratorForm.RemoveTranslationDoc.Caption");

            // The warnings do not block removal. They are put in front of the usual question,
            // separated by blank lines, and No is the default button.
            if (errors.Count > 0)
                questionText = string.Join(Environment.NewLine + Environment.NewLine, errors) + Environment.NewLine + Environment.NewLine + questionText;

            if (MessageBox.Show(base.ParentForm, questionText, questionCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The guid-based comparer keeps a child that is also selected directly from being
                // added twice. Children returned by GetChildDocuments are removed along with each
                // selected document.
                HashSet<ServerProjectTranslationDocInfo2> docsToRemove = new HashSet<ServerProjectTranslationDocInfo2>(ServerProjectTranslationDocInfo2.EqualityComparerByGuid.Value);
                foreach (ServerProjectTranslationDocInfo2 docToRemove in documents)
                {
                    docsToRemove.Add(docToRemove);
                    foreach (var child in projectDocument.ServerProjectDetailedInfo.Documents.GetChildDocuments(docToRemove))
                        docsToRemove.Add(child);
                }

                RemoveDocumentsFromGui(docsToRemove);

                ServerProjectModificationRequest request = new ServerProjectModificationRequest
                {
                    DocumentChanges = docsToRemove
                        .Select(doc => new DocumentChange { DocumentGuid = doc.DocumentGuid, Task = DocumentChange.ChangeOperations.Remove })
                        .ToList(),
                };

                StartProjectModificationJob(request);
            }
        }

        /// <summary>
        /// Removes the documents from the cached collection, recomputes RelativePathBase from what
        /// remains, and rebuilds the list without a server reload (false).
        /// </summary>
        private void RemoveDocumentsFromGui(IEnumerable<ServerProjectTranslationDocInfo2> docsToRemove)
        {
            foreach (ServerProjectTranslationDocInfo2 docToRemove in docsToRemove)
            {
                projectDocument.ServerProjectDetailedInfo.Documents.Remove(docToRemove);
            }
            projectDocument.ServerProjectDetailedInfo.RefreshRelativePathBase();
            ReInitDocumentList(false);
        }

        private void RemovePackagesFromGui(IEnumerable<Guid> packageIdsToRemove)
        {
            // Packages with an empty PackageId are never removed, even if that id is in the set.
            this.projectDocument.ServerProjectDetailedInfo.PackageDetails.RemoveAll(
                (p) => p.PackageId != Guid.Empty && packageIdsToRemove.Contains(p.PackageId));
            
            this.ReInitDocumentList(false);
        }
        
        void StartProjectModificationJob(ServerProjectModificationRequest request)
        {
            // The server starts the modification and returns a job id, which is then run to
            // completion synchronously inside a progress form.
            IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject);
            Guid serverJobId = manager.BeginModifyServerProject(projectDocument.ServerProjectGuid, request, ProjectCreationType.FullProjectCreation);
            DocumentExclusionException exclusionException = null;

            new DelayedProgressForm(base.ParentForm, "").Do(delegate
            {
                try
                {
                    ServerJobExecuter.ExecuteSync(serverJobId, projectDocument.ServerURLForServerProject);
                }
                catch (DocumentExclusionException ex)
                {
                    // Only DocumentExclusionException is caught and kept through the closure for
                    // handling after the progress form closes. Any other exception propagates to
                    // the caller.
                    exclusionException = ex;
                }
            });
            // On success the cached list already matches the request, so only the overview is
            // invalidated. On exclusion the list is reloaded from the server, so the earlier local
            // removals are not kept, and then the exception is reported.
            if (exclusionException == null)
            {
                projectDocument.DocumentControl.InvalidateOverviewData();
                return;
            }
            ReInitDocumentList(true);
            ExceptionHandler.Instance.ProcessException(exclusionException, true);
        }

        void handleExportBilingual()
        {
            ServerProjectTranslationDocInfo2[] documents = GetSelectedDocuments().ToArray();
            // Exports all selected documents bilingually with options that leave unfinished
            // documents unchanged.
            ServerExportController exporter = new ServerExportController(projectDocument, documents,
                projectDocument.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange(), null, false));
            if (exporter.PrepareBilingualExport())
            {
                QueuedJobStatus status = ServerProjectJobExecuter.QueueProjectSpecificJob(exporter, ParentForm, projectDocument.ServerProjectGuid, projectDocument.Name, true);
                // The export report is shown only when the queued job has finished.
                if (status.IsFinished)
                {
                    ExportReportData report = new ExportReportData(exporter.ExportResults.ToList());
                    ExportReportHandler.ShowExportReport(report, null);
                }
            }
            // With version history recording on, the list is reloaded whether or not the export
            // ran or finished.
            if (projectDocument.RecordDocumentVersionHistory)
            {
                ReInitDocumentList(true);
            }
        }
    }
}
