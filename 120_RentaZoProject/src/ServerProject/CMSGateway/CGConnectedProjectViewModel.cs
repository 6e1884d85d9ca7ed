using System;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	/// <summary>
	/// One server project fed by a content-gateway connection in CGJobsViewModel's project list: the project
	/// and the connection it takes content from (in no part of the first commit; written from CGJobsViewModel
	/// and CGJobsView.xaml).
	/// </summary>
	internal class CGConnectedProjectViewModel
	{
		private readonly CGConnectedProjectInfo projectInfo;

		public CGConnectedProjectViewModel(CGConnectedProjectInfo projectInfo)
		{
			this.projectInfo = projectInfo;
		}

		public Guid ProjectGuid => projectInfo.ProjectGuid;

		public string ProjectName => projectInfo.ProjectName ?? string.Empty;

		public Guid ConnectionId => projectInfo.Connection.ConnectionId;
	}
}
