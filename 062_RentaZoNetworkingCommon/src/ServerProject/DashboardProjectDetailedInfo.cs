using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Aggregates everything the dashboard shows for a single project.
	/// </summary>
	[Serializable]
	public class DashboardProjectDetailedInfo
	{
	/// <summary>
		/// General information, such as creator, deadline, etc.
	/// </summary>
		public DashboardProjectGeneralInfo GeneralInfo;

		/// <summary>
		/// Progress related information, such as progress, users and roles
		/// </summary>
		public DashboardProjectProgressInfo ProgressInfo;

		/// <summary>
		/// Lookup by user guid is available through the collection's indexer.
		/// </summary>
		public DashboardProjectUserInfoCollection ProjectUsers;
	}
}
