/*
 * Bundles a plugin's saved options into a general part and a secure part holding the credential;
 * MiteRenSettings builds the pair either from serialized settings or from two existing objects.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;


namespace RentaZo.SymeTia
{
    public class MiteRenSettings : PluginSettingsObject<MiteRenGeneralSettings, MiteRenSecureSetting>
    {
        #region constructor

        public MiteRenSettings(PluginSettings serializedSettings) : base(serializedSettings) { }

        public MiteRenSettings(MiteRenGeneralSettings generalSettings, MiteRenSecureSetting secureSettings) : base(generalSettings, secureSettings) { }
        #endregion
    }

    public class MiteRenGeneralSettings
    {
        public string LogFileLocation;
        public FormattingAndTagsUsageOption FormattingAndTagUsage;
        public string ProjectId;
        public string Username;
        /// <summary>
        /// Starts as an empty array rather than null when no languages have been set.
        /// </summary>
        public string[] SupportedLanguages = new string[0];
        /// <summary>
        /// The service's address; empty: the service's own.
        /// </summary>
        public string ServiceUrl;
    }

    public class MiteRenSecureSetting
    {
        /// <summary>
        /// Defaults to empty, not null.
        /// </summary>
        public string Credential = string.Empty;
    }
}
