/*
 * Runs a server-side report calculation for a server project. Execute builds a queued server call
 * job from the report parameters and hands it to the server project job executer, which runs it
 * now or queues it. The result is returned only when the job has finished. createJob translates
 * the client report flags into server option flags, copies the report settings and binds the job
 * to the project manager's BeginCalculateReport call, and getJobTitle supplies the job caption.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.POVReports;
using RentaZo.Project.ServerProject;
using System;
using System.Linq;

#nullable disable
namespace RentaZo.Project.LogicAndData.POVReports;

#nullable disable
internal class ServerProjectCalculateReports
{
  /// <summary>
  /// Returns null when the job is not finished, when it has no result, or when its result is not a
  /// CalculateReportJobResult, so callers must handle null.
  /// </summary>
  public static CalculateReportJobResult Execute(
    string serverUrl,
    Guid serverProjectGuid,
    ReportJobParams createJobParams,
    IParentForm ownerForm,
    string projectName)
  {
    QueuedServerCallJobBase job = ServerProjectCalculateReports.createJob(serverUrl, serverProjectGuid, createJobParams);
    QueuedJobStatus jobStatus = ServerProjectJobExecuter.ExecuteOrQueueServerJob(job, ownerForm, serverProjectGuid, projectName, true, true);
    return !jobStatus.IsFinished || jobStatus.Result == null ? (CalculateReportJobResult) null : jobStatus.Result as CalculateReportJobResult;
  }

  private static QueuedServerCallJobBase createJob(
    string serverUrl,
    Guid serverProjectGuid,
    ReportJobParams createJobParams)
  {
    // The project manager for this server URL supplies the BeginCalculateReport method that the
    // job later calls.
    IServerProjectManager projectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, default (RemotingGuiBehavior));
    // Each client flag is tested on its own and OR-ed into the server flags. For example, Analysis
    // plus Progress gives the server's Analysis and Progress bits, PostTranslation maps to
    // PostTranslationAnalysis and EditingTime maps to EditTime. Any client flag without a test
    // here is dropped.
    ServerProjectCalculateReportOptions.Reports reports = 0;
    if ((createJobParams.ReportTypes & ReportTypes.Analysis) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.Analysis;
    if ((createJobParams.ReportTypes & ReportTypes.Progress) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.Progress;
    if ((createJobParams.ReportTypes & ReportTypes.PostTranslation) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.PostTranslationAnalysis;
    if ((createJobParams.ReportTypes & ReportTypes.EditDistance) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.EditDistance;
    if ((createJobParams.ReportTypes & ReportTypes.EditingTime) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.EditTime;
    if ((createJobParams.ReportTypes & ReportTypes.ReviewerChange) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.ReviewerChange;
    if ((createJobParams.ReportTypes & ReportTypes.ChangeTrack) > 0)
      reports |= ServerProjectCalculateReportOptions.Reports.ChangeTrack;
    // Settings is read without a null check, so it must be set. AnalysisSettings may be null; then
    // locked rows are included and homogeneity, project TMs, cross-file repetition disabling and
    // weighted counts are all off. A null language or document list is sent as a null array, and
    // documents are sent as their GUIDs only.
    ServerProjectCalculateReportOptions projectCalculateReportOptions = new ServerProjectCalculateReportOptions()
    {
      Note = createJobParams.Note,
      ReportTypes = reports,
      LanguageCodes = createJobParams.Languages == null ? (string[]) null : createJobParams.Languages.ToArray<string>(),
      DocumentGuids = createJobParams.Documents == null ? (Guid[]) null : createJobParams.Documents.Select<IDocumentInfo, Guid>((Func<IDocumentInfo, Guid>) (doc => doc.DocumentGuid)).ToArray<Guid>(),
      Analysis_Homogenity = createJobParams.AnalysisSettings != null && createJobParams.AnalysisSettings.Homogenity,
      Analysis_IncludeLockedRows = createJobParams.AnalysisSettings == null || createJobParams.AnalysisSettings.IncludeLockedRows,
      Analysis_ProjectTms = createJobParams.AnalysisSettings != null && createJobParams.AnalysisSettings.ProjectTmsAndCorpora,
      TagWeightChar = createJobParams.Settings.TagWeightChar,
      TagWeightWord = createJobParams.Settings.TagWeightWord,
      IncludeSpacesInCharCount = createJobParams.Settings.IncludeSpacesInCharCount,
      WordCountMode = createJobParams.Settings.WordCountMode,
      RepetitionPreferenceOver100 = createJobParams.Settings.RepetitionPreferenceOver100,
      DisableCrossFileRepetition = createJobParams.AnalysisSettings != null && createJobParams.AnalysisSettings.DisableCrossFileRepetition,
      ReviewerChangeReportCreationSettings = createJobParams.Settings.ReviewerChangeReportCreationSettings,
      ChangeTrackReportSettings = createJobParams.Settings.ChangeTrackReportSettings,
      DistanceMeasurement = createJobParams.Settings.DistanceMeasurement,
      ShowWeightedCounts = createJobParams.AnalysisSettings != null && createJobParams.AnalysisSettings.ShowWeightedCounts,
      ShowResultsForEachFile = createJobParams.Settings.ShowResultsForEachFile,
      CalculateForSlices = createJobParams.Settings.CalculateForSlices
    };
    // The delegate takes the project GUID and the options and returns a GUID. The job title is
    // null whenever getJobTitle has no caption for the requested flags.
    return QueuedServerCallJobFactory.Create<Guid, ServerProjectCalculateReportOptions>(serverUrl, new Func<Guid, ServerProjectCalculateReportOptions, Guid>(projectManager.BeginCalculateReport), serverProjectGuid, projectCalculateReportOptions, ServerProjectCalculateReports.getJobTitle(createJobParams.ReportTypes));
  }

  /// <summary>
  /// Matches the whole flag value, so only a request for exactly one of progress, analysis,
  /// post-translation or edit distance gets a caption. Any combination of flags, or any other
  /// single type, returns null.
  /// </summary>
  private static string getJobTitle(ReportTypes reportTypes)
  {
    switch (reportTypes)
    {
      case ReportTypes.Progress:
        return RentaZoResourceManager.Instance.GetString("Project.Overview.RefreshProgress.Caption");
      case ReportTypes.Analysis:
        return RentaZoResourceManager.Instance.GetString("Project.Overview.CalculateAnalysis.Caption");
      case ReportTypes.PostTranslation:
        return RentaZoResourceManager.Instance.GetString("Project.Overview.CalculatePostTransAnalysis.Caption");
      case ReportTypes.EditDistance:
        return RentaZoResourceManager.Instance.GetString("Project.Overview.EditDistanceStatistics.Caption");
      default:
        return (string) null;
    }
  }
}
