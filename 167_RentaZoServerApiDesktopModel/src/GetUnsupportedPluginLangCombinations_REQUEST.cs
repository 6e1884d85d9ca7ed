/*
 * Sends one source language code with a dictionary from string keys to Guid values, so the server
 * can check unsupported language combinations across several MT resources in one request. Unlike
 * the ForMTResource variant, it carries no settings list.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System;
    using System.Collections.Generic;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Gets the combinations that are not supported. This task is executed on the server to avoid round-trip network traffic.
        /// </summary>
        public record GetUnsupportedPluginLangCombinations_REQUEST {
            
            public string sourceLangCode { get; init; }
            
            /// <summary>
            /// Keys are unique strings while values may repeat, so several keys can point at the
            /// same Guid but one key cannot map to two Guids. It is null after the parameterless
            /// constructor.
            /// </summary>
            public System.Collections.Generic.Dictionary<string, System.Guid> mtResourcesWithTargetLangCodes { get; init; }
            
            public GetUnsupportedPluginLangCombinations_REQUEST(string sourceLangCode, System.Collections.Generic.Dictionary<string, System.Guid> mtResourcesWithTargetLangCodes) {
                this.sourceLangCode = sourceLangCode;
                this.mtResourcesWithTargetLangCodes = mtResourcesWithTargetLangCodes;
            }
            
            public GetUnsupportedPluginLangCombinations_REQUEST() : this(null, null) {
            }
            
            public void Deconstruct(out string sourceLangCode, out System.Collections.Generic.Dictionary<string, System.Guid> mtResourcesWithTargetLangCodes) {
                sourceLangCode = this.sourceLangCode;
                mtResourcesWithTargetLangCodes = this.mtResourcesWithTargetLangCodes;
            }
        }
    }
}
