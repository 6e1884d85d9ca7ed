/*
 * Finds which configured engine can serve a source and target language pair. Both requested codes
 * are converted with LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter, and each engine's codes
 * pass through the mapping table first. The two sides are then compared without regard to case. If
 * no engine matches exactly, the search is repeated with each requested code reduced by
 * GetMainLangCode. IsLanguagePairSupported and GetMatchingEngineIdForSrcAndTrgLanguages share this
 * search, so both always agree on the engine chosen.
 */
using RentaZo.Addins.Common.Utils;
using RentaZo.Tortalia.src.Models;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;

namespace DraviRio
{
    static class TortaliaMTLanguageHelper
    {
        // Tortalia language codes coming in 2-letter codes
        private static readonly Dictionary<string, string> TortaliaRentaZoLanguageMappings = new Dictionary<string, string>
        {
            {"en-cb", "en-029"},
            {"es-xl", "x-es-XL"},
            {"bs", "bs-Latn"},
            {"es-hm", "es-hn"},
            {"ff", "ff-Latn-SN"},
            {"ha", "ha-Latn"},
            {"ku", "ku-Latn"},
            {"oc", "oc-FR"},
            {"om", "om-ET"},
            {"pa-in", "pa"},
            {"qu", "quz-BO"},
            {"tg", "tg-Cyrl"},
            {"tg-tj", "tg-Cyrl"},
            {"ti", "ti-ET"},
            {"tn", "tn-BW"},
            {"uz", "uz-Latn-UZ"},
            {"uz-uz", "uz-Latn-UZ"},
            {"wo", "wo-SN"},
        };

        /// <summary>
        /// Codes that are not keys come back unchanged, so only the codes listed in the table are
        /// rewritten.
        /// </summary>
        private static string GetMq2LetteFromTortalia2LetterLangCode(string tortaliaLanguageCode)
        {
            if (!TortaliaRentaZoLanguageMappings.ContainsKey(tortaliaLanguageCode))
            {
                return tortaliaLanguageCode;
            }
            return TortaliaRentaZoLanguageMappings[tortaliaLanguageCode];
        }

        internal static bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            // Options are rebuilt from the plugin settings on every call, so the engine list
            // always reflects the current settings.
            TortaliaMTOptions options = new TortaliaMTOptions(args.PluginSettings);

            // search engines for something which matches the language pair
            EngineModel match = GetMatchingEngineForLanguagePair(args.SourceLangCode, args.TargetLangCode, options.GeneralSettings.Engines);
            bool pairOk = match != null;

            // The -1 in the log stands for a missing settings object or engine list.
            Log.WriteInfo($"Tortalia IsLanguagePairSupported: src={args.SourceLangCode} trg={args.TargetLangCode} configuredEngines={options.GeneralSettings?.Engines?.Count ?? -1} result={pairOk}");

            return pairOk;
        }

        private static EngineModel GetMatchingEngineForLanguagePair(string srcLangCode, string trgLangCode, List<EngineModel> engines)
        {
            EngineModel match = null;
            string mq2LetterSourceLang = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLangCode);
            string mq2LetterTargetLang = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(trgLangCode);
            // Picks the first engine in list order whose mapped codes match. For example, an
            // engine "en-cb" maps to "en-029" and matches a request that converts to "en-029".
            match = engines.FirstOrDefault(x =>
                GetMq2LetteFromTortalia2LetterLangCode(x.SourceLanguage).Equals(mq2LetterSourceLang, StringComparison.OrdinalIgnoreCase) &&
                GetMq2LetteFromTortalia2LetterLangCode(x.TargetLanguage).Equals(mq2LetterTargetLang, StringComparison.OrdinalIgnoreCase));

            if (match != null)
                return match;

            // This second pass only runs when the exact pair found nothing. If it also fails, null
            // is returned.
            string mqSource2LetterMajor = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(LanguageHelper.GetMainLangCode(srcLangCode));
            string mqTarget2LetterMajor = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(LanguageHelper.GetMainLangCode(trgLangCode));
            return engines.FirstOrDefault(x =>
                GetMq2LetteFromTortalia2LetterLangCode(x.SourceLanguage).Equals(mqSource2LetterMajor, StringComparison.OrdinalIgnoreCase) &&
                GetMq2LetteFromTortalia2LetterLangCode(x.TargetLanguage).Equals(mqTarget2LetterMajor, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Unlike IsLanguagePairSupported, a failed search raises an Exception here instead of
        /// returning a value.
        /// </summary>
        internal static int GetMatchingEngineIdForSrcAndTrgLanguages(string srcLangCode, string trgLangCode, List<EngineModel> engines)
        {
            var match = GetMatchingEngineForLanguagePair(srcLangCode, trgLangCode, engines);

            if (match == null)
            {
                throw new Exception("No matching engine found!");
            }
            return match.Id;
        }
    }
}
