using System;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LTService;
using RentaZo.Controls.Job;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// Asks the Language Terminal for a quote for a server project (in no part of the first commit; written from its
	/// caller, ServerQuotingModel), as PrepareQuoteJob does for a local project: the statistics of the given analysis
	/// report (none for a quote without a report: an empty file) are uploaded to the content service, the upload is
	/// announced for the linked LT project, and the quote page the service answers with is opened.
	/// </summary>
	internal class LTServerPrepareQuoteController : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private ServerProjectDocument projectDocument;
		private string fileName;

		public void UploadQuote(ServerProjectDocument projectDocument, Form ownerForm)
		{
			upload(projectDocument, null, ownerForm);
		}

		public void UploadQuote(ServerProjectDocument projectDocument, Guid reportId, Form ownerForm)
		{
			upload(projectDocument, projectDocument.ReportController.ListReports().Single(r => r.ID == reportId), ownerForm);
		}

		private void upload(ServerProjectDocument projectDocument, ReportInfo reportInfo, Form ownerForm)
		{
			this.projectDocument = projectDocument;
			this.fileName = TempPathHelper.GetTempFileNameC();
			if (reportInfo != null)
			{
				projectDocument.ReportController.ExportReport(reportInfo, projectDocument, projectDocument.CurrentTargetLangCode, this.fileName);
			}
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm ?? RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm?.AsForm());
		}

		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = 2;
			var ltInfo = projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo;
			if (ltInfo == null)
			{
				throw new ApplicationException("LanguageTerminal project entry could not be found.");
			}

			using (RentazoWSClientEx clientEx = LTServiceProvider.GetEVService(false))
			{
				LTLoginManager.Instance.EnsureLoggedIn();
				this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("PrepareQuote.JobInfo.UploadingStatistics"));
				this.JobInfo.CurrentGlobalProgress++;
				var contentService = LTContentServiceProvider.GetContentService(null);
				string uploadedFileName = contentService.UploadFromFile(this.fileName, JobInfo, true);

				projectAnalysisFile paf = new projectAnalysisFile();
				paf.fileName = uploadedFileName;
				paf.projectId = ltInfo.ProjectId.ToString();
				paf.uri = uploadedFileName;
				string url = clientEx.projectAnalysisFileUploaded(paf);
				System.Diagnostics.Process.Start(url);
				this.JobInfo.CurrentGlobalProgress++;
			}
		}
	}
}
