/*
 * Builds, runs and follows up a server-side pretranslation, statistics or combined job for a
 * server project document. doExec gets a job from startJob, which picks the server call and its
 * argument shape from the two running flags and the server version. It then hands the job to
 * ServerProjectJobExecuter, which may run it at once or queue it. An immediate result goes to
 * onServerJobFinished, and statistics runs with diagnostics enabled then fetch the diagnostics
 * archive, at once or through a job-finished subscription. Derived classes must set the flags and
 * option objects before calling doExec, and they supply the document scope and the flat GUID list
 * that older servers need.
 */
namespace RentaZo.Project.ServerProject {
  using RentaZo.Activator.Common;
  using RentaZo.Common;
  using RentaZo.Common.Job;
  using RentaZo.Common.Project;
  using RentaZo.Controls;
  using RentaZo.Controls.Job;
  using RentaZo.Controls.Utils;
  using RentaZo.CoreStructures;
  using RentaZo.Security;
  using RentaZo.Utils.Zip;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;
  using Bridarix.Utils;

  /// <summary>
  /// Subclasses decide which job runs by setting isPreTranslationRunning and isStatisticsRunning.
  /// pretransOptions must be set when pretranslation runs, and statisticsOptions must be set when
  /// statistics runs.
  /// </summary>
  abstract class SPPreTranslateAndStatisticsControllerBase {
    protected ServerProjectDocument serverProjectDocument;
    protected RentaZo.Networking.Common.ServerProject.PretranslateOptions pretransOptions;
    protected StatisticsOptions statisticsOptions;
    protected bool isPreTranslationRunning;
    protected bool isStatisticsRunning;
    /// <summary>
    /// Filled only for Scope.SelectedDocuments, and null for Scope.Document.
    /// </summary>
    protected Dictionary<Guid, string> selectedDocOrDivisionNames;
    protected Scope scope;

    /// <summary>
    /// Accepts only Scope.Document or Scope.SelectedDocuments and throws ArgumentException for any
    /// other scope. For a selection, the names are captured once here, so later selection changes
    /// in the document are not seen.
    /// </summary>
    protected SPPreTranslateAndStatisticsControllerBase(ServerProjectDocument serverProjectDoc, Scope scope) {
      if (serverProjectDoc == null) {
        throw new ArgumentNullException("serverProjectDoc");
      }

      if (scope == Scope.SelectedDocuments) {
        this.selectedDocOrDivisionNames = serverProjectDoc.GetSelectedDocOrDivisionNames();
      }
      else if (scope != Scope.Document) {
        throw new System.ArgumentException("Unsupported scope.");
      }

      this.serverProjectDocument = serverProjectDoc;
      this.scope = scope;
    }

    /// <summary>
    /// Returns true only when the job finished at once with a non-null result. A queued job, or a
    /// finished job with a null result, returns false.
    /// </summary>
    protected bool doExec(Form ownerForm) {
      QueuedServerCallJobBase job = this.startJob();

      QueuedJobStatus jobStatus = ServerProjectJobExecuter.ExecuteOrQueueServerJob(job, ownerForm, this.serverProjectDocument.ServerProjectGuid, this.serverProjectDocument.Name, true, true);

      if (jobStatus.IsFinished && jobStatus.Result != null) {
        this.onServerJobFinished(jobStatus.Result);
        // The server job id also serves as the file id of the diagnostics archive on the server.
        if (this.isStatisticsRunning && this.statisticsOptions.CreateDiagnostics && job.ServerJobId != null && job.ServerJobId.HasValue) {
          this.downloadDiagnosticResult(job.ServerUrl, job.ServerJobId.Value);
        }
        return true;
      }
      else if (isStatisticsRunning && this.statisticsOptions.CreateDiagnostics) {
        // The job was queued or had no result yet, so the diagnostics download is deferred until
        // the client job manager reports that this job has finished.
        ClientJobManager.Instance.SubsribeToJobFinished(job.JobInfo.JobId, jobInfo => {
          if(jobInfo.IsFinishedsuccessfully && job.Result != null)
            downloadDiagnosticResult(job.ServerUrl, job.ServerJobId.Value);
          return;
        });
      }

      return false;
    }

    /// <summary>
    /// Downloads the archive into a temporary folder scoped by the using block and extracts it into
    /// the user-configured diagnostics folder. Any exception is logged and swallowed, so a failed
    /// download never fails the statistics run.
    /// </summary>
    protected void downloadDiagnosticResult(string serverUrl, Guid fileId) {
      try {
        string basePath = StatisticsDiagnosticCreator.GetUserSetFolderPath();
        string tempPath;
        using (TempPathHelper.GetTempFolderForScope(out tempPath, null)) {
          string filePath = System.IO.Path.Combine(tempPath, fileId.ToString());
          ClientUploaderDownloader.DownloadFile(serverUrl, fileId, filePath, null, false);
          ZipIOHelper.ExtractFile(filePath, basePath);
        }
      } catch (Exception diagEx) {
        Bridarix.Utils.Log.WriteError(String.Format("Failed to download diagnostic result ({0}) from server {1}", fileId, serverUrl), diagEx);
      }
    }

    /// <summary>
    /// Hook for derived classes, and a no-op by default. doExec calls it only when the job finished
    /// at once with a non-null result.
    /// </summary>
    protected virtual void onServerJobFinished(object jobResult) {
    }

    /// <summary>
    /// Throws NotSupportedException when neither flag is set. It also throws when both flags are
    /// set on a server older than 7.0.0.
    /// </summary>
    protected QueuedServerCallJobBase startJob() {
      RentaZo.Networking.Common.ServerProject.IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.serverProjectDocument.ServerURLForServerProject);
      RentaZoVersion mqVersion = ClientSessionManager.Instance.GetServerVersion(this.serverProjectDocument.ServerURLForServerProject);

      // Servers below the PreTransTMFilterByLanguage minimum only understand a plain TM list, so
      // the per-language filter is collapsed into distinct TM GUIDs. For example, two filter
      // entries for the same TM with different languages become one GUID.
      if (this.pretransOptions?.ResourceFilter?.TMFilter != null &&
          !ServerMinVersions.PreTransTMFilterByLanguage.IsMinimumRequirementMetBy(mqVersion)) {
        this.pretransOptions.ResourceFilter.TMs = this.pretransOptions.ResourceFilter.TMFilter.Select(tm => tm.TMGuid).Distinct().ToArray();
      }

      // The combined pretranslation-and-statistics call exists only from server version 7.0.0
      // onward.
      if (this.isPreTranslationRunning && this.isStatisticsRunning && !mqVersion.IsPointVersionLessThan(new RentaZoVersion(7, 0, 0))) {
        // Servers meeting the ServerPMMultiTasking minimum take a project scope object. Older
        // servers take the project GUID plus a flat array of document or division GUIDs instead,
        // and the other branches below follow the same rule.
        if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ServerPMMultiTasking, this.serverProjectDocument.ServerURLForServerProject)) {
          return QueuedServerCallJobFactory.Create(this.serverProjectDocument.ServerURLForServerProject, serverProjectManager.BeginPretranslationAndStatistics, this.getProjectScope(), this.pretransOptions, this.createStatisticsOptionsDto(this.statisticsOptions), RentaZoResourceManager.Instance.GetString("Project.PreTranslation"));
        }
        else {
          return QueuedServerCallJobFactory.Create(this.serverProjectDocument.ServerURLForServerProject, serverProjectManager.BeginPretranslationAndStatistics, this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, this.getDocumentDivisionGuidsForOldServer(), this.pretransOptions, this.createStatisticsOptionsDto(this.statisticsOptions), RentaZoResourceManager.Instance.GetString("Project.PreTranslation"));
        }
      }
      else if (this.isPreTranslationRunning && this.isStatisticsRunning) {
        throw new System.NotSupportedException();
      }
      else if (this.isPreTranslationRunning) {
        if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ServerPMMultiTasking, this.serverProjectDocument.ServerURLForServerProject)) {
          return QueuedServerCallJobFactory.Create(this.serverProjectDocument.ServerURLForServerProject, serverProjectManager.BeginPretranslation, this.getProjectScope(), this.pretransOptions, RentaZoResourceManager.Instance.GetString("Project.PreTranslation"));
        }
        else {
          return QueuedServerCallJobFactory.Create(this.serverProjectDocument.ServerURLForServerProject, serverProjectManager.BeginPretranslation, this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, this.getDocumentDivisionGuidsForOldServer(), this.pretransOptions, RentaZoResourceManager.Instance.GetString("Project.PreTranslation"));
        }
      }
      else if (this.isStatisticsRunning) {
        if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ServerPMMultiTasking, this.serverProjectDocument.ServerURLForServerProject)) {
          return QueuedServerCallJobFactory.Create(this.serverProjectDocument.ServerURLForServerProject, serverProjectManager.BeginStatistics, this.getProjectScope(), this.createStatisticsOptionsDto(this.statisticsOptions), RentaZoResourceManager.Instance.GetString("Project.Statistics"));
        }
        else {
          return QueuedServerCallJobFactory.Create(this.serverProjectDocument.ServerURLForServerProject, serverProjectManager.BeginStatistics, this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, this.getDocumentDivisionGuidsForOldServer(), this.createStatisticsOptionsDto(this.statisticsOptions), RentaZoResourceManager.Instance.GetString("Project.Statistics"));
        }
      }
      else {
        throw new System.NotSupportedException();
      }
    }

    /// <summary>
    /// Maps the client options to the wire type; any word count mode other than RentaZo is sent as
    /// MOSWord.
    /// </summary>
    protected RentaZo.Networking.Common.ServerProject.StatisticsOptions createStatisticsOptionsDto(StatisticsOptions so) {
      // Throws when so is null, which is what happens if statistics run without statisticsOptions
      // having been set.
      if (so == null)
        throw new System.ArgumentNullException("so");

      return new RentaZo.Networking.Common.ServerProject.StatisticsOptions() {
        Algorithm = ((so.WordCountMode == WordCountModes.RentaZo) ? RentaZo.Networking.Common.ServerProject.StatisticsAlgorithm.RentaZo : RentaZo.Networking.Common.ServerProject.StatisticsAlgorithm.Trados),
        Analysis_Homogenity = so.Homogeneity,
        Analysis_ProjectTMs = so.Analysis,
        Analysis_DetailsByTM = so.AnalysisBySource,
        Analysis_ShowWeightedCounts = so.ShowWeightedCounts,
        IncludeLockedRows = so.IncludeLockedRows,
        ShowCounts = so.ShowCounts,
        ShowCounts_IncludeTargetCount = so.CountTarget,
        ShowCounts_StatusReport = so.StatusReport,
        ShowCounts_IncludeWhitespacesInCharCount = so.IncludeWhitespaceCharCounts,
        ShowResultsPerFile = so.ResultsPerDocument,
        TagCharWeight = so.TagCharWeight,
        TagWordWeight = so.TagWordWeight,
        RepetitionPreferenceOver100 = so.RepetitionPreferenceOver100,
        DisableCrossFileRepetition = so.DisableCrossFileRepetition,
        CreateDiagnostics = so.CreateDiagnostics,
      };
    }

    /// <summary>
    /// Used only for servers below ServerPMMultiTasking, in place of getProjectScope.
    /// </summary>
    protected abstract Guid[] getDocumentDivisionGuidsForOldServer();
    /// <summary>
    /// Used only for servers that meet the ServerPMMultiTasking minimum.
    /// </summary>
    protected abstract RentaZo.Networking.Common.ServerProject.ProjectDocumentScope getProjectScope();
  }
}
