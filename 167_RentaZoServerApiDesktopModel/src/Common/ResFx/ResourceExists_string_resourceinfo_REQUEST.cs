/*
 * Pairs a resource type name with a resource info object in one record.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx;

using RentaZo.Common.ResFx;
using System.CodeDom.Compiler;
using System.ServiceModel;

#pragma warning disable 1591

public record ResourceExists_string_resourceinfo_REQUEST(
    string resourceTypeName,
    ResourceInfo resourceInfo)
{
    /// <summary>
    /// Both values start null, and nullable checks are off here, so no warning flags that.
    /// </summary>
    public ResourceExists_string_resourceinfo_REQUEST()
        : this(null, null)
    {
    }
}
#pragma warning restore 1591
