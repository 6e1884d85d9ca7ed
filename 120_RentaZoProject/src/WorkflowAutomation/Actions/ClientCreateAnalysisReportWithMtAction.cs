/*
 * Runs an analysis-with-MT report as an automated action. It builds a resource filter and report
 * job parameters from the action's settings and then runs a report calculation job nested in the
 * embedding job. When that job has finished, the report is stored and its success and exception
 * are returned as the action result.
 */
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.Project.Reports.AnalysisWithMT;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Controls.Job;

namespace RentaZo.Project.WorkflowAutomation.Actions;

internal class ClientCreateAnalysisReportWithMtAction : ClientAutomatedActionBase
{
    public override string Title => RentaZoResourceManager.Instance.GetString("CreateAnalysisReportWithMtAction.ProgressTitle");

    public ClientCreateAnalysisReportWithMtAction(CreateAnalysisReportSettings settings)
        : base(settings)
    {
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
        CreateAnalysisReportWithMtSettings createAnalysisReportWithMtSettings = Settings as CreateAnalysisReportWithMtSettings;
        // With no documents, it returns an unsuccessful result with zero items, which
        // WriteToProgressLog reports as nothing to do.
        if (context.DocumentGuids.Count == 0)
        {
            return new ClientAutomatedActionResult(isSuccessful: false, null, 0, null);
        }
        // Local TMs and corpora are left out when their folder is missing. A TM is included only
        // if the settings accept it by its primary and master flags. A corpus gives one filter per
        // language, so a corpus with two languages adds two filters. With UseLiveDocsCorpora off,
        // no corpora are included.
        PreTransFilter preTransFilter = new PreTransFilter
        {
            TMFilter = (from tm in context.ProjectDocument.TMProjectInfos.GetAll((TranslationMemory.Common.TMProjectInfo tm) => (!tm.GlobalInfo.IsLocal() || System.IO.Directory.Exists(tm.GlobalInfo.Directory)) && createAnalysisReportWithMtSettings.IsTMIncluded(tm.IsPrimary, tm.IsMaster))
                select new TMLanguageFilter(tm.Guid, tm.LanguageCode)).ToArray(),
            Corpora = (createAnalysisReportWithMtSettings.UseLiveDocsCorpora ? context.ProjectDocument.RDProjectInfos.CorpusList.Where((ReferenceDocuments.Common.CorpusInfo c) => !c.IsLocal() || System.IO.Directory.Exists(c.FullPath)).SelectMany((ReferenceDocuments.Common.CorpusInfo corpus) => from lang in corpus.Languages
                select new CorpusFilter(corpus.Guid, lang)).ToArray() : new CorpusFilter[0])
        };
        // Documents are limited to the project's translation documents whose guid is in the
        // context list.
        ReportJobParams jobParams = new ReportJobParams
        {
            AnalysisSettings = null,
            CreationMethod = ReportCreationMethod.AutomatedAction,
            Documents = context.ProjectDocument.TranslationInfos.Where((ProjectTranslationDocumentInfo d) => context.DocumentGuids.Contains(d.DocumentGuid)).ToArray(),
            ReportTypes = ReportTypes.AnalysisWithMT,
            Settings = new AnalysisWithMTReportSettings(createAnalysisReportWithMtSettings.TagCharWeight, createAnalysisReportWithMtSettings.TagWordWeight, createAnalysisReportWithMtSettings.IncludeSpacesInCharCounts, createAnalysisReportWithMtSettings.WordCountMode, createAnalysisReportWithMtSettings.UseProjectTMsAndCorpora, createAnalysisReportWithMtSettings.CalculateHomogenity, createAnalysisReportWithMtSettings.IncludeLockedRows, createAnalysisReportWithMtSettings.RepetitionPreferenceOver100, createAnalysisReportWithMtSettings.DisableCrossFileRepetition, createAnalysisReportWithMtSettings.ShowWeightedCounts, createAnalysisReportWithMtSettings.Acceptance, createAnalysisReportWithMtSettings.OnlyUnambiguousMatches),
            Note = createAnalysisReportWithMtSettings.Comment,
            ResourceFilter = preTransFilter
        };
        CalculateReportsJob calculateReportsJob = new CalculateReportsJob(context.ProjectDocument, jobParams);
        // Blocks until the nested job ends, so the following steps see its final state.
        ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, calculateReportsJob, false, false, true);
        // The report is stored whatever the job's outcome.
        context.ProjectDocument.ReportController.StoreReport(calculateReportsJob);
        // The item count is the number of requested guids, not the number of matched documents.
        return new ClientAutomatedActionResult(calculateReportsJob.JobInfo.IsFinishedsuccessfully, calculateReportsJob.JobInfo.Exception, context.DocumentGuids.Count, null);
    }
}
