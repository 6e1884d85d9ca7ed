/*
 * Server-side authorization contract that takes permissions as Enum values, with PCREnum overloads
 * and a GetPCREnum method that maps an Enum to a PCREnum. It asserts rights for one or several
 * objects and tests normal, global and special rights. It also reads non-cached rights, registers
 * permission providers and user modification handlers, and receives notice of permission, user,
 * group and session changes.
 */
namespace RentaZo.Security.Server
{
    using RentaZo.Common;
    using System;

    public interface IServerAuthorizationManager
    {
        void AssertRight(Guid[] objectGuids, Enum requestedPermission);

        void AssertRight(Guid objectGuid, Enum requestedPermission);

        void AssertRight(Guid objectGuid, PCREnum pcr, int requestedPermission);

        void AssertSpecialRight(Guid objectGuid, PCREnum pcr, AuthorizationManager.SpecialRightEnum specRight);

        int GetNonCachedRight(Guid objectGuid, PCREnum pcr);

        PCREnum GetPCREnum(Enum e);

        void HandleGroupDisabled();

        void HandleObjectPermissionChange(Guid objectGuid);

        void HandleUserDataChanged(Guid userGuid);

        void HandleUserSessionDisposed(Guid userGuid);

        bool HasGlobalRight(Guid objectGuid, Enum permissionId);

        bool HasGlobalRight(Guid objectGuid, Enum permissionId, Guid userGuid);

        bool HasRight(Guid objectGuid, Enum requestedPermission);

        bool HasSpecialRight(Guid objectGuid, PCREnum pcr, AuthorizationManager.SpecialRightEnum specRight);

        void RegisterPermissionProvider(IPermissionProvider permissionProvider);

        void RegisterUserModificationHandler(IUserModificationHandler handler);
    }
}
