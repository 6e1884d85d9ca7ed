namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig;

/// <summary>
/// Gets the proposed languages
/// </summary>
public record GetLanguages_RESPONSE(
    string[]? sourceLanguages, string[]? targetLanguages)
{
    public GetLanguages_RESPONSE() : this(null, null)
    {
    }
}
