using System.Collections.Generic;
using RentaZo.DeepLV2MT.ApiClient.Models;
using RentaZo.MTInterfaces;

namespace RentaZo.DeepLV2MT.Settings
{
    /// <summary>
    /// The plug-in's settings: formatting, formality, model, glossaries and batch limits (general), the API key (secure).
    /// </summary>
    public class DeepLMTOptions : PluginSettingsObject<DeepLMTPluginGeneralSetting, DeepLMTPluginSecureSetting>
    {
        public DeepLMTOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        public DeepLMTOptions(DeepLMTPluginGeneralSetting generalSettings, DeepLMTPluginSecureSetting secureSettings) : base(generalSettings, secureSettings) { }

        /// <summary>How tags are sent: None sends the segment as XML, else as the named markup.</summary>
        public enum RequestFormattingOptions
        {
            None,
            XML,
            HTML,
        }

        public enum ModelType
        {
            Classic,
            NextGen,
        }
    }

    public class DeepLMTPluginGeneralSetting
    {
        public DeepLMTOptions.RequestFormattingOptions Formatting;
        public bool TranslateWithTags;
        public DeepLV2MTPluginDirector.Formality Formality;
        public DeepLMTOptions.ModelType SelectedModel = DeepLMTOptions.ModelType.NextGen;
        public List<Glossary> Glossaries = new List<Glossary>();
        /// <summary>Limits of one request (texts, characters); none: the plug-in's defaults.</summary>
        public int? BatchCountLimit;
        public int? BatchLengthLimit;
        /// <summary>The service's address (ending in "/"); none: DeepL's.</summary>
        public string ServiceUrl;
    }

    public class DeepLMTPluginSecureSetting
    {
        public string AuthKey;
    }
}
