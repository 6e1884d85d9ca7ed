// Written for the build (no part held it): downloads a server project's e-mail history, in the job result or from a
// server file, as its sibling ArchivedEmailHistoryDownloadController (AOOptionsForm.cs) does.
using System;
using System.IO;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	internal class EMailHistoryDownloadController : DownloadDataFromServerJobResultOrFileJob<EMailHistoryInfoCollection>
	{
		private readonly ServerProjectDocument projectDoc;

		public EMailHistoryDownloadController(ServerProjectDocument projectDoc)
			: base(projectDoc.ServerProjectDetailedInfo.ServerUrl)
		{
			this.projectDoc = projectDoc;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("EMailHistoryDownloadController.DowloadingHistoryInformation");
		}

		protected override EMailHistoryInfoCollection getResultFromFile(Stream r)
		{
			ByteBufferWithStream bb = new ByteBufferWithStream(r, ByteBufferWithStream.Mode.Read);
			var container = new EmailHistoryTransportContainer(bb, entryCount => this.JobInfo.MaxProgress = entryCount, () => this.JobInfo.CurrentProgress++);
			return new EMailHistoryInfoCollection(container.EmailHistory);
		}

		protected override bool onHasServerJobResult(object jobResult, out EMailHistoryInfoCollection result, out Guid serverFileId)
		{
			var jobResultTyped = ByteBuffer.CreateAndCompactLoad((byte[])jobResult, bb => new GetEmailHistoryResult(bb));
			serverFileId = jobResultTyped.ServerFileId;
			result = jobResultTyped.HasToDownloadFromServer ? null : new EMailHistoryInfoCollection(jobResultTyped.History.EmailHistory);
			return !jobResultTyped.HasToDownloadFromServer;
		}

		protected override Guid startJobOnServer(out bool expectingJobResult)
		{
			IServerProjectManager server = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(projectDoc.ServerProjectDetailedInfo.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui);
			expectingJobResult = true;
			return server.BeginGetEMailHistory(projectDoc.ServerProjectInfo.Guid, new GetEmailHistoryRequest(true));
		}
	}
}
