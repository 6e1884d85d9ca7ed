/*
 * Runs the whole server-side import from Language Terminal as one progress job. DoJob opens the
 * server project as a temporary document, reads the connected LT project and downloads its content
 * into a scoped temp folder. It then prepares and runs an LTServerDocumentImportJob embedded in
 * this job, and closes the temporary document at the end. ImportContents executes the job behind a
 * progress form and afterwards shows any exception and the import report.
 */
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Project.ServerProject;
using RentaZo.Project.Synchronization;
using RentaZo.Project.TranslationDocImportExport;
using System;
using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	internal class LTServerImportController : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		/// <summary>
		/// Stays null when Prepare fails or an exception occurs, and then ImportContents shows no
		/// report.
		/// </summary>
		private ImportReport[] docImportReports;
		private LTProjectDownloadJob downloader;
		private string tempPath;
		/// <summary>
		/// Owns the temp folder, and disposing it releases the downloaded files; cleanup or the
		/// catch in DoJob does this.
		/// </summary>
		private IDisposable tempPathHelper;
		private string serverUrl = string.Empty;
		public bool IsSuccessful = true;
		private Guid serverProjectGuid = Guid.Empty;

		public LTServerImportController(Guid serverProjectGuid, string serverUrl)
			: base()
		{
			this.serverProjectGuid = serverProjectGuid;
			this.serverUrl = serverUrl;

		}

		public override void DoJob()
		{
			// Four steps advance progress: opening the service proxy, reading project info,
			// downloading and importing, so a run where Prepare fails ends at 3 of 4.
			this.JobInfo.MaxGlobalProgress = 4;
			tempPathHelper = Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempPath);
			ServerProjectOpenInfo openInfo = new ServerProjectOpenInfo(this.serverProjectGuid, this.serverUrl);
			ServerProjectDocument tempDoc = (ServerProjectDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(RentaZoDocTypeManager.DocTypeExtensionForServerProject, openInfo);
			try
			{
				// A missing link to an LT project throws, and the catch below logs its message as
				// a job error.
				if (tempDoc.ServerProjectDetailedInfo.LTConnectedProjectInfo == null)
				{
					throw new System.ApplicationException("Connected project on Language Terminal could not be found.");
				}
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.JobInfo.ConnectingLT"));
				using (var serviceProxy = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
				{
					this.JobInfo.CurrentGlobalProgress++;
					this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.JobInfo.GettingProjectInformation"));
					projectInfo i = LTClientCommon.GetLTProjectInfo(serviceProxy, tempDoc.ServerProjectDetailedInfo.LTConnectedProjectInfo.ProjectId.ToString());
					this.JobInfo.CurrentGlobalProgress++;
					this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.JobInfo.DownloadingContent"));
					downloader = new LTProjectDownloadJob(i.guid, i.projectSourceType, tempPath);
					// The download runs embedded in this job, which waits for it before reading
					// its DownloadedFiles.
					ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, downloader, false, true, false, false, false);
					this.JobInfo.CurrentGlobalProgress++;
				}
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.JobInfo.ImportingDocuments"));
				var documentImportJob = new LTServerDocumentImportJob(tempDoc, downloader.DownloadedFiles);
				// A false result skips the import; Prepare has already logged the reasons as
				// warnings.
				if (documentImportJob.Prepare(this))
				{
					ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, documentImportJob, false, true, false, false, false);
					this.docImportReports = documentImportJob.Reports;
					this.JobInfo.CurrentGlobalProgress++;
				}
				// Runs only when nothing threw; after an exception the catch below releases the temp
				// folder.
				cleanup();
			}
			catch (Exception ex)
			{
				this.JobInfo.LogError(ex.Message);
				tempPathHelper.Dispose();
			}
			finally
			{
				// The temporary document is closed on every exit path of the try.
				RentaZoApp.Instance.WindowManager.OnCloseDocument(tempDoc);
			}

		}

		public void ImportContents(Form ownerForm)
		{
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);
			if (this.docImportReports != null)
			{
				if (this.JobInfo.HadException)
				{
					// An exception is reported only when the import produced reports.
					ExceptionHandler.Instance.ProcessException(this.jobInfo.Exception, true);
				}
				ImportReportData importReportData = new ImportReportData(this.docImportReports);
				if (importReportData.Show)
				{
					using (ImportReportForm importReportForm = new ImportReportForm(importReportData))
					{
						importReportForm.ShowDialog(ownerForm);
					}
				}
			}
		}

		public void cleanup()
		{
			// Marks the downloader, which has already been waited for, as cancelled before the
			// temp folder is released.
			this.downloader.JobInfo.IsCancelled = true;
			tempPathHelper.Dispose();
		}
	}
}
