/*
 * Maps each AIQE provider enum value to a display name and, where the provider has an endpoint, to
 * a default URL. Both lookups check for the key first and return a fallback instead of throwing
 * when a value has no entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.MT
{
    public static class AIQEProviderManager
    {
        // Supported AIQE providers are listed here.
        public static ReadOnlyDictionary<AIQEProviders, string> AIQEProvidersName => new ReadOnlyDictionary<AIQEProviders, string>(new Dictionary<AIQEProviders, string>
        {
            { AIQEProviders.None, "None" },
            { AIQEProviders.Taus, "TAUS" },
            {AIQEProviders.QuavaFen, "QuavaFen"}
        });

        /// <summary>
        /// None has no entry here, so GetAIQEProvidersDefaultURL returns null for None and for any
        /// unlisted value.
        /// </summary>
        private static readonly Dictionary<AIQEProviders, string> AIQEProvidersURL = new Dictionary<AIQEProviders, string>
        {
            { AIQEProviders.Taus,  "https://api.sandbox.taus.net/2.0/estimate"},
            { AIQEProviders.QuavaFen,  "https://qe.service.console.custom.mt/qe"}
        };

        public static string GetAIQEProvidersDefaultURL(AIQEProviders aIQEProvider)
        {
            return (AIQEProvidersURL.ContainsKey(aIQEProvider))
                 ? AIQEProvidersURL[aIQEProvider] : null;
        }
        
        public static string GetAIQEProviderName(AIQEProviders provider)
        {
            if (AIQEProvidersName.ContainsKey(provider))
            {
                return AIQEProvidersName[provider];
            }
            // An unlisted value, such as an integer cast to the enum, yields an empty string
            // rather than the null returned by the URL lookup.
            return string.Empty;
        }
    }
}
