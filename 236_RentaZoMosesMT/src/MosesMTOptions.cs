/*
 * Holds the plugin's server URL and language pair. MosesMTOptionsGeneral carries the values that
 * the PluginSettingsObject base stores as GeneralSettings, and MosesMTOptions wraps them and
 * reports whether all three are filled in.
 */
using RentaZo.MTInterfaces;

namespace RentaZo.MosesMT
{
    public class MosesMTOptionsGeneral
    {
        public string ServerURL;
        public string SourceMTLanguage;
        public string TargetMTLanguage;
    }

    public class MosesMTOptions : PluginSettingsObject<MosesMTOptionsGeneral>
    {
        /// <summary>
        /// These top-level fields are read only when ReadSettingsFromFile migrates an old settings
        /// file; every other check reads GeneralSettings instead.
        /// </summary>
        public string ServerURL;
        public string SourceMTLanguage;
        public string TargetMTLanguage;
        public MosesMTOptions(PluginSettings serializedSettings)
            : base(serializedSettings)
        {
        }

        public MosesMTOptions(MosesMTOptionsGeneral generalSettings)
          : base(generalSettings)
        {
        }

        private MosesMTOptions()
        {
        }
        public bool PluginIsConfigured
        {
            get
            {
                // Configured only when all three values are non-empty; for example, a URL and
                // source language with an empty target language give false.
                return !(string.IsNullOrEmpty(GeneralSettings.ServerURL) || string.IsNullOrEmpty(GeneralSettings.SourceMTLanguage) ||
                         string.IsNullOrEmpty(GeneralSettings.TargetMTLanguage));
            }
        }
    }
}
