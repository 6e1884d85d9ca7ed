/*
 * Bundles a source language code, a list of target language codes and a list of MT settings so the
 * server can work out unsupported combinations in one call. Every member is a reference type, so
 * the parameterless constructor leaves all three null.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System.Collections.Generic;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Gets the combinations that are not supported. This task is executed on the server to avoid round-trip network traffic.
        /// </summary>
        public record GetUnsupportedPluginLangCombinationsForMTResource_REQUEST {
            
            public string sourceLangCode { get; init; }
            
            /// <summary>
            /// Init-only guards the property, not the list: items can still be added or removed
            /// through this reference. Record equality also compares the list by reference rather
            /// than by the codes it holds.
            /// </summary>
            public System.Collections.Generic.List<string> targetLangCodes { get; init; }
            
            public System.Collections.Generic.List<RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting> pluginSettings { get; init; }
            
            public GetUnsupportedPluginLangCombinationsForMTResource_REQUEST(string sourceLangCode, System.Collections.Generic.List<string> targetLangCodes, System.Collections.Generic.List<RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting> pluginSettings) {
                this.sourceLangCode = sourceLangCode;
                this.targetLangCodes = targetLangCodes;
                this.pluginSettings = pluginSettings;
            }
            
            public GetUnsupportedPluginLangCombinationsForMTResource_REQUEST() : this(null, null, null) {
            }
            
            /// <summary>
            /// Unpacks in declaration order: source code, then target codes, then plugin settings.
            /// </summary>
            public void Deconstruct(out string sourceLangCode, out System.Collections.Generic.List<string> targetLangCodes, out System.Collections.Generic.List<RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting> pluginSettings) {
                sourceLangCode = this.sourceLangCode;
                targetLangCodes = this.targetLangCodes;
                pluginSettings = this.pluginSettings;
            }
        }
    }
}
