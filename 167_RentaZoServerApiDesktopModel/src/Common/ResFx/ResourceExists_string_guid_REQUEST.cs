/*
 * Pairs a resource type name with a Guid, and two instances are equal when both values match.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx;

using RentaZo.Common.ResFx;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

#pragma warning disable 1591

public record ResourceExists_string_guid_REQUEST(
    string resourceTypeName,
    Guid resourceGuid)
{
    /// <summary>
    /// Produces a null name and an empty Guid.
    /// </summary>
    public ResourceExists_string_guid_REQUEST()
        : this(null, default(Guid))
    {
    }
}
#pragma warning restore 1591
