using System;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.Finances
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, FinancesViewModel's pin and unpin
	/// commands.) Starts the server job that pins or unpins the analysis vectors of all documents of
	/// a server project, and monitors it.
	/// </summary>
	internal abstract class PinAnalysisVectorsJobBase : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private readonly IServerProjectManager serverProjectManager;
		private readonly Guid serverProjectGuid;
		private readonly bool pin;

		protected PinAnalysisVectorsJobBase(Guid serverProjectGuid, string serverUrl, bool pin)
			: base(serverUrl, true)
		{
			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			this.serverProjectGuid = serverProjectGuid;
			this.pin = pin;
		}

		protected override Guid startServerJob()
		{
			return serverProjectManager.BeginPinAnalysisVectorsOfAllDocuments(serverProjectGuid, pin);
		}
	}

	/// <summary>
	/// Pins the analysis vectors of all documents of a server project.
	/// </summary>
	internal class PinAllDocumentsJob : PinAnalysisVectorsJobBase
	{
		public PinAllDocumentsJob(Guid serverProjectGuid, string serverUrl)
			: base(serverProjectGuid, serverUrl, true)
		{
		}
	}

	/// <summary>
	/// Unpins the analysis vectors of all documents of a server project.
	/// </summary>
	internal class UnPinAllDocumentsJob : PinAnalysisVectorsJobBase
	{
		public UnPinAllDocumentsJob(Guid serverProjectGuid, string serverUrl)
			: base(serverProjectGuid, serverUrl, false)
		{
		}
	}
}
