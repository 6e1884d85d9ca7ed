using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection;

/// <summary>
/// Acknowledge that a handoff package was downloaded
/// </summary>
public record HandoffPackageDownloaded_REQUEST(
        Guid projectGuid,
        Guid packageId)
{
    public HandoffPackageDownloaded_REQUEST() : this(default(Guid), default(Guid))
    {
    }
}
