/*
 * Record pairing a product Guid with a single listAll flag.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ELMAdmin;

public record ListPermissionAssignments_REQUEST(Guid productId, bool listAll)
{
    /// <summary>
    /// Gives productId Guid.Empty and listAll false.
    /// </summary>
    public ListPermissionAssignments_REQUEST() : this(default, false)
    {
    }
}
