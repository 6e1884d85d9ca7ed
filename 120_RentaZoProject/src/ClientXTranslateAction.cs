/*
 * Runs X-Translate on the selected documents whose major version is above 1, as a client job under
 * the embedding job. Every other selected document is recorded as failed with a description and is
 * not sent to the controller. The result is successful only if the job succeeds and no document
 * was left out.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls.Job;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    internal class ClientXTranslateAction : ClientAutomatedActionBase
    {
        public ClientXTranslateAction(XTranslateSettings settings)
            : base(settings) { }

        public override string Title => RentaZoResourceManager.Instance.GetString("XTranslateAction.ProgressTitle");

        internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
        {
            var xTranslateSettings = Settings as XTranslateSettings;
            var docs = new List<ProjectTranslationDocumentInfo>();
            var skippedBecauseOfMissingVersion = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
            string noPreviousVersionProblemDescription = RentaZoResourceManager.Instance.GetString("XTranslateAction.ProblemDescription.NoPreviousMajorVersion");
            string noVersionHistoryProblemDescription = RentaZoResourceManager.Instance.GetString("XTranslateAction.ProblemDescription.NoVersionHistory");
            foreach (ProjectTranslationDocumentInfo info in context.ProjectDocument
                .TranslationInfos
                .Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
            {
                // Worked cases: version 3 is translated, -1 gets the no-version-history
                // description, and 0 or 1 get the no-previous-major-version description.
                if (info.MajorVersion > 1)
                {
                    docs.Add(info);
                }
                else if (info.MajorVersion == -1)
                {
                    skippedBecauseOfMissingVersion.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.Name, info.TargetLangCode, noVersionHistoryProblemDescription));
                }
                else
                {
                    skippedBecauseOfMissingVersion.Add(new ClientAutomatedActionResult.FailedItemDescriptor(info.Name, info.TargetLangCode, noPreviousVersionProblemDescription));
                }
            }

            // If no selected document qualifies, no job is started and the result is a failure
            // listing the skipped documents.
            if (docs.Count == 0)
            {
                return new ClientAutomatedActionResult(false, null, context.DocumentGuids.Count, skippedBecauseOfMissingVersion);
            }

            // Every option is copied from the action's settings except the source major version,
            // which is fixed at -1 here.
            var translationParams = new XTranslateParams()
            {
                XTranslateScenario = xTranslateSettings.XTranslateScenario,
                WorkWithContextIds = xTranslateSettings.WorkWithContextIds,
                SelectedSourceType = xTranslateSettings.SelectedSourceType,
                InsertEmptyTanslations = xTranslateSettings.InsertEmptyTanslations,
                ExpectedStateAfterXtranslate = xTranslateSettings.ExpectedStateAfterXtranslate,
                AutoLock = xTranslateSettings.AutoLock,
                SourceMajorVersion = -1
            };

            var job = new ClientXTranslateController(context.ProjectDocument, docs, translationParams);

            // Blocks until the controller's job has finished, so JobInfo below reflects its
            // outcome.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job, false, false, true);

            // Unlike the export actions, only the version checks made above are reported as failed
            // items, and the count covers every selected GUID.
            return new ClientAutomatedActionResult(job.JobInfo.IsFinishedsuccessfully && skippedBecauseOfMissingVersion.Count == 0, job.JobInfo.Exception, context.DocumentGuids.Count, skippedBecauseOfMissingVersion);
        }
    }
}
