/*
 * Answers whether a host language code is supported by the configured translation service as a
 * source or target, and which service language code it maps to. It fetches the service's language
 * list once per API token and direction. It then builds two lookups from that list, one for the
 * classic model and one for the next-gen model with extra hard-coded languages, and caches both
 * under the token. SetModelType picks which cached lookup the public queries read. Target-language
 * fetches also record per-language formality support, which IsFormalitySupported reads later.
 */
using RentaZo.Addins.Common.Utils;
using RentaZo.DeepLV2MT.ApiClient;
using RentaZo.DeepLV2MT.ApiClient.Models;
using RentaZo.DeepLV2MT.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DeepLV2MT
{
    /// <summary>
    /// See <see cref="https://www.deepl.com/docs-api/translating-text/#languages"/> for language codes and mapping
    /// </summary>
    internal class LanguageProvider : ILanguageProvider
    {
        /// <summary>
        /// Creates one API client per token on each uncached language fetch; no client is kept
        /// between calls.
        /// </summary>
        private IDeepLApiClientFactory deeplApiClientFactory;
        private const string ChineseLangCode = "ZH";
        private const string ChineseSimplifiedLangCode = "ZH-HANS";
        private const string ChineseTraditionalLangCode = "ZH-HANT";

        /// <summary>
        /// Service codes whose host code is a specific variant rather than the generic three-letter
        /// code; lookup ignores case, so "bs" and "BS" both map to "bos".
        /// </summary>
        private static readonly Dictionary<string, string> rentaZoScriptVariantByDeepLCode =
            new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"BS", "bos"},
                {"SR", "scc"},
                {"AZ", "aze"}
            };

        // Maps DeepL codes whose ISO 639-3 form would collide with another code and produce an
        // inaccurate reverse lookup. PRS in particular would otherwise map to 'fas' (Persian) even
        // though the user is selecting DeepL's Dari variant - users would silently get Persian.
        private static readonly Dictionary<string, string> pinnedRentaZoCodeByDeepLCode =
            new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"PRS", "prs"}
            };

        /// <summary>
        /// Each cache maps an API token to an inner lookup from host language code to service
        /// language code, so several tokens can be cached side by side.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> classicSourceLanguagesByApiToken;
        private readonly object classicSourceLanguagesSyncObject;
        private readonly Dictionary<string, Dictionary<string, string>> classicTargetLanguagesByApiToken;
        private readonly object classicTargetLanguagesSyncObject;
        private readonly Dictionary<string, Dictionary<string, string>> nextGenSourceLanguagesByApiToken;
        private readonly object nextGenSourceLanguagesSyncObject;
        private readonly Dictionary<string, Dictionary<string, string>> nextGenTargetLanguagesByApiToken;
        private readonly object nextGenTargetLanguagesSyncObject;

        /// <summary>
        /// Decides which of the two cached lookups GetSupportedLanguages returns; starts as
        /// next-gen until SetModelType is called.
        /// </summary>
        private DeepLMTOptions.ModelType modelType = DeepLMTOptions.ModelType.NextGen;

        /// <summary>
        /// Appended only to the next-gen lookup, never to the classic one, so these languages count
        /// as supported only while the next-gen model is selected; all are flagged as not
        /// supporting formality.
        /// </summary>
        private IEnumerable<SupportedLanguage> missingNextGenOnlySourceLanguages = new List<SupportedLanguage>
        {
            new SupportedLanguage("HE", "Hebrew", false),
            new SupportedLanguage("TH", "Thai", false),
            new SupportedLanguage("VI", "Vietnamese", false),
            new SupportedLanguage("PRS", "Dari", false)
        };

        private IEnumerable<SupportedLanguage> missingNextGenOnlyTargetLanguages = new List<SupportedLanguage>
        {
            new SupportedLanguage("ES-419","Spanish (Latin American)", false),
            new SupportedLanguage("HE", "Hebrew", false),
            new SupportedLanguage("TH", "Thai", false),
            new SupportedLanguage("VI", "Vietnamese", false),
            new SupportedLanguage("PRS", "Dari", false)
        };

        /// <summary>
        /// This indicates if a target language supports formality (e.g. `pt` vs. `pt-BR)
        /// </summary>
        /// Once a particular one is requested from the UI the key stores the value associated
        private readonly Dictionary<string, bool> supportedFormalityForTargetLanguages;

        /// <summary>
        /// Token keys in every cache compare without regard to case, so two spellings of one token
        /// share one entry.
        /// </summary>
        public LanguageProvider(IDeepLApiClientFactory deeplApiClientFactory)
        {
            this.deeplApiClientFactory = deeplApiClientFactory;
            // We are using dictionaries to store the available languages for API calls
            // This was originally done because the validation for language pairs was quite slow as it makes a web request each time
            // There's no need for that from a source-target point of view because we just need to know if the target language is supported - that's how the API works.
            this.classicSourceLanguagesByApiToken =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            this.classicSourceLanguagesSyncObject = new object();
            
            this.classicTargetLanguagesByApiToken =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            this.classicTargetLanguagesSyncObject = new object();
            
            this.nextGenSourceLanguagesByApiToken =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            this.nextGenSourceLanguagesSyncObject = new object();
            
            this.nextGenTargetLanguagesByApiToken =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            this.nextGenTargetLanguagesSyncObject = new object();

            this.supportedFormalityForTargetLanguages =
                new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
        }

        #region public methods

        /// <summary>
        /// Returns false both for codes never seen in a target-language fetch and for codes
        /// recorded as lacking formality, so a false result before any target query is expected.
        /// </summary>
        public bool IsFormalitySupported(string deeplTargetLangCode)
        {
            bool formalitySupportFlag;
            bool hasContains;
            // Uses the next-gen target lock because the formality map is written while
            // GetSupportedLanguages holds that same lock for target fetches.
            lock (nextGenTargetLanguagesSyncObject)
            {
                hasContains = supportedFormalityForTargetLanguages.TryGetValue(deeplTargetLangCode, out formalitySupportFlag);
            }
            return hasContains && formalitySupportFlag;
        }

        /// <summary>
        /// Reduces the host code with GetDeepLSpecificLanguageCode before the lookup and may
        /// trigger a blocking fetch for an uncached token.
        /// </summary>
        public bool IsSupportedSourceLanguage(string authKey, string rentazoLangCode)
        {
            string deeplSpecificCode = this.GetDeepLSpecificLanguageCode(rentazoLangCode);
            var supportedLangs = this.GetSupportedLanguages(authKey, false);
            return supportedLangs.ContainsKey(deeplSpecificCode);
        }

        public bool IsSupportedTargetLanguage(string authKey, string rentazoLangCode)
        {
            string deeplSpecificCode = this.GetDeepLSpecificLanguageCode(rentazoLangCode);
            var supportedLangs = this.GetSupportedLanguages(authKey, true);
            return supportedLangs.ContainsKey(deeplSpecificCode);
        }

        /// <summary>
        /// Tries the full host code first, then its reduced form; returns null when neither is a
        /// key, because the out value of a failed TryGetValue is null for strings.
        /// </summary>
        public string TryGetDeepLLangCodeForRentaZoCode(string authKey, string rentaZoLangCode, bool isTargetLanguage)
        {
            var supportedLangs = GetSupportedLanguages(authKey, isTargetLanguage);

            if (!supportedLangs.TryGetValue(rentaZoLangCode, out var deepLLangCode))
            {
                // For example a regional code not listed as its own key falls back to its main
                // code's entry if that one exists.
                supportedLangs.TryGetValue(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(rentaZoLangCode), out deepLLangCode);
            }

            return deepLLangCode;
        }

        #endregion

        /// <summary>
        /// Lazily fills the classic and next-gen caches for a token in one pass, under a
        /// per-direction lock so concurrent callers fetch only once, then returns the lookup for
        /// the current model.
        /// </summary>
        private Dictionary<string, string> GetSupportedLanguages(string authKey, bool isTargetLanguage)
        {
            var syncObject = isTargetLanguage ? nextGenTargetLanguagesSyncObject : nextGenSourceLanguagesSyncObject;
            lock (syncObject)
            {
                var classicLookup = isTargetLanguage
                    ? this.classicTargetLanguagesByApiToken
                    : this.classicSourceLanguagesByApiToken;
                var nextGenLookup = isTargetLanguage
                    ? this.nextGenTargetLanguagesByApiToken
                    : this.nextGenSourceLanguagesByApiToken;

                // A cached but empty classic lookup is treated as missing, so a failed fetch
                // (which yields an empty list) is retried on the next call instead of being
                // cached.
                if (!classicLookup.ContainsKey(authKey) || classicLookup[authKey].Count == 0)
                {

                    var response = GetSupportedLanguagesFromDeepL(authKey, isTargetLanguage, isTargetLanguage);
                    classicLookup[authKey] = ProcessLanguageResponse(response, isTargetLanguage);
                    // The next-gen lookup reuses the same fetched list plus the hard-coded extras,
                    // so after a failed fetch the next-gen lookup holds only those extras.
                    var nextGenLanguages = AddMissingNextGenLanguages_Hack(response, isTargetLanguage);
                    nextGenLookup[authKey] = ProcessLanguageResponse(nextGenLanguages, isTargetLanguage);
                }

                // Both lookups are already built, so switching the model type needs no refetch.
                if (this.modelType == DeepLMTOptions.ModelType.NextGen)
                {
                    return nextGenLookup[authKey];
                }

                return classicLookup[authKey];
            }
        }

        /// <summary>
        /// Uses LINQ Union, which keeps the fetched languages first, so when a key clashes
        /// AddToSupportedLangs keeps the fetched language's mapping.
        /// </summary>
        private IEnumerable<SupportedLanguage> AddMissingNextGenLanguages_Hack(IEnumerable<SupportedLanguage> deeplSupportedLanguages, bool isTargetLanguage)
        {
            if (isTargetLanguage)
            {
                return deeplSupportedLanguages.Union(this.missingNextGenOnlyTargetLanguages);
            }

            return deeplSupportedLanguages.Union(this.missingNextGenOnlySourceLanguages);
        }

        /// <summary>
        /// Blocks on the asynchronous client call; an unsuccessful response yields an empty list
        /// rather than an exception, which GetSupportedLanguages then treats as not cached.
        /// </summary>
        private IEnumerable<SupportedLanguage> GetSupportedLanguagesFromDeepL(string authKey, bool isTargetLanguage, bool checkFormality)
        {
            var client = this.deeplApiClientFactory.Create(authKey);
            var response = client.GetLanguages(isTargetLanguage).GetAwaiter().GetResult();

            if (!response.IsSuccess)
            {
                return Array.Empty<SupportedLanguage>();
            }

            return response.Value;
        }

        /// <summary>
        /// Turns service languages into a host-code to service-code lookup, choosing the first
        /// matching rule per language: the Latin American Spanish expansion, the script-variant
        /// table, the pinned table, a helper-derived three-letter code, then the Chinese special
        /// case.
        /// </summary>
        private Dictionary<string, string> ProcessLanguageResponse(IEnumerable<SupportedLanguage> languages, bool isTargetLanguage)
        {
            // The inner lookup uses the default case-sensitive comparer, so host codes must match
            // exactly in case.
            var supportedLangs = new Dictionary<string, string>();
            foreach (SupportedLanguage language in languages)
            {
                string iso3 = LanguageHelper.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(language.Language);
                // One service code fans out to every listed Latin American host locale, so each of
                // them resolves to ES-419.
                if (language.Language == "ES-419")
                {
                    // spa-AR
                    AddToSupportedLangs(supportedLangs, "spa-AR", language.Language);
                    // spa-BO
                    AddToSupportedLangs(supportedLangs, "spa-BO", language.Language);
                    // spa-CL
                    AddToSupportedLangs(supportedLangs, "spa-CL", language.Language);
                    // spa-CO
                    AddToSupportedLangs(supportedLangs, "spa-CO", language.Language);
                    // spa-CR
                    AddToSupportedLangs(supportedLangs, "spa-CR", language.Language);
                    // spa-DO
                    AddToSupportedLangs(supportedLangs, "spa-DO", language.Language);
                    // spa-EC
                    AddToSupportedLangs(supportedLangs, "spa-EC", language.Language);
                    // spa-SV
                    AddToSupportedLangs(supportedLangs, "spa-SV", language.Language);
                    // spa-GT
                    AddToSupportedLangs(supportedLangs, "spa-GT", language.Language);
                    // spa-HN
                    AddToSupportedLangs(supportedLangs, "spa-HN", language.Language);
                    // spa-M9
                    AddToSupportedLangs(supportedLangs, "spa-M9", language.Language);
                    // spa-MX
                    AddToSupportedLangs(supportedLangs, "spa-MX", language.Language);
                    // spa-NI
                    AddToSupportedLangs(supportedLangs, "spa-NI", language.Language);
                    // spa-PA
                    AddToSupportedLangs(supportedLangs, "spa-PA", language.Language);
                    // spa-PY
                    AddToSupportedLangs(supportedLangs, "spa-PY", language.Language);
                    // spa-PE
                    AddToSupportedLangs(supportedLangs, "spa-PE", language.Language);
                    // spa-PR
                    AddToSupportedLangs(supportedLangs, "spa-PR", language.Language);
                    // spa-UY
                    AddToSupportedLangs(supportedLangs, "spa-UY", language.Language);
                    // spa-VE
                    AddToSupportedLangs(supportedLangs, "spa-VE", language.Language);
                }
                else if (rentaZoScriptVariantByDeepLCode.TryGetValue(language.Language, out var rentaZoVariant))
                {
                    // Formality is recorded in each branch that maps a single service code, and
                    // only for target lists, because formality applies only to target languages.
                    AddToSupportedLangs(supportedLangs, rentaZoVariant, language.Language);
                    if (isTargetLanguage)
                    {
                        // Keyed by the service code, not the host code, and shared across tokens,
                        // so a later fetch overwrites an earlier value for the same code.
                        this.supportedFormalityForTargetLanguages[language.Language] = language.SupportsFormality;
                    }
                }
                else if (pinnedRentaZoCodeByDeepLCode.TryGetValue(language.Language, out var pinnedRentaZoCode))
                {
                    // Checked before the three-letter derivation so the pinned host code wins over
                    // the derived one.
                    AddToSupportedLangs(supportedLangs, pinnedRentaZoCode, language.Language);
                    if (isTargetLanguage)
                    {
                        this.supportedFormalityForTargetLanguages[language.Language] = language.SupportsFormality;
                    }
                }
                else if (iso3 != null)
                {
                    // Languages for which the helper gives no three-letter code and that are not
                    // Chinese are dropped silently.
                    AddToSupportedLangs(supportedLangs, iso3, language.Language);
                    if (isTargetLanguage)
                    {
                        this.supportedFormalityForTargetLanguages[language.Language] = language.SupportsFormality;
                    }
                }
                else if (language.Language.StartsWith(ChineseLangCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Reached only when the helper gives no three-letter code for a ZH code; for
                    // targets the regional codes are mapped first to the simplified or traditional
                    // script codes, and because the first entry wins, the generic mappings below
                    // do not replace them.
                    if (isTargetLanguage)
                    {
                        AddToSupportedLangs(supportedLangs, "zho_CN", ChineseSimplifiedLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_SG", ChineseSimplifiedLangCode);

                        AddToSupportedLangs(supportedLangs, "zho_HK", ChineseTraditionalLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_MO", ChineseTraditionalLangCode);
                        AddToSupportedLangs(supportedLangs, "zho_TW", ChineseTraditionalLangCode);
                    }
                    // Only the exact generic code gets the plain "zho" key, so ZH-HANS or ZH-HANT
                    // alone never adds it.
                    if (language.Language.Equals(ChineseLangCode, StringComparison.InvariantCultureIgnoreCase))
                    {
                        AddToSupportedLangs(supportedLangs, "zho", language.Language);
                    }
                    // For source lists these map every Chinese region to whichever ZH code came
                    // first in the list.
                    AddToSupportedLangs(supportedLangs, "zho_HK", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_MO", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_CN", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_SG", language.Language);
                    AddToSupportedLangs(supportedLangs, "zho_TW", language.Language);
                }
            }

            //fix variants of Portuguese and English
            if (supportedLangs.Any(l => l.Key.StartsWith("por")) && !supportedLangs.ContainsKey("por"))
            {
                // Adds a plain Portuguese key when only keys beginning with "por" exist, so a
                // reduced main code still finds a match; the English rule below works the same
                // way.
                AddToSupportedLangs(supportedLangs, "por", "PT");
            }

            if (supportedLangs.Any(l => l.Key.StartsWith("eng")) && !supportedLangs.ContainsKey("eng"))
            {
                AddToSupportedLangs(supportedLangs, "eng", "EN");
            }

            return supportedLangs;
        }

        /// <summary>
        /// First entry wins: a key already present keeps its value and no duplicate-key exception
        /// is thrown, which the rule order in ProcessLanguageResponse relies on.
        /// </summary>
        private static void AddToSupportedLangs(Dictionary<string, string> supportedLangs, string key, string value)
        {
            if (supportedLangs.ContainsKey(key))
            {
                return;
            }

            supportedLangs.Add(key, value);
        }

        /// <summary>
        /// Some rentazo language codes are variants of the standard codes, we need to convert them back
        /// </summary>
        private string GetDeepLSpecificLanguageCode(string langCode)
        {
            // This code is passed through unchanged; all other codes go through the helper's
            // main-code reduction, which keeps full Chinese codes.
            if (langCode.Equals("nnb"))
            {
                return langCode;
            }

            return LanguageHelper.GetMainLangCodeOrFullCodeForChinese(langCode);
        }

        /// <summary>
        /// Takes effect on the next query without clearing any cache, and is not guarded by the
        /// locks.
        /// </summary>
        public void SetModelType(DeepLMTOptions.ModelType model)
        {
            this.modelType = model;
        }
    }
}
