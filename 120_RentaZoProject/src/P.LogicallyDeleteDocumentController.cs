/*
 * Removes translation documents from a project while keeping a copy of each: the document is
 * exported as a compressed bilingual XLIFF (.mqxlz) under a "Deleted Documents" folder, removed
 * from the project, flagged deleted with its properties and workflow saved, and added to
 * DeletedTranslationInfos. Automated actions registered for the DocumentRemoved trigger run before
 * any removal, and repetition detection reruns afterwards for the affected target languages. Each
 * document's outcome is stored in Result at the same index as its GUID.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    public class LogicallyDeleteDocumentController : RentaZo.Common.Job.JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextOwnerForm>
    {
        ProjectDocument projectDocument;
        /// <summary>
        /// "Deleted Documents" inside the project directory; the constructor creates it if missing.
        /// </summary>
        private string deletedDocumentDirectory;
        /// <summary>
        /// A copy of the caller's list, so later changes to that list do not alter the job.
        /// </summary>
        List<Guid> docGuids;

        /// <summary>
        /// One entry per GUID in input order, sized in the constructor.
        /// </summary>
        public DeleteDocumentResult[] Result { get; private set; }

        public LogicallyDeleteDocumentController(ProjectDocument projectDocument, List<Guid> documentGuidsToDelete)
        {
            this.projectDocument = projectDocument;
            this.deletedDocumentDirectory = Path.Combine(projectDocument.ProjectDirectory, "Deleted Documents");
            this.docGuids = new List<Guid>(documentGuidsToDelete);

            if (!Directory.Exists(deletedDocumentDirectory))
            {
                Directory.CreateDirectory(deletedDocumentDirectory);
            }
            this.Result = new DeleteDocumentResult[documentGuidsToDelete.Count];
        }

        public override void DoJob()
        {
            JobInfo.CurrentProgress = 0;
            JobInfo.MaxProgress = docGuids.Count;

            List<String> listOfAffectedTargetLanguages = new List<string>();

            // Automated actions get the full GUID list before any document is removed.
            if (projectDocument.AutomatedActionManager.IsAnyActionToRunOfTrigger(AutomatedActionTriggers.DocumentRemoved))
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("RunAutomatedActionBeforeRemovingTranslationDocuments.ProgressMessage"));
                JobInfo.LogInfo(CommonProgressTexts.InProgress);
                projectDocument.AutomatedActionManager.RunActions(AutomatedActionTriggers.DocumentRemoved, docGuids, this);
                JobInfo.LogInfo(CommonProgressTexts.Done);
            }

            for (int i = 0; i < docGuids.Count; i++)
            {
                ProjectTranslationDocumentInfo projectTranslationDocumentInfo = projectDocument.TranslationInfos[docGuids[i]];
                // Each target language is added once; e.g. documents in de, de and fr give de and
                // fr.
                if (!listOfAffectedTargetLanguages.Contains(projectTranslationDocumentInfo.TargetLangCode))
                    listOfAffectedTargetLanguages.Add(projectTranslationDocumentInfo.TargetLangCode);

                // Failures inside the try are recorded for that document and the loop goes on to
                // the next; the lookup and language collection above run before the try.
                try
                {
                    JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("LogicallyDeleteDocumentController.DeletingDocument"), 
                                                                                                                projectTranslationDocumentInfo.Name, 
                                                                                                                projectTranslationDocumentInfo.TargetLangCode));
                    
                    //Export document to Deleted Documents\<docguid>\<docname>.mqxlz.
                    exportDocument(projectTranslationDocumentInfo);

                    // Export happens before removal, so if the export throws, the document stays
                    // in the project and its Result entry records the failure.
                    projectDocument.RemoveDocument(projectTranslationDocumentInfo);

                    //set the related ProjTmDocInfo deleted, also empty the DBDocumentID in the TM:
                    projectTranslationDocumentInfo.DocumentInfo.DBDocumentID = -1;
                    projectTranslationDocumentInfo.IsDeleted = true;

                    // Properties are saved after DBDocumentID and IsDeleted are changed, so the
                    // stored record carries both.
                    projectDocument.StorageService.SaveDocumentProperties(projectTranslationDocumentInfo.DocumentInfo);
                    //Update the Workflow info
                    projectDocument.StorageService.SaveDocumentWorkflowInfo(projectTranslationDocumentInfo.DocumentInfo,
                                                projectTranslationDocumentInfo.WorkflowInfo);

                    projectDocument.DeletedTranslationInfos.Add(projectTranslationDocumentInfo);
                    Result[i].Success = true;
                    Result[i].DocumentName = projectTranslationDocumentInfo.Name;
                    Result[i].TargetLang = projectTranslationDocumentInfo.TargetLangCode;
                    Result[i].SourceFilePath = projectTranslationDocumentInfo.SourceFilePath;
                }
                catch (Exception ex)
                {
                    // The exception is kept in Result; the remaining documents are still processed
                    // and progress still advances.
                    Result[i].Success = false;
                    Result[i].Exception = ex;
                    Result[i].DocumentName = projectTranslationDocumentInfo.Name;
                    Result[i].TargetLang = projectTranslationDocumentInfo.TargetLangCode;
                    Result[i].SourceFilePath = projectTranslationDocumentInfo.SourceFilePath;
                }
                
                JobInfo.CurrentProgress++;
            }

            // Runs once for all affected languages, including those of documents whose removal
            // failed.
            if (listOfAffectedTargetLanguages.Count > 0)
                RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, listOfAffectedTargetLanguages.ToArray(), null);
        }

        /// <summary>
        /// Writes Deleted Documents\&lt;guid&gt;\&lt;name&gt;.mqxlz; e.g. a document named
        /// Manual.docx with GUID G goes to Deleted Documents\G\Manual.docx.mqxlz.
        /// </summary>
        private void exportDocument(ProjectTranslationDocumentInfo docInfo)
        {
            using (TranslationDocumentScope docScope = new TranslationDocumentScope(docInfo, projectDocument, false))
            {
                string exportedFilePath = Path.Combine(deletedDocumentDirectory, Path.Combine(docInfo.DocumentGuid.ToString(), docInfo.Name + ".mqxlz"));
                Directory.CreateDirectory(Path.GetDirectoryName(exportedFilePath));

                // The export is compressed, includes preview and skeleton, and keeps minor-version
                // history but not major-version history.
                BilingualXliffExportOptions opts = new BilingualXliffExportOptions
                {
                    Compressed = true,
                    IncludePreview = true,
                    IncludeSkeleton = true,
                    ExportMajorVersionHistory = false,
                    ExportMinorVersionHistory = true
                };

                // When config metadata exists in the document's storage directory, its name and
                // server URL are passed to the export policy; otherwise null is passed.
                ImportMetaData.ConfigMetaDataForContextMenu configMetaData = ImportMetaData.LoadConfigMetaDataForContextMenu(
                                                                    docInfo.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory));
                XliffExportPolicy.ConfigMetaDataForContextMenu data = null;
                if (configMetaData != null)
                {
                    data = new XliffExportPolicy.ConfigMetaDataForContextMenu()
                    {
                        ConfigName = configMetaData.ConfigName,
                        ConfigServerUrl = configMetaData.ConfigServerUrl
                    };
                }

                // The policy gets a read-only view of the document together with its preview and
                // storage directories.
                XliffExportPolicy policy = new XliffExportPolicy(docScope.Document.AsReadonlyDocument(true), projectDocument.SourceLangCode,
                    docInfo.DocumentInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory),
                    docInfo.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory),
                    data, null, projectDocument.ProjectGuid, null);
                using (var exporter = new BilingualXliffExporter(exportedFilePath, policy, opts, null))
                {
                    exporter.Export();
                }
            }
        }
    }
}
