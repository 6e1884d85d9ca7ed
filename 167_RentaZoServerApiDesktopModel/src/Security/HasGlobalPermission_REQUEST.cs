/*
 * Request record with an object Guid and a permission given as any enum.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record HasGlobalPermission_REQUEST(Guid objectGuid, Enum requestedPermission)
{
    /// <summary>
    /// Parameterless form gives Guid.Empty and a null requestedPermission.
    /// </summary>
    public HasGlobalPermission_REQUEST() : this(default, null)
    {
    }
}
