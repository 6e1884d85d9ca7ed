/*
 * Runs permission checks against a server. Each call fetches an IAuthorizationManager for the
 * given server URL from RemotingObjectFactory and forwards the query to it, and this class keeps
 * no manager between calls. The Assert methods turn a negative answer into an
 * UnAuthorizedAccessException carrying the object Guid and the permission as an integer.
 * HasGlobalRightOrInRole and ListPermissionOfObjects return the manager's answer unchanged.
 */
using System;
using RentaZo.Security;
using RentaZo.Common.Remoting;
using RentaZo.Common;

namespace RentaZo.Controls.Security
{
    public static class SecurityHelper
    {
        public static void AssertGlobalRight(string serverUrl, Guid objectGuid, Enum requestedPermission)
        {
            IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(serverUrl, RemotingGuiBehavior.Default);
            if (!authMgr.HasGlobalPermission(objectGuid, requestedPermission))
            {
                // Convert.ToInt32 reads the enum's underlying numeric value and throws
                // OverflowException if that value does not fit in an int.
                throw new UnAuthorizedAccessException(objectGuid, Convert.ToInt32(requestedPermission));
            }
        }

        public static void AssertGlobalRightOrAdminRole(string serverUrl, Guid objectGuid, Enum requestedPermission)
        {
            IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(serverUrl, RemotingGuiBehavior.Default);
            if (!authMgr.HasGlobalPermissionOrAdmin(objectGuid, requestedPermission))
            {
                throw new UnAuthorizedAccessException(objectGuid, Convert.ToInt32(requestedPermission));
            }
        }


        public static bool HasGlobalRightOrInRole(string serverUrl, Guid objectGuid, Enum requestedPermission, params Role[] roles)
        {
            IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(serverUrl, RemotingGuiBehavior.Default);
            return authMgr.HasGlobalPermissionOrInRole(objectGuid, requestedPermission, roles);
        }

        public static void AssertHasGlobalRightOrInRole(string serverUrl, Guid objectGuid, Enum requestedPermission, params Role[] roles)
        {
            // Goes through HasGlobalRightOrInRole so the check and the exception share one path,
            // and an empty roles array is passed on unchanged.
            if (!HasGlobalRightOrInRole(serverUrl, objectGuid, requestedPermission, roles))
            {
                throw new UnAuthorizedAccessException(objectGuid, Convert.ToInt32(requestedPermission));
            }
        }

        public static int[] ListPermissionOfObjects(string serverUrl, Guid[] objectGuids, PCREnum pcrEnum)
        {
            IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(serverUrl, RemotingGuiBehavior.Default);
            return authMgr.ListPermissionOfObjects(objectGuids, pcrEnum);
        }

    }
}
