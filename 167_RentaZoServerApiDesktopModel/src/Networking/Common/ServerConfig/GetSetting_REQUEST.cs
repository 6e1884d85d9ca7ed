using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig;

/// <summary>
/// Query the value for a setting from the server.
/// </summary>
public record GetSetting_REQUEST(
    string key,
    Guid? userSid,
    Guid? serverProjectGuid,
    Guid? documentGuid)
{
    public GetSetting_REQUEST() : this(null!, null, null, null)
    {
    }
}
