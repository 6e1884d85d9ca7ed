/*
 * Record carrying one object Guid, a PCREnum value, an optional server project Guid and a
 * collection of permission details.
 */
using System;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security;

public record UpdateObjectPermissions_REQUEST(
    Guid objectGuid, 
    PCREnum pcr, 
    Guid? serverProjectGuid,
    ObjectPermissionDetailsCollection permissions)
{
    /// <summary>
    /// Leaves serverProjectGuid and permissions null, with pcr at the enum's zero value.
    /// </summary>
    public UpdateObjectPermissions_REQUEST() : this(default, default, default, null)
    {
    }
}
