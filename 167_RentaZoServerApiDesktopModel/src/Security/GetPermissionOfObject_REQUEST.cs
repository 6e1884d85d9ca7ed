/*
 * Request record carrying one object Guid and a single PCREnum value.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record GetPermissionOfObject_REQUEST(Guid objectGuid, PCREnum pcrEnum)
{
    /// <summary>
    /// Parameterless form gives Guid.Empty and the enum's zero value.
    /// </summary>
    public GetPermissionOfObject_REQUEST() : this(default, default)
    {
    }
}
