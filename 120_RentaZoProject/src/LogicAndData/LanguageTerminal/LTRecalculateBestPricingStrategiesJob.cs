/*
 * Client job that starts a server-side recalculation of best pricing strategies for one server
 * project, restricted to the given people-and-prices ids and keywords. It returns the server job
 * id so the ClientJobMonitoringServerJob base class can follow that job.
 */
using System;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class LTRecalculateBestPricingStrategiesJob
		: ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		// ========================================================================

		private IServerProjectManager serverProjectManager;
		private Guid serverProjectGuid;
		private int[] peopleAndPricesIds;
		private string keywords;

		public LTRecalculateBestPricingStrategiesJob(string serverUrl, Guid serverProjectGuid, int[] peopleAndPricesIds, string keywords)
			: base(serverUrl, true)
		{
			// A single proxy is created for this job's server URL when the job is constructed.
			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			this.serverProjectGuid = serverProjectGuid;
			this.peopleAndPricesIds = peopleAndPricesIds;
			this.keywords = keywords;
		}

		// ========================================================================

		protected override Guid startServerJob()
		{
			// The returned Guid identifies the server job that the base class monitors.
			return serverProjectManager.BeginRecalculateBestPricingStrategies(new RecalculateBestPricingStrategiesRequest(peopleAndPricesIds, serverProjectGuid, keywords));
		}
	}
}
