/*
 * Exports the selected documents to table DOCX through an export controller, which runs as a
 * client job under the embedding job. SDL and TIPP package documents are set aside with a failure
 * entry before the controller sees them. The controller may skip further documents while it
 * prepares. The action succeeds only when the job succeeds and neither step skipped anything.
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
    internal class ClientTableDocxExportAction : ClientAutomatedActionBase
    {
        public ClientTableDocxExportAction(TableDocxExportSettings settings)
            : base(settings) { }

        public override string Title => RentaZoResourceManager.Instance.GetString("TableDocxExportAction.ProgressTitle");

        internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
        {
            var exportSettings = Settings as TableDocxExportSettings;

            var docs = new List<ProjectTranslationDocumentInfo>();
            var skippedBecauseOfDocType = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
            string packageDocProblemDescription = RentaZoResourceManager.Instance.GetString("TableDocxExportAction.ProblemDescription.SDLPackageDocument");
            string tippPackageDocProblemDescription = RentaZoResourceManager.Instance.GetString("TableDocxExportAction.ProblemDescription.TIPPPackageDocument");
            // The SDL flag is tested first, so a document with both package flags gets the SDL
            // description.
            foreach (ProjectTranslationDocumentInfo info in context.ProjectDocument
                .TranslationInfos
                .Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
            {
                if (info.IsSDLPackageDocument)
                {
                    skippedBecauseOfDocType.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.Name, info.TargetLangCode, packageDocProblemDescription));
                }
                else if (info.IsTIPPPackageDocument)
                {
                    skippedBecauseOfDocType.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.Name, info.TargetLangCode, tippPackageDocProblemDescription));
                }
                else
                {
                    docs.Add(info);
                }
            }

            // Reached when filtering leaves nothing to export, whether there were no matching
            // infos or only package documents. No export is prepared, and the result is a failure
            // listing the package documents.
            if (docs.Count == 0)
            {
                return new ClientAutomatedActionResult(false, null, context.DocumentGuids.Count, skippedBecauseOfDocType);
            }

            var op = context.ProjectDocument.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange(), null, true);
            var job = new AutomatedActionDocumentExportController(context.ProjectDocument, docs.ToArray(), op);
            job.PrepareTableDocxExport(exportSettings, context.PlaceholderResolver);

            // The job runs only if preparation left at least one document. For example, with 3
            // documents and 3 skipped, the job is never registered.
            if (job.SkippedDocuments.Count < docs.Count)
            {
                // Just one special document in the bunch of documents selected for export => nothing to export => no use in running the job
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job, false, false, true);
            }

            // Success needs a finished job and no skips of either kind. The failure list merges
            // both lists with LINQ Union, which drops entries that are equal under the
            // descriptor's default equality. The count is always the number of selected GUIDs.
            return new ClientAutomatedActionResult(job.JobInfo.IsFinishedsuccessfully && skippedBecauseOfDocType.Count == 0 && job.SkippedDocuments.Count == 0, job.JobInfo.Exception, context.DocumentGuids.Count, skippedBecauseOfDocType.Union(job.SkippedDocuments));
        }
    }
}
