/*
 * Runs one synchronization of a local translation project against a remote content source, as a
 * job with a fixed sequence of phases. DoJob gathers the project's state from the derived class
 * and hands it to a CpSync. It then fetches connection header data, and either only reports a
 * simulated set of changes, or validates languages, saves the refreshed connection info and
 * downloads the changes. The resulting actions drive import, reimport, translation, analysis,
 * pre-translation, deletion and reporting steps, each done by an abstract or virtual hook, and
 * outcomes recorded in the shared result object feed the event log and the job summary. Each phase
 * is timed, and CpSync is cleaned up in a finally block.
 */
using RentaZo.Common;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;


namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// Template for a content-source import job. This class fixes the order and conditions of the
	/// steps, while derived classes supply the project data and do the actual work through the do*
	/// members. The derived work is expected to record its outcome in result, which this class only
	/// reads.
	/// </summary>
	public abstract class ImportFromContentSourceJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
	{
		/// <summary>
		/// Snapshot of the local project that is passed into CpSync; every field is readonly and
		/// set only by the constructor.
		/// </summary>
		protected class ClientProjectInfo
		{
			public readonly string[] TargetLangCodes;
			public readonly VersionedDocLangWithGuidInfo[] Documents;
			/// <summary>
			/// Passed unchanged to CpSync as its list of documents to skip on reimport.
			/// </summary>
			public readonly List<Guid> DocumentsToSkippFromReimport;
			public readonly Guid ProjectGuid;
			public readonly string ProjectName;
			public readonly string CallbackUrl;
			public readonly bool IsServerProject;
			public ClientProjectInfo(string[] targetLangCodes, VersionedDocLangWithGuidInfo[] documents, List<Guid> documentsToSkippFromReimport,
				Guid projectGuid, string projectName, string callbackUrl, bool isServerProject)
			{
				TargetLangCodes = targetLangCodes;
				Documents = documents;
				DocumentsToSkippFromReimport = documentsToSkippFromReimport;
				ProjectGuid = projectGuid;
				ProjectName = projectName;
				CallbackUrl = callbackUrl;
				IsServerProject = isServerProject;
			}
		}

		/// <summary>
		/// Outcome of the run, shared with the derived hooks. DoJob and
		/// sendProgressReportAndLogEvents read its NewDocumentGuids, ReimportDocumentGuids,
		/// ImportReports, ReimportReports and DeleteResults, and check each one for null before
		/// use.
		/// </summary>
		protected ContentSourceImportResult result;
		protected IFileManagerService fileManager;
		protected IContentService contentManager;
		/// <summary>
		/// Set once at the start of DoJob by collectClientInfo, then read by later steps and by the
		/// SOAP error message.
		/// </summary>
		private ClientProjectInfo clientProjectInfo;
		protected SourceConnectionInfo connectionInfo;
		/// <summary>
		/// Assigned only in DoJob from CpSync, so validateClientState and
		/// updateAndSaveSourceConnectionInfo must run after PrepareAndGetConnectionHeaderInfo.
		/// </summary>
		private ConnectionHeaderInfo connectionInfoFromServer;
		/// <summary>
		/// When true, DoJob reports the pending changes and returns without saving, downloading or
		/// changing any documents.
		/// </summary>
		private bool simulateGetChanges;

		/// <summary>
		/// Tags the elapsed-time log, the stored progress report and the logged events.
		/// </summary>
		protected abstract Guid ProjectGuid { get; }

		protected abstract ClientProjectInfo collectClientInfo();
		/// <summary>
		/// Used only in simulation mode, to turn removable document GUIDs into display names mapped
		/// to their target languages.
		/// </summary>
		protected abstract Dictionary<string, List<string>> getDocNamesWithTargetLangs(List<Guid> documentGuids);


		protected abstract void doSaveSourceConnectionInfo();
		protected abstract void doRunPostTranslationAnalysis(Guid[] docGuids);
		protected abstract NewContentInfo[] DoImportNewContent(NewContentInfo[] newContentInfos);
		protected abstract void doReimportChangedContent(ChangedContentInfo[] changedContentInfos);
		protected abstract void doXTranslateReimportedDocuments(Guid[] docGuids);
		protected abstract void doCreateAnalysisReport(Guid[] docGuids);
		protected abstract void doPreTranslateNewContent(Guid[] docGuids);
		protected abstract byte[] doCreateProgressReport(Guid[] docGuids);
		protected abstract void doDeleteRemovedContent(Guid[] removedDocs);
		protected abstract void doUpdateProjectStatusInfo(string statusInfo);

		/// <summary>
		/// Only stores the dependencies and creates an empty result; no remote work happens until
		/// DoJob.
		/// </summary>
		public ImportFromContentSourceJobBase(
			SourceConnectionInfo connectionInfo,
			IContentService contentService,
			IFileManagerService fileManagerService,
			bool simulateGetChanges)
		{
			this.connectionInfo = connectionInfo;
			result = new ContentSourceImportResult();
			this.contentManager = contentService;
			this.fileManager = fileManagerService;
			this.simulateGetChanges = simulateGetChanges;
		}

		/// <summary>
		/// Starts each phase on the stopwatch so the final log shows per-phase times.
		/// collectClientInfo runs before the try, so if it throws, the finally block does not run.
		/// Once inside the try, the finally logs timings and cleans up CpSync on every exit,
		/// including the simulation return, the handled SOAP faults and any exception.
		/// </summary>
		public override void DoJob()
		{
			MultiPhaseStopwatch phasedTimings = MultiPhaseStopwatch.StartNew("CollectClientInfo");
			clientProjectInfo = collectClientInfo();

			// Stays null if construction throws, which is why the finally checks it before calling
			// Cleanup.
			CpSync cpSync = null;
			try
			{
				cpSync = new CpSync(
					contentManager, fileManager, jobInfo, connectionInfo.Guid, clientProjectInfo.Documents, connectionInfo.AuthId, clientProjectInfo.DocumentsToSkippFromReimport,
					clientProjectInfo.ProjectGuid, clientProjectInfo.ProjectName, clientProjectInfo.CallbackUrl, clientProjectInfo.IsServerProject);
				CpSyncResult cpSyncRes;
				// Only this inner block catches SoapException. Faults while fetching the header,
				// simulating, validating, saving or downloading are handled here; faults from the
				// later steps propagate.
				try
				{
					phasedTimings.StartPhase("PrepareAndGetConnectionHeaderInfo");
					connectionInfoFromServer = cpSync.PrepareAndGetConnectionHeaderInfo();

					// Simulation stops after the report below and before validateClientState, so
					// nothing is saved or downloaded.
					if (simulateGetChanges)
					{
						// always show warning...
						this.JobInfo.HasWarning = true;

						phasedTimings.StartPhase("SimulateGetChanges");

						SimulationResult simResult = cpSync.GetSimulationResult();

						// Tracks whether any category was reported, so that a single no-change
						// line is written otherwise.
						bool progressReportAdded = false;

						if (simResult.NewContent.Count > 0)
						{
							progressReportAdded = true;
							this.JobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.Simulating.NewContent"),
								simResult.NewContent.Count), ProgressLogColor.Warn);

							// Lists at most five entries, each as its key followed by its target
							// languages, e.g. "Doc (de, fr)". With six or more entries, the first
							// five are shown followed by an ellipsis line.
							if (simResult.NewContent.Count > 5)
							{
								this.JobInfo.StatusNewPhase(string.Join(Environment.NewLine, simResult.NewContent.Take(5).Select(nc => string.Format("{0} ({1})", nc.Key, string.Join(", ", nc.Value.ToArray()))).ToArray()), ProgressLogColor.Warn);
								this.JobInfo.StatusNewPhase("...", ProgressLogColor.Warn);
							}
							else
							{
								this.JobInfo.StatusNewPhase(string.Join(Environment.NewLine, simResult.NewContent.Select(nc => string.Format("{0} ({1})", nc.Key, string.Join(", ", nc.Value.ToArray()))).ToArray()), ProgressLogColor.Warn);
							}

							Thread.Sleep(500);
						}

						if (simResult.ChangedContent.Count > 0)
						{
							progressReportAdded = true;
							this.JobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.Simulating.ChangedContent"),
								simResult.ChangedContent.Count), ProgressLogColor.Warn);

							if (simResult.ChangedContent.Count > 5)
							{
								this.JobInfo.StatusNewPhase(string.Join(Environment.NewLine, simResult.ChangedContent.Take(5).Select(cc => string.Format("{0} ({1})", cc.Key, string.Join(", ", cc.Value.ToArray()))).ToArray()), ProgressLogColor.Warn);
								this.JobInfo.StatusNewPhase("...", ProgressLogColor.Warn);
							}
							else
							{
								this.JobInfo.StatusNewPhase(string.Join(Environment.NewLine, simResult.ChangedContent.Select(cc => string.Format("{0} ({1})", cc.Key, string.Join(", ", cc.Value.ToArray()))).ToArray()), ProgressLogColor.Warn);
							}

							Thread.Sleep(500);
						}

						if (simResult.RemovableDocGuids.Count > 0)
						{
							progressReportAdded = true;
							this.JobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.Simulating.RemovableContent"),
								simResult.RemovableDocGuids.Count), ProgressLogColor.Warn);

							// The listing below is of the names this lookup returns, not of the
							// GUIDs counted in the header line above.
							Dictionary<string, List<string>> removableDocsNamesWithTargetLangs = getDocNamesWithTargetLangs(simResult.RemovableDocGuids);

							if (removableDocsNamesWithTargetLangs.Count > 5)
							{
								this.JobInfo.StatusNewPhase(string.Join(Environment.NewLine, removableDocsNamesWithTargetLangs.Take(5).Select(rc => string.Format("{0} ({1})", rc.Key, string.Join(", ", rc.Value.ToArray()))).ToArray()), ProgressLogColor.Warn);
								this.JobInfo.StatusNewPhase("...", ProgressLogColor.Warn);
							}
							else
							{
								this.JobInfo.StatusNewPhase(string.Join(Environment.NewLine, removableDocsNamesWithTargetLangs.Select(rc => string.Format("{0} ({1})", rc.Key, string.Join(", ", rc.Value.ToArray()))).ToArray()), ProgressLogColor.Warn);
							}

							Thread.Sleep(500);
						}

						if (!progressReportAdded)
						{
							this.JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.Simulating.NoChange"), ProgressLogColor.Warn);
							Thread.Sleep(500);
						}

						// Stops the stopwatch before returning, so the finally logs completed
						// timings.
						phasedTimings.Stop();
						return;
					}

					// Validation precedes saving, so the server's target languages are stored only
					// after they are known to be in the project.
					phasedTimings.StartPhase("ValidateClientState");
					this.validateClientState();

					phasedTimings.StartPhase("UpdateAndSaveSourceConnectionInfo");
					this.updateAndSaveSourceConnectionInfo();

					phasedTimings.StartPhase("DownloadContent");
					// Downloads the content and yields the actions (new, changed, removable and
					// skipped documents) that all remaining steps consume.
					cpSyncRes = cpSync.Process();

					// Avoids formatting the actions list when verbose tracing is off.
					if (Log.TraceLevel >= Log.LevelVerbose)
					{
						Log.WriteVerbose($"CP update DocActions (ProjectGuid: {clientProjectInfo.ProjectGuid}, ProjectName: {clientProjectInfo.ProjectName}):\r\n\t{cpSyncRes.Actions}", "Cp sync");
					}
				}
				catch (SoapException soapEx)
				{
					// Every fault is logged and written to the project status before its code
					// selects the outcome.
					phasedTimings.StopWithFailedResult();
					string errMsg = $"Error getting changes from content source.  Content provider: '{this.connectionInfo.ProviderAddress}'; Connection: '{this.connectionInfo.Name}'; ProjectGuid: '{clientProjectInfo.ProjectGuid}'; ProjectName: '{clientProjectInfo.ProjectName}'. {Environment.NewLine}" +
						$"Error message: '{soapEx.Message}'";

					Log.WriteWarning(errMsg);
					this.doUpdateProjectStatusInfo(errMsg);

					// Known fault codes end the job with a logged error instead of an exception.
					// Any other code is rethrown, wrapped in a UserException that carries the
					// connection name and provider address.
					if (soapEx.Code.Name == "InvalidAuthId")
					{
						this.JobInfo.LogError(string.Format(RentaZoResourceManager.Instance.GetString("ContentSourceProvider.InvalidAuthId.Message"), this.connectionInfo.Name, this.connectionInfo.ProviderAddress));
						return;
					}
					if (soapEx.Code.Name == "ConnectionNotFound")
					{
						// Lets the derived class react before the error is logged; the default
						// does nothing.
						handleConnectionDeleted();
						this.JobInfo.LogError(string.Format(RentaZoResourceManager.Instance.GetString("ContentSourceProvider.ConnectionDeleted.Message"), this.connectionInfo.Name, this.connectionInfo.ProviderAddress));
						return;
					}
					if (soapEx.Code.Name == "FilterConfigFault+NotFound")
					{
						this.JobInfo.LogError(string.Format(RentaZoResourceManager.Instance.GetString("ContentSourceProvider.FilterConfigNotFound.Message"), this.connectionInfo.Name, this.connectionInfo.ProviderAddress));
						return;
					}
					if (soapEx.Code.Name == "ProjectDisconnected")
					{
						this.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("ContentSourceProvider.ProjectDisconnectedError.Message"));
						return;
					}

					throw new UserException(ExceptionMessageSources.RentaZoGeneric, "ContentSourceProvider.CPServerGeneralError.Message", new string[]
					{
						this.connectionInfo.Name, this.connectionInfo.ProviderAddress
					}, soapEx);
				}

				// Documents that could not be downloaded are reported together as one warning.
				// They are also added to the failed counts in the event log, but not to the
				// per-name failures in the summary.
				if (cpSyncRes.NotDownloadedImportableDocuments.Count > 0 || cpSyncRes.NotDownloadedReimportableDocuments.Count > 0)
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.NotDownloadedContent"));
					foreach (string docStr in cpSyncRes.NotDownloadedImportableDocuments)
					{
						sb.AppendLine(docStr);
					}
					foreach (string docStr in cpSyncRes.NotDownloadedReimportableDocuments)
					{
						sb.AppendLine(docStr);
					}
					this.JobInfo.LogWarning(sb.ToString());
				}

				phasedTimings.StartPhase("RunPostTranslationAnalysis");
				// Runs on the removable documents before deleteRemovedContent, the last step to
				// touch them.
				runPostTranslationAnalysis(cpSyncRes.Actions.RemovableDocs);

				phasedTimings.StartPhase("ImportNewContent");
				// The array returned by the import replaces the downloaded list, so the event log
				// and summary count only what DoImportNewContent hands back.
				cpSyncRes.Actions.NewContent = ImportNewContent(cpSyncRes.Actions.NewContent);
				phasedTimings.StartPhase("ReimportChangedContent");
				reimportChangedContent(cpSyncRes.Actions.ChangedContent, cpSyncRes.Actions.SkippedDocs.Length > 0);

				// Combines the new and reimported GUIDs that the import and reimport hooks leave
				// in result; either array may be null.
				List<Guid> importedAndReimportedDocs = new List<Guid>();
				if (result.NewDocumentGuids != null)
				{
					importedAndReimportedDocs.AddRange(result.NewDocumentGuids);
				}
				if (result.ReimportDocumentGuids != null)
				{
					importedAndReimportedDocs.AddRange(result.ReimportDocumentGuids);
				}

				phasedTimings.StartPhase("XTranslateReimportedDocuments");
				// Works on reimported documents only, whereas the following steps work on both new
				// and reimported ones.
				xTranslateReimportedDocuments();

				byte[] progressReport = null;
				// Analysis, pre-translation and the progress report are skipped when nothing was
				// imported or reimported. That leaves progressReport null, so no report is stored
				// or emailed.
				if (importedAndReimportedDocs.Count > 0)
				{
					phasedTimings.StartPhase("CreateAnalysisReport");
					createAnalysisReport(importedAndReimportedDocs.ToArray());

					phasedTimings.StartPhase("PreTranslateNewContent");
					// Runs after the analysis report and before the progress report, so the
					// progress report is built after pre-translation.
					preTranslateNewContent(importedAndReimportedDocs.ToArray());

					phasedTimings.StartPhase("CreateProgressReport");
					progressReport = createProgressReport(importedAndReimportedDocs.ToArray());
				}

				phasedTimings.StartPhase("DeleteRemovedContent");
				deleteRemovedContent(cpSyncRes.Actions.RemovableDocs);

				if (importedAndReimportedDocs.Count > 0)
				{
					phasedTimings.StartPhase("DoCollectFullyPreTranslatedDocuments");
					doCollectFullyPreTranslatedDocuments(importedAndReimportedDocs.ToArray());
				}

				// User assignment depends only on new documents, not on reimported ones.
				if (result.NewDocumentGuids != null && result.NewDocumentGuids.Length > 0)
				{
					phasedTimings.StartPhase("DoAssignUsersToNewDocuments");
					doAssignUsersToNewDocuments();
				}

				if (importedAndReimportedDocs.Count > 0)
				{
					phasedTimings.StartPhase("DoSendFullyPreTranslatedDocuments");
					doSendFullyPreTranslatedDocuments();
				}

				phasedTimings.StartPhase("SendProgressReportAndLogEvents");
				// Builds the failure name lists that writeSummaryReport needs, so it must run
				// first.
				sendProgressReportAndLogEvents(
					cpSyncRes, progressReport,
					out List<string> failedImportDocNames,
					out List<string> failedReimportDocNames,
					out List<string> failedDeleteDocNames);

				phasedTimings.StartPhase("WriteSummaryReport");
				writeSummaryReport(cpSyncRes, failedImportDocNames, failedReimportDocNames, failedDeleteDocNames);

				phasedTimings.StartPhase("DoSendNotifications");
				doSendNotifications(cpSyncRes);
			}
			finally
			{
				Log.WriteVerbose($"Content connector synchronization elapsed time (project guid: {ProjectGuid}): {phasedTimings.GetTimesAsString()}");

				if (cpSync != null)
				{
					cpSync.Cleanup();
				}
			}
		}

		/// <summary>
		/// Fails if the content source has any target language that the project lacks; extra
		/// project languages are allowed. With server languages de,fr and project de, Except leaves
		/// fr and the job throws. With project de,fr,it nothing is left and validation passes.
		/// </summary>
		private void validateClientState()
		{
			string[] contentsourceTargetLangs = connectionInfoFromServer.TargetLangsInProject;
			if (contentsourceTargetLangs.Except(clientProjectInfo.TargetLangCodes).Any())
			{
				string csLangs = String.Join(",", contentsourceTargetLangs);
				string prLangs = String.Join(",", clientProjectInfo.TargetLangCodes);
				Log.Write("ImportFromContentSourceJob failed. contentsourceTargetLangs: " + csLangs + ", projectTargetLangs: " + prLangs);
				throw new UserException(ExceptionMessageSources.RentaZoGeneric, "ContentSourceProvider.MissingLanguagesFromProject");
			}
		}

		/// <summary>
		/// Copies the server's name, description and target languages onto the local connection
		/// info, then lets the derived class persist it.
		/// </summary>
		private void updateAndSaveSourceConnectionInfo()
		{
			this.connectionInfo.Name = connectionInfoFromServer.Name;
			this.connectionInfo.Description = connectionInfoFromServer.Description;
			this.connectionInfo.TargetLangCodes = connectionInfoFromServer.TargetLangsInProject.ToList();
			doSaveSourceConnectionInfo();
		}

		/// <summary>
		/// Skipped when the report option is off or when there is nothing to remove.
		/// </summary>
		private void runPostTranslationAnalysis(Guid[] removableDocs)
		{
			if (!this.connectionInfo.ReportOptions.CalculatePostTransAnalysis)
			{
				return;
			}

			if (removableDocs.Length <= 0)
			{
				return;
			}

			this.jobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.CreatingPostTransAnalysis"));

			base.JobInfo.StatusNewPhase(CommonProgressTexts.InProgress);
			Thread.Sleep(500);

			doRunPostTranslationAnalysis(removableDocs);
		}

		/// <summary>
		/// For an empty list, returns the input without calling the hook, so NewContent stays an
		/// empty array. The count status line is written in both cases.
		/// </summary>
		private NewContentInfo[] ImportNewContent(NewContentInfo[] newContentInfos)
		{
			this.jobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.ImportingNew"), newContentInfos.Length));

			Thread.Sleep(500);

			if (newContentInfos.Length == 0)
			{
				return newContentInfos;
			}

			NewContentInfo[] importedDocumentGuid = DoImportNewContent(newContentInfos);

			return importedDocumentGuid;
		}

		/// <summary>
		/// The skipped-documents warning is written even when there is no changed content to
		/// reimport.
		/// </summary>
		private void reimportChangedContent(ChangedContentInfo[] changedContentInfos, bool docSkipped)
		{
			this.jobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.ReimportingChanged"), changedContentInfos.Length));

			if (docSkipped)
			{
				this.jobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.SkipReimportFiles"));
			}

			Thread.Sleep(500);

			if (changedContentInfos.Length == 0)
			{
				return;
			}

			doReimportChangedContent(changedContentInfos);
		}

		/// <summary>
		/// Skipped when result holds no reimported GUIDs, whether the array is null or empty.
		/// </summary>
		private void xTranslateReimportedDocuments()
		{
			if (result.ReimportDocumentGuids == null || result.ReimportDocumentGuids.Length == 0)
			{
				return;
			}

			doXTranslateReimportedDocuments(result.ReimportDocumentGuids);
		}

		/// <summary>
		/// Runs only when the connection's report options ask for analysis.
		/// </summary>
		private void createAnalysisReport(Guid[] docGuids)
		{
			if (!this.connectionInfo.ReportOptions.CalculateAnalysis)
			{
				return;
			}

			this.JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.CreatingAnalysisReport"));

			base.JobInfo.StatusNewPhase(CommonProgressTexts.InProgress);
			Thread.Sleep(500);

			doCreateAnalysisReport(docGuids);

			base.JobInfo.StatusNewPhase(CommonProgressTexts.Done);
		}

		/// <summary>
		/// Runs only when automatic pre-translation is enabled for the connection.
		/// </summary>
		private void preTranslateNewContent(Guid[] docGuids)
		{
			if (!this.connectionInfo.AutoPreTranslation)
			{
				return;
			}

			this.JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.PreTranslatingImportedDocuments"));

			base.JobInfo.StatusNewPhase(CommonProgressTexts.InProgress);
			Thread.Sleep(500);

			doPreTranslateNewContent(docGuids);

			base.JobInfo.StatusNewPhase(CommonProgressTexts.Done);
		}

		/// <summary>
		/// Always calls the hook; DoJob reaches it only when some document was imported or
		/// reimported.
		/// </summary>
		private byte[] createProgressReport(Guid[] docGuids)
		{
			this.JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.CreatingProgressReport"));

			base.JobInfo.StatusNewPhase(CommonProgressTexts.InProgress);
			Thread.Sleep(500);

			byte[] report = doCreateProgressReport(docGuids);

			base.JobInfo.StatusNewPhase(CommonProgressTexts.Done);

			return report;
		}

		/// <summary>
		/// With RemoveDeletedFiles off, removed documents are kept and only a warning is logged.
		/// </summary>
		private void deleteRemovedContent(Guid[] removedDocs)
		{
			if (removedDocs.Length <= 0)
			{
				return;
			}

			if (connectionInfo.RemoveDeletedFiles)
			{
				this.jobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.DeleteRemoved"), removedDocs.Length));

				base.JobInfo.StatusNewPhase(CommonProgressTexts.InProgress);
				Thread.Sleep(500);

				doDeleteRemovedContent(removedDocs);

				base.JobInfo.StatusNewPhase(CommonProgressTexts.Done);
			}
			else
			{
				base.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("UpdateFromContentSource.SkipDeleteRemovedFiles"));
				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Classifies each downloaded new and changed document by matching its LocalPath against
		/// the SourceFile of the import or reimport reports. A document with no matching report
		/// counts as failed. If a report array is null, that category's loop records nothing.
		/// Collected error lines go to an error event, a summary event always goes to the content
		/// service, and the out lists carry display names for the job summary.
		/// </summary>
		private void sendProgressReportAndLogEvents(
			CpSyncResult syncRes, byte[] progressReport,
			out List<string> failedImportDocNames,
			out List<string> failedReimportDocNames,
			out List<string> failedDeleteDocNames)
		{
			List<string> succeededImportDocGuids = new List<string>();
			List<string> succeededReimportDocGuids = new List<string>();
			List<string> succeededDeleteDocGuids = new List<string>();
			List<string> failedImportDocGuids = new List<string>();
			List<string> failedReimportDocGuids = new List<string>();
			List<string> failedDeleteGuids = new List<string>();
			failedImportDocNames = new List<string>();
			failedReimportDocNames = new List<string>();
			failedDeleteDocNames = new List<string>();

			StringBuilder sbErrors = new StringBuilder();

			foreach (NewContentInfo newContentInfo in syncRes.Actions.NewContent)
			{
				if (result.ImportReports != null)
				{
					ImportReport rep = result.ImportReports.FirstOrDefault(x => x.SourceFile == newContentInfo.LocalPath);
					if (rep != null)
					{
						if (rep.Error != null)
						{
							failedImportDocNames.Add(newContentInfo.Name);
							sbErrors.AppendLine($"Import failed ({newContentInfo.ContentId}): {rep.Error.Message}");
							failedImportDocGuids.Add(newContentInfo.ContentId);
						}
						else
						{
							succeededImportDocGuids.Add(newContentInfo.ContentId);
						}
					}
					else
					{
						failedImportDocNames.Add(newContentInfo.Name);
						sbErrors.AppendLine($"Import failed ({newContentInfo.ContentId}): unknown file format or auto-picked configuration is ambiguous");
						failedImportDocGuids.Add(newContentInfo.ContentId);
					}
				}
			}

			foreach (ChangedContentInfo changedDoc in syncRes.Actions.ChangedContent)
			{
				if (result.ReimportReports != null)
				{
					ImportReport rep = result.ReimportReports.FirstOrDefault(x => x.SourceFile == changedDoc.LocalPath);
					if (rep != null)
					{
						if (rep.Error != null)
						{
							failedReimportDocNames.Add(changedDoc.Name);
							sbErrors.AppendLine($"Reimport failed ({changedDoc.ContentId}): {rep.Error.Message}");
							failedReimportDocGuids.Add(changedDoc.ContentId);
						}
						else
						{
							succeededReimportDocGuids.Add(changedDoc.ContentId);
						}
					}
					else
					{
						failedReimportDocNames.Add(changedDoc.Name);
						sbErrors.AppendLine($"Reimport failed ({changedDoc.ContentId}): unknown file format or auto-picked configuration is ambiguous");
						failedReimportDocGuids.Add(changedDoc.ContentId);
					}
				}
			}

			// Delete results are keyed by document name, so each name appears once per list, while
			// failedDeleteDocNames gets one entry per failing target language. For a document A
			// deleted in de and fr where fr fails, A lands in both the succeeded and the failed
			// list, and the removed total counts it twice.
			if (result.DeleteResults != null)
			{
				for (int i = 0; i < result.DeleteResults.Length; i++)
				{
					DeleteDocumentResult res = result.DeleteResults[i];
					string currentDocGuid = res.DocumentName;
					if (!res.Success)
					{
						failedDeleteDocNames.Add($"{res.DocumentName} ({res.TargetLang})");
						sbErrors.AppendLine($"Document removal failed ({res.DocumentName} ({res.TargetLang ?? ""})): {(res.Exception == null ? "" : res.Exception.Message)}");
						if (!failedDeleteGuids.Contains(currentDocGuid))
						{
							failedDeleteGuids.Add(currentDocGuid);
						}
					}
					else if (!succeededDeleteDocGuids.Contains(currentDocGuid))
					{
						succeededDeleteDocGuids.Add(currentDocGuid);
					}
				}
			}

			// Not-downloaded documents are added after classification, so they count as failures
			// in the event below; their entries come straight from CpSync's lists.
			failedImportDocGuids.AddRange(syncRes.NotDownloadedImportableDocuments);
			failedReimportDocGuids.AddRange(syncRes.NotDownloadedReimportableDocuments);

			// The report is stored with the content service before the derived class may email it.
			if (progressReport != null)
			{
				contentManager.StoreReport(this.connectionInfo.Guid, this.ProjectGuid, progressReport, this.connectionInfo.AuthId);
				doSendProgressReportEmail(progressReport);
			}

			if (sbErrors.Length > 0)
			{
				contentManager.LogEvent(
					this.connectionInfo.Guid,
					this.ProjectGuid,
					LogSeverity.Error,
					"Error(s) during CP synchro.",
					null,
					sbErrors.ToString());
			}

			StringBuilder message = new StringBuilder();
			message.AppendLine($"Connection: {this.connectionInfo.Name}, Project: {clientProjectInfo.ProjectName}.");
			// Totals include the not-downloaded documents: three imported and two not downloaded
			// give "New documents (5)".
			message.AppendLine($"New documents ({syncRes.Actions.NewContent.Length + syncRes.NotDownloadedImportableDocuments.Count}):");
			message.AppendLine($"\t- Succeded ({succeededImportDocGuids.Count}): {string.Join(",", succeededImportDocGuids.ToArray())}");
			message.AppendLine($"\t- Failed ({failedImportDocGuids.Count}): {string.Join(",", failedImportDocGuids.ToArray())}");
			message.AppendLine($"Changed documents ({syncRes.Actions.ChangedContent.Length + syncRes.NotDownloadedReimportableDocuments.Count}):");
			message.AppendLine($"\t- Succeded ({succeededReimportDocGuids.Count}): {string.Join(",", succeededReimportDocGuids.ToArray())}");
			message.AppendLine($"\t- Failed ({failedReimportDocGuids.Count}): {string.Join(",", failedReimportDocGuids.ToArray())}");
			message.AppendLine($"Removed documents ({succeededDeleteDocGuids.Count + failedDeleteGuids.Count}):");
			message.AppendLine($"\t- Succeded ({succeededDeleteDocGuids.Count}): {string.Join(",", succeededDeleteDocGuids.ToArray())}");
			message.AppendLine($"\t- Failed ({failedDeleteGuids.Count}): {string.Join(",", failedDeleteGuids.ToArray())}");

			contentManager.LogEvent(
				this.connectionInfo.Guid,
				this.ProjectGuid,
				LogSeverity.Info,
				"rentaZo content update report.",
				null,
				message.ToString());

			// The project status receives the collected error text, which is empty when no error
			// lines were collected.
			doUpdateProjectStatusInfo(sbErrors.ToString());
		}

		/// <summary>
		/// Counts only documents in the actions, so not-downloaded ones are left out. With four new
		/// documents of which one failed, the imported line is formatted with 3 and 4. Deletions
		/// use the number of delete results, one per document and target language, or zero when
		/// there are none.
		/// </summary>
		private void writeSummaryReport(CpSyncResult syncRes, List<string> failedImportDocNames, List<string> failedReimportDocNames, List<string> failedDeleteDocNames)
		{
			this.JobInfo.StatusNewPhase("------------------------------------------------------------------------------");
			this.JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.Title"));
			this.JobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.ImportedDocuments"),
				syncRes.Actions.NewContent.Length - failedImportDocNames.Count, syncRes.Actions.NewContent.Length));

			if (failedImportDocNames.Count > 0)
			{
				this.JobInfo.LogWarning("  " + RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.FailedDocuments"));
				foreach (string name in failedImportDocNames)
				{
					this.JobInfo.LogWarning("      " + name);
				}
			}

			this.JobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.ReimportedDocuments"),
				syncRes.Actions.ChangedContent.Length - failedReimportDocNames.Count, syncRes.Actions.ChangedContent.Length));
			if (failedReimportDocNames.Count > 0)
			{
				this.JobInfo.LogWarning("  " + RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.FailedDocuments"));
				foreach (string name in failedReimportDocNames)
				{
					this.JobInfo.LogWarning("      " + name);
				}
			}

			this.JobInfo.StatusNewPhase(string.Format(RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.DeletedDocuments"),
				result.DeleteResults == null ? 0 : result.DeleteResults.Length - failedDeleteDocNames.Count,
				result.DeleteResults == null ? 0 : result.DeleteResults.Length));
			if (failedDeleteDocNames.Count > 0)
			{
				this.JobInfo.LogWarning("  " + RentaZoResourceManager.Instance.GetString("ImportFromContentSource.Summary.FailedDocuments"));
				foreach (string name in failedDeleteDocNames)
				{
					this.JobInfo.LogWarning("      " + name);
				}
			}
		}

		/// <summary>
		/// Called after deletion, only when some document was imported or reimported; the default
		/// does nothing.
		/// </summary>
		protected virtual void doCollectFullyPreTranslatedDocuments(Guid[] docGuids)
		{
		}

		/// <summary>
		/// Called only when result lists new documents; the default does nothing.
		/// </summary>
		protected virtual void doAssignUsersToNewDocuments()
		{

		}

		/// <summary>
		/// Called after collection, under the same condition of imported or reimported documents.
		/// </summary>
		protected virtual void doSendFullyPreTranslatedDocuments()
		{
		}

		/// <summary>
		/// Last step of a full run; it is not called in simulation mode or after a handled fault.
		/// </summary>
		protected virtual void doSendNotifications(CpSyncResult syncRes)
		{
		}

		/// <summary>
		/// Called only when a progress report was created, right after it is stored.
		/// </summary>
		protected virtual void doSendProgressReportEmail(byte[] progressReport)
		{
		}

		/// <summary>
		/// Called only for the ConnectionNotFound fault.
		/// </summary>
		protected virtual void handleConnectionDeleted()
		{
		}

		/// <summary>
		/// Exposes the shared result once DoJob has run.
		/// </summary>
		public ContentSourceImportResult SyncResult
		{
			get { return result; }
		}
	}
}
