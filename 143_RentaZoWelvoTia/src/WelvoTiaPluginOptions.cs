using System.Collections.Generic;
using System.Linq;
using RentaZo.MTInterfaces;

namespace RentaZo.WelvoTia
{
    /// <summary>
    /// The plug-in's stored settings (not in the first commit; written from the options form and the director): the
    /// chosen client profile or alias with the language pairs it serves, and the API token in the secure part.
    /// </summary>
    public class WelvoTiaPluginOptions : PluginSettingsObject<WelvoTiaGeneralSettings, WelvoTiaSecureSettings>
    {
        public WelvoTiaPluginOptions(PluginSettings serializedSettings) : base(serializedSettings)
        {
        }

        public WelvoTiaPluginOptions(WelvoTiaGeneralSettings generalSettings, WelvoTiaSecureSettings secureSettings) : base(generalSettings, secureSettings)
        {
        }

        /// <summary>A token and a chosen profile (or alias) make the plug-in usable.</summary>
        public bool PluginIsConfigured =>
            !string.IsNullOrEmpty(SecureSettings.ApiToken) && !string.IsNullOrEmpty(GeneralSettings.UseAliases ? GeneralSettings.ClientAlias : GeneralSettings.ClientProfile);

        /// <summary>The pair of the settings serving the program's languages (three-letter codes), or null.</summary>
        public ClientLanguagePairInfo FindLanguagePair(string sourceLangCode, string targetLangCode)
        {
            return GeneralSettings.SupportedLanguagePairs.FirstOrDefault(p => p.Serves(sourceLangCode, targetLangCode));
        }
    }

    public class WelvoTiaGeneralSettings
    {
        /// <summary>The service's address; empty: the service's own.</summary>
        public string ServiceUrl;
        public bool UseAliases;
        public string ClientProfile;
        public string ClientAlias;
        public List<ClientProfileInfo> AvailableClientProfiles = new List<ClientProfileInfo>();
        public List<ClientAliasInfo> AvailableClientAliases = new List<ClientAliasInfo>();
        public List<ClientLanguagePairInfo> SupportedLanguagePairs = new List<ClientLanguagePairInfo>();
    }

    public class WelvoTiaSecureSettings
    {
        public string ApiToken;
    }

    /// <summary>A client profile on the service: one engine for one language pair.</summary>
    public class ClientProfileInfo
    {
        public string Name;
        public ClientLanguagePairInfo LanguagePair;

        public override string ToString() => Name;
    }

    /// <summary>A client alias on the service: several profiles, one a language pair.</summary>
    public class ClientAliasInfo
    {
        public string AliasName;
        public List<ClientLanguagePairInfo> LanguagePairs = new List<ClientLanguagePairInfo>();

        public override string ToString() => AliasName;
    }

    /// <summary>A language pair (the service's two-letter codes) and the profile that translates it.</summary>
    public class ClientLanguagePairInfo
    {
        public string Source;
        public string Target;
        public string ProfileName;

        public string ToStringLong() => Source + " > " + Target + " (" + ProfileName + ")";

        public override string ToString() => Source + " > " + Target;

        public bool Serves(string sourceLangCode, string targetLangCode) =>
            Same(Source, sourceLangCode) && Same(Target, targetLangCode);

        private static bool Same(string serviceCode, string langCode) =>
            string.Equals(serviceCode, RentaZo.Addins.Common.Utils.LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langCode.Split('-')[0]), System.StringComparison.OrdinalIgnoreCase);
    }
}
