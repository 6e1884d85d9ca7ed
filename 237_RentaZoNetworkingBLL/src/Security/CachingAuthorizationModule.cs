/*
 * Decides whether the session's user may use an object by combining three sources: registered
 * permission providers, a PermissionCache of user grants, and the database through SecurityDAL.
 * hasRight tries them from cheapest to dearest: providers, the cached global grant, rights derived
 * from the connected server project, membership in Administrators, and finally a database read
 * whose unexpired grants are cached. The Handle and Clear methods evict cache entries per object,
 * per user or all at once, so later checks reload them. A one-shot timer, re-armed after each run,
 * removes expired grants from the database daily at 05:00.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;
using RentaZo.Security;
using RentaZo.Security.Server;

namespace RentaZo.Networking.BLL.Security
{
    public class CachingAuthorizationModule : IAuthorizationModule
    {
        /// <summary>
        /// Fixed at GetConnectedProjectPermsOnDemand, so project rights are always computed by
        /// getRightWithinProject from the session's roles and resource list. The
        /// GetAllProjectPermsOnLogin branches below are never taken with this value.
        /// </summary>
        public static readonly ProjectPermissionMode ProjectPermissionMode = ProjectPermissionMode.GetConnectedProjectPermsOnDemand;

        private readonly string sourceForLog = "CachingAuthorizationModule";

        /// <summary>
        /// Shared by every check on this module; entries are keyed by user, optional server project
        /// and object.
        /// </summary>
        private PermissionCache permissionCache;

        /// <summary>
        /// Fires once a day at the time given by <see cref="calculateDueTimeOfMaintenance"/> and is rescheduled after each run.
        /// </summary>
        private Timer maintenanceTimer;

        /// <summary>
        /// Filled by RegisterPermissionProvider. The highest permission any provider returns is
        /// used.
        /// </summary>
        private List<IPermissionProvider> permissionProviders = new List<IPermissionProvider>();

        public CachingAuthorizationModule()
        {
            // The cache size and decrement percent come from server configuration; how eviction
            // uses them is decided inside PermissionCache.
            int permissionCacheSize = ServerConfig.Instance.PermissionCacheSize;
            int cacheDecrementPercent = ServerConfig.Instance.PermissionCacheDecrementPercent;

            permissionCache = new PermissionCache(permissionCacheSize, cacheDecrementPercent);

            TimeSpan dueTimeOfMaintenance = calculateDueTimeOfMaintenance();
            Log.WriteVerbose(String.Format("Next CachingAuthorizationModule maintenance is scheduled to:{0}", DateTime.Now + dueTimeOfMaintenance));
            // A period of -1 ms turns off periodic firing, so the timer fires once;
            // maintenenceTimerCallback re-arms it with Change.
            maintenanceTimer = new Timer(maintenenceTimerCallback, null, dueTimeOfMaintenance, TimeSpan.FromMilliseconds(-1));
        }

        public void AssertRight(Guid objectGuid, PCREnum pcr, int requestedPermission, out int permission)
        {
            Session session = Session.Current;
            Log.WriteVerbose("Checking permission", sourceForLog, SessionManager.Instance.CurrentUserName);
            // Null when the session has no connected server project. In that case only provider,
            // cached and global grants, plus Administrators membership, can grant access.
            ServerProjectSessionInfo serverProjectSessionInfo = Session.ConnectedServerProjectInfo;
            Guid? serverProjectGuid = serverProjectSessionInfo == null ? (Guid?)null : serverProjectSessionInfo.ServerProjectGuid;
            Guid userGuid = session.UserSid;
            bool granted = hasRight(userGuid, serverProjectSessionInfo, objectGuid, pcr, requestedPermission, out permission);
            Log.WriteVerbose(String.Format("Checking permission, granted: {4} objectGuid: {0}, userGuid: {1}, serverProjectGuid: {2}, requestedPermission: {3}", objectGuid, userGuid, serverProjectGuid, requestedPermission, granted));            
            if (!granted)
            {
                // Only a denied check reaches here; a grant from any source returns normally.
                throw new UnAuthorizedAccessException(objectGuid, requestedPermission);
            }
        }

        public void AssertRight(Guid objectGuid, PCREnum pcr, int requestedPermission)
        {
            int permission;
            AssertRight(objectGuid, pcr, requestedPermission, out permission);
        }

        public void HandleObjectPermissionChange(Guid objectGuid)
        {
            // Drops every cached entry for the object, so the next check for any user reads its
            // grants again.
            permissionCache.RemoveObjectPermissions(objectGuid);
        }

        public void HandleUserSessionDisposed(Guid userGuid)
        {
            // Ends the user's cached entries with the session, so a later login starts from the
            // database.
            permissionCache.RemoveUserPermissions(userGuid);
        }

        public void HandleUserDataChanged(Guid userGuid)
        {
            permissionCache.RemoveUserPermissions(userGuid);
        }

        /// <summary>
        /// IAuthorizationModule's: drops the user's cached permissions, as a change of the user's data does.
        /// </summary>
        public void ClearUserPermissionCache(Guid userGuid)
        {
            permissionCache.RemoveUserPermissions(userGuid);
        }

        /// <summary>
        /// IAuthorizationModule's: the global right of the given user (not the caller's).
        /// </summary>
        public bool HasGlobalRight(Guid objectGuid, PCREnum pcr, int requestedPermission, Guid userGuid)
        {
            return hasGlobalRight(userGuid, objectGuid, pcr, requestedPermission);
        }

        /// <summary>
        /// IAuthorizationModule's: the caller's right on the object, read as GetNonCachedRight reads it.
        /// </summary>
        public int GetRight(Guid objectGuid, PCREnum pcr)
        {
            return GetNonCachedRight(objectGuid, pcr);
        }

        public void HandleGroupDisabled()
        {
            // No group is identified, so the entire cache is cleared rather than selected entries.
            permissionCache.Clear();
        }

        /// <summary>
        /// Ignores any connected server project; only provider, cached and global database grants
        /// count.
        /// </summary>
        public bool HasGlobalRight(Guid objectGuid, PCREnum pcr, int requestedPermission)
        {
            Session session = Session.Current;
            Guid userGuid = session.UserSid;
            bool granted = hasGlobalRight(userGuid, objectGuid, pcr, requestedPermission);
            Log.WriteVerbose(String.Format("Returning global permission, granted: {3} objectGuid: {0}, userGuid: {1}, requestedPermission: {2}", objectGuid, userGuid, requestedPermission, granted));
            return granted;
        }

        /// <summary>
        /// Same decision as AssertRight, but it returns false instead of throwing and does not log.
        /// </summary>
        public bool HasRight(Guid objectGuid, PCREnum pcr, int requestedPermission, out int permission)
        {
            Session session = Session.Current;
            ServerProjectSessionInfo serverProjectSessionInfo = Session.ConnectedServerProjectInfo;
            Guid userGuid = session.UserSid;
            bool granted = hasRight(userGuid, serverProjectSessionInfo, objectGuid, pcr, requestedPermission, out permission);            
            return granted;
        }

        public bool HasRight(Guid objectGuid, PCREnum pcr, int requestedPermission)
        {
            int permission;
            return HasRight(objectGuid, pcr, requestedPermission, out permission);
        }

        /// <summary>
        /// Skips providers, the cache and the Administrators check. It returns the larger of the
        /// unexpired global grant and the project-derived right, or 0 when neither applies.
        /// </summary>
        public int GetNonCachedRight(Guid objectGuid, PCREnum pcr)
        {
            Session session = Session.Current;
            ServerProjectSessionInfo serverProjectSessionInfo = null;
            if (session != null && Session.ConnectedServerProjectInfo != null)
                serverProjectSessionInfo = Session.ConnectedServerProjectInfo;
            Guid userGuid = session.UserSid;
            int permission = getNonCachedRight(userGuid, serverProjectSessionInfo, objectGuid, pcr);
            return permission;
        }

        public void RegisterPermissionProvider(IPermissionProvider permissionProvider)
        {
            permissionProviders.Add(permissionProvider);
        }

        private bool hasExtensionRight(Guid userSid, Guid objectGuid, PCREnum pcr, int requestedPermission)
        {
            return isAuthorized(getMaxExtensionRight(userSid, objectGuid, pcr), requestedPermission);
        }

        /// <summary>
        /// Starts from 0, so with no providers registered the result is 0. For example, providers
        /// returning 2 and 5 give 5.
        /// </summary>
        private int getMaxExtensionRight(Guid userSid, Guid objectGuid, PCREnum pcr)
        {
            int maxExtensionPermission = 0;
            foreach (IPermissionProvider permissionProvider in permissionProviders)
            {
                maxExtensionPermission = Math.Max(maxExtensionPermission, permissionProvider.GetPermission(userSid, objectGuid, pcr));
            }
            return maxExtensionPermission;
        }

        /// <summary>
        /// Example: an unexpired global grant of 2 and a project-derived right of 3 give 3. An
        /// expired global grant counts as 0.
        /// </summary>
        private int getNonCachedRight(Guid userSid, ServerProjectSessionInfo serverProjectSessionInfo, Guid objectGuid, PCREnum pcr)
        {            
            UserObjectPermission globalPermissionOfUser, serverProjectPermissionOfUser;
            Guid? serverProjectGuid = serverProjectSessionInfo == null ? (Guid?)null : serverProjectSessionInfo.ServerProjectGuid;
            
            SecurityDAL.ListPermissionsOfUserAndOfObject(userSid, serverProjectGuid, objectGuid, out globalPermissionOfUser, out serverProjectPermissionOfUser);

            int permission = 0; // No access;
            if (globalPermissionOfUser != null && !globalPermissionOfUser.IsPermissionExpired)
            {
                permission = globalPermissionOfUser.Permission;
            }

            if (serverProjectSessionInfo != null)
            {
                if (ProjectPermissionMode == ProjectPermissionMode.GetAllProjectPermsOnLogin)
                {
                    if (serverProjectPermissionOfUser != null && !serverProjectPermissionOfUser.IsPermissionExpired)
                    {
                        permission = Math.Max(permission, serverProjectPermissionOfUser.Permission);
                    }
                }
                else
                {
                    permission = Math.Max(permission, getRightWithinProject(serverProjectSessionInfo, objectGuid, pcr));
                }
            }
            return permission;
        }

        private bool hasRight(Guid userSid, ServerProjectSessionInfo serverProjectSessionInfo, Guid objectGuid, PCREnum pcrEnum, int requestedPermission, out int permission)
        {
            permission = -1; // we don't know
            // Providers are asked first, so a provider grant needs neither the cache nor the
            // database.
            if (hasExtensionRight(userSid, objectGuid, pcrEnum, requestedPermission))
            {
                return true;
            }

            UserObjectPermission globalPermissionOfUser;
            bool userRightInCache = permissionCache.TryGetValueAndUpdateAccessTimeAndRemoveIfExpired(new PermissionCache.CacheKey(userSid, null, objectGuid), out globalPermissionOfUser);
            if (userRightInCache && !globalPermissionOfUser.IsPermissionExpired)
            {
                if (isAuthorized(globalPermissionOfUser.Permission, requestedPermission))
                    return true;
            }

            if (serverProjectSessionInfo != null)
            {
                if (ProjectPermissionMode == ProjectPermissionMode.GetAllProjectPermsOnLogin)
                {
                    userRightInCache = permissionCache.TryGetValueAndUpdateAccessTimeAndRemoveIfExpired(new PermissionCache.CacheKey(userSid, serverProjectSessionInfo.ServerProjectGuid, objectGuid), out globalPermissionOfUser);
                }
                else
                {
                    // In on-demand mode the project right is computed every time from session data
                    // and is never cached.
                    int rightWithinProject = getRightWithinProject(serverProjectSessionInfo, objectGuid, pcrEnum);
                    if (isAuthorized(rightWithinProject, requestedPermission))
                        return true;
                }
            }

            if (userRightInCache && !globalPermissionOfUser.IsPermissionExpired)
            {
                if (isAuthorized(globalPermissionOfUser.Permission, requestedPermission))
                    return true;
            }

            // Membership in the built-in Administrators group grants any requested permission. It
            // is checked only after the cheaper cache and project checks, and it runs again on
            // every call that gets this far.
            var groups = SecurityManager.Instance.ListGroupsOfUser(new Sid(userSid), null);
            if (groups.Any(groupInfo => groupInfo.Sid == Sid.BuiltInSids.Administrators))
            {
                return true;
            }

            Guid? serverProjectGuid = serverProjectSessionInfo == null ? (Guid?)null : serverProjectSessionInfo.ServerProjectGuid;
            // In on-demand mode only the global grant is read from the database, because project
            // rights were already derived above.
            if (ProjectPermissionMode == ProjectPermissionMode.GetConnectedProjectPermsOnDemand)
            {
                serverProjectGuid = null;
            }
            UserObjectPermission globalPermissionOfUser2, serverProjectPermissionOfUser;
            SecurityDAL.ListPermissionsOfUserAndOfObject(userSid, serverProjectGuid, objectGuid, out globalPermissionOfUser2, out serverProjectPermissionOfUser);

            bool hasRight = false;
            if (globalPermissionOfUser2 != null && !globalPermissionOfUser2.IsPermissionExpired)
            {
                // An unexpired grant is cached even when it is too low for this request, so a
                // later request for a lower permission is answered from the cache.
                permissionCache.AddIfNotExists(new PermissionCache.CacheKey(userSid,null,objectGuid), globalPermissionOfUser2);
                if (!hasRight)
                {
                    hasRight = isAuthorized(globalPermissionOfUser2.Permission, requestedPermission);
                }
            }

            if (serverProjectPermissionOfUser != null && !serverProjectPermissionOfUser.IsPermissionExpired)
            {
                permissionCache.AddIfNotExists(new PermissionCache.CacheKey(userSid, serverProjectGuid, objectGuid), serverProjectPermissionOfUser);
                if (!hasRight)
                {
                    hasRight = isAuthorized(serverProjectPermissionOfUser.Permission, requestedPermission);
                }
            }

            return hasRight;
        }

        /// <summary>
        /// Follows hasRight but leaves out project rights and Administrators membership.
        /// </summary>
        private bool hasGlobalRight(Guid userSid, Guid objectGuid, PCREnum pcrEnum, int requestedPermission)
        {
            if (hasExtensionRight(userSid, objectGuid, pcrEnum, requestedPermission))
            {
                return true;
            }

            UserObjectPermission globalPermissionOfUser;
            bool userRightInCache = permissionCache.TryGetValueAndUpdateAccessTimeAndRemoveIfExpired(new PermissionCache.CacheKey(userSid, null, objectGuid), out globalPermissionOfUser);

            if (userRightInCache && !globalPermissionOfUser.IsPermissionExpired)
            {
                if (isAuthorized(globalPermissionOfUser.Permission, requestedPermission))
                    return true;
            }

            UserObjectPermission globalPermissionOfUser2, serverProjectPermissionOfUser;

            // When checking for global rights, we don't care about the server project.
            SecurityDAL.ListPermissionsOfUserAndOfObject(userSid, null, objectGuid, out globalPermissionOfUser2, out serverProjectPermissionOfUser);

            bool hasRight = false;
            if (globalPermissionOfUser2 != null && !globalPermissionOfUser2.IsPermissionExpired)
            {
                permissionCache.AddIfNotExists(new PermissionCache.CacheKey(userSid, null, objectGuid), globalPermissionOfUser2);
                if (!hasRight)
                {
                    hasRight = isAuthorized(globalPermissionOfUser2.Permission, requestedPermission);
                }
            }

            return hasRight;
        }

        /// <summary>
        /// Permissions are compared as ordered integers: owned 3 satisfies a request for 2, while
        /// owned 0 satisfies no positive request.
        /// </summary>
        private bool isAuthorized(int ownedPermission, int requestedPermission)
        {
            return ownedPermission >= requestedPermission;
        }

        /// <summary>
        /// After the expired grants are removed from the database, the next run is scheduled. If
        /// removal throws, the error is logged and the next run is still scheduled.
        /// </summary>
        private void maintenenceTimerCallback(object state)
        {
            Log.WriteInfo("CachingAuthorizationModule maintenance");
            try
            {
                removeExpiredPermissionsFromDB();
            }
            catch (Exception ex)
            {
                Log.WriteInfo(String.Format("CachingAuthorizationModule maintenance failed: {0}", ex));
            }
            TimeSpan dueTimeOfMaintenance = calculateDueTimeOfMaintenance();
            Log.WriteVerbose(String.Format("Next CachingAuthorizationModule maintenance is scheduled to:{0}", DateTime.Now + dueTimeOfMaintenance));
            // Re-arms the timer as one-shot again. The run above logs its own failure and never
            // prevents rescheduling.
            maintenanceTimer.Change(dueTimeOfMaintenance, TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Adds a day once 05:00 has passed today. At 03:00 the result is 2 hours. At 14:30 it is
        /// 14.5 hours, to tomorrow's 05:00.
        /// </summary>
        private TimeSpan calculateDueTimeOfMaintenance()
        {
            int maintenanceHour = 5;
            int maintenanceAdd = DateTime.Now - DateTime.Today > TimeSpan.FromHours(maintenanceHour) ? 1 : 0;
            return DateTime.Today + new TimeSpan(maintenanceAdd, maintenanceHour, 0, 0) - DateTime.Now;
        }

        private void removeExpiredPermissionsFromDB()
        {
            Log.WriteInfo("CachingAuthorizationModule maintenance - removing expired items from permission cache");
            // Only database rows are removed here. Cached grants are not touched, but the
            // IsPermissionExpired checks stop expired ones from counting.
            SecurityDAL.RemoveExpiredPermissions();
        }

        private int getRightWithinProject(ServerProjectSessionInfo serverProjectSessionInfo, Guid objectGuid, PCREnum pcrEnum)
        {
            if (ProjectPermissionMode != ProjectPermissionMode.GetConnectedProjectPermsOnDemand)
            {
                throw new Exception("getRightWithinProject is to be used only in ProjectPermissionMode.GetConnectedProjectPermsOnDemand");
            }
            if (serverProjectSessionInfo == null)
            {
                throw new ArgumentNullException("serverProjectSessionInfo");
            }
            // Array.BinarySearch needs ProjectResources sorted ascending; otherwise a present
            // resource can be missed and get 0. Objects outside the project get no project right.
            if (Array.BinarySearch(serverProjectSessionInfo.ProjectResources, objectGuid) < 0)
            {
                return 0; // No Access
            }
            else
            {
                // The session's role flags are turned into a permission per resource kind.
                // ServerProject and Translation2 never gain rights this way, and any other kind
                // not listed throws.
                ServerProjectRoles roles = (ServerProjectRoles)serverProjectSessionInfo.ServerProjectRoles;
                switch (pcrEnum)
                {
                    case PCREnum.ServerProject:
                        return 0; // No Access
                    case PCREnum.TranslationMemory:
                        return ServerProjectPermissionProvider.GetTMPerm(roles);
                    case PCREnum.Termbase:
                        return ServerProjectPermissionProvider.GetTBPerm(roles);
                    case PCREnum.Corpus:
                        return ServerProjectPermissionProvider.GetCorpusPerm(roles);
                    case PCREnum.Resource:
                        return ServerProjectPermissionProvider.GetResourcePerm(roles);
                    case PCREnum.Forum:
                        return ServerProjectPermissionProvider.GetForumPerm(roles);
                    case PCREnum.Translation2:
                        return 0; // No Access
                    default:
                        throw new ArgumentOutOfRangeException("pcrEnum");
                }
            }

        }
    }
}
