using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ContentSource;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.Project.TranslationDocImportExport;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// Sends the translations of a local project's documents back to the project's content source (content connector):
	/// exports them into the job's temporary folder and hands them to the source under the content id and version each
	/// was imported from (its source path), with the post-translation analysis the connection's report options ask for.
	/// The steps and their order are the base's. (In no part of the first commit; written from its callers, the local
	/// translations list's send-to-source command and ProjectTranslationsControl, and the import job beside it.)
	/// </summary>
	public class ExportToContentSourceJob : ExportToContentSourceJobBase<IGuiContextProgressForm>
	{
		private readonly ProjectDocument projectDocument;
		private readonly ProjectTranslationDocumentInfo[] documents;
		private readonly LocalExportController exportController;

		/// <summary>
		/// Exports the documents and sends them to the project's content source behind a progress form. Does nothing for a
		/// project that is not connected to a content source, or when the export paths can't be prepared. Returns whether the
		/// job finished successfully. <paramref name="exportBehavior"/>: how unfinished documents are exported (null: the
		/// export's default).
		/// </summary>
		public static bool Execute(Form owner, ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] documents, ExportUnfinishedDocumentOptions exportBehavior = null)
		{
			if (projectDocument == null)
			{
				throw new ArgumentNullException("projectDocument");
			}
			SourceConnectionInfo connectionInfo = projectDocument.ProjectInfo.SourceConnectionInfo;
			if (connectionInfo == null || documents == null || documents.Length == 0)
			{
				return false;
			}
			ExportToContentSourceJob job = new ExportToContentSourceJob(projectDocument, connectionInfo, documents, exportBehavior);
			// The paths are prepared here, on the UI thread, since preparing may ask the user about path problems.
			if (!job.exportController.PrepareNormalExport(job.setTempExportPath))
			{
				return false;
			}
			ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(job, owner, false);
			return job.JobInfo.IsFinishedsuccessfully;
		}

		private ExportToContentSourceJob(ProjectDocument projectDocument, SourceConnectionInfo connectionInfo, ProjectTranslationDocumentInfo[] documents, ExportUnfinishedDocumentOptions exportBehavior)
			: base(new AsmxContentService(connectionInfo.ProviderAddress), new AsmxFileManagerService(connectionInfo.ProviderAddress), connectionInfo,
				projectDocument.ProjectGuid, false, connectionInfo.AuthId)
		{
			this.projectDocument = projectDocument;
			this.documents = documents;
			this.exportController = new LocalExportController(projectDocument, documents, projectDocument.CreateExportControllerOptions(exportBehavior));
		}

		/// <summary>Each document is exported under its own file name into a folder of its own in the job's temporary folder.</summary>
		private void setTempExportPath(RentaZo.DocConverterFramework.Sdk.Export.IExportPathProvider exportPathProvider)
		{
			string fileName = Path.GetFileName(exportPathProvider.ExportPath);
			if (string.IsNullOrEmpty(fileName))
			{
				fileName = Path.GetFileName(exportPathProvider.DocumentInfo.Name);
			}
			string folder = Path.Combine(tempFolder, exportPathProvider.DocumentInfo.DocumentGuid.ToString("N"));
			Directory.CreateDirectory(folder);
			exportPathProvider.ExportPath = Path.Combine(folder, fileName);
			exportPathProvider.ExportPathForChecks = exportPathProvider.ExportPath;
		}

		protected override void doExportDocuments()
		{
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exportController, false, false, true);
			foreach (RentaZo.Common.ExportResult exported in exportController.ExportResults)
			{
				ProjectTranslationDocumentInfo doc = documents.FirstOrDefault(d => d.DocumentGuid == exported.DocumentGuid);
				if (doc == null)
				{
					continue;
				}
				VersionedDocLangInfo content = new VersionedDocLangInfo(doc.SourceFilePath, doc.TargetLangCode);
				bool success = exported.Outcome != RentaZo.Common.ExportResult.ExportOutcomes.Failed && File.Exists(exported.ExportedFilePath);
				exportItems.Add(new ExportItem(doc.Name, exported.ExportedFilePath, content.ContentId, content.Version, doc.TargetLangCode, Guid.Empty,
					new ExportResult { Success = success, Exception = exported.Exception }, doc.DocumentGuid, projectDocument.ProjectGuid));
				if (!success && exported.Exception != null)
				{
					jobInfo.LogError(doc.Name + ": " + exported.Exception.Message);
				}
			}
		}

		/// <summary>The post-translation analysis of the documents sent, stored with the project's reports.</summary>
		protected override void doCalculatePostTransAnalysis()
		{
			ContentSourceReportOptions options = connectionInfo.ReportOptions;
			StatisticsOptions defaults = new StatisticsOptions();
			ReportJobParams jobParams = new ReportJobParams()
			{
				CreationMethod = ReportCreationMethod.AutomatedAction,
				Documents = documents,
				ReportTypes = ReportTypes.PostTranslation,
				Settings = new ReportSettings(options.TagCharWeight, options.TagWordWeight, defaults.IncludeWhitespaceCharCounts, defaults.WordCountMode,
					defaults.RepetitionPreferenceOver100, 0, 0, false, false)
			};
			CalculateReportsJob job = new CalculateReportsJob(projectDocument, jobParams);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, job, false, false, true);
			projectDocument.ReportController.StoreReport(job);
		}

		/// <summary>
		/// The local project keeps its connection (the import job does the same); the base tells the user that the connection
		/// was deleted at the source.
		/// </summary>
		protected override void handleConnectionDeleted()
		{
		}
	}
}
