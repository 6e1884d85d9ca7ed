/*
 * Pairs a resource type name with a Guid in one record compared by value.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx;

using RentaZo.Common.ResFx;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

#pragma warning disable 1591

public record PublishResource_REQUEST(
    string resourceTypeName,
    Guid resourceGuid)
{
    /// <summary>
    /// Starts with a null name and an empty Guid.
    /// </summary>
    public PublishResource_REQUEST()
        : this(null, default(Guid))
    {
    }
}
#pragma warning restore 1591
