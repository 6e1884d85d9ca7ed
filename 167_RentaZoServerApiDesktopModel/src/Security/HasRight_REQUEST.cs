/*
 * Request record with an object Guid and a requested permission typed as System.Enum.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record HasRight_REQUEST(Guid objectGuid, Enum requestedPermission)
{
    /// <summary>
    /// Without arguments, both members take defaults: Guid.Empty and null.
    /// </summary>
    public HasRight_REQUEST() : this(default, null)
    {
    }
}
