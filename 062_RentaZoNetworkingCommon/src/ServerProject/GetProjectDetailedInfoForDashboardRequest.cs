/*
 * Serializable, read-only request naming the one project whose dashboard details are wanted.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class GetProjectDetailedInfoForDashboardRequest
	{
		public readonly Guid ProjectGuid;

		public GetProjectDetailedInfoForDashboardRequest( Guid projectGuid )
		{
			ProjectGuid = projectGuid;
		}
	}
}
