/*
 * Builds per-target-language lists of AI quality-estimation providers for a project document.
 * GetSelectedAIQEProviders first uses the provider pairs from project settings, keeping a pair's
 * provider only when it equals the configured provider for that target language and recording None
 * otherwise, and groups them by language through AddProviderToSelectedProviders. When settings
 * yield nothing, it falls back to the document's target languages whose configured provider is not
 * None. IsConfiguredProviderSelected then reports whether any resulting pair lists a real
 * provider.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.TranslationEnvironment.Common.AIQE;

namespace RentaZo.Project
{
    public class AIQEProviderHelper
    {
        /// <summary>
        /// Appends to the list kept under the provider's target language code, creating that list
        /// on first sight; repeated pairs for one language are all kept.
        /// </summary>
        public static void AddProviderToSelectedProviders(Dictionary<string, List<AIQEProviderLanguagePair>> selectedProviders, AIQEProviderLanguagePair provider)
        {
            if(selectedProviders.ContainsKey(provider.TargetLangCode))
            {
                selectedProviders[provider.TargetLangCode].Add(provider);
            }
            else
            {
                selectedProviders.Add(provider.TargetLangCode, new List<AIQEProviderLanguagePair> { provider });
            }
        }

        /// <summary>
        /// Returns true at the first provider other than None in any pair; a null list, an empty
        /// list or lists holding only None give false.
        /// </summary>
        public static bool IsConfiguredProviderSelected(Dictionary<string, AIQEProviders> configuredAIQEProviders, List<SelectedMTLanguageAIQEPair> languageAIQEPairs)
        {
            if(languageAIQEPairs == null)
            {
                return false;
            }

            foreach(SelectedMTLanguageAIQEPair pair in languageAIQEPairs)
            {
                foreach(AIQEProviders provider in pair.AIQEProviderList)
                {
                    if(provider.Equals(AIQEProviders.None) == false)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static List<SelectedMTLanguageAIQEPair> GetSelectedAIQEProviders(ProjectDocumentBase projectDocument, Dictionary<string, AIQEProviders> configuredAIQEProviders, AIQEProviderLanguagePair[] providersFormProjectSettings)
        {
            List<SelectedMTLanguageAIQEPair> aiqeProvidersPerLanguage = null;

            if (providersFormProjectSettings != null)
            {
                Dictionary<string, List<AIQEProviderLanguagePair>> selectedProvidersDictionary = new Dictionary<string, List<AIQEProviderLanguagePair>>();

                foreach (AIQEProviderLanguagePair provider in providersFormProjectSettings)
                {
                    if (configuredAIQEProviders.ContainsKey(provider.TargetLangCode))
                    {
                        // A settings pair counts only if its provider equals the one configured
                        // for its language; a language missing from the configured dictionary also
                        // falls through to None.
                        if (configuredAIQEProviders[provider.TargetLangCode].Equals(provider.Provider))
                        {
                            AddProviderToSelectedProviders(selectedProvidersDictionary, provider);
                            continue;
                        }
                    }

                    // The language still gets an entry, with None, so it stays in the result.
                    // Example: configured {de: X} and settings [(X, de), (Y, fr)] give de: [X] and
                    // fr: [None].
                    AddProviderToSelectedProviders(selectedProvidersDictionary, new AIQEProviderLanguagePair(AIQEProviders.None, provider.TargetLangCode));
                }

                // An empty settings array leaves the dictionary empty, so the result stays null
                // and the fallback below runs, as it does for null settings.
                if (selectedProvidersDictionary.Count > 0)
                {
                    aiqeProvidersPerLanguage = new List<SelectedMTLanguageAIQEPair>();

                    foreach (KeyValuePair<string, List<AIQEProviderLanguagePair>> pair in selectedProvidersDictionary)
                    {
                        List<AIQEProviders> providers = pair.Value.Select(item => item.Provider).ToList();
                        aiqeProvidersPerLanguage.Add(new SelectedMTLanguageAIQEPair(projectDocument.SourceLangCode, pair.Key, providers));
                    }
                }
            }
            
            if(aiqeProvidersPerLanguage == null)
            {
                aiqeProvidersPerLanguage = new List<SelectedMTLanguageAIQEPair>();

                for (int targetLangIndex = 0; targetLangIndex < projectDocument.TargetLangCodes.Count; targetLangIndex++)
                {
                    string targetLang = projectDocument.TargetLangCodes[targetLangIndex];
                    if (configuredAIQEProviders.ContainsKey(targetLang))
                    {
                        if (configuredAIQEProviders[targetLang].Equals(AIQEProviders.None) == false)
                        {
                            // Languages configured with None, or not configured at all, are left
                            // out here, so this path can return an empty list.
                            aiqeProvidersPerLanguage.Add(new SelectedMTLanguageAIQEPair(projectDocument.SourceLangCode, targetLang, configuredAIQEProviders[targetLang]));
                        }
                    }
                }
            }

            return aiqeProvidersPerLanguage;
        }
    }
}
