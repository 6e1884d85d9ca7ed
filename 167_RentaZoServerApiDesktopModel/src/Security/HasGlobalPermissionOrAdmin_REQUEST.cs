/*
 * Request record pairing an object Guid with a permission typed as any enum.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record HasGlobalPermissionOrAdmin_REQUEST(Guid objectGuid, Enum requestedPermission)
{
    /// <summary>
    /// Parameterless form leaves objectGuid as Guid.Empty and requestedPermission null.
    /// </summary>
    public HasGlobalPermissionOrAdmin_REQUEST() : this(default, null)
    {
    }
}
