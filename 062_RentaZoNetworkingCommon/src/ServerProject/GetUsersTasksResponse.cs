/*
 * Serializable reply that bundles user entries, task rows, per-day capacity rows, organization
 * unit settings and an organization time zone id, each stored once by the constructor.
 */
using System;

using LTData = RentaZo.Networking.Common.LanguageTerminal.Data;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class GetUsersTasksResponse
	{
		public readonly UserTaskInProject[] Tasks;
		public readonly UserCapacity[] Capacities;
		public readonly UserName[] UserList;
		public readonly LTData.LTDefaultUnitSettings OrganizationSettings;
		/// <summary>
		/// A time zone identifier kept as a string. It is null in Empty.
		/// </summary>
		public readonly string OrganizationTimeZoneId;

		public GetUsersTasksResponse(
			UserName[] userList,
			UserTaskInProject[] tasks,
			UserCapacity[] capacities,
			LTData.LTDefaultUnitSettings organizationSettings,
			string organizationTimeZoneId)
		{
			this.UserList = userList;
			this.Tasks = tasks;
			this.Capacities = capacities;
			this.OrganizationSettings = organizationSettings;
			this.OrganizationTimeZoneId = organizationTimeZoneId;
		}

		/// <summary>
		/// A single shared static instance with zero-length arrays, so callers can loop over its
		/// arrays without null checks. OrganizationSettings and OrganizationTimeZoneId are null,
		/// though, and need checking.
		/// </summary>
		public static GetUsersTasksResponse Empty = new GetUsersTasksResponse(new UserName[0], new UserTaskInProject[0], new UserCapacity[0], null, null);
	}
}
