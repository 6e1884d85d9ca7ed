/*
 * Contract for asserting or testing a given user's permission on an object, qualified by a
 * PCREnum.
 */
namespace RentaZo.Security
{
    using System;

    public interface IAuthorizationPolicyOverride
    {
        void AssertRight(Guid userGuid, Guid objectGuid, PCREnum pcr, int requestedPermission);

        bool HasRight(Guid userGuid, Guid objectGuid, PCREnum pcr, int requestedPermission);
    }
}
