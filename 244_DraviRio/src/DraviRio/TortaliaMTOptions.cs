using System.Collections.Generic;
using RentaZo.MTInterfaces;
using RentaZo.Tortalia.src.Models;

namespace DraviRio
{
    /// <summary>
    /// The plug-in's settings: the engines of the account (as the options form loaded them from the service) and the
    /// service's address in the general part, the API key in the secure part.
    /// </summary>
    public class TortaliaMTOptions : PluginSettingsObject<TortaliaMTGeneralSettings, TortaliaMTSecureSettings>
    {
        public TortaliaMTOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        public TortaliaMTOptions(TortaliaMTGeneralSettings generalSettings, TortaliaMTSecureSettings secureSettings) : base(generalSettings, secureSettings) { }
    }

    public class TortaliaMTGeneralSettings
    {
        public List<EngineModel> Engines = new List<EngineModel>();

        /// <summary>The service's address; new settings have the service's own.</summary>
        public string ServiceUrl = TortaliaServiceClient.DefaultServiceUrl;
    }

    public class TortaliaMTSecureSettings
    {
        public string ApiKey = string.Empty;
    }
}
