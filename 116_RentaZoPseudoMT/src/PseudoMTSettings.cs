/*
 * Holds the plugin's configuration list and fallback configuration name, and prepares the list
 * after loading. Both constructors run setup. It first replaces outdated read-only defaults with
 * the current default configuration. It then rebuilds each configuration's language pairs from the
 * stored parallel code lists, and only then creates ConfigManager, so the manager sees the final
 * list. GetSerializedSettings flattens the pairs back into those lists before the base class
 * serializes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.MTInterfaces;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils;
using System.Linq;

namespace RentaZo.PseudoMT
{
    public class PseudoMTSettingsGeneral
    {
        public string FallbackConfigurationName {
            get {
                return this.fallbackConfigurationName;
            }
            set {
                this.fallbackConfigurationName = value;
                // Each configuration already in the list gets the new name; configurations added
                // later are not updated by this setter.
                foreach(var configuration in this.Configurations) {
                    configuration.SetFallbackConfigurationName(value);
                }
            }
        }
        private string fallbackConfigurationName = "";

        public List<PseudoMTConfiguration> Configurations = new List<PseudoMTConfiguration>();
    }

    public class PseudoMTSettings : PluginSettingsObject<PseudoMTSettingsGeneral>
    {
        public PseudoMTSettings(PluginSettings serializedSettings) : base(serializedSettings) {
            this.setup();
        }

        public PseudoMTSettings(PseudoMTSettingsGeneral generalSettings) : base(generalSettings) {
            this.setup();
        }

        private void setup() {
            this.deployDefaultConfig();
            this.fixLangCodePairsLoad();
            this.ConfigManager = new PseudoMTConfigurationManager(this);
        }

        private void deployDefaultConfig() {
            var defaultConfig = PseudoMTConfiguration.CreateDefaultConfig();
            this.removeDeprecatedDefaultConfigs(defaultConfig);
            // Contains uses Equals, so an equal default kept by the removal step is not added a
            // second time.
            if (!this.GeneralSettings.Configurations.Contains(defaultConfig)) {
                this.GeneralSettings.Configurations.Add(defaultConfig);
            }
        }

        private void removeDeprecatedDefaultConfigs(PseudoMTConfiguration currentDefault) {
            var oldDefaults = new List<PseudoMTConfiguration>();
            foreach(PseudoMTConfiguration configuration in this.GeneralSettings.Configurations) {
                // Any read-only configuration unequal to the current default counts as outdated.
                // Removal waits until after the loop because the list cannot change while it is
                // being enumerated.
                if(configuration.ReadOnly && !configuration.Equals(currentDefault)) {
                    oldDefaults.Add(configuration);
                }
            }
            oldDefaults.ForEach(c => this.GeneralSettings.Configurations.Remove(c));
        }

        #region PluginSettingsObject members

        public override PluginSettings GetSerializedSettings() {
            foreach (var cfg in this.GeneralSettings.Configurations) {
                // Pairs are split into two lists of the same order and length, which
                // fixLangCodePairsLoad zips back together on load.
                cfg.SourceLanguageCodes = cfg.LanguageCodePairs.Select(lcp => lcp.SourceLangCode).ToList();
                cfg.TargetLanguageCodes = cfg.LanguageCodePairs.Select(lcp => lcp.TargetLangCode).ToList();
            }
            return base.GetSerializedSettings();
        }
        #endregion

        private void fixLangCodePairsLoad() {
            foreach (var cfg in this.GeneralSettings.Configurations) {
                // Pairs are appended, not replaced, and TargetLanguageCodes must be at least as
                // long as SourceLanguageCodes. Example: source [en, en] and target [de, fr] give
                // (en,de) and (en,fr).
                for (int i = 0; i < cfg.SourceLanguageCodes.Count; ++i) {
                    cfg.LanguageCodePairs.Add(new LangCodePair(cfg.SourceLanguageCodes[i], cfg.TargetLanguageCodes[i]));
                }
            }
        }

        public PseudoMTConfigurationManager ConfigManager { get; private set; }
    }
}
