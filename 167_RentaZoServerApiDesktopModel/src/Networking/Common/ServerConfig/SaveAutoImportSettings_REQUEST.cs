/*
 * Pairs a connection Guid with the auto-import settings to save for that connection.
 */
using RentaZo.Networking.Common.CMSGateway;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig;

public record SaveAutoImportSettings_REQUEST(
        Guid connectionId,
        AutoImportSettings autoImportSettings)
{
    /// <summary>
    /// The parameterless form leaves the Guid empty and the settings null.
    /// </summary>
    public SaveAutoImportSettings_REQUEST() : this(default(Guid), null!)
    {
    }
}
