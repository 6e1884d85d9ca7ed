/*
 * Pairs AIQE providers with target language codes for pre-translation and wraps an array of these
 * pairs. Providers has only a getter, so its value is set only by the array constructor. The
 * parameterless constructor leaves it null.
 */
using System;

namespace RentaZo.Common.Project
{
    [Serializable]
    public class PreTransSelectedAIQEProviders
    {
        public const string DBKey = "PreTransSelectedAIQEProviders";

        public PreTransSelectedAIQEProviders()
        {
        }

        public PreTransSelectedAIQEProviders(AIQEProviderLanguagePair[] providers)
        {
            Providers = providers;
        }

        public AIQEProviderLanguagePair[] Providers { get; }
    }

    [Serializable]
    public class AIQEProviderLanguagePair
    {
        public AIQEProviderLanguagePair()
        {
        }

        /// <summary>
        /// Nothing checks the language code, so null or empty values are stored as given.
        /// </summary>
        public AIQEProviderLanguagePair(AIQEProviders provider, string targetLangCode)
        {
            Provider = provider;
            TargetLangCode = targetLangCode;
        }

        public AIQEProviders Provider { get; set; }

        public string TargetLangCode { get; set; }

    }
}
