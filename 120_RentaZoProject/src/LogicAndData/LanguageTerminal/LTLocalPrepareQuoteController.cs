using System.Windows.Forms;
using RentaZo.Controls.Job;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// Asks the Language Terminal for a quote for a local project (in no part of the first commit; written from its
	/// caller, LocalQuotingModel): runs PrepareQuoteJob, which uploads the statistics of the given analysis report, or,
	/// for a quote without a report, an empty statistics file.
	/// </summary>
	internal class LTLocalPrepareQuoteController
	{
		private readonly ProjectDocument projectDocument;

		public LTLocalPrepareQuoteController(ProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
		}

		public void UploadQuote(Form ownerForm)
		{
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(new PrepareQuoteJob(projectDocument), ownerForm);
		}

		public void UploadQuote(ReportInfo reportInfo, Form ownerForm)
		{
			var job = new PrepareQuoteJob(projectDocument);
			job.SaveStatistics(reportInfo);
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm);
		}
	}
}
