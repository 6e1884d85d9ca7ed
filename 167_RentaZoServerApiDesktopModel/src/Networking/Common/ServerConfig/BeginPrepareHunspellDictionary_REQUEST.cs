using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig;

/// <summary>
/// Begins preparing of a packed Hunspell dictionary for sending to the client.
/// </summary>
public record BeginPrepareHunspellDictionary_REQUEST(
    string? hunspellCode,
    Guid exportedFileId)
{
    public BeginPrepareHunspellDictionary_REQUEST() : this(null, default(Guid))
    {
    }
}
