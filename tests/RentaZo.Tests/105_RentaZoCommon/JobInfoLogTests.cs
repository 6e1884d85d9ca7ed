using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using Xunit;

namespace RentaZo.Tests
{
	public class JobInfoLogTests
	{
		// A local copy's sync job (LocalCopySyncJob) logs its steps with string IDs of the client's dialog texts
		// (ExceptionMessageSources.Client): each line is that text, not a "forgotten message source" failure of the job.
		[Fact]
		public void ClientSourcedLogLine_IsTheDialogText()
		{
			ProgramStart.Resources();
			var info = new JobInfo("LocalCopySync");
			info.LogInfoLocalized(ExceptionMessageSources.Client, "ServerProject.OnlineDocumentServer.QueryServer");
			Assert.Equal(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.QueryServer"), info.ProgressLog.GetLines().Single().Text);
		}
	}
}
