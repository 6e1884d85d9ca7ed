// Written for the build (no part held it): downloads a server project's document history for a filter, in the job
// result or from a server file, as its sibling ArchivedEmailHistoryDownloadController (AOOptionsForm.cs) does.
using System;
using System.IO;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	internal class DocumentHistoryDownloadController : DownloadDataFromServerJobResultOrFileJob<DocumentHistoryData>
	{
		private readonly ServerProjectDocument projectDoc;
		private readonly DocumentHistoryItemFilter filter;

		public DocumentHistoryDownloadController(ServerProjectDocument projectDoc, DocumentHistoryItemFilter filter)
			: base(projectDoc.ServerProjectDetailedInfo.ServerUrl)
		{
			this.projectDoc = projectDoc;
			this.filter = filter;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("DocumentHistoryDownloadController.DowloadingHistoryInformation");
		}

		protected override DocumentHistoryData getResultFromFile(Stream r)
		{
			ByteBufferWithStream bb = new ByteBufferWithStream(r, ByteBufferWithStream.Mode.Read);
			return new DocumentHistoryTransportContainer(bb, entryCount => this.JobInfo.MaxProgress = entryCount, () => this.JobInfo.CurrentProgress++).History;
		}

		protected override bool onHasServerJobResult(object jobResult, out DocumentHistoryData result, out Guid serverFileId)
		{
			var jobResultTyped = ByteBuffer.CreateAndCompactLoad((byte[])jobResult, bb => new GetFilteredDocumentHistoryResult(bb));
			serverFileId = jobResultTyped.ServerFileId;
			result = jobResultTyped.HasToDownloadFromServer ? null : jobResultTyped.History.History;
			return !jobResultTyped.HasToDownloadFromServer;
		}

		protected override Guid startJobOnServer(out bool expectingJobResult)
		{
			IServerProjectManager server = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(projectDoc.ServerProjectDetailedInfo.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui);
			expectingJobResult = true;
			return server.BeginGetFilteredDocumentHistory(projectDoc.ServerProjectInfo.Guid, new GetFilteredDocumentHistoryRequest(filter, true));
		}
	}
}
