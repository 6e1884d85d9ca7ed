/*
 * Defines the plugin's general settings and its secure settings, where the API key is kept.
 * AGTPluginSettings passes either both objects or a serialized form of them to the
 * PluginSettingsObject base.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.AGTPlugin.Settings
{
    [Serializable()]
    public class AGTGeneralSettings
    {
        public String Method;
        public String CustomServiceUrl;
        /// <summary>
        /// The [OptionalField] fields let serialized data that lacks them still deserialize; they
        /// are then left null or default.
        /// </summary>
        [OptionalField]
        public String RegionServiceUrl;
        [OptionalField]
        public String RegionDisplayName;
        [OptionalField]
        public String RegionId;
        [OptionalField]
        public bool? PreferTBHits;
        [OptionalField]
        public FormalityParameter? Formality;

        public List<String> SupportedLangCodes = new List<string>();

        [OptionalField]
        public TextType TextType = TextType.XmlChunk;
    }

    [Serializable()]
    public class AGTSecureSettings
    {
        public String ApiKey;
    }

    public class AGTPluginSettings : PluginSettingsObject<AGTGeneralSettings, AGTSecureSettings>
    {
        public AGTPluginSettings(PluginSettings serializedSettings) : base(serializedSettings)
        {
        }

        /// <summary>
        /// Creates empty general and secure settings; GetSettingsIfChanged starts from this and
        /// then fills in only the fields it copies.
        /// </summary>
        internal AGTPluginSettings() : this(new AGTGeneralSettings(), new AGTSecureSettings())
        {
        }

        public AGTPluginSettings(AGTGeneralSettings generalSettings, AGTSecureSettings secureSettings) :
            base(generalSettings, secureSettings)
        {
        }
    }
}
