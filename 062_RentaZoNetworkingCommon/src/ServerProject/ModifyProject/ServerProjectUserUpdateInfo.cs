/*
 * Serializable record of one user's project settings: the five fields that IsEqualTo compares and
 * ToUserUpdateInfo fills.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	[Serializable]
	public class ServerProjectUserUpdateInfo
	{
		public Guid UserGuid;

		public ServerProjectRoles ProjectRoles;

		public bool PermForLicense;

		public ServerProjectUserAssignmentType AssignmentType;

		public ushort AutoAssignmentRole;
	}
}
