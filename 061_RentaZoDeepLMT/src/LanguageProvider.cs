/*
 * Answers which languages a DeepL account supports, translating between RentaZo language codes and
 * DeepL codes. Lists are fetched from the DeepL API on first use per auth key and direction.
 * ProcessLanguageResponse turns each list into a map from RentaZo code to DeepL code, which is
 * then cached; a cached empty map causes another fetch on the next call. Source and target caches
 * each have their own lock. Formality flags, shared by all auth keys, are written only under the
 * target lock during a target load, so IsFormalitySupported reports true only after some target
 * list has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.Utils;
using RentaZo.DeepLMT.ApiClient;

namespace RentaZo.DeepLMT
{
    internal class LanguageProvider : ILanguageProvider
    {
        private IDeepLApiClientFactory apiClientFactory;
        private const string ChineseLangCode = "ZH";
        private const string ChineseSimplifiedLangCode = "ZH-HANS";
        private const string ChineseTraditionalLangCode = "ZH-HANT";
        /// <summary>
        /// Consulted before the ISO conversion, so these DeepL codes map to the listed RentaZo
        /// codes instead of whatever three-letter code the helper would give; the lookup ignores
        /// case.
        /// </summary>
        private static readonly Dictionary<string, string> rentaZoScriptVariantByDeepLCode = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "BS", "bos" },
            { "SR", "scc" },
            { "AZ", "aze" }
        };
        /// <summary>
        /// Per auth key (case-insensitive), the map from RentaZo code to DeepL code for source
        /// languages; read and written only under sourceLanguagesSyncObject.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> sourceLanguagesByApiToken;
        private readonly object sourceLanguagesSyncObject;

        private readonly Dictionary<string, Dictionary<string, string>> targetLanguagesByApiToken;
        private readonly object targetLanguagesSyncObject;

        /// <summary>
        /// DeepL target code to formality flag, not separated by auth key, so the latest target
        /// load for any key overwrites the flag for a code; guarded by targetLanguagesSyncObject.
        /// </summary>
        private readonly Dictionary<string, bool> supportedFormalityForTargetLanguages;

        public LanguageProvider(IDeepLApiClientFactory deeplApiClientFactory)
        {
            apiClientFactory = deeplApiClientFactory;
            sourceLanguagesByApiToken = new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            sourceLanguagesSyncObject = new object();
            targetLanguagesByApiToken = new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            targetLanguagesSyncObject = new object();
            supportedFormalityForTargetLanguages = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
        }

        public bool IsFormalitySupported(string deeplTargetLangCode)
        {
            lock (targetLanguagesSyncObject)
            {
                // Codes never recorded, including any from a list not yet loaded, report false.
                return supportedFormalityForTargetLanguages.TryGetValue(deeplTargetLangCode, out var value) && value;
            }
        }

        public bool IsSupportedSourceLanguage(string authKey, string rentazoLangCode)
        {
            // The cache is keyed by RentaZo codes, so the input is reduced to the form stored
            // there first; the key match is case-sensitive because the cached maps use the default
            // string comparer.
            var langCode = GetDeepLSpecificLanguageCode(rentazoLangCode);
            var supportedLanguages = GetSupportedLanguages(authKey, false);
            return supportedLanguages.ContainsKey(langCode);
        }

        public bool IsSupportedTargetLanguage(string authKey, string rentazoLangCode)
        {
            var langCode = GetDeepLSpecificLanguageCode(rentazoLangCode);
            var supportedLanguages = GetSupportedLanguages(authKey, true);
            return supportedLanguages.ContainsKey(langCode);
        }

        public string TryGetDeepLLangCodeForRentaZoCode(string authKey, string rentaZoLangCode, bool isTargetLanguage)
        {
            var supportedLanguages = GetSupportedLanguages(authKey, isTargetLanguage);
            // Exact code first, then its reduced form; when both miss, TryGetValue leaves value
            // null, which is what the caller receives.
            if (!supportedLanguages.TryGetValue(rentaZoLangCode, out string value))
            {
                supportedLanguages.TryGetValue(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(rentaZoLangCode), out value);
            }
            return value;
        }

        private Dictionary<string, string> GetSupportedLanguages(string authKey, bool isTargetLanguage)
        {
            // The fetch runs while this lock is held, so concurrent callers for the same direction
            // wait for it instead of fetching twice.
            lock (isTargetLanguage ? targetLanguagesSyncObject : sourceLanguagesSyncObject)
            {
                var languagesByToken = isTargetLanguage ? targetLanguagesByApiToken : sourceLanguagesByApiToken;
                // An empty cached map counts as missing, so a failed API call, which caches an
                // empty map, is retried on the next request.
                if (!languagesByToken.ContainsKey(authKey) || languagesByToken[authKey].Count == 0)
                {
                    // Try to load languages from DeepL API
                    languagesByToken[authKey] = GetSupportedLanguagesFromDeepL(authKey, isTargetLanguage, isTargetLanguage);
                }
                return languagesByToken[authKey];
            }
        }

        /// <summary>
        /// Blocks on the async client call; an unsuccessful response yields an empty map rather
        /// than an exception.
        /// </summary>
        private Dictionary<string, string> GetSupportedLanguagesFromDeepL(string authKey, bool isTargetLanguage, bool checkFormality)
        {
            // Create a client with the provided auth key
            IDeepLApiClient client = apiClientFactory.Create(authKey);

            // Get languages from DeepL API
            var response = client.GetLanguages(isTargetLanguage).GetAwaiter().GetResult();
            if (!response.IsSuccess)
            {
                return new Dictionary<string, string>();
            }

            return ProcessLanguageResponse(response.Value, checkFormality);
        }

        /// <summary>
        /// The second argument is the checkFormality flag, which also turns on the Chinese regional
        /// mappings. Each DeepL code is taken by the first branch that applies: the script-variant
        /// table, then the ISO conversion, then a ZH prefix.
        /// </summary>
        private Dictionary<string, string> ProcessLanguageResponse(IEnumerable<ApiClient.Models.SupportedLanguage> languages, bool isTargetLanguage)
        {
            var supportedLangs = new Dictionary<string, string>();

            foreach (var language in languages)
            {
                var isoThreeLetterCode = LanguageHelper.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(language.Language);

                if (rentaZoScriptVariantByDeepLCode.TryGetValue(language.Language, out var rentaZoLangCode))
                {
                    AddToSupportedLangs(supportedLangs, rentaZoLangCode, language.Language);
                    if (isTargetLanguage)
                    {
                        supportedFormalityForTargetLanguages[language.Language] = language.SupportsFormality;
                    }
                }
                else if (isoThreeLetterCode != null)
                {
                    AddToSupportedLangs(supportedLangs, isoThreeLetterCode, language.Language);
                    if (isTargetLanguage)
                    {
                        supportedFormalityForTargetLanguages[language.Language] = language.SupportsFormality;
                    }
                }
                else if (language.Language.StartsWith(ChineseLangCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Example for a target entry ZH-HANS: zho_CN and zho_SG map to ZH-HANS, and
                    // zho_HK, zho_MO and zho_TW to ZH-HANT; the later adds below are skipped since
                    // the first value is kept. For a source entry ZH, zho and all five regional
                    // keys map to ZH. Entries taken by this branch record no formality flag.
                    if (isTargetLanguage)
                    {
                        AddToSupportedLangs(supportedLangs, "zho_CN", ChineseSimplifiedLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_SG", ChineseSimplifiedLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_HK", ChineseTraditionalLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_MO", ChineseTraditionalLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_TW", ChineseTraditionalLangCode);
                    }
                    if (language.Language.Equals(ChineseLangCode, StringComparison.InvariantCultureIgnoreCase))
                    {
                        AddToSupportedLangs(supportedLangs, "zho", language.Language);
                    }
                    AddToSupportedLangs(supportedLangs, "zho_HK", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_MO", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_CN", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_SG", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_TW", language.Language);
                }
            }

            // A plain por or eng key is added when only longer keys with that prefix exist, so a
            // lookup reduced to the main code still finds PT or EN.
            if (supportedLangs.Any(l => l.Key.StartsWith("por")) && !supportedLangs.ContainsKey("por"))
            {
                AddToSupportedLangs(supportedLangs, "por", "PT");
            }
            if (supportedLangs.Any(l => l.Key.StartsWith("eng")) && !supportedLangs.ContainsKey("eng"))
            {
                AddToSupportedLangs(supportedLangs, "eng", "EN");
            }

            return supportedLangs;
        }

        /// <summary>
        /// The first value for a key wins and repeats are ignored instead of throwing, so the order
        /// of calls in ProcessLanguageResponse decides each mapping.
        /// </summary>
        private static void AddToSupportedLangs(Dictionary<string, string> supportedLangs, string key, string value)
        {
            if (supportedLangs.ContainsKey(key))
            {
                return;
            }
            supportedLangs.Add(key, value);
        }

        private string GetDeepLSpecificLanguageCode(string langCode)
        {
            // Exact, case-sensitive match: nnb skips the helper's reduction.
            if (langCode.Equals("nnb"))
            {
                return langCode;
            }

            return LanguageHelper.GetMainLangCodeOrFullCodeForChinese(langCode);
        }
    }
}
