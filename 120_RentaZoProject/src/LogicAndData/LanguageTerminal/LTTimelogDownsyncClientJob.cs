/*
 * Client job that starts a Language Terminal time log downsync for one server project on the
 * server and, when that server job finishes, exposes its result as this job's Result.
 */
using System;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls.Job;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class LTTimelogDownsyncClientJob : ClientJobMonitoringServerJob<IGuiContextOwnerForm>
	{
		// ========================================================================

		private IServerProjectManager serverProjectManager;
		private Guid serverProjectGuid;

		// ========================================================================

		public LTTimelogDownsyncClientJob(string serverUrl, Guid serverProjectGuid, bool updateGlobalProgress = true) : base(serverUrl, updateGlobalProgress)
		{
			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			this.serverProjectGuid = serverProjectGuid;
		}

		// ========================================================================

		protected override Guid startServerJob()
		{
			// The returned Guid identifies the server job that the base class monitors until it
			// finishes.
			return serverProjectManager.BeginLTTimeLogDownsync(serverProjectGuid);
		}

		protected override void onFinished()
		{
			base.onFinished();
			// Result is copied only after the base finish handling has run.
			Result = serverJobResult;
		}
	}
}
