using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.Security
{
	/// <summary>
	/// In no part of the first commit: the server's security manager, written from its callers that build (ForumManager;
	/// ServerProjectModificationJob, ServerProjectManager, the corpus and termbase managers, out, call the same member;
	/// AuthenticationManager reads a user by name with the names of its global groups).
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

		/// <summary>The user of the given name (null when there is none) and its global groups as (sid, name) pairs.</summary>
		public static UserInfo GetUser(string userName, out KeyValuePair<Sid, string>[] userGroups)
		{
			UserInfo user = SecurityDAL.GetUserByName(userName);
			userGroups = user == null
				? new KeyValuePair<Sid, string>[0]
				: SecurityDAL.ListGroupsOfUser(user.Sid, null).Select(g => new KeyValuePair<Sid, string>(g.Sid, g.Name)).ToArray();
			return user;
		}

		/// <summary>The user of the given sid, null when there is none (ServerDocStatusChangeNotificationJob reads the project managers' addresses).</summary>
		public UserInfo GetUser(Sid userSid)
		{
			return SecurityDAL.GetUser(userSid);
		}

		public GroupInfoCollection ListGroupsOfUser(Sid userSid, Guid? serverProjectGuid)
		{
			return SecurityDAL.ListGroupsOfUser(userSid, serverProjectGuid);
		}

		public void UpdateObjectPermissionsNoCallerPermsCheck(Guid objectGuid, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissions)
		{
			SecurityDAL.UpdateObjectPermissions(objectGuid, serverProjectGuid, permissions);
		}

		/// <summary>
		/// Written from 237's ServerCorpusManager (the caller's permission on a corpus, sent with its info): the current user's
		/// right on the object, as 014's AuthorizationManager grants it (IAuthorizationManager.GetPermissionOfObject's meaning).
		/// </summary>
		public int GetPermissionOfObject(Guid objectGuid, RentaZo.Security.PCREnum pcrEnum)
		{
			return RentaZo.Security.Server.AuthorizationManager.GetRight(objectGuid, pcrEnum);
		}

		/// <summary>
		/// Written from 237's ServerTermbaseManager (a new termbase's permissions, kept when given): the permission entries of an
		/// object, each stamped with the object's kind.
		/// </summary>
		public ObjectPermissionDetailsCollection ListObjectPermissionsDetails(Guid objectGuid, RentaZo.Security.PCREnum pcrEnum)
		{
			return SecurityDAL.ListObjectPermissionsDetails(objectGuid, pcrEnum);
		}

		/// <summary>
		/// Written from 237's ServerTermbaseManager (a termbase made a qTerm one gives the external users lookup): adds the permission
		/// of the user or group to the object unless it holds that permission already; the object's other entries stay.
		/// </summary>
		public void AddPermissionIfDoesNotExist(Guid objectGuid, Guid sidGuid, int permissionId)
		{
			ObjectPermissionDetailsCollection permissions = SecurityDAL.ListObjectPermissionsDetails(objectGuid, RentaZo.Security.PCREnum.Termbase);
			if (permissions.OfType<ObjectPermissionDetails>().Any(p => p.Sid.GetGuid() == sidGuid && p.PermissionId == permissionId))
			{
				return;
			}
			permissions.Add(new ObjectPermissionDetails(new Sid(sidGuid), permissionId, null));
			SecurityDAL.UpdateObjectPermissions(objectGuid, null, permissions);
		}
	}
}
