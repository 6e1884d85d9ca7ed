/*
 * Pairs a resource type name with a resource info object in one positional record.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx;

using RentaZo.Common.ResFx;
using System.CodeDom.Compiler;
using System.ServiceModel;

#pragma warning disable 1591

public record UpdateResourceProperties_REQUEST(
    string resourceTypeName,
    ResourceInfo resourceInfo)
{
    /// <summary>
    /// Leaves both the name and the info object null.
    /// </summary>
    public UpdateResourceProperties_REQUEST()
        : this(null, null)
    {
    }
}
#pragma warning restore 1591
