/*
 * Holds a resource type name, a filter object and a listing access level as one positional record.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx;

using RentaZo.Common.ResFx;
using System.CodeDom.Compiler;
using System.ServiceModel;

#pragma warning disable 1591

public record ListResources_string_resourcefilterinfo_listingaccesslevel_REQUEST(
    string resourceTypeName,
    ResourceFilterInfo resourceFilter,
    ListingAccessLevel accessLevel)
{
    /// <summary>
    /// Leaves the name and filter null and gives the access level its zero value.
    /// </summary>
    public ListResources_string_resourcefilterinfo_listingaccesslevel_REQUEST()
        : this(null, null, default(ListingAccessLevel))
    {
    }
}
#pragma warning restore 1591
