/*
 * Runs one full sync between a local project and its Language Terminal counterpart in three steps.
 * First, it refreshes the shared local caches of clients, subjects and pricing strategies. Next,
 * it pushes the name, client, subject, deadline, activity, pricing and, unless the link is frozen,
 * the latest analysis reports. Last, it pulls status and quote and marks the sync successful. An
 * exception in any step skips the remaining steps and stamps the link as failed; the failure goes
 * to ProgressContext when one is set, otherwise to MailBox and the log.
 */
using System;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.MailBox;
using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;
using RentaZo.Project.POVReports;
using RentaZo.Project.TabDocuments;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// This is the central place for synchronizing data with LT.
	/// Any modifying operation should lock on this, since only 1 thread executes these methods in general.
	/// </summary>
	internal class LTTrackingProjectSynchronizer
	{
		/// <summary>
		/// Static, so every instance in the process shares one lock and only one sync runs at a
		/// time.
		/// </summary>
		private static object syncObject = new object();

		// ========================================================================

		private ProjectDocument projectDocument;

		// ========================================================================

		public IProgressContext ProgressContext { get; set; }

		// ========================================================================

		public LTTrackingProjectSynchronizer(ProjectDocument projectDocument)
		{
			if (projectDocument == null) throw new ArgumentNullException("projectDocument cannot be null.");
			// Precondition: every step reads the link without null checks, so a project with no
			// link is rejected here.
			if (projectDocument.ProjectInfo.LTConnectedProjectInfo == null) throw new ApplicationException("There seem to be no Language Terminal connection for this project.");

			this.projectDocument = projectDocument;
		}

		// ========================================================================

		public void Synchronize()
		{
			lock (syncObject)
			{
				try
				{
					// Three matches the three increaseProgress calls below, one per step.
					setMaxProgress(3);

					logInfo(RentaZoResourceManager.Instance.GetString("Project.Synchronization.JobInfo.DownloadingGlobalData"));
					downloadAndUpdateGlobalDataFromLT();
					increaseProgress();

					logInfo(RentaZoResourceManager.Instance.GetString("Project.Synchronization.JobInfo.UpdatingProjectMainData"));
					updateMainProjectDataOnLT();
					// A frozen link still gets its main data pushed; only the analysis upload is
					// skipped.
					if (!projectDocument.ProjectInfo.LTConnectedProjectInfo.IsFrozen)
					{
						updateAnalysisOnLT();
					}
					increaseProgress();

					logInfo(RentaZoResourceManager.Instance.GetString("Project.Synchronization.JobInfo.UpdatingLocalData"));
					// Pulling is last, so LastSyncSucceeded becomes true only after every push has
					// succeeded.
					downloadAndUpdateProjectDataFromLT();
					increaseProgress();
				}
				catch (Exception exc)
				{
					// The exception is not rethrown; callers learn of the failure only through
					// these flags and the messages below.
					projectDocument.ProjectInfo.LTConnectedProjectInfo.LastSyncTime = DateTime.UtcNow;
					projectDocument.ProjectInfo.LTConnectedProjectInfo.LastSyncSucceeded = false;
					projectDocument.AutoSave();

					if (ProgressContext == null)
					{
						MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
						Bridarix.Utils.Log.WriteWarning("Synchronization with Language Terminal has failed. " + exc.Message);
					}
					else
					{
						logError(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
					}
				}
			}
		}

		private void increaseProgress()
		{
			if (ProgressContext != null)
			{
				ProgressContext.CurrentProgress++;
			}
		}

		private void logError(string message)
		{
			if (ProgressContext != null)
			{
				ProgressContext.LogError(message);
			}
		}

		private void logInfo(string message)
		{
			if (ProgressContext != null)
			{
				ProgressContext.LogInfo(message);
			}
		}

		private void setMaxProgress(int progress)
		{
			if (ProgressContext != null)
			{
				ProgressContext.MaxProgress = progress;
			}
		}

		private void downloadAndUpdateGlobalDataFromLT()
		{
			// Load, modify, save keeps any cached fields not assigned here.
			var projectMeta = LTLocalCacheManager.LoadProjectMeta();
			projectMeta.Clients = UserServiceWrapper.DownloadClients();
			projectMeta.Subjects = UserServiceWrapper.DownloadSubjects();
			LTLocalCacheManager.SaveProjectMeta(projectMeta);

			var pricingStrategies = LTLocalCacheManager.LoadPricingStrategies();
			pricingStrategies.PricingStrategies = UserServiceWrapper.DownloadPricingStrategies();
			LTLocalCacheManager.SavePricingStrategies(pricingStrategies);
		}

		private void downloadAndUpdateProjectDataFromLT()
		{
			var ltConnectedProjectInfo = projectDocument.ProjectInfo.LTConnectedProjectInfo;
			ltConnectedProjectInfo.Status = ProjectServiceWrapper.DownloadStatus(ltConnectedProjectInfo.ProjectId);
			ltConnectedProjectInfo.Quote = ProjectServiceWrapper.DownloadQuote(ltConnectedProjectInfo.ProjectId);

			ltConnectedProjectInfo.LastSyncTime = DateTime.UtcNow;
			ltConnectedProjectInfo.LastSyncSucceeded = true;

			projectDocument.AutoSave();
		}

		private void updateAnalysisOnLT()
		{
			var recentReports = projectDocument.GetMostRecentDocumentAnalyses();
			// With no analyses, nothing is uploaded and the local report state is not touched.
			if (recentReports.Count() <= 0) return;

			string newFile;
			// The temp file exists only inside this scope, so export and upload must both happen
			// before it ends.
			using (Bridarix.Utils.TempPathHelper.GetTempFileForScope(out newFile))
			{
				exportReports(recentReports, newFile);
				uploadAnalysis(newFile);
			}

			// Local report state is recorded only after the upload has succeeded.
			saveLTSate(recentReports);
		}

		private void updateMainProjectDataOnLT()
		{
			var ltConnectedProjectInfo = projectDocument.ProjectInfo.LTConnectedProjectInfo;

			// Uses the document's current name, so a local rename reaches the counterpart on the
			// next sync. A missing client or subject is sent as Guid.Empty.
			var updateInfo = new LTProjectUpdateInfo()
			{
				ClientProjectId = ltConnectedProjectInfo.ClientProjectId,
				ClientId = (ltConnectedProjectInfo.Client == null) ? Guid.Empty : ltConnectedProjectInfo.Client.Id,
				Name = projectDocument.Name,
				SubjectId = (ltConnectedProjectInfo.Subject == null) ? Guid.Empty : ltConnectedProjectInfo.Subject.Id
			};
			if (projectDocument.Deadline != null)
			{
				updateInfo.Deadline = projectDocument.Deadline.Value.ToUniversalTime();
			}
			ProjectServiceWrapper.Update(ltConnectedProjectInfo.ProjectId, updateInfo);

			ProjectServiceWrapper.UploadActivity(ltConnectedProjectInfo.ProjectId, ltConnectedProjectInfo.Activity);
			// A link without a pricing strategy sends a null strategy id together with the flat
			// fee.
			ProjectServiceWrapper.UploadPricing(ltConnectedProjectInfo.ProjectId, ltConnectedProjectInfo.PricingStrategy?.Id, ltConnectedProjectInfo.FlatFee);
		}

		private void exportReports(System.Collections.Generic.Dictionary<AnalysisReportItem, Report> recentReports, string targetFile)
		{
			var analysisExporter = new ReportExporter(recentReports)
			{
				IncludeDocumentIds = true // used to find the documents based on their ids instead of their names (which can be changed similar to columns) by the service
			};
			// The report text is written as UTF-16 through Encoding.Unicode.
			using (var fs = new System.IO.FileStream(targetFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
			using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(fs, System.Text.Encoding.Unicode))
			{
				analysisExporter.Export(textWriter);
			}
		}

		private void saveLTSate(System.Collections.Generic.Dictionary<AnalysisReportItem, Report> recentReports)
		{
			// save locally state
			var documentInfo = ProjectDataHelper.LoadDocumentInfoForProject(projectDocument.ProjectDirectory);
			foreach (var recentReport in recentReports)
			{
				// Documents are matched by Guid: an unknown document gets a new entry, and a known
				// one gets its last known report creation time updated.
				var document = documentInfo.Documents.FirstOrDefault((d) => d.Id == recentReport.Key.DocumentInfo.DocumentGuid);
				if (document == null)
				{
					documentInfo.Documents.Add(new LTDocumentInfo.LTDocument(recentReport.Key.DocumentInfo.DocumentGuid, recentReport.Value.Info.Created));
				}
				else
				{
					document.CreationTimeOfLastKnownReport = recentReport.Value.Info.Created;
				}
			}
			ProjectDataHelper.SaveDocumentInfoForProject(documentInfo, projectDocument.ProjectDirectory);
		}

		private void uploadAnalysis(string sourceFile)
		{

			// The content service returns a download link for the uploaded file, and the project
			// service then attaches that link as the project's analysis document.
			var contentService = LTContentServiceProvider.GetContentService(null, true);
			string downloadLink = contentService.UploadFromFile(sourceFile, null, false);
			ProjectServiceWrapper.UploadDocumentInfo(projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId, downloadLink, ProjectServiceWrapper.Documents.Analysis);
		}
	}
}
