using System;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.Security
{
	/// <summary>
	/// In no part of the first commit: the server's security manager, written from its callers that build (ForumManager;
	/// ServerProjectModificationJob, ServerProjectManager, the corpus and termbase managers, out, call the same member).
	/// Sets an object's permissions in the server database without checking the caller's own rights on the object
	/// (the callers have checked a role or just created the object).
	/// </summary>
	public class SecurityManager
	{
		private static readonly SecurityManager instance = new SecurityManager();

		public static SecurityManager Instance
		{
			get { return instance; }
		}

		public GroupInfoCollection ListGroupsOfUser(Sid userSid, Guid? serverProjectGuid)
		{
			return SecurityDAL.ListGroupsOfUser(userSid, serverProjectGuid);
		}

		public void UpdateObjectPermissionsNoCallerPermsCheck(Guid objectGuid, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissions)
		{
			SecurityDAL.UpdateObjectPermissions(objectGuid, serverProjectGuid, permissions);
		}
	}
}
