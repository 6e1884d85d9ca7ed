/*
 * Request record holding an object Guid, a permission as any enum, and a Role array.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record HasGlobalPermissionOrInRole_REQUEST(Guid objectGuid, Enum requestedPermission, Role[] roles)
{
    /// <summary>
    /// Parameterless form sets Guid.Empty, a null permission and a null roles array.
    /// </summary>
    public HasGlobalPermissionOrInRole_REQUEST() : this(default, null, null)
    {
    }
}
