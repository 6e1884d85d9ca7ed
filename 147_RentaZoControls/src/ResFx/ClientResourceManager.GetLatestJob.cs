using System;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	public partial class ClientResourceManager
	{
		public partial class GetLatestJob
		{
			// Written from its callers (ClientResourceManager): the full constructor the short one and the sub-job path hand on to.
			// As a sub-job it runs on the given proxies and JobInfo, so its log goes into the parent job's log.
			public GetLatestJob(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isForced, string text,
				IServerResourceManager serverResourceManager, IServerJobManager serverJobManager, JobInfo jobInfo, bool isSubJobMode)
				: base((Form)null, jobInfo)
			{
				this.urlOfServer = urlOfServer;
				this.resourceTypeName = resourceTypeName;
				this.resourceGuid = resourceGuid;
				this.isForced = isForced;
				this.serverResourceManager = serverResourceManager;
				this.serverJobManager = serverJobManager;
				this.isSubJobMode = isSubJobMode;
				if (text != null)
					JobInfo.Description = text;
			}
		}
	}
}
