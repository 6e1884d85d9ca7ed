/*
 * Exports selected InDesign translation documents to compressed bilingual XLIFF files and queues
 * one work unit per file. The constructor rejects an empty list and any document not flagged as
 * InDesign, then sets the job description and logs a warning. DoJob looks up each document info by
 * GUID. For each document it writes the export to a temporary file through exportDocument, then
 * passes that path to createWorkUnit, which queues it with the client work-unit manager. The
 * temporary path is the only data shared by the two steps, so the export has to finish before the
 * work unit is queued.
 */
using System;
using System.IO;
using System.Linq;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;

using RentaZo.Controls;
using RentaZo.Controls.InDesign;
using RentaZo.Controls.WorkUnit;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework;
using RentaZo.Translation;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.Project.LogicAndData.InDesign
{
    public class InDesignDocumentExportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Project that supplies the translation infos, directories and language codes read by
        /// every step of the job.
        /// </summary>
        private readonly ProjectDocument projectDocument;
        /// <summary>
        /// GUIDs used as keys into projectDocument.TranslationInfos, both in the constructor check
        /// and again in DoJob.
        /// </summary>
        private readonly Guid[] documentsToExport;

        public InDesignDocumentExportController(ProjectDocument projectDocument, Guid[] documentsToExport)
        {
            // An empty array is rejected here, so DoJob always has at least one document and a
            // global progress maximum of at least 2.
            if (documentsToExport.Length == 0)
            {
                throw new ArgumentException("No documents to export.");
            }
            this.projectDocument = projectDocument;
            this.documentsToExport = documentsToExport;

            //Throwing ArgumentException as this case should not have occurred ever, considering that the user is only given option to
            //export a document if it is an InDesign document.
            if (documentsToExport.Any(docGuid => !projectDocument.TranslationInfos[docGuid].IsInDesignDocument))
            {
                throw new ArgumentException("One of the documents is not an InDesign document.");
            }


            JobInfo.Description = RentaZoResourceManager.Instance.GetString("InDesignDocumentExport.ExportJob");
            JobInfo.LogWarningLocalized(ExceptionMessageSources.User, "InDesignDocumentExport.LTExportWarning.Message");
        }

        public override void DoJob()
        {
            // ToList resolves each GUID once, so the Count calls and the loop all use the same
            // list.
            var docs = documentsToExport.Select(
                docGuid => projectDocument.TranslationInfos[docGuid]).ToList();
            // Global progress has one step per document plus one extra; for three documents the
            // maximum is 4, and the loop raises the current value once per document, to 3.
            this.JobInfo.MaxGlobalProgress = docs.Count() + 1;
            this.JobInfo.MaxProgress = docs.Count();
            foreach (var doc in docs)
            {
                // Per-document progress has two steps, one for the export and one for the queued
                // work unit.
                this.JobInfo.MaxProgress = 2;

                // 1. Export the document to MQXZ.
                string targetFile = Bridarix.Utils.TempPathHelper.GetTempFileNameC() + ".mqxlz";
                this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString(
                    "InDesignDocumentExport.JobInfo.ExportingBilingual"), doc.Name));
                // The export is written to targetFile, the temp name with .mqxlz appended; step 2
                // uses the same path as the work unit's SourceFile.
                this.exportDocument(targetFile, doc);
                this.JobInfo.CurrentProgress++;

                // 2. Create a work unit to run the DllInDesign with the file and create the upload.
                this.JobInfo.LogInfo(string.Format(
                    RentaZoResourceManager.Instance.GetString("InDesignDocumentExport.JobInfo.UploadingToLT"),
                doc.Name));
                this.createWorkUnit(targetFile, doc);
                this.JobInfo.CurrentProgress++;
                this.JobInfo.CurrentGlobalProgress++;
            }
        }
        private void createWorkUnit(string sourceFile, ProjectTranslationDocumentInfo translationDocumentInfo)
        {
            // Both displayed and result names are only the file-name part of the document's
            // ExportPath. The deadline is three days after the current UTC time, and
            // IsImportAndNotExport false marks the unit as an export.
            var workUnit = new InDesignPersistentWorkUnitInfo
            {
                ConnectedObjectId = this.projectDocument.ProjectGuid,
                Deadline = DateTime.UtcNow.AddDays(3),
                DisplayedFileName = Path.GetFileName(translationDocumentInfo.ExportPath),
                IsImportAndNotExport = false,
                ResultFileName = Path.GetFileName(translationDocumentInfo.ExportPath),
                SourceFile = sourceFile,
                Submitted = DateTime.Now,
                TargetLangCodes = this.projectDocument.TargetLangCodes.ToArray(),
                WorkUnitId = Guid.NewGuid()
            };

            // DoJob advances progress as soon as this call returns.
            ClientWorkUnitManager.Instance.QueueWorkUnit(workUnit);
        }
        
        private void exportDocument(string targetFile, ProjectTranslationDocumentInfo translationDocumentInfo)
        {
            // The scope supplies the loaded document for this translation info and is disposed
            // once the export has been written.
            using (var docScope = new TranslationDocumentScope(translationDocumentInfo, this.projectDocument))
            {
                var configMetadata = ImportMetaData.LoadConfigMetaDataForContextMenu(
                    docScope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory));

                XliffExportPolicy.ConfigMetaDataForContextMenu exportPolicyConfigMetadata = null;

                // If no config metadata is found in the document's storage directory, the policy
                // receives null for it; otherwise only ConfigName and ConfigServerUrl are copied
                // across.
                if (configMetadata != null)
                {
                    exportPolicyConfigMetadata = new XliffExportPolicy.ConfigMetaDataForContextMenu
                    {
                        ConfigName = configMetadata.ConfigName,
                        ConfigServerUrl = configMetadata.ConfigServerUrl
                    };
                }

                var policy = new XliffExportPolicy(
                    docScope.Document.AsReadonlyDocument(false),
                    this.projectDocument.SourceLangCode,
                    docScope.Document.DocumentInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory),
                    docScope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory),
                    exportPolicyConfigMetadata,
                    null,
                    this.projectDocument.ProjectGuid,
                    null);

                // Writes a compressed bilingual XLIFF that includes the skeleton to targetFile,
                // reporting through JobInfo; the exporter is disposed as soon as Export returns.
                using (var exporter = new TranslationEnvironment.BilingualXliffExporter(targetFile, policy,
                new TranslationEnvironment.BilingualXliffExportOptions() { Compressed = true, IncludeSkeleton = true },
                JobInfo))
                {
                    exporter.Export();
                }
            }
        }
    }
}
