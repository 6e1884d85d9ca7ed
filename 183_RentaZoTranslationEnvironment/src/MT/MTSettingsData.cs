/*
 * Holds the machine translation settings resource: enabled and disabled plugin entries with their
 * settings, the pre-translation, match patch, adaptive and fuzzy-forward plugin choices, the
 * lookup mode, the AI quality estimation provider data and a timestamp. The type carries both
 * Serializable and XmlSerializer attributes; OptionalField marks fields that a formatter stream
 * may lack. Nested MTSetting and PluginSettings hold the data for each plugin, and PluginSettings
 * writes its secure text to XML only through an encrypting CDATA wrapper that decrypts on read.
 * Clone copies down through all the nested types.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Bridarix.Utils.Security;
using RentaZo.Common;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
    [Serializable]
    public class MTSettingsData : IDataWithTimestamp
    {
        // --- backing fields ---
        private List<MTSetting> mtSettings = new List<MTSetting>();

        /// <summary>
        /// Formatter deserialization runs no field initializers, so this list is null when a stream
        /// lacks it; Clone therefore copies it with a null check.
        /// </summary>
        [OptionalField]
        private List<MTSetting> disabledMTSettings = new List<MTSetting>();

        private string preTranslationPluginId;
        private string preTranslationPluginName;

        [OptionalField]
        private List<PreTranslationPlugin> preTranslationPluginIds = new List<PreTranslationPlugin>();

        /// <summary>
        /// Plain construction defaults to OnNoGoodTMMatch, while CreateNewWithDefaults sets Never.
        /// </summary>
        private LookupLevels lookupMode = LookupLevels.OnNoGoodTMMatch;
        private string matchPatchPluginId;
        private string matchPatchPluginName;
        private string adaptiveMTPluginId;
        private string adaptiveMTPluginName;

        [OptionalField]
        private AIQEProviders aiqeProvider;
        [OptionalField]
        private string aiqeProviderKey;
        [OptionalField]
        private string aiqeProviderURL;
        [OptionalField]
        private AIQEProviderSettings aiqeProviderSettings;
        /// <summary>
        /// Plain construction defaults to AnyReviewer, while CreateNewWithDefaults sets AnyUser.
        /// </summary>
        private AdaptiveMTPermissions adaptiveMTPermission = AdaptiveMTPermissions.AnyReviewer;
        /// <summary>
        /// No initializer, so this stays null until set; Clone gives the copy its own list.
        /// </summary>
        private List<Guid> adaptiveMTGroups;
        private bool checkAdaptiveGroups;

        /// <summary>
        /// These are public fields, not properties; XmlSerializer writes public fields as elements
        /// too.
        /// </summary>
        [OptionalField]
        public string FuzzyForwardMTPluginId;
        [OptionalField]
        public string FuzzyForwardMTPluginName;

        private DateTime timestamp;

        /// <summary>
        /// Serves IDataWithTimestamp; nothing in this class updates it except Clone and
        /// CreateNewWithDefaults.
        /// </summary>
        public DateTime Timestamp
        {
            get => timestamp;
            set => timestamp = value;
        }

        /// <summary>
        /// The interface's data object is this instance itself, not a copy.
        /// </summary>
        object IDataWithTimestamp.Data => this;

        public static MTSettingsData CreateNewWithDefaults()
        {
            // The defaults here differ from the field initializers in LookupMode and
            // AdaptiveMTPermission; Timestamp is set to local time.
            return new MTSettingsData
            {
                LookupMode = LookupLevels.Never,
                AdaptiveMTPermission = AdaptiveMTPermissions.AnyUser,
                Timestamp = DateTime.Now
            };
        }

        /// <summary>
        /// Deep-copies the settings lists and their entries; adaptiveMTGroups is copied into a new
        /// list, and null lists stay null in the copy.
        /// </summary>
        public MTSettingsData Clone()
        {
            // The timestamp is copied as well, so a clone reports the same time as its source.
            return new MTSettingsData
            {
                mtSettings = mtSettings.Select(s => s.Clone()).ToList(),
                disabledMTSettings = disabledMTSettings?.Select(s => s.Clone()).ToList(),
                preTranslationPluginId = preTranslationPluginId,
                preTranslationPluginName = preTranslationPluginName,
                preTranslationPluginIds = preTranslationPluginIds?.Select(p => p.Clone()).ToList(),
                lookupMode = lookupMode,
                matchPatchPluginId = matchPatchPluginId,
                matchPatchPluginName = matchPatchPluginName,
                adaptiveMTPluginId = adaptiveMTPluginId,
                adaptiveMTPluginName = adaptiveMTPluginName,
                aiqeProvider = aiqeProvider,
                aiqeProviderKey = aiqeProviderKey,
                aiqeProviderURL = aiqeProviderURL,
                aiqeProviderSettings = aiqeProviderSettings?.Clone(),
                adaptiveMTPermission = adaptiveMTPermission,
                adaptiveMTGroups = adaptiveMTGroups?.ToList(),
                checkAdaptiveGroups = checkAdaptiveGroups,
                FuzzyForwardMTPluginId = FuzzyForwardMTPluginId,
                FuzzyForwardMTPluginName = FuzzyForwardMTPluginName,
                timestamp = timestamp
            };
        }

        // ---------------------------------------------------------------
        // Properties
        // ---------------------------------------------------------------
        [XmlArray("MTSettings")]
        [XmlArrayItem(typeof(MTSetting), ElementName = "MTSetting")]
        public List<MTSetting> MTSettings => mtSettings;

        /// <summary>
        /// A get-only list, like MTSettings above. XmlSerializer fills such lists by adding items
        /// to the instance its constructor created, so the field initializer must stay.
        /// </summary>
        [XmlArray("DisabledMTSettings")]
        [XmlArrayItem(typeof(MTSetting), ElementName = "MTSetting")]
        public List<MTSetting> DisabledMTSettings => disabledMTSettings;

        public string PreTranslationPluginId
        {
            get => preTranslationPluginId;
            set => preTranslationPluginId = value;
        }

        public string PreTranslationPluginName
        {
            get => preTranslationPluginName;
            set => preTranslationPluginName = value;
        }

        /// <summary>
        /// A setter is present, so a serializer or caller may replace this list with null; Clone
        /// copies it with a null check.
        /// </summary>
        [XmlArray("PreTranslationPluginIds")]
        [XmlArrayItem(typeof(PreTranslationPlugin), ElementName = "PreTranslationPlugin")]
        public List<PreTranslationPlugin> PreTranslationPluginIds
        {
            get => preTranslationPluginIds;
            set => preTranslationPluginIds = value;
        }

        public LookupLevels LookupMode
        {
            get => lookupMode;
            set => lookupMode = value;
        }

        public string MatchPatchPluginId
        {
            get => matchPatchPluginId;
            set => matchPatchPluginId = value;
        }

        public string MatchPatchPluginName
        {
            get => matchPatchPluginName;
            set => matchPatchPluginName = value;
        }

        public string AdaptiveMTPluginId
        {
            get => adaptiveMTPluginId;
            set => adaptiveMTPluginId = value;
        }

        public string AdaptiveMTPluginName
        {
            get => adaptiveMTPluginName;
            set => adaptiveMTPluginName = value;
        }

        /// <summary>
        /// This flat provider, key and URL are copied into AiqeProviderSettings by
        /// MTSettingsResourceHandler when loaded data has no settings object.
        /// </summary>
        public AIQEProviders AIQEProvider
        {
            get => aiqeProvider;
            set => aiqeProvider = value;
        }

        public string AIQEProviderKey
        {
            get => aiqeProviderKey;
            set => aiqeProviderKey = value;
        }

        public string AIQEProviderURL
        {
            get => aiqeProviderURL;
            set => aiqeProviderURL = value;
        }

        public AIQEProviderSettings AiqeProviderSettings
        {
            get => aiqeProviderSettings;
            set => aiqeProviderSettings = value;
        }

        public AdaptiveMTPermissions AdaptiveMTPermission
        {
            get => adaptiveMTPermission;
            set => adaptiveMTPermission = value;
        }

        /// <summary>
        /// Each group id is written as a GroupSid element holding a Guid.
        /// </summary>
        [XmlArray("AdaptiveMTGroups")]
        [XmlArrayItem(typeof(Guid), ElementName = "GroupSid")]
        public List<Guid> AdaptiveMTGroups
        {
            get => adaptiveMTGroups;
            set => adaptiveMTGroups = value;
        }

        public bool CheckAdaptiveGroups
        {
            get => checkAdaptiveGroups;
            set => checkAdaptiveGroups = value;
        }

        // ---------------------------------------------------------------
        // Nested DTO: MT setting with plugin + settings
        // ---------------------------------------------------------------
        [Serializable]
        public class MTSetting
        {
            private string pluginId;
            private string friendlyName;
            private string copyrightText;

            /// <summary>
            /// An entry that never had this set reads 0.
            /// </summary>
            [OptionalField]
            private int maxDegreeOfParllelism;

            private PluginSettings pluginSettings;

            public string PluginId
            {
                get => pluginId;
                set => pluginId = value;
            }

            public string FriendlyName
            {
                get => friendlyName;
                set => friendlyName = value;
            }

            [XmlIgnore]
            public string CopyrightText
            {
                get => copyrightText;
                set => copyrightText = value;
            }

            public int MaxDegreeOfParallelism
            {
                get => maxDegreeOfParllelism;
                set => maxDegreeOfParllelism = value;
            }

            [XmlElement("PluginSettings")]
            public PluginSettings PluginSettings
            {
                get => pluginSettings;
                set => pluginSettings = value;
            }

            /// <summary>
            /// A null pluginSettings stays null in the copy.
            /// </summary>
            public MTSetting Clone() => new MTSetting
            {
                pluginId = pluginId,
                friendlyName = friendlyName,
                copyrightText = copyrightText,
                maxDegreeOfParllelism = maxDegreeOfParllelism,
                pluginSettings = pluginSettings?.Clone()
            };
        }

        // ---------------------------------------------------------------
        // Nested DTO: Plugin settings
        // ---------------------------------------------------------------
        [Serializable]
        public class PluginSettings
        {
            private string generalSettings;
            private string secureSettings;

            [OptionalField]
            private bool shouldHaveSecureSettings;

            [OptionalField]
            private bool hasMissingSecureSettings;

            [XmlIgnore]
            public string GeneralSettings
            {
                get => generalSettings;
                set => generalSettings = value;
            }

            /// <summary>
            /// The serializer writes this CDATA form so markup characters in the settings are not
            /// escaped. The getter builds a new XmlDocument on each call.
            /// </summary>
            [XmlElement("GeneralSettings")]
            public XmlCDataSection GeneralSettingsCData
            {
                get => new XmlDocument().CreateCDataSection(GeneralSettings);
                set => GeneralSettings = value.Value;
            }

            [XmlIgnore]
            public string SecureSettings
            {
                get => secureSettings;
                set => secureSettings = value;
            }

            [XmlElement("SecureSettings")]
            public XmlCDataSection SecureSettingsCData
            {
                // XML always receives an encrypted value, and a null SecureSettings is encrypted
                // as an empty string. Reading decrypts with the current-user store.
                get => new XmlDocument().CreateCDataSection(DPAPIHelper.Encrypt(SecureSettings ?? "", DPAPIHelper.Store.CurrentUser));
                set => SecureSettings = DPAPIHelper.Decrypt(value.Value, DPAPIHelper.Store.CurrentUser);
            }

            /// <summary>
            /// MTSettingsResourceHandler sets this flag on export, and on import it uses the flag
            /// to compute HasMissingSecureSettings.
            /// </summary>
            [XmlElement("ShouldHaveSecureSettings")]
            public bool ShouldHaveSecureSettings
            {
                get => shouldHaveSecureSettings;
                set => shouldHaveSecureSettings = value;
            }

            [XmlElement("HasMissingSecureSettings")]
            public bool HasMissingSecureSettings
            {
                get => hasMissingSecureSettings;
                set => hasMissingSecureSettings = value;
            }

            /// <summary>
            /// XmlSerializer needs this parameterless constructor to create instances.
            /// </summary>
            public PluginSettings() { }

            public PluginSettings(string generalSetting, string secureSettings)
            {
                generalSettings = generalSetting;
                this.secureSettings = secureSettings;
            }

            /// <summary>
            /// A null argument leaves both strings null.
            /// </summary>
            public PluginSettings(RentaZo.MTInterfaces.PluginSettings settings)
            {
                generalSettings = settings?.GeneralSettings;
                secureSettings = settings?.SecureSettings;
            }

            /// <summary>
            /// Only the two strings cross over; the two flags are not carried into the interface
            /// type.
            /// </summary>
            public RentaZo.MTInterfaces.PluginSettings ToMT()
                => new RentaZo.MTInterfaces.PluginSettings(generalSettings, secureSettings);

            /// <summary>
            /// Copies all four fields, including both flags.
            /// </summary>
            public PluginSettings Clone() => new PluginSettings
            {
                generalSettings = generalSettings,
                secureSettings = secureSettings,
                shouldHaveSecureSettings = shouldHaveSecureSettings,
                hasMissingSecureSettings = hasMissingSecureSettings
            };
        }

        // ---------------------------------------------------------------
        // Nested DTO: Pre-translation plugin
        // ---------------------------------------------------------------
        [Serializable]
        public class PreTranslationPlugin
        {
            private string pluginId;
            private string pluginName;

            public string PluginId
            {
                get => pluginId;
                set => pluginId = value;
            }

            public string PluginName
            {
                get => pluginName;
                set => pluginName = value;
            }

            /// <summary>
            /// Copies both the id and the name.
            /// </summary>
            public PreTranslationPlugin Clone() => new PreTranslationPlugin
            {
                pluginId = pluginId,
                pluginName = pluginName
            };
        }
    }
}
