/*
 * Serves forum operations to remote callers: posting and reading messages, counting them, and
 * creating, listing, checking and deleting forums. Most calls first ask ActivationHandler for
 * feature code 4000. If it yields 0 they return quietly with null, zero or nothing. Otherwise they
 * assert a per-forum right or a role before passing the work to ForumDAL. A new forum's row and
 * its initial permissions are written inside one transaction scope. Role checks let Admin through
 * and require ProjectManager from anyone else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.ChatForum;
// The forum record is 062's in RentaZo.Networking.Common.Forum (IForumServer of ChatForum answers with it).
using ForumInfo = RentaZo.Networking.Common.Forum.ForumInfo;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.ChatForum
{
	public class ForumManager : MarshalByRefObject, IForumServer
	{
		/// <summary>
		/// Feature code passed to ActivationHandler.GetAuthCode; a result of 0 turns off every
		/// method here that checks it.
		/// </summary>
		private const int ForumAuthCode = 4000;

		public ForumManager()
		{
		}
		
		/// <summary>
		/// Returning null from InitializeLifetimeService gives this MarshalByRefObject an infinite
		/// remoting lease, so the server object is not released after idle time.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region Forum methods

        public void PostMessage(ForumMessage msg, Guid forumID)
        {
            // Without activation the post is dropped with no exception, so the caller cannot tell
            // it was not stored.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(ForumAuthCode) == 0)
                return;

            RentaZo.Security.Server.AuthorizationManager.AssertRight(forumID, RentaZo.Security.ForumPCR.Permissions.Post);
		    // The author is the current session's user sid, and only msg.Message is stored; other
		    // fields of msg are not passed on.
		    ForumDAL.NewMessage(RentaZo.Security.Server.Session.Current.UserSid, forumID, msg.Message);
		}

		public string GetUserName()
		{
			return RentaZo.Security.Server.SessionManager.Instance.CurrentUserName;
		}

        /// <summary>
        /// from and pcs are handed to ForumDAL.GetMessages unchanged, so their paging meaning is
        /// set there. Without activation this returns null, not an empty list.
        /// </summary>
        public List<ForumMessage> GetForumMessages(Guid forumID, int from, int pcs)
        {
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(ForumAuthCode) == 0)
                return null;

            RentaZo.Security.Server.AuthorizationManager.AssertRight(forumID, RentaZo.Security.ForumPCR.Permissions.Read);
            return ForumDAL.GetMessages(forumID, from, pcs);
		}
		
        public ForumInfo AddForum(string forumName)
        {
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(ForumAuthCode) == 0)
                return null;

            // Admins pass straight through; for anyone else AssertRole demands the ProjectManager
            // role.
            if (!RentaZo.Security.Server.RolePermissionValidator.IsInRole(RentaZo.Security.Role.Admin))
                RentaZo.Security.Server.RolePermissionValidator.AssertRole(RentaZo.Security.Role.ProjectManager);

            // CompleteTran is reached only when both NewForum and setRightsForNew return. If
            // either throws, the scope is disposed with its transaction not completed.
            using (DAL.TransactionAndConnectionScope tran_con = new DAL.TransactionAndConnectionScope())
            {
                ForumInfo info = ForumDAL.NewForum(forumName);
                // Must follow NewForum, because the permissions are keyed by the ID that the
                // insert returns.
                setRightsForNew(info.ID);
                tran_con.CompleteTran();
                return info;
            }
        }
		
        public int GetNumberOfMessages(Guid forumID)
        {
            // Returns 0 when not activated, which callers cannot tell apart from an empty forum.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(ForumAuthCode) == 0)
                return 0;

			RentaZo.Security.Server.AuthorizationManager.AssertRight(forumID, RentaZo.Security.ForumPCR.Permissions.Read);
			return ForumDAL.GetNumberofMessages(forumID);
		}
		
		public List<ForumInfo> ListForums()
		{
			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(ForumAuthCode) == 0)
				return null;

			if (!RentaZo.Security.Server.RolePermissionValidator.IsInRole(RentaZo.Security.Role.Admin))
				RentaZo.Security.Server.RolePermissionValidator.AssertRole(RentaZo.Security.Role.ProjectManager);

			return ForumDAL.ListForums();
		}

        /// <summary>
        /// This method is identical to <see cref="ListForums"/> but in contrast there is no exception thrown
        /// if the caller isn't a Server Admin or Resource and Project Manager.
        /// Only those forums are returned, where we have permission to view messages.
        /// </summary>
        public List<ForumInfo> ListForumsForCaller()
        {
            // Unlike ListForums there is no role gate; each forum is filtered by the caller's Read
            // right instead. For example, with three forums and Read on one of them, a list of one
            // is returned. With none, an empty list is returned.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(ForumAuthCode) == 0)
                return null;

            var allForums = ForumDAL.ListForums();
            var allowedForums = new List<ForumInfo>();
            foreach (var forumInfo in allForums)
            {
                // One HasRight check runs per forum, so the cost grows with the number of forums.
                if (RentaZo.Security.Server.AuthorizationManager.HasRight(forumInfo.ID, RentaZo.Security.ForumPCR.Permissions.Read))
                    allowedForums.Add(forumInfo);
            }
            return allowedForums;
        }
		
        /// <summary>
        /// No activation check is made here, only the role check.
        /// </summary>
        public bool ForumExists(string name)
        {
            if (!RentaZo.Security.Server.RolePermissionValidator.IsInRole(RentaZo.Security.Role.Admin))
                RentaZo.Security.Server.RolePermissionValidator.AssertRole(RentaZo.Security.Role.ProjectManager);
            return ForumDAL.ForumExists(name);
        }

        public bool IsForumUsedInActiveServerProjects(Guid forumID)
        {
            if (!RentaZo.Security.Server.RolePermissionValidator.IsInRole(RentaZo.Security.Role.Admin))
                RentaZo.Security.Server.RolePermissionValidator.AssertRole(RentaZo.Security.Role.ProjectManager);
            return ForumDAL.IsForumUsedInActiveServerProjects(forumID);
        }

        public bool IsForumUsedInArchivedServerProjects(Guid forumID)
        {
            if (!RentaZo.Security.Server.RolePermissionValidator.IsInRole(RentaZo.Security.Role.Admin))
                RentaZo.Security.Server.RolePermissionValidator.AssertRole(RentaZo.Security.Role.ProjectManager);
            return ForumDAL.IsForumUsedInActiveServerProjects(forumID);
        }

        public void DeleteForum(Guid forumID)
        {
            // Holding the forum's own Admin right is enough. Without it the caller must be in the
            // server Admin role.
            if (!RentaZo.Security.Server.AuthorizationManager.HasRight(forumID, RentaZo.Security.ForumPCR.Permissions.Admin))
                RentaZo.Security.Server.RolePermissionValidator.AssertRole(RentaZo.Security.Role.Admin);
            ForumDAL.DeleteForum(forumID);
        }

        /// <summary>
        /// Grants forum Admin to the built-in ProjectManagers group and to the creating user, and
        /// Post to Everyone. The update goes through the variant without a caller permission check,
        /// because the creator holds no rights on the new forum yet.
        /// </summary>
        private void setRightsForNew(Guid newForumGuid)
        {
            var objectPermDetails = new Common.Security.ObjectPermissionDetailsCollection
            {
                new Common.Security.ObjectPermissionDetails(
                    Common.Security.Sid.BuiltInSids.ProjectManagers, 
                    (int)RentaZo.Security.ForumPCR.Permissions.Admin, 
                    null),
                new Common.Security.ObjectPermissionDetails(
                    new Common.Security.Sid(RentaZo.Security.Server.Session.Current.UserSid), 
                    (int)RentaZo.Security.ForumPCR.Permissions.Admin,
                    null),
                new Common.Security.ObjectPermissionDetails(
                    Common.Security.Sid.BuiltInSids.Everyone,
                    (int)RentaZo.Security.ForumPCR.Permissions.Post,
                    null)
            };
            Security.SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(newForumGuid, null, objectPermDetails);
        }
		#endregion
	}
}
