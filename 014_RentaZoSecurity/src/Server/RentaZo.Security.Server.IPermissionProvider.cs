/*
 * Returns an int permission for a user, an object and a PCREnum.
 */
namespace RentaZo.Security.Server
{
    using RentaZo.Common;
    using System;

    public interface IPermissionProvider
    {
        int GetPermission(Guid userSid, Guid objectGuid, PCREnum pcr);
    }
}
