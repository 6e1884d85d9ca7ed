/*
 * Routes permission checks and user or group change notifications to one lazily built
 * authorization module and to a list of registered modification handlers. Before a permission enum
 * reaches the module, it is turned into a PCREnum category and an integer value. Most check
 * methods look at the session first: with no session, asserts return without checking and the Has*
 * queries return true. Inside an AuthorizationPolicyOverrideScope, the scope answers instead of
 * the module. Each path that uses the module calls init first, which builds the module and links
 * session removal to cache cleanup.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Licensing.Common;
using System;
using System.Collections.Concurrent;
using Bridarix.Utils;

namespace RentaZo.Security.Server
{
	public static class AuthorizationManager
	{
		/// <summary>
		/// Tests the value's runtime enum type against each known permission enum in turn. For
		/// example, a TermbasePCR.Permissions value yields PCREnum.Termbase. Any other enum type
		/// throws NotSupportedException, so a new permission enum must be added here before the
		/// Enum overloads can accept it.
		/// </summary>
		public static PCREnum GetPCREnum(Enum e)
		{
			if (e is TranslationMemoryPCR.Permissions)
			{
				return PCREnum.TranslationMemory;
			}
			if (e is TermbasePCR.Permissions)
			{
				return PCREnum.Termbase;
			}
			if (e is ServerProjectPCR.Permissions)
			{
				return PCREnum.ServerProject;
			}
			if (e is ForumPCR.Permissions)
			{
				return PCREnum.Forum;
			}
			if (e is LicensePCR.Permissions)
			{
				return PCREnum.License;
			}
			if (e is ResourcePCR.Permissions)
			{
				return PCREnum.Resource;
			}
			if (e is CorpusPCR.Permissions)
			{
				return PCREnum.Corpus;
			}
			if (e is DiscussionTopicPCR.Permissions)
			{
				return PCREnum.DiscussionTopic;
			}
			if (e is MusePCR.Permissions)
			{
				return PCREnum.Muse;
			}
            if(e is ServerToServerConnectionPCR.Permissions)
            {
                return PCREnum.ServerToServerConnection;
            }

			throw new NotSupportedException();
		}

        /// <summary>
        /// With no session the method returns without checking anything. An active override scope
        /// decides using the current user's guid, which this line treats as non-null whenever a
        /// session exists; otherwise the module asserts.
        /// </summary>
        public static void AssertRight(Guid objectGuid, PCREnum pcr, int requestedPermission)
		{
            if(!Session.HasSession)
                return;

            if(AuthorizationPolicyOverrideScope.IsInScope)
            {
                AuthorizationPolicyOverrideScope.Current.AssertRight(Session.CurrentUserGuid!.Value, objectGuid, pcr, requestedPermission);
                return;
            }
            init();
			authorizationModule.AssertRight(objectGuid, pcr, requestedPermission);
		}

		public static void AssertRight(Guid objectGuid, Enum requestedPermission)
		{
			// The enum's numeric value becomes the requested permission. For example, a member
			// with underlying value 4 is checked as 4 within the category that GetPCREnum picks.
			AssertRight(objectGuid, GetPCREnum(requestedPermission), Convert.ToInt32(requestedPermission));
		}
		
		public static void AssertRight(Guid[] objectGuids, Enum requestedPermission)
		{
            if(!Session.HasSession)
                return;

            init();
			// Each guid goes to the module in array order with the same category and value; this
			// overload never consults an override scope.
			foreach (Guid objectGuid in objectGuids)
			{
				authorizationModule.AssertRight(objectGuid, GetPCREnum(requestedPermission), Convert.ToInt32(requestedPermission));
			}
		}

		public enum SpecialRightEnum
		{
			Admin
		}
		
		public static void AssertSpecialRight(Guid objectGuid, PCREnum pcr, SpecialRightEnum specRight)
		{
            if(!Session.HasSession)
                return;

            init();
			int right;
			// Admin is the only defined member, so the else branch is reached only by a number
			// cast to SpecialRightEnum.
			if (specRight == SpecialRightEnum.Admin)
			{
				right = 1000; //see ServerProject.adminRight
			}
			else
			{
				throw new NotSupportedException();
			}

			authorizationModule.AssertRight(objectGuid, pcr, right);
		}

		public static bool HasGlobalRight(Guid objectGuid, Enum permissionId)
		{
            if(!Session.HasSession)
                return true;

            init();
			return authorizationModule.HasGlobalRight(objectGuid, GetPCREnum(permissionId), Convert.ToInt32(permissionId));
		}

		/// <summary>
		/// Checks the given user rather than the session user, so there is no session shortcut and
		/// init runs unconditionally.
		/// </summary>
		public static bool HasGlobalRight(Guid objectGuid, Enum permissionId, Guid userGuid)
		{
			init();
			return authorizationModule.HasGlobalRight(objectGuid, GetPCREnum(permissionId), Convert.ToInt32(permissionId), userGuid);
		}

        public static bool HasRight(Guid objectGuid, PCREnum pcr, int requestedPermission)
		{
            if(!Session.HasSession)
                return true;

            // Inside an override scope, the scope's answer is returned and the module is neither
            // built nor asked.
            if(AuthorizationPolicyOverrideScope.IsInScope)
            {
                return AuthorizationPolicyOverrideScope.Current.HasRight(Session.CurrentUserGuid!.Value, objectGuid, pcr, requestedPermission);
            }
            init();
            return authorizationModule.HasRight(objectGuid, pcr, requestedPermission);
		}

		public static bool HasRight(Guid objectGuid, Enum requestedPermission)
		{
			return HasRight(objectGuid, GetPCREnum(requestedPermission), Convert.ToInt32(requestedPermission));
		}

		/// <summary>
		/// Uses the same Admin-to-1000 mapping as AssertSpecialRight, so the two must be changed
		/// together.
		/// </summary>
		public static bool HasSpecialRight(Guid objectGuid, PCREnum pcr, SpecialRightEnum specRight)
		{
            if (!Session.HasSession)
                return true;

            init();

			int right;
			if (specRight == SpecialRightEnum.Admin)
			{
				right = 1000; //see ServerProject.adminRight
			}
			else
			{
				throw new NotSupportedException();
			}

			return authorizationModule.HasRight(objectGuid, pcr, right);
		}

		public static void HandleObjectPermissionChange(Guid objectGuid)
		{
			init();
			authorizationModule.HandleObjectPermissionChange(objectGuid);
		}

		public static void HandleUserSessionDisposed(Guid userGuid)
		{
			init();
			authorizationModule.HandleUserSessionDisposed(userGuid);
		}

		/// <summary>
		/// The module is told first, then each registered handler; ConcurrentBag gives no defined
		/// order, so handlers must not rely on running in any particular sequence.
		/// </summary>
		public static void HandleUserDataChanged(Guid userGuid)
		{
			init();
			authorizationModule.HandleUserDataChanged(userGuid);
			foreach(IUserModificationHandler handler in userModificationHandlers)
			{
				handler.HandleUserDataChanged(userGuid);
			}
		}

		public static void RemoveUserPermissions(Guid userGuid)
		{
			init();
			authorizationModule.ClearUserPermissionCache(userGuid);
		}

		
		/// <summary>
		/// Only the registered handlers hear about group data changes; the module is not notified,
		/// though init still builds it.
		/// </summary>
		public static void HandleGroupDataChanged(Guid groupGuid)
		{
			init();
			foreach (IUserModificationHandler handler in userModificationHandlers)
			{
				handler.HandleGroupDataChanged(groupGuid);
			}
		}

		public static void HandleGroupDisabled()
		{
			init();
			authorizationModule.HandleGroupDisabled();
			foreach (IUserModificationHandler handler in userModificationHandlers)
			{
				handler.HandleGroupDisabled();
			}
		}

		public static int GetRight(Guid objectGuid, PCREnum pcr)
		{
			init();
			return authorizationModule.GetRight(objectGuid, pcr);
		}


		public static void RegisterPermissionProvider(IPermissionProvider permissionProvider)
		{
			init();
			authorizationModule.RegisterPermissionProvider(permissionProvider);
		}


		/// <summary>
		/// Registration does not need init. The same handler added twice is notified twice, and a
		/// loop already enumerating the bag works on a snapshot that does not include it.
		/// </summary>
		public static void RegisterUserModificationHandler(IUserModificationHandler handler)
		{
			userModificationHandlers.Add(handler);
		}

        /// <summary>
        /// Marked volatile so the unlocked null check in init sees a module fully assigned by
        /// another thread.
        /// </summary>
        private static volatile IAuthorizationModule authorizationModule = null;

		private static readonly object initLock = new object();

		/// <summary>
		/// The check and assignment are locked, so only the first caller builds a module
		/// and registers the session-removed handler.
		/// </summary>
		private static void init()
		{
			// The outer check skips the lock once the module exists. The inner check, made under
			// the lock, stops a thread that was waiting on the lock from building a second module.
			if (authorizationModule == null)
			lock (initLock)
			if (authorizationModule == null)
			{

				// The type is resolved by assembly-qualified name at run time; if it cannot be
				// found, GetType returns null and the next line throws.
				Type type = Type.GetType("RentaZo.Networking.BLL.Security.CachingAuthorizationModule,RentaZo.Networking.BLL");
				if (type == null)
				{
					throw new ApplicationException("The AuthorizationManager has not been initialized with an authorization module and the default authorization module was not found.");
				}
                
                // The module is assigned before the handler is registered, so the handler's own
                // call to init finds the module already set.
                authorizationModule = (IAuthorizationModule)ConstructionHelper.ConstructObject(type, null, null);

				//Clear the user's cached permissions when the user's session has been removed.
			    SessionManager.Instance.RegisterForUserSessionRemoved("AuthorizationManager", (_, args) => HandleUserSessionDisposed(args.UserGuid));

			}
		}

        private static ConcurrentBag<IUserModificationHandler> userModificationHandlers = new ConcurrentBag<IUserModificationHandler>();
		private static bool isAdminAndGrant
		{
			get
			{
				return AppDefines.ServerProjectAdminSecurityMode == AppDefines.ServerProjectAdminSecurityModeEnum.UnrestrictedForAdmin && RolePermissionValidator.IsInRole(Role.Admin); //only admins can see the admin mode, also see RentaZo.Common.AppDefines.ServerProjectAdminSecurityMode getter
			}
		}

    }
}
