/*
 * Server-side permission module contract. It asserts, tests and reads rights by object GUID and
 * PCREnum, including a global-right test for a given user. It also registers permission providers,
 * receives notice of permission changes, disposed sessions and changed users or groups, and clears
 * a user's permission cache.
 */
namespace RentaZo.Security.Server
{
    using RentaZo.Common;
    using System;

    public interface IAuthorizationModule
    {
        void AssertRight(Guid objectGuid, PCREnum pcr, int requestedPermission);

        void HandleObjectPermissionChange(Guid objectGuid);

        void HandleUserSessionDisposed(Guid userGuid);

        void HandleUserDataChanged(Guid userGuid);

        void HandleGroupDisabled();

        bool HasGlobalRight(Guid objectGuid, PCREnum pcr, int permissionId);

        bool HasGlobalRight(Guid objectGuid, PCREnum pcr, int requestedPermission, Guid userGuid);

        bool HasRight(Guid objectGuid, PCREnum pcr, int requestedPermission);

        int GetRight(Guid objectGuid, PCREnum pcr);

        void RegisterPermissionProvider(IPermissionProvider permissionProvider);

        void ClearUserPermissionCache(Guid userGuid);
    }
}
