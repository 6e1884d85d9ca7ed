// The plug-in's settings (in no part; written from the options form and the director): the account (user name, client
// ID) and the proxy (IP and port) the service is reached through; the pairs the service translates (Chinese and English,
// the codes the service of the form's register link takes).
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.ZalnoRa
{
    public class ZalnoRaOptions : PluginSettingsObject<ZalnoRaGeneralSettings, ZalnoRaSecureSettings>
    {
        /// <summary>The program's language codes the service takes, and its codes for them.</summary>
        internal static readonly Dictionary<string, string> ServiceLanguageCodes = new Dictionary<string, string>
        {
            { "zho-CN", "zh-CN" },
            { "eng", "en-US" },
        };

        public ZalnoRaOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        public ZalnoRaOptions(ZalnoRaGeneralSettings generalSettings, ZalnoRaSecureSettings secureSettings) : base(generalSettings, secureSettings) { }

        public bool PluginIsConfigured => !string.IsNullOrEmpty(SecureSettings.UserName) && !string.IsNullOrEmpty(SecureSettings.ClientID);

        public static bool IsLanguagePairSupported(string srcLangCode, string trgLangCode) =>
            srcLangCode != trgLangCode && ServiceLanguageCodes.ContainsKey(srcLangCode) && ServiceLanguageCodes.ContainsKey(trgLangCode);
    }

    public class ZalnoRaGeneralSettings
    {
        public string ProxyIP = string.Empty;
        public string ProxyPort = string.Empty;
    }

    public class ZalnoRaSecureSettings
    {
        public string UserName = string.Empty;
        public string ClientID = string.Empty;
    }
}
