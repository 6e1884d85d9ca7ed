
/*
 * Extension helpers for project user records. IsEqualTo compares two update records, and
 * ToUserUpdateInfo builds an update record from a ServerProjectUserInfo, filling exactly the five
 * fields that IsEqualTo checks.
 */
namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	public static class ServerProjectUserExtensions
	{
		public static bool IsEqualTo(this ServerProjectUserUpdateInfo info, ServerProjectUserUpdateInfo other)
		{
			// All five fields must match for a true result; a null info or other throws, because
			// both are dereferenced.
			if (info.AssignmentType == other.AssignmentType && info.AutoAssignmentRole == other.AutoAssignmentRole && info.PermForLicense == other.PermForLicense && info.ProjectRoles == other.ProjectRoles)
			{
				return info.UserGuid == other.UserGuid;
			}
			return false;
		}

		public static ServerProjectUserUpdateInfo ToUserUpdateInfo(this ServerProjectUserInfo projectUserInfo)
		{
			// The user Guid is taken from UserSid.Guid; the other four values are copied by name.
			return new ServerProjectUserUpdateInfo
			{
				UserGuid = projectUserInfo.UserSid.Guid,
				AssignmentType = projectUserInfo.AssignmentType,
				AutoAssignmentRole = projectUserInfo.AutoAssignmentRole,
				PermForLicense = projectUserInfo.PermForLicense,
				ProjectRoles = projectUserInfo.ProjectRoles
			};
		}
	}
}
