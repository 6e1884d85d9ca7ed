// Written for the build (no part held it): launches (distributes) a server project through the server's
// BeginDistributeProject job and follows it (ServerProjectDocument.LaunchProject runs it behind a progress form).
using System;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>Starts the distribution of a server project (attaching the distribution file or not) and follows it.</summary>
	public class DistributeProjectJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private readonly DistributeProjectOptions options;

		public DistributeProjectJob(Guid serverProjectGuid, bool? attachDistributionFile, string serverUrl)
			: base(serverUrl)
		{
			options = new DistributeProjectOptions { ServerProjectGuid = serverProjectGuid, AttachDistributionFile = attachDistributionFile };
		}

		/// <summary>Runs the job behind a progress form; returns the server's result (null if cancelled).</summary>
		public object ExecuteWithProgressForm()
		{
			return ClientJobExecuter.ExecuteWithProgressForm(this, (System.Windows.Forms.Form)null);
		}

		protected override Guid startServerJob()
		{
			return RemotingObjectFactory.GetServerProjectManager(serverUrl, default(RemotingGuiBehavior)).BeginDistributeProject(options);
		}
	}
}
