/*
 * WCF service contract for permission checks on objects identified by GUID: global, admin or
 * role-qualified checks, per-object rights, permission values for one or many objects, and
 * clearing the current user's permission cache. ServiceKnownType takes extra types from the
 * GetKnownTypes method of KnownTypeProvider, which the Enum-typed parameters rely on to carry
 * concrete enum values.
 */
namespace RentaZo.Security
{
    using RentaZo.Common;
    using System;
    using System.ServiceModel;
    using RentaZo.Common.WCFCommunication;
    using RentaZo.Security.Client.Login;

    [ServiceContract(Namespace = "http://translation-vendor.example/contracts/v1")]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IAuthorizationManager>))]
    public interface IAuthorizationManager
    {
        [OperationContract]
        bool HasGlobalPermission(Guid objectGuid, Enum requestedPermission);

        [OperationContract]
        bool HasGlobalPermissionOrAdmin(Guid objectGuid, Enum requestedPermission);

        [OperationContract]
        bool HasGlobalPermissionOrInRole(Guid objectGuid, Enum requestedPermission, Role[] roles);

        [OperationContract]
        bool HasRight(Guid objectGuid, Enum requestedPermission);

        [OperationContract]
        int[] ListPermissionOfObjects(Guid[] objectGuids, PCREnum pcrEnum);

        [OperationContract]
        int GetPermissionOfObject(Guid objectGuid, PCREnum pcrEnum);

        [OperationContract]
        void ClearPermissionCacheForCurrentUser();
    }
}
