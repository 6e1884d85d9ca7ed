/*
 * Record carrying an array of object Guids, a PCREnum value, an optional server project Guid and a
 * collection of permission changes.
 */
using System;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security;

public record UpdateObjectsPermissionsWithChanges_REQUEST(
    Guid[] objectGuids, 
    PCREnum pcr, 
    Guid? serverProjectGuid,
    ObjectPermissionDetailsCollection permissionChanges)
{
    /// <summary>
    /// Leaves objectGuids, serverProjectGuid and permissionChanges null, with pcr at the enum's
    /// zero value.
    /// </summary>
    public UpdateObjectsPermissionsWithChanges_REQUEST() : this(null, default, default, null)
    {
    }
}
