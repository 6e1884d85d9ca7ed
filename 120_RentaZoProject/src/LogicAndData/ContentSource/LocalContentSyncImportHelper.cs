/*
 * Runs the local side of a content sync against one project: it deletes documents that left the
 * source, imports new content and reimports changed content. Each operation builds settings,
 * prepares a LocalDocumentImportJob or a delete controller and runs it as a client job inside the
 * embedding job, waiting until it finishes. Outcomes are written into the inherited result object.
 * PrepareImportJob can build an import job in advance, and the next ImportNewContent or
 * ImportAndReimportContent call consumes that job and then clears it. A second class exports
 * translation documents into a temporary folder, naming each file after its document GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ContentSource;
using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.LogicAndData.ContentSource
{
    /// <summary>
    /// Local implementation of ContentSyncImportHelper. The helper shows no UI itself, so questions
    /// and warnings go through the two delegate fields, which the caller fills.
    /// </summary>
    internal class LocalContentSyncImportHelper : ContentSyncImportHelper
    {
        private readonly ProjectDocument projectDocument;

        /// <summary>
        /// Receives one "Name (TargetLangCode)" line per handed-off document. Returning true allows
        /// those documents to be deleted; if no handler is set, they are deleted without asking.
        /// </summary>
        public delegate bool HandleDeleteProblematicDocumentsWithQuestionDelegate(string documents);
        public HandleDeleteProblematicDocumentsWithQuestionDelegate HandleConfirmRemoveDoc;

        /// <summary>
        /// Receives the same kind of list for documents that are included in a view. It returns
        /// nothing, so it can only inform.
        /// </summary>
        public delegate void HandleDeleteProblematicDocumentsWithWarningDelegate(string documents);
        public HandleDeleteProblematicDocumentsWithWarningDelegate HandleDocsIncludedInViews;

        /// <summary>
        /// Set by PrepareImportJob and reused instead of a new job. It is reset to null only after
        /// a successful run, so it stays assigned when Prepare returns false.
        /// </summary>
        public LocalDocumentImportJob PreparedDocumentImportJob { get; set; }

        /// <summary>Whether the import settings window is shown (written from its caller, LTLocalContentSyncJob).</summary>
        public CpFilterConfigurationWindowPolicy FilterConfigurationWindowPolicy { get; set; }

        public LocalContentSyncImportHelper(IJob embeddingJob, ProjectDocument projectDocument)
            : base(embeddingJob)
        {
            this.projectDocument = projectDocument;
        }

        /// <summary>
        /// Builds the deletion list first and filters it afterwards. In master projects, a document
        /// whose translator or either reviewer handoff status is HandedOff or PartiallyDelivered is
        /// held back until the caller confirms. Every other document, and every document of a
        /// non-master project, is added at once together with its child documents.
        /// </summary>
        public override void DeleteRemovedContent(Guid[] removedDocs)
        {
            List<Guid> docsToDelete = new List<Guid>();

            //In case of synchronizable projects don't remove sources, only translations.
            if (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Master)
            {
                List<Guid> activeDocsTodDelete = new List<Guid>();
                StringBuilder activesDocs = new StringBuilder();
                foreach (var docGuid in removedDocs)
                {
                    // Indexing TranslationInfos by GUID expects every removed GUID to be known to
                    // the project.
                    var removedDoc = projectDocument.TranslationInfos[docGuid];
                    if (removedDoc.TranslatorHandoffStatus == (byte)DocHandoffStatus.HandedOff ||
                        removedDoc.TranslatorHandoffStatus == (byte)DocHandoffStatus.PartiallyDelivered ||
                        removedDoc.Reviewer1HandoffStatus == (byte)DocHandoffStatus.HandedOff ||
                        removedDoc.Reviewer1HandoffStatus == (byte)DocHandoffStatus.PartiallyDelivered ||
                        removedDoc.Reviewer2HandoffStatus == (byte)DocHandoffStatus.HandedOff ||
                        removedDoc.Reviewer2HandoffStatus == (byte)DocHandoffStatus.PartiallyDelivered)
                    {
                        // Example: a document with a translator status of PartiallyDelivered lands
                        // here even if both reviewer statuses are untouched.
                        activesDocs.AppendLine(string.Format("{0} ({1})", removedDoc.Name, removedDoc.TargetLangCode));
                        activeDocsTodDelete.Add(removedDoc.DocumentGuid);
                    }
                    else
                    {
                        // Children are added right after their parent, so they pass through the
                        // view check below as well.
                        docsToDelete.Add(removedDoc.DocumentGuid);
                        //collect preview+reference files
                        foreach (var child in projectDocument.TranslationInfos.GetChildDocuments(removedDoc))
                            docsToDelete.Add(child.DocumentGuid);
                    }
                }

                // The question is asked once for the whole batch. Declining keeps every held-back
                // document and its children.
                if (activesDocs.Length > 0)
                    if (HandleConfirmRemoveDoc == null || HandleConfirmRemoveDoc(activesDocs.ToString()))
                        foreach (var docGuid in activeDocsTodDelete)
                        {
                            docsToDelete.Add(docGuid);
                            //collect preview+reference files
                            foreach (var child in projectDocument.TranslationInfos.GetChildDocuments(projectDocument.TranslationInfos[docGuid]))
                                docsToDelete.Add(child.DocumentGuid);
                        }
            }
            else
            {
                foreach (var docGuid in removedDocs)
                {
                    docsToDelete.Add(docGuid);
                    //collect preview+reference files
                    foreach (var child in projectDocument.TranslationInfos.GetChildDocuments(projectDocument.TranslationInfos[docGuid]))
                        docsToDelete.Add(child.DocumentGuid);
                }
            }
            List<Guid> alreadyIncludedDocsInView = new List<Guid>();
            StringBuilder alreadyAsigenedDocs = new StringBuilder();
            // This check covers children as well as parents, so a child included in a view is kept
            // even when its parent is deleted.
            foreach (var docGuid in docsToDelete)
            {
                 var docToDelete = projectDocument.TranslationInfos[docGuid];
                if (projectDocument.IsTranslationDocumentIncludedInView(docToDelete.DocumentGuid))
                {
                    alreadyAsigenedDocs.AppendLine(string.Format("{0} ({1})", docToDelete.Name, docToDelete.TargetLangCode));
                    alreadyIncludedDocsInView.Add(docToDelete.DocumentGuid);
                }
            }
             // This step only warns through HandleDocsIncludedInViews, so documents in a view
             // are never deleted.
             if (alreadyIncludedDocsInView.Count > 0 && HandleDocsIncludedInViews != null)
                HandleDocsIncludedInViews(alreadyAsigenedDocs.ToString()); 

            // This slimy construct is here because we are called from the EmbeddableApplication, and
            //  the UI of the embedded project is not available at this point. If I created a 
            //  non-logical deleter controller, I would not be able to heed liesexistingdocuments.
            LogicallyDeleteDocumentController deleteController = new LogicallyDeleteDocumentController(projectDocument, docsToDelete.Except(alreadyIncludedDocsInView).ToList());
            // Blocks until the delete controller has finished, so its Result is complete on the
            // next line.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, deleteController, true, true, true);

            result.DeleteResults = deleteController.Result;
        }

        /// <summary>
        /// Uses the parent template's filter configurations only when the project has a parent
        /// template. Both exits return the input array unchanged, so outcomes are read from result,
        /// not from the return value.
        /// </summary>
        public override NewContentInfo[] ImportNewContent(NewContentInfo[] newContentInfos)
        {
            LocalProjectTemplateFilterConfigHelper filterConfigHelper = null;
            if (projectDocument.TemplateManager.ParentTemplate != null)
                filterConfigHelper = new LocalProjectTemplateFilterConfigHelper(projectDocument.TemplateManager.ParentTemplateUrl, projectDocument.TemplateManager.ParentTemplate.ProjectLightResorces.FilterConfigurations);
            var importSettings = getImportSettings(newContentInfos, filterConfigHelper);
            LocalDocumentImportJob importJob;
            if (PreparedDocumentImportJob != null)
                importJob = PreparedDocumentImportJob;
            else
                importJob = new LocalDocumentImportJob(projectDocument);

            // When Prepare fails, nothing runs and result is left as it was.
            if (!importJob.Prepare(importSettings)) return newContentInfos;

            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, importJob, true, true, true);
            result.NewDocumentGuids = importJob.NewDocumentGuids.ToArray();
            result.ImportReports = importJob.Reports;

            // Cleared so that the next call builds a fresh job instead of rerunning this one.
            PreparedDocumentImportJob = null;

            return newContentInfos;
        }

        /// <summary>
        /// Always builds a new job and ignores PreparedDocumentImportJob. The GUIDs the job
        /// produces are stored as reimported documents.
        /// </summary>
        public override void ReimportChangedContent(ChangedContentInfo[] changedContentInfos)
        {
            LocalProjectTemplateFilterConfigHelper filterConfigHelper = null;
            if (projectDocument.TemplateManager.ParentTemplate != null)
                filterConfigHelper = new LocalProjectTemplateFilterConfigHelper(projectDocument.TemplateManager.ParentTemplateUrl, projectDocument.TemplateManager.ParentTemplate.ProjectLightResorces.FilterConfigurations);
            var importSettings = getReimportSettings(changedContentInfos,  filterConfigHelper);

            LocalDocumentImportJob importJob = new LocalDocumentImportJob(projectDocument);
            if (!importJob.Prepare(importSettings)) return;

            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, importJob, true, true, true);
            result.ReimportDocumentGuids = importJob.NewDocumentGuids.ToArray();
            result.ReimportReports = importJob.Reports;
        }

        /// <summary>
        /// Runs imports and reimports in one job and sorts its ImportResultMetas by action. Each
        /// meta contributes one GUID per entry of TargetLangGuidMapping. Example: one new file with
        /// two target languages adds two GUIDs to NewDocumentGuids. Returns null when Prepare
        /// fails.
        /// </summary>
        public List<ImportResultMeta> ImportAndReimportContent(NewContentInfo[] newContentInfos, ChangedContentInfo[] changedContentInfos)
        {
            var importSettings = getImportAndReimportSettingsForSupportedFiles(newContentInfos, changedContentInfos);

            LocalDocumentImportJob importJob;
            if (PreparedDocumentImportJob != null)
                importJob = PreparedDocumentImportJob;
            else
                importJob = new LocalDocumentImportJob(projectDocument);

            // Set even on a prepared job, and decided from newContentInfos only.
            importJob.ShowImportConfigForm = ServerContentSyncImportHelper.ShowsConfigurationWindow(FilterConfigurationWindowPolicy, newContentInfos);
            if (!importJob.Prepare(importSettings)) return null;

            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, importJob, true, true, true);
            // Reimport metas go to ReimportDocumentGuids and Import metas go to NewDocumentGuids.
            // Metas with any other action appear only in the returned list.
            result.ReimportDocumentGuids =
                importJob.ImportResultMetas.Where(
                    r => r.ImportAction == ImportResultMeta.ImportActions.Reimport)
                .SelectMany(
                    r => r.TargetLangGuidMapping.Select(m => m.Value)).ToArray();

            result.NewDocumentGuids =
                importJob.ImportResultMetas.Where(
                    r => r.ImportAction == ImportResultMeta.ImportActions.Import)
                .SelectMany(
                    r => r.TargetLangGuidMapping.Select(m => m.Value)).ToArray();

            result.ImportReports = importJob.Reports;

            PreparedDocumentImportJob = null;

            return importJob.ImportResultMetas;
        }
        /// <summary>
        /// Replaces any earlier prepared job with a new one and returns Prepare's outcome. The new
        /// job stays assigned even when Prepare returns false.
        /// </summary>
        public bool PrepareImportJob(NewContentInfo[] newContentInfos, ChangedContentInfo[] changedContentInfos) {
            var importSettings = getImportAndReimportSettingsForSupportedFiles(newContentInfos, changedContentInfos);
            PreparedDocumentImportJob = new LocalDocumentImportJob(projectDocument);
            PreparedDocumentImportJob.ShowImportConfigForm = ServerContentSyncImportHelper.ShowsConfigurationWindow(FilterConfigurationWindowPolicy, newContentInfos);
            if (!PreparedDocumentImportJob.Prepare(importSettings)) return false;
            return true;
        }
    }

    /// <summary>
    /// Export controller that writes into a caller-given folder and turns off opening the document
    /// after export.
    /// </summary>
    class LocalDocumentExportJob : LocalExportController
    {
        readonly string exportFolder;

        public LocalDocumentExportJob(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] docs, string tempFolder, ExportControllerOptions options)
            : base(projectDocument, docs, options)
        {
            exportFolder = tempFolder;
            EnableAutoOpenDocAfterExport = false;
        }

        /// <summary>
        /// Must run before the export itself. It flushes and saves every open translation control
        /// so the export sees current edits, then builds the export units in normal mode and
        /// redirects each unit's target path into exportFolder.
        /// </summary>
        public void Prepare()
        {
            //Save all open documents
            foreach (var document in ((IAppModel)ClientApplication.Instance).WindowManager.OpennedDocuments)
            {
                // Windows whose control is not a TranslationControl are skipped.
                var translationControl = document.DocumentControl as RentaZo.Translation.TranslationControl;
                if(translationControl != null)
                    translationControl.FlushAndSave();
            }

            exportMode = ExportModes.Normal;
            prepareNormalExport();

            foreach (var exportUnit in exportUnits)
            {
                // Only the first content item of a unit decides the file name.
                DocumentInfo documentInfo = exportUnit.Content.First().DocumentInfo;
                // The extension comes from the text before the first colon of SourceFilePath; for
                // example, "a.xml:1" gives "<guid>.xml". GUID names keep the files distinct within
                // the folder.
                exportUnit.TargetFilePath = Path.Combine(exportFolder,
                    documentInfo.DocumentGuid.ToString() +
                    Path.GetExtension(documentInfo.SourceFilePath.Split(':')[0]));
            }
        }
    }
}
