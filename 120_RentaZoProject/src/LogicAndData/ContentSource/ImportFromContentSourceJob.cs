using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ContentSource;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// Gets the changes of a local project's content source (content connector) into the project:
	/// new content is imported, changed content reimported (and X-translated), removed content
	/// deleted, with the analysis, pre-translation and post-translation analysis the connection's
	/// options ask for. The steps and their order are the base's; this class does them on the
	/// local project (LocalContentSyncImportHelper does the imports and deletions).
	/// With simulate set, only the changes are listed; the project is not touched.
	/// </summary>
	public class ImportFromContentSourceJob : ImportFromContentSourceJobBase<IGuiContextProgressForm>
	{
		private readonly ProjectDocument projectDocument;
		private readonly LocalContentSyncImportHelper importHelper;

		/// <summary>
		/// Runs the job for the project's content source behind a progress form. Does nothing for a
		/// project that is not connected to a content source. Returns whether the job finished
		/// successfully.
		/// </summary>
		public static bool GetChangesFromSource(IParentForm owner, ProjectDocument projectDocument, bool simulate)
		{
			if (projectDocument == null)
			{
				throw new ArgumentNullException("projectDocument");
			}
			SourceConnectionInfo connectionInfo = projectDocument.ProjectInfo.SourceConnectionInfo;
			if (connectionInfo == null)
			{
				return false;
			}
			ImportFromContentSourceJob job = new ImportFromContentSourceJob(projectDocument, connectionInfo, simulate);
			ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(job, owner, false);
			return job.JobInfo.IsFinishedsuccessfully;
		}

		private ImportFromContentSourceJob(ProjectDocument projectDocument, SourceConnectionInfo connectionInfo, bool simulate)
			: base(connectionInfo, new AsmxContentService(connectionInfo.ProviderAddress), new AsmxFileManagerService(connectionInfo.ProviderAddress), simulate)
		{
			this.projectDocument = projectDocument;
			this.importHelper = new LocalContentSyncImportHelper(this, projectDocument);
			// The helper fills the result the base reports from.
			this.result = this.importHelper.Result;
		}

		protected override Guid ProjectGuid => projectDocument.ProjectGuid;

		/// <summary>
		/// The project's documents by the versioned content id they were imported from (their
		/// source path); embedded documents came with their parent and are not listed.
		/// </summary>
		protected override ClientProjectInfo collectClientInfo()
		{
			List<VersionedDocLangWithGuidInfo> documents = new List<VersionedDocLangWithGuidInfo>();
			foreach (ProjectTranslationDocumentInfo doc in projectDocument.TranslationInfos)
			{
				if (projectDocument.TranslationInfos.IsEmbeddedDocument(doc))
				{
					continue;
				}
				documents.Add(new VersionedDocLangWithGuidInfo(doc.SourceFilePath, doc.TargetLangCode, doc.DocumentGuid));
			}
			return new ClientProjectInfo(projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.ToArray(), documents.ToArray(), new List<Guid>(),
				projectDocument.ProjectGuid, projectDocument.ProjectInfo.CoreInfo.Name, null, false);
		}

		protected override Dictionary<string, List<string>> getDocNamesWithTargetLangs(List<Guid> documentGuids)
		{
			Dictionary<string, List<string>> namesWithLangs = new Dictionary<string, List<string>>();
			foreach (Guid documentGuid in documentGuids)
			{
				ProjectTranslationDocumentInfo doc = projectDocument.TranslationInfos.FirstOrDefault(d => d.DocumentGuid == documentGuid);
				if (doc == null)
				{
					continue;
				}
				if (!namesWithLangs.TryGetValue(doc.Name, out List<string> langs))
				{
					langs = new List<string>();
					namesWithLangs.Add(doc.Name, langs);
				}
				langs.Add(doc.TargetLangCode);
			}
			return namesWithLangs;
		}

		protected override void doSaveSourceConnectionInfo()
		{
			projectDocument.ProjectInfo.SourceConnectionInfo = connectionInfo;
			projectDocument.AutoSave();
		}

		protected override void doRunPostTranslationAnalysis(Guid[] docGuids)
		{
			ReportJobParams jobParams = new ReportJobParams()
			{
				CreationMethod = ReportCreationMethod.AutomatedAction,
				Documents = documentsOf(docGuids),
				ReportTypes = ReportTypes.PostTranslation,
				Settings = reportSettings()
			};
			runReportJob(jobParams);
		}

		protected override void doCreateAnalysisReport(Guid[] docGuids)
		{
			ContentSourceReportOptions options = connectionInfo.ReportOptions;
			StatisticsOptions defaults = new StatisticsOptions();
			ReportJobParams jobParams = new ReportJobParams()
			{
				AnalysisSettings = new AnalysisReportSettings(options.TagCharWeight, options.TagWordWeight, defaults.IncludeWhitespaceCharCounts, defaults.WordCountMode,
					options.UseProjectTMsAndCorpora, options.CalculateHomogenity, options.IncludeLockedRows, defaults.RepetitionPreferenceOver100, defaults.DisableCrossFileRepetition, defaults.ShowWeightedCounts),
				CreationMethod = ReportCreationMethod.AutomatedAction,
				Documents = documentsOf(docGuids),
				ReportTypes = ReportTypes.Analysis,
				Settings = reportSettings()
			};
			runReportJob(jobParams);
		}

		/// <summary>
		/// The counting settings of the connection's report options; the rest are the statistics
		/// defaults.
		/// </summary>
		private ReportSettings reportSettings()
		{
			ContentSourceReportOptions options = connectionInfo.ReportOptions;
			StatisticsOptions defaults = new StatisticsOptions();
			return new ReportSettings(options.TagCharWeight, options.TagWordWeight, defaults.IncludeWhitespaceCharCounts, defaults.WordCountMode,
				defaults.RepetitionPreferenceOver100, 0, 0, false, false);
		}

		private void runReportJob(ReportJobParams jobParams)
		{
			if (jobParams.Documents.Length == 0)
			{
				return;
			}
			CalculateReportsJob job = new CalculateReportsJob(projectDocument, jobParams);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, job, false, false, true);
			projectDocument.ReportController.StoreReport(job);
		}

		private ProjectTranslationDocumentInfo[] documentsOf(Guid[] docGuids)
		{
			return projectDocument.TranslationInfos.Where(d => docGuids.Contains(d.DocumentGuid)).ToArray();
		}

		protected override NewContentInfo[] DoImportNewContent(NewContentInfo[] newContentInfos)
		{
			return importHelper.ImportNewContent(newContentInfos);
		}

		protected override void doReimportChangedContent(ChangedContentInfo[] changedContentInfos)
		{
			importHelper.ReimportChangedContent(changedContentInfos);
		}

		protected override void doDeleteRemovedContent(Guid[] removedDocs)
		{
			importHelper.DeleteRemovedContent(removedDocs);
		}

		/// <summary>
		/// Carries the translations of each reimported document's previous version over, as the
		/// connection's X-translate options say.
		/// </summary>
		protected override void doXTranslateReimportedDocuments(Guid[] docGuids)
		{
			ContentSourceXTransOptions options = connectionInfo.XTransOptions;
			XTranslateParams xTranslateParams = new XTranslateParams();
			xTranslateParams.WorkWithContextIds = options.WorkWithContextIds;
			xTranslateParams.InsertEmptyTanslations = options.InsertEmptyTranslations;
			xTranslateParams.AutoLock = options.AutoLock;
			xTranslateParams.ExpectedStateAfterXtranslate = options.ExpectedStateAfterXtranslate;
			xTranslateParams.SelectedSourceType = (XTranslateSourceFilter)options.SourceType;
			ProjectTranslationDocumentInfo[] documents = documentsOf(docGuids);
			if (documents.Length == 0)
			{
				return;
			}
			ClientXTranslateController controller = new ClientXTranslateController(projectDocument, documents, xTranslateParams);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, controller, false, false, true);
		}

		protected override void doPreTranslateNewContent(Guid[] docGuids)
		{
			ProjectTranslationDocumentInfo[] documents = documentsOf(docGuids);
			if (documents.Length == 0)
			{
				return;
			}
			PreTranslateAndStatisticsController.ExecutePreTranslationAndStatistics(this, documents, projectDocument, connectionInfo.PreTransOptions);
		}

		/// <summary>
		/// No progress report is sent to the source for a local project (the base stores one only
		/// when it gets one); the project's own reports show its progress.
		/// </summary>
		protected override byte[] doCreateProgressReport(Guid[] docGuids)
		{
			return null;
		}

		/// <summary>
		/// The error of the last synchronization goes to the log; a local project has no status
		/// line at its content source.
		/// </summary>
		protected override void doUpdateProjectStatusInfo(string statusInfo)
		{
			Log.WriteWarning(statusInfo);
		}
	}
}
