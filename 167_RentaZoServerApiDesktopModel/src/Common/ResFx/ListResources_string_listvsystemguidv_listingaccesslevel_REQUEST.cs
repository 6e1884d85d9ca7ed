/*
 * Holds a resource type name, a list of Guids and a listing access level as one positional record.
 */
#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.Common.ResFx;

using RentaZo.Common.ResFx;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ServiceModel;

#pragma warning disable 1591

/// <summary>
/// Record equality compares the list by reference, so two requests with equal but separate lists
/// are unequal.
/// </summary>
public record ListResources_string_listvsystemguidv_listingaccesslevel_REQUEST(
    string resourceTypeName,
    List<Guid> resourceGuids,
    ListingAccessLevel accessLevel)
{
    /// <summary>
    /// Both references start null and the access level takes its zero value.
    /// </summary>
    public ListResources_string_listvsystemguidv_listingaccesslevel_REQUEST()
        : this(null, null, default(ListingAccessLevel))
    {
    }
}
#pragma warning restore 1591
