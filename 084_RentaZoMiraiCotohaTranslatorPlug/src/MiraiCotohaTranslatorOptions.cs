using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>
    /// The plug-in's settings: languages, profile and conversion tables (general), service address and API key (secure).
    /// </summary>
    public class MiraiCotohaTranslatorOptions : PluginSettingsObject<MiraiCotohaTranslatorGeneralSettings, MiraiCotohaTranslatorSecureSettings>
    {
        public MiraiCotohaTranslatorOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        public MiraiCotohaTranslatorOptions(MiraiCotohaTranslatorGeneralSettings generalSettings, MiraiCotohaTranslatorSecureSettings secureSettings)
            : base(generalSettings, secureSettings) { }
    }

    public class MiraiCotohaTranslatorGeneralSettings
    {
        /// <summary>The service's codes of the source and target language.</summary>
        public string LangFrom;
        public string LangTo;
        /// <summary>The translation profile the service uses (its domain); empty: the service's default.</summary>
        public string Profile;
        /// <summary>The pre-edit table applies to the source text before it is sent, the post-edit table to the translation.</summary>
        public bool PreeditEnableConversionTable;
        public bool PosteditEnableConversionTable;
        public List<TableEntry> PreeditTableEntries = new List<TableEntry>();
        public List<TableEntry> PosteditTableEntries = new List<TableEntry>();
    }

    public class MiraiCotohaTranslatorSecureSettings
    {
        /// <summary>The service's address (its translate call).</summary>
        public string Url;
        public string ApiKey;
    }
}
