/*
 * Builds an analysis report for the selected documents from the action's settings, runs
 * CalculateReportsJob as an embedded job and stores the resulting report in the project's report
 * controller. The settings feed two objects, AnalysisReportSettings for the analysis and
 * ReportSettings for the report. Both share the tag weights, space handling, word count mode and
 * repetition preference.
 */
using System;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project
{
  internal class ClientCreateAnalysisReportAction : ClientAutomatedActionBase
  {
    public ClientCreateAnalysisReportAction(CreateAnalysisReportSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("CreateAnalysisReportAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      CreateAnalysisReportSettings settings = this.Settings as CreateAnalysisReportSettings;

      // With no documents selected, no report job is created and the action fails with zero items.
      if (context.DocumentGuids.Count == 0)
      {
        return new ClientAutomatedActionResult(false, null, 0);
      }

      ReportJobParams jobParams = new ReportJobParams()
      {
        AnalysisSettings = new AnalysisReportSettings(settings.TagCharWeight, settings.TagWordWeight, settings.IncludeSpacesInCharCounts, settings.WordCountMode,
          settings.UseProjectTMsAndCorpora, settings.CalculateHomogenity, settings.IncludeLockedRows, settings.RepetitionPreferenceOver100, settings.DisableCrossFileRepetition, settings.ShowWeightedCounts),
        CreationMethod = ReportCreationMethod.AutomatedAction
      };
      ReportJobParams reportJobParams = jobParams;
      // Only translation infos whose GUID is among the selected ones are included; unmatched GUIDs
      // are dropped.
      reportJobParams.Documents = context.ProjectDocument.TranslationInfos.Where(d => context.DocumentGuids.Contains(d.DocumentGuid)).ToArray<ProjectTranslationDocumentInfo>();
      reportJobParams.ReportTypes = ReportTypes.Analysis;
      reportJobParams.Settings = new ReportSettings(settings.TagCharWeight, settings.TagWordWeight, settings.IncludeSpacesInCharCounts, settings.WordCountMode,
        settings.RepetitionPreferenceOver100, 0, 0, false, false);
      // The action's comment is carried into the report as its note.
      reportJobParams.Note = settings.Comment;
      jobParams = reportJobParams;

      CalculateReportsJob job = new CalculateReportsJob(context.ProjectDocument, jobParams);
      ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job, false, false, true);

      // The report is stored after the wait whatever the job's outcome; the returned result then
      // reflects whether the job finished successfully.
      context.ProjectDocument.ReportController.StoreReport(job);

      return new ClientAutomatedActionResult(job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception, context.DocumentGuids.Count);
    }
  }
}
