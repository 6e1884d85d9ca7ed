/*
 * Client-side job that starts a server-side cancellation of CG translation jobs for one request.
 * The description comes from a resource string.
 */
using System;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	public class CancelCGTranslationJobsClientJob: ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private readonly CancelTranslationJobsRequest request;

		public CancelCGTranslationJobsClientJob(string serverUrl, CancelTranslationJobsRequest request): base(serverUrl, true)
		{
			this.request = request;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("CancelCGTranslationJobsClientJob.Description");
		}

		protected override Guid startServerJob()
		{
			var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, Common.Remoting.RemotingGuiBehavior.Block);
			// Returns the Guid that BeginCancelTranslationJobs gives for the stored request. The
			// project manager proxy is obtained with blocking remoting GUI behavior.
			return serverProjectManager.BeginCancelTranslationJobs(request);
		}
	}
}
