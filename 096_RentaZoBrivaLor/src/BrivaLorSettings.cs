// The plug-in's settings (in no part; written from the options form's texts and the session): the account (user name,
// API key) and what the service said the account may translate when the form checked the login.
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.BrivaLor
{
    public class BrivaLorSettings : PluginSettingsObject<BrivaLorGeneralSettings, BrivaLorSecureSettings>
    {
        public BrivaLorSettings(PluginSettings serializedSettings) : base(serializedSettings) { }

        public BrivaLorSettings(BrivaLorGeneralSettings generalSettings, BrivaLorSecureSettings secureSettings) : base(generalSettings, secureSettings) { }
    }

    public class BrivaLorGeneralSettings
    {
        public string UserName = string.Empty;
        public List<string> SupportedLanguages = new List<string>();
        /// <summary>The service's pairs as it lists them ("src-trg").</summary>
        public List<string> SupportedLanguagePairs = new List<string>();
    }

    public class BrivaLorSecureSettings
    {
        public string ApiKey = string.Empty;
    }
}
