/*
 * Builds a post-translation analysis report over the context's selected documents and runs it as a
 * client job nested under the embedding job. The finished report is then stored in the project.
 * The result carries the job's success, its exception and the number of selected documents.
 */
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Project
{
    internal class ClientRunPostTranslationAnalysisAction : ClientAutomatedActionBase
    {
        public ClientRunPostTranslationAnalysisAction(RunPostTranslationAnalysisSettings settings)
            : base(settings) { }

        public override string Title => RentaZoResourceManager.Instance.GetString("RunPostTranslationAnalysisAction.ProgressTitle");

        internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
        {
            var analysisSettings = Settings as RunPostTranslationAnalysisSettings;

            // With nothing selected, no job is started; the result is a failure with zero
            // documents and no exception.
            if (context.DocumentGuids.Count == 0)
            {
                return new ClientAutomatedActionResult(false, null, 0, null);
            }


            // Only translation infos whose GUID is selected are included. A selected GUID with no
            // matching info is left out, yet the result still counts it.
            var reportJobParams = new ReportJobParams()
            {
                CreationMethod = ReportCreationMethod.AutomatedAction,
                Documents = context
                    .ProjectDocument
                    .TranslationInfos
                    .Where(d => context.DocumentGuids.Contains(d.DocumentGuid))
                    .ToArray<IDocumentInfo>()
            };          

            reportJobParams.ReportTypes = ReportTypes.PostTranslation;

            // Only the first five arguments come from the action's settings; the rest are fixed at
            // zero and false.
            reportJobParams.Settings = new ReportSettings(
                analysisSettings.TagCharWeight, analysisSettings.TagWordWeight,
                analysisSettings.IncludeSpacesInCharCounts, analysisSettings.WordCountMode,
                analysisSettings.RepetitionPreferenceOver100,
                0,
                0,
                false,
                false);
            reportJobParams.Note = analysisSettings.Comment;

            var job = new CalculateReportsJob(context.ProjectDocument, reportJobParams);
            // Blocks until the job finishes, so the report is stored right after, whatever the
            // job's outcome.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job, false, false, true);

            context.ProjectDocument.ReportController.StoreReport(job);

            return new ClientAutomatedActionResult(
                job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception, context.DocumentGuids.Count, null);
        }
    }
}
