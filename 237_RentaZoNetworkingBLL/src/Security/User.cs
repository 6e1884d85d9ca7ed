/*
 * Handles user management in the business layer by forwarding to SecurityDAL and checking rules
 * before each write. Usernames must be unique, built-in users cannot be deleted, the admin user
 * cannot be disabled, and group changes must pass UserInfo.ValidateGroupMemberships. Replacing a
 * user's groups happens inside one transaction scope. Group names for a user are read through a
 * LINQ join on the server data context.
 */
using System;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.DAL;
using RentaZo.Common;
using System.Linq;
using System.Collections.Generic;

namespace RentaZo.Networking.BLL.Security
{
	internal class User
	{
		/// <summary>
		/// Lists all users.
		/// </summary>
		public UserInfoCollection List()
		{
			return SecurityDAL.ListUsers();
		}

		/// <summary>
		/// Creates a new user.
		/// </summary>
		public void New(UserInfo userInfo)
		{
			UserInfo existingUserWithTheSameName = SecurityDAL.GetUserByName(userInfo.UserName);
			if (existingUserWithTheSameName != null)
			{
				string msg = RentaZoResourceManager.Instance.GetString("Security.User.UsernameNotUnique");
				msg = String.Format(msg, userInfo.UserName);
				// Besides the formatted text, the exception carries the resource key and the
				// username.
				throw new UserException(msg, ExceptionMessageSources.ResourceKey, "Security.User.UsernameNotUnique", userInfo.UserName);
			}

			SecurityDAL.NewUser(userInfo);
		}

		/// <summary>
		/// Deletes a user.
		/// </summary>
		public void Delete(Sid userSID)
		{
			if (Sid.BuiltInSids.IsBuiltIn(userSID)) throw new ApplicationException("The user can not be deleted.");

			SecurityDAL.DeleteUser(userSID);
		}

		/// <summary>
		/// Updates a user.
		/// </summary>
		public void Update(UserInfo userInfo)
		{
			// Only the admin SID is protected here; any other user can be disabled.
			if (userInfo.Sid == Sid.BuiltInSids.admin && userInfo.Disabled) throw new ApplicationException("The user can not be disabled.");

			UserInfo existingUserWithTheSameName = SecurityDAL.GetUserByName(userInfo.UserName);
			// A match with the same Sid is the user being updated, so keeping an unchanged name
			// passes.
			if (existingUserWithTheSameName != null && existingUserWithTheSameName.Sid != userInfo.Sid) throw new ApplicationException("The username should be unique.");

			SecurityDAL.UpdateUser(userInfo);
		}

		/// <summary>
		/// Returns a user.
		/// </summary>
		public UserInfo Get(string userName)
		{
			return SecurityDAL.GetUserByName(userName);
		}

		public UserInfo Get(Sid userSid)
		{
			return SecurityDAL.GetUser(userSid);
		}

		public void SetUserGroups(Sid userSID, Sid[] groupSIDs)
		{
			// Validation runs before any database change, so a rejected call leaves the
			// memberships as they were.
			if (!UserInfo.ValidateGroupMemberships(userSID, groupSIDs))
			{
				throw new ApplicationException("The admin user can not be removed from group " + Sid.BuiltInSids.Administrators);
			}

			using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope())
			{
				// All global memberships are cleared, then each given group is added. CompleteTran
				// is reached only if every add succeeds. An empty array leaves the user in no
				// global group.
				SecurityDAL.RemoveUserFromAllGlobalGroups(userSID);
				foreach (Sid sid in groupSIDs) SecurityDAL.AddUserToGroup(userSID, sid);
				scope.CompleteTran();
			}
		}

		/// <summary>
		/// Lists the groups of the user in the current project.
		/// </summary>
		public GroupInfoCollection ListGroupsOfUser(Sid userSID, Guid? serverProjectGuid)
		{
			return SecurityDAL.ListGroupsOfUser(userSID, serverProjectGuid);
		}

		public List<Sid> ListGroupSidsOfUser(Sid userSID, Sid groupSid1, Sid? groupSid2, Sid? groupSid3)
		{
			return SecurityDAL.ListGroupSidsOfUser(userSID, groupSid1, groupSid2, groupSid3);
		}

		public KeyValuePair<Sid, string>[] ListGroupNamesWithSidsOfUser(Sid userSid)
		{
			using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
			{
				// The query compares Guid columns, so the Sid is converted to a Guid first.
				Guid userGuid = userSid.GetGuid();
				// This joins group-user rows to groups without any project filter. ToArray runs
				// the query before dtx is disposed.
				return (from gu in dtx.GroupUsers
						join g in dtx.Groups on gu.GroupSID equals g.SID
						where gu.UserSID == userGuid
						select new KeyValuePair<Sid, string>(new Sid(g.SID), g.Name)
						).ToArray();
			}
		}
	}
}
