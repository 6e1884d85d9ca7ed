// Missing from the first commit (no part holds it): the GarriVo plug-in's settings, written from the plug-in model classes
// beside it (PluginSystem, PluginLanguage, ErrorType): the service's address and, for each language pair, the MT system
// chosen for it (general settings); the client ID the service knows the user by (secure settings).
using System.Collections.Generic;
using System.Linq;
using RentaZo.MTInterfaces;

namespace RentaZo.GarriVo
{
    public class GarriVoGeneralSettings
    {
        public string ServiceUrl;
        public List<GarriVoSystemChoice> Systems = new List<GarriVoSystemChoice>();
    }

    /// <summary>The system translating one pair (the service's two-letter language codes).</summary>
    public class GarriVoSystemChoice
    {
        public string SourceLanguage, TargetLanguage, SystemID;
    }

    public class GarriVoSecureSettings
    {
        public string ClientId;
    }

    public class GarriVoOptions : PluginSettingsObject<GarriVoGeneralSettings, GarriVoSecureSettings>
    {
        public GarriVoOptions(PluginSettings serializedSettings)
            : base(serializedSettings)
        {
        }

        public GarriVoOptions(GarriVoGeneralSettings generalSettings, GarriVoSecureSettings secureSettings)
            : base(generalSettings, secureSettings)
        {
        }

        /// <summary>The system chosen for the pair, or null.</summary>
        public string SystemFor(string sourceLanguage, string targetLanguage)
        {
            return GeneralSettings?.Systems?.FirstOrDefault(s => s.SourceLanguage == sourceLanguage && s.TargetLanguage == targetLanguage)?.SystemID;
        }
    }
}
