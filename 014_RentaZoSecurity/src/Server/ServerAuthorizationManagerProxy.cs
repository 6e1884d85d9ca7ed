/*
 * Exposes the static AuthorizationManager through the IServerAuthorizationManager interface, so
 * code that depends on the interface can reach it through an instance. Each method passes its
 * arguments unchanged to an AuthorizationManager member, returns that member's result, and adds no
 * checks, caching or error handling. The proxy keeps no state of its own, so registrations and
 * event handling all live on the static side, and every proxy instance behaves the same.
 */
using System;

namespace RentaZo.Security.Server
{ 
    public class ServerAuthorizationManagerProxy : IServerAuthorizationManager
    {
        public void AssertRight(System.Guid objectGuid, System.Enum requestedPermission)
        {
            AuthorizationManager.AssertRight(objectGuid, requestedPermission);
        }

        public void AssertRight(System.Guid[] objectGuids, System.Enum requestedPermission)
        {
            AuthorizationManager.AssertRight(objectGuids, requestedPermission);
        }
        
        public void AssertRight(System.Guid objectGuid, PCREnum pcr, int requestedPermission)
        {
            AuthorizationManager.AssertRight(objectGuid, pcr, requestedPermission);
        }

        public void AssertSpecialRight(System.Guid objectGuid, PCREnum pcr, AuthorizationManager.SpecialRightEnum specRight)
        {
            AuthorizationManager.AssertSpecialRight(objectGuid, pcr, specRight);
        }

        /// <summary>
        /// Despite the interface name, this calls AuthorizationManager.GetRight. Whatever that
        /// method reads is what this returns; the proxy adds no cache bypass of its own.
        /// </summary>
        public int GetNonCachedRight(System.Guid objectGuid, PCREnum pcr)
        {
            return AuthorizationManager.GetRight(objectGuid, pcr);
        }

        public PCREnum GetPCREnum(System.Enum e)
        {
            return AuthorizationManager.GetPCREnum(e);
        }

        /// <summary>
        /// Change notifications are forwarded as they are, and the proxy adds no filtering or
        /// ordering around them.
        /// </summary>
        public void HandleGroupDisabled()
        {
            AuthorizationManager.HandleGroupDisabled();
        }

        public void HandleObjectPermissionChange(System.Guid objectGuid)
        {
            AuthorizationManager.HandleObjectPermissionChange(objectGuid);
        }

        public void HandleUserDataChanged(System.Guid userGuid)
        {
            AuthorizationManager.HandleUserDataChanged(userGuid);
        }

        public void HandleUserSessionDisposed(System.Guid userGuid)
        {
            AuthorizationManager.HandleUserSessionDisposed(userGuid);
        }

        public bool HasGlobalRight(System.Guid objectGuid, System.Enum permissionId)
        {
            return AuthorizationManager.HasGlobalRight(objectGuid, permissionId);
        }

        public bool HasGlobalRight(System.Guid objectGuid, System.Enum permissionId, System.Guid userGuid)
        {
            return AuthorizationManager.HasGlobalRight(objectGuid, permissionId, userGuid);
        }

        public bool HasRight(System.Guid objectGuid, System.Enum requestedPermission)
        {
            return AuthorizationManager.HasRight(objectGuid, requestedPermission);
        }

        public bool HasSpecialRight(System.Guid objectGuid, PCREnum pcr, AuthorizationManager.SpecialRightEnum specRight)
        {
            return AuthorizationManager.HasSpecialRight(objectGuid, pcr, specRight);
        }

        /// <summary>
        /// Registration goes to the static manager, so a provider registered through one proxy
        /// instance is seen through all of them.
        /// </summary>
        public void RegisterPermissionProvider(IPermissionProvider permissionProvider)
        {
            AuthorizationManager.RegisterPermissionProvider(permissionProvider);
        }

        public void RegisterUserModificationHandler(IUserModificationHandler handler)
        {
            AuthorizationManager.RegisterUserModificationHandler(handler);
        }

    }
}
