/*
 * Converts the old global lookup settings XML file into a single MT settings light resource, and
 * does it only once. MigrateIfNeeded stops early if a resource with the fixed migrated name
 * already exists or if the old file is absent. Otherwise it builds the general lookup settings
 * from the old file. It then asks each registered plugin that offers a settings migrator to read
 * its own settings file, and appends the result unless the old file listed that plugin as
 * disabled. The resource is created, saved and registered as a default for the supported target
 * languages only when at least one plugin setting was collected.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Framework.Modules;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using RentaZo.TranslationEnvironment.MT.Managers.MTSettings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.Managers.Local
{
    public class MTLegacySettingsMigrator
    {
        /// <summary>
        /// The fixed name is also the marker that migration has already run: MigrateIfNeeded looks
        /// it up by exact name, and createNewLightResource gives the new resource this name.
        /// </summary>
        private const string MigratedLightResourceName = "Machine Translation";

        public static void MigrateIfNeeded()
        {
            var migratedLightResources = ResourceManager.Instance.ListResources("MTSettings",
                new ResourceFilterInfoByExactName() { Name = MigratedLightResourceName });
            if (migratedLightResources.Any())
            {
                return;
            }

            // Null here means the old settings file does not exist, so there is nothing to
            // migrate.
            var globalLookupSettings = tryParseLookupSettingsFromGlobalSettings();
            if (globalLookupSettings == null)
            {
                return;
            }

            var newSettings = getNewLightResDataFromGlobalSettings(globalLookupSettings);
            // Each plugin's migrator reads its legacy settings file from this directory.
            var pluginSettingsDir = new ModuleEnvironmentClient().PluginSettingsDirectory;

            var disabledPlugins = globalLookupSettings.MTDisabledPlugins;
            foreach (var mtPlugin in ClientMTRegistry.Instance.GetPlugins(null))
            {
                // A plugin contributes nothing if it has no migrator or if its migrator finds no
                // existing settings.
                var pluginHasMigrator = mtPlugin.TryGetSettingsMigrator();
                if (pluginHasMigrator == null)
                {
                    continue;
                }

                var existingSettings = pluginHasMigrator.ReadSettingsFromFile(pluginSettingsDir);
                if (existingSettings == null)
                {
                    continue;
                }
                if (disabledPlugins.Contains(mtPlugin.FriendlyName))
                {
                    //plugin is disabled, we don't migrate these settings
                    continue;
                }
                // Each kept plugin adds one entry to the new settings.
                newSettings.MTSettings.Add(getNewMTSpecificSettings(mtPlugin, existingSettings));
            }

            // If no plugin contributed, nothing is written. The marker check at the top then keeps
            // failing, so the migration runs again on the next call.
            if (newSettings != null && newSettings.MTSettings.Count > 0)
            {
                createNewLightResource(newSettings);
            }
        }

        private static MTSettingsData.MTSetting getNewMTSpecificSettings(IMTPlugin mtPlugin, MTInterfaces.PluginSettings existingSettings)
        {
            return new MTSettingsData.MTSetting
            {
                PluginId = mtPlugin.PluginID,
                CopyrightText = mtPlugin.CopyrightText,
                FriendlyName = mtPlugin.FriendlyName,
                PluginSettings = new MTSettingsData.PluginSettings(existingSettings)
            };
        }
        /// <summary>
        /// Creates a resource with a fresh Guid under the local client, opens it, and saves the
        /// migrated data into it. It then tries to add the resource to the default resources of
        /// every supported target language. The open handle is released in the finally block
        /// whether or not saving succeeds.
        /// </summary>
        private static void createNewLightResource(MTSettingsData newSettings)
        {
            var resourceRef = new ResourceInfo(Guid.NewGuid(), MigratedLightResourceName, string.Empty, false, false);
            ClientResourceManager.Instance.CreateResource("local client", "MTSettings", resourceRef);

            IDisposable wrapper = null;
            try
            {
                wrapper = ClientResourceManager.Instance.OpenResourceSafely("local client", "MTSettings", resourceRef.Guid);
                // The data to save takes the timestamp of the data the new resource already holds,
                // and only then is it stored.
                newSettings.Timestamp = ClientResourceManager.Instance.GetData("local client", "MTSettings", resourceRef.Guid).Timestamp;
                ClientResourceManager.Instance.SaveData("local client", "MTSettings", resourceRef.Guid, newSettings);

                var manager = new ClientDefaultResourcesManager();
                // The registry for all languages is loaded, the additions below are made to it,
                // and SaveDefaultResources then writes it back as a whole.
                var registry = manager.LoadDefaultResourcesForAllLang("MTSettings");
                try
                {
                    //this registers the light resource in every language
                    foreach (var item in ((ClientResourceLanguagesProvider)manager).GetSupportedTargLangs())
                    {
                        registry.AddToProject(resourceRef, item);
                    }

                    manager.SaveDefaultResources(registry);
                }
                catch
                {
                    // if we can't register the default resources that's not a problem, the new resource will still be default for its project. swallow
                }
            }
            finally
            {
                wrapper?.Dispose();
            }
        }

        /// <summary>
        /// Maps the old global settings onto the new data. The preferred plugin becomes the
        /// adaptive plugin only if that plugin supports storing translations. It becomes the
        /// pre-translation and match-patch plugin only if grid lookup was on.
        /// </summary>
        private static MTSettingsData getNewLightResDataFromGlobalSettings(LookupSettings globalSettings)
        {
            var id = globalSettings.MTPreferredPlugin;
            // The friendly name is looked up only when a preferred plugin is set. Without one,
            // every id and name field below stays null.
            var friendlyName = id != null ? ClientMTRegistry.Instance.GetPluginFriendlyName(id) : null;

            //apply some settings that were in the 8.0 global settings file
            var oldPluginSupportsMemoryStore = false;
            if (id != null)
            {
                var plugin = ClientMTRegistry.Instance.TryParsePluginByPluginID(id);
                if (plugin != null)
                {
                    oldPluginSupportsMemoryStore = plugin.SupportsStoringTranslation;
                }
            }

            // The lookup mode stays PreferredEngineBeforeTM when grid lookup was off. With grid
            // lookup on, Always gives AlwaysNewMTOnly and OnlyIfNoExactMatch gives IfNoExactMatch,
            // while OnlyIfNoGoodMatch and any other value give PreferredEngineBeforeTM.
            var lkLvl = LookupLevels.PreferredEngineBeforeTM;
            if (globalSettings.MTGridLookup)
            {
                switch (globalSettings.MTLookupCondition)
                {
                    case LookupSettings.MTLookupLevelsDeprecated.Always:
                        lkLvl = LookupLevels.AlwaysNewMTOnly;
                        break;
                    case LookupSettings.MTLookupLevelsDeprecated.OnlyIfNoExactMatch:
                        lkLvl = LookupLevels.IfNoExactMatch;
                        break;
                    case LookupSettings.MTLookupLevelsDeprecated.OnlyIfNoGoodMatch:
                        lkLvl = LookupLevels.PreferredEngineBeforeTM;
                        break;
                    default:
                        lkLvl = LookupLevels.PreferredEngineBeforeTM;
                        break;
                }
            }

            // The adaptive permission is PerEveryDocument whatever the old file said. No plugin
            // entries are set here; MigrateIfNeeded appends them to MTSettings afterwards.
            var data = new MTSettingsData
            {
                LookupMode = lkLvl,
                AdaptiveMTPermission = AdaptiveMTPermissions.PerEveryDocument,

                AdaptiveMTPluginId = (oldPluginSupportsMemoryStore) ? id : null,
                AdaptiveMTPluginName = (oldPluginSupportsMemoryStore) ? friendlyName : null,

                PreTranslationPluginId = globalSettings.MTGridLookup ? id : null,
                PreTranslationPluginName = globalSettings.MTGridLookup ? friendlyName : null,

                MatchPatchPluginId = globalSettings.MTGridLookup ? id : null,
                MatchPatchPluginName = globalSettings.MTGridLookup ? friendlyName : null,
            };

            return data;
        }

        /// <summary>
        /// Note: The settings of 8.1+ do not support disabling plugins, but that's OK since this will confuse
        /// the user anyway - marking a plugin as really disabled is not a concept that's intended to exist anymore.
        /// Every plugin is a first class citizen.
        /// </summary>
        private static LookupSettings tryParseLookupSettingsFromGlobalSettings()
        {
            // Returns null only when the old settings file does not exist. In every other case the
            // result comes from the XML deserialization helper.
            var settingsFile = Controls.Application.UserSettings.LookupSettings.ConfigPath;
            if (!File.Exists(settingsFile))
            {
                return null;
            }
            else
            {
                return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<LookupSettings>(settingsFile, true);
            }
        }

        /// <summary>
        /// The shape of the old global settings XML. Its field initializers make grid lookup true
        /// and the disabled-plugin list empty before deserialization fills in the values.
        /// </summary>
        public class LookupSettings
        {
            private MTLookupLevelsDeprecated mtLookupCondition;

            private bool mtGridLookup = true;
            private List<string> mtDisabledPlugins = new List<string>();
            private string mtPreferredPlugin;
            bool mtSendConfirmedSegmentToPreferredPlugin;

            public bool MTGridLookup { get { return mtGridLookup; } set { mtGridLookup = value; } }
            public MTLookupLevelsDeprecated MTLookupCondition { get { return mtLookupCondition; } set { mtLookupCondition = value; } }
            public List<string> MTDisabledPlugins { get { return mtDisabledPlugins; } set { mtDisabledPlugins = value; } }
            public string MTPreferredPlugin { get { return mtPreferredPlugin; } set { mtPreferredPlugin = value; } }
            public bool MTSendConfirmedSegmentToPreferredPlugin { get { return mtSendConfirmedSegmentToPreferredPlugin; } set { mtSendConfirmedSegmentToPreferredPlugin = value; } }

            /// <summary>
            /// getNewLightResDataFromGlobalSettings translates each of these old conditions into a
            /// LookupLevels value.
            /// </summary>
            public enum MTLookupLevelsDeprecated
            {
                Always,
                OnlyIfNoGoodMatch,
                OnlyIfNoExactMatch
            }
        }
    }
}
