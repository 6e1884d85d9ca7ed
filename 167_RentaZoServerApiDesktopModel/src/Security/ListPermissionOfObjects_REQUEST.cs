/*
 * Request record carrying an array of object Guids and a single PCREnum.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Server.Api.Desktop.Model.Security;

public record ListPermissionOfObjects_REQUEST(Guid[] objectGuids, PCREnum pcrEnum)
{
    /// <summary>
    /// Parameterless form leaves objectGuids null rather than empty, and pcrEnum at its zero value.
    /// </summary>
    public ListPermissionOfObjects_REQUEST() : this(null, default)
    {
    }
}
