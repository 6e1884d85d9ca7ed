using RentaZo.Termbase.Common.Server;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection;

/// <summary>
/// Queries a satellite resource of a termbase.
/// </summary>
public record GetSatelliteResource_REQUEST(
        Guid tbGuid,
        GetSatelliteResourceParams param)
{
    public GetSatelliteResource_REQUEST() : this(default(Guid), null!)
    {
    }
}
