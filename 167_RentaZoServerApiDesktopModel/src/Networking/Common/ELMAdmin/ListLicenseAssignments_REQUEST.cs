/*
 * Record carrying a product Guid and two boolean flags for one request.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ELMAdmin;

public record ListLicenseAssignments_REQUEST(
    Guid productId,
    bool onlyManual,
    bool hideExpiredReturned)
{
    /// <summary>
    /// Gives productId Guid.Empty, with onlyManual and hideExpiredReturned both false.
    /// </summary>
    public ListLicenseAssignments_REQUEST() : this(default, false, false)
    {
    }
}
