/*
 * Exports the selected documents to two-column RTF, running the export controller as a client job
 * under the embedding job. Documents from SDL or TIPP packages are never passed to the controller;
 * each gets its own failure entry and description. Documents the controller rejects during
 * preparation are reported alongside them. Any skip makes the whole action report failure, even if
 * the job itself succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    internal class ClientTwoColumnRTFExportAction : ClientAutomatedActionBase
    {
        public ClientTwoColumnRTFExportAction(TwoColumnRTFExportSettings settings)
            : base(settings) { }

        public override string Title => RentaZoResourceManager.Instance.GetString("TwoColumnRTFExportAction.ProgressTitle");

        internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
        {
            var exportSettings = Settings as TwoColumnRTFExportSettings;        

            var docs = new List<ProjectTranslationDocumentInfo>();
            var skippedBecauseOfDocType = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
            string packageDocProblemDescription = RentaZoResourceManager.Instance.GetString("TwoColumnRTFExportAction.ProblemDescription.SDLPackageDocument");
            string tippPackageDocProblemDescription = RentaZoResourceManager.Instance.GetString("TwoColumnRTFExportAction.ProblemDescription.TIPPPackageDocument");
            // Each selected info lands in exactly one list. SDL package documents are checked
            // before TIPP ones, and all other documents are exported.
            foreach (ProjectTranslationDocumentInfo info in context.ProjectDocument
                .TranslationInfos
                .Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
            {
                if (info.IsSDLPackageDocument)
                {
                    skippedBecauseOfDocType.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.Name, info.TargetLangCode, packageDocProblemDescription));
                }else if (info.IsTIPPPackageDocument)
                {
                    skippedBecauseOfDocType.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.Name, info.TargetLangCode, tippPackageDocProblemDescription));
                }
                else
                {
                    docs.Add(info);
                }
            }

            // An empty export list, from an empty selection, unmatched GUIDs or package documents
            // only, ends the action before a controller is created.
            if(docs.Count == 0)
            {
                return new ClientAutomatedActionResult(false, null, context.DocumentGuids.Count, skippedBecauseOfDocType);
            }

            var op = context.ProjectDocument.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange(), null, true);
            var exportController = new AutomatedActionDocumentExportController(context.ProjectDocument, docs.ToArray(), op);
            // Preparation must come before the SkippedDocuments check below, because it is what
            // fills that collection.
            exportController.PrepareTwoColumnRTFExport(exportSettings, context.PlaceholderResolver);

            // Registering waits for the job to finish. If preparation skipped every document, for
            // example 2 of 2, nothing is registered.
            if (exportController.SkippedDocuments.Count < docs.Count)
            {
                // Just one special document in the bunch of documents selected for export => nothing to export => no use in running the job
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, exportController, false, false, true);
            }

            // Both skip lists are reported together through Union, which removes duplicates by
            // default equality. Every selected GUID is counted, including those that were skipped.
            return new ClientAutomatedActionResult(exportController.JobInfo.IsFinishedsuccessfully && skippedBecauseOfDocType.Count == 0 && exportController.SkippedDocuments.Count == 0, exportController.JobInfo.Exception, context.DocumentGuids.Count, skippedBecauseOfDocType.Union(exportController.SkippedDocuments));
        }
    }
}
