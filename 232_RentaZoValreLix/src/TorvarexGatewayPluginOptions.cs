using RentaZo.MTInterfaces;

namespace RentaZo.ValreLix
{
    /// <summary>
    /// The plug-in's settings: the gateway's address (Uri) and the user name in the general part, the password (the
    /// key that signs each request) in the secure part.
    /// </summary>
    public class TorvarexGatewayPluginOptions : PluginSettingsObject<TorvarexGatewayGeneralSettings, TorvarexGatewaySecureSettings>
    {
        public TorvarexGatewayPluginOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        public TorvarexGatewayPluginOptions(TorvarexGatewayGeneralSettings generalSettings, TorvarexGatewaySecureSettings secureSettings) : base(generalSettings, secureSettings) { }
    }

    public class TorvarexGatewayGeneralSettings
    {
        public string Uri = "https://gateway.torvarex.example/services/CLGateway";
        public string UserName = string.Empty;
    }

    public class TorvarexGatewaySecureSettings
    {
        public string Password = string.Empty;
    }
}
