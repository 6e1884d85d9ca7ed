using System;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.Languages;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// This class contains helpers for mapping language codes to language codes supported
    /// by rentaZo. This means mapping certain language codes that technically are not
    /// 3-letter based into something that can be converted into 3 letter.
    /// </summary>
    public class LanguageCodeMappingHelper
    {
        /// <summary>
        /// We will receive language codes from the WordML file, and possibly also from
        /// the user. As a result, we want to include all reasonable ways of specifying
        /// a language, and try to map them to something that we understand. For example,
        /// we understand simple 2-letter values, such as "en"; then we understand locale
        /// codes such as "en-US", then we understand some 3-letter codes, etc. As a result,
        /// please do not simply call LanguageData.GetIsoCode3LetterFromXXX methods: Call this
        /// method, which will use the best possible variant of codes found in rentaZo.
        /// </summary>
        /// <param name="langCode">
        /// Code received from user or from WordML; can be locale code, can be 2 or 3 letter
        /// code. 
        /// </param>
        /// <returns>
        /// Three-letter code, if can be found, null otherwise.
        /// </returns>
        public static string MapLanguageCodeToExistingIsoCode3Letter(string langCode)
        {
            // A code already known as a three-letter code is returned as given; null input is not
            // checked here, so it reaches LanguageData first.
            if (LanguageData.GetLocaleCodeFromIsoCode3Letter(langCode) != null)
                return langCode; // Value is already found amongst three-letter codes, just return it.

            // Tries are ordered from the plain two-letter lookup to the locale lookups, so an
            // exact two-letter match wins over any locale match.
            string retVal = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(langCode);
            // A regional or script code such as "en-US" is retried as its part before the first
            // hyphen, "en", against the two-letter table.
            if (retVal == null && langCode.Contains("-"))
                retVal = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(langCode.Substring(0, langCode.IndexOf('-')));
            // The full string, hyphens included, goes to the locale lookup only after both
            // two-letter attempts fail.
            if (retVal == null)
                retVal = LanguageData.GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(langCode);
            // Last resort strips everything from the first hyphen and retries the locale lookup,
            // so "xx-YY-Zzzz" is tried as "xx".
            if (retVal == null && langCode.Contains("-"))
                retVal = LanguageData.GetIsoCode3LetterFromLocale_DoNotUseAmbiguous(langCode.Substring(0, langCode.IndexOf('-')));

            // Null when no step matched.
            return retVal;
        }

        /// <summary>
        /// A function that takes a language code that is valid in SDL and maps it to a language
        /// code that is known in the rentaZo language database before the Visual Document update
        /// (September 2017). 
        /// </summary>
        /// <param name="langCode">
        /// SDL language code
        /// </param>
        /// <returns>
        /// Value of type string, could be null.
        /// </returns>
        public static string MapSDLLanguageCodeToExistingIsoCode3Letter(string langCode)
        {
            // The SDL code is first rewritten to a form LanguageData knows, then goes through the
            // same fallback chain as any other code.
            langCode = mapSDLLanguageCodeToExistingIsoCode2Letter(langCode);
            return MapLanguageCodeToExistingIsoCode3Letter(langCode);
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any code not listed here or among the Serbian
        /// variants is returned unchanged, so the generic lookup still sees it.
        /// </summary>
        public static string mapSDLLanguageCodeToExistingIsoCode2Letter(string langCode)
        {
            switch(langCode)
            {
                // Latin Azerbaijani maps to plain "az", while the Cyrillic form keeps its script
                // tag.
                case "az-AZ-Latn":
                    langCode = "az";
                    break;
                case "az-AZ-Cyrl":
                    langCode = "az-Cyrl";
                    break;
                case "en-CB":
                    langCode = "en-029";
                    break;
                case "en-x-bi-SDL":
                    langCode = "bi";
                    break;
                case "en-x-fj-SDL":
                    langCode = "fj";
                    break;
                case "haw-x-sm-SDL":
                    langCode = "sm";
                    break;
                case "haw-x-na-SDL":
                    langCode = "na";
                    break;
                // Bare "ku" is treated as Arabic-script Kurdish here, whereas the WPML mapping
                // sends "ku" to "ku-Latn"; the two mappings differ on purpose per source.
                case "ku":
                case "ku-Arab-IQ":
                    langCode = "ku-Arab";
                    break;
                case "nso-ZA":
                    langCode = "st";
                    break;
                // Bare Tigrinya and the Eritrea variant both map to the Ethiopia locale.
                case "ti":
                case "ti-ER":
                    langCode = "ti-ET";
                    break;
                // All Tamazight script and region variants listed, including the Tifinagh ones,
                // collapse to "tzm-Latn"; "zgh" below maps the same way.
                case "tzm-Latn-MA":
                case "tzm-Tfng":
                case "tzm-Tfng-MA":
                    langCode = "tzm-Latn";
                    break;
                // Both SDL orders put the region before the script; the Latin form is reordered to
                // "uz-Latn-UZ", while the Cyrillic form becomes plain "uz".
                case "uz-UZ-Latn":
                    langCode = "uz-Latn-UZ";
                    break;
                case "uz-UZ-Cyrl":
                    langCode = "uz";
                    break;
                case "x-es-XL":
                    langCode = "es";
                    break;
                case "zgh":
                case "zgh-Tfng":
                case "zgh-Tfng-MA":
                    langCode = "tzm-Latn";
                    break;
                case "zh-x-hmn-SDL":
                    langCode = "hmn";
                    break;
                default:
                    // Only codes not matched above reach the Serbian table, so a code listed in
                    // both places would use the entry above.
                    langCode = mapNewSerbianCulturesToExistingIsoCode2Letter(langCode);
                    break;
            }
            return langCode;
        }

        private static string mapNewSerbianCulturesToExistingIsoCode2Letter(string langCode)
        {
            switch (langCode)
            {
                // Serbian Latin variants map to "sh" and Cyrillic variants to "sr"; Kosovo is
                // grouped with Serbia.
                case "sr-Latn-XK": // SDL says that this is used for Albanian, but for now, we will map it to Serbian, as Albanian is the query language in the SDL document.
                case "sr-Latn-RS":
                case "sr-SP-Latn":
                    return "sh";
                case "sr-Cyrl-XK":
                case "sr-Cyrl-RS":
                case "sr-SP-Cyrl":
                    return "sr";
                case "sr-Latn-ME":
                case "sla-ME":
                    return "cg-Latn";
                case "sr-Cyrl-ME":
                    return "cg-Cyrl";
                case "sr-Latn-BA":
                case "sr-BA-Latn":
                case "bs-BA-Latn":
                // The underscore spelling is kept so a code written that way still matches.
                case "bs-BA_Latn":
                    return "bs-Latn";
                case "sr-Cyrl-BA":
                case "sr-BA-Cyrl":
                case "bs-BA-Cyrl":
                    return "bs-Cyrl";
                default:
                    return langCode;
            }
        }        

        /// <summary>
        /// The result always starts with the code itself; a known code gets " - " and a display
        /// name appended, so an unknown code comes back unchanged, e.g. "om-KE" gives "om-KE -
        /// Oromo (Kenya)".
        /// </summary>
        public static string GetHumanReadableNameForSDLLanguageCode(string langCode)
        {
            var res = new StringBuilder();
            res.Append(langCode);
            switch (langCode)
            {
                case "chr":
                case "chr-Cher":
                case "chr-Cher-US":
                    res.Append(" - Cherokee");
                    break;
                case "ff":
                case "ff-Latn":
                case "ff-Latn-SN":
                case "ff-CM":
                case "ff-GN":
                case "ff-MR":
                case "ff-NG":
                    res.Append(" - Fulah");
                    break;
                case "gn":
                    res.Append(" - Guarani");
                    break;
                case "gn-PY":
                    res.Append(" - Guarani (Paraguay)");
                    break;
                case "haw":
                    res.Append(" - Hawai");
                    break;
                case "haw-US":
                    res.Append(" - Hawai (United States)");
                    break;
                case "nqo":
                    res.Append(" - Nqo");
                    break;
                case "nqo-GN":
                    res.Append(" - Nqo (Guinea)");
                    break;
                case "om":
                    res.Append(" - Oromo");
                    break;
                case "om-ET":
                    res.Append(" - Oromo (Ethiopia)");
                    break;
                case "om-KE":
                    res.Append(" - Oromo (Kenya)");
                    break;
                case "sd":
                case "sd-Arab":
                case "sd-Deva-IN":
                    res.Append(" - Sindhi");
                    break;
                case "sd-Arab-PK":
                    res.Append(" - Sindhi (Pakistan)");
                    break;
                case "sn":
                    res.Append(" - Shona");
                    break;
                case "sn-Latn":
                    res.Append(" - Shona (Latin)");
                    break;
                case "sn-Latn-ZW":
                    res.Append(" - Shona (Latin, Zimbabwe)");
                    break;
                case "ts":
                    res.Append(" - Tsonga");
                    break;
                case "ts-ZA":
                    res.Append(" - Tsonga (South Africa)");
                    break;
                case "tzm-Arab-MA":
                    res.Append(" - Tamazight (Arabic, Morocco)");
                    break;
                // Not sure what these are in reality, but they are not really supported by SDL or rentaZo:
                case "quz-x-ay-SDL":
                    res.Append(" - Aymara");
                    break;
                case "iu-x-ik-SDL":
                    res.Append(" - Inupiaq");
                    break;
                default:
                    break;
            }
            return res.ToString();
        }

        /// <summary>
        /// Same two-step pattern as the SDL mapping: rewrite WPML codes first, then run the common
        /// fallback chain.
        /// </summary>
        public static string MapWPMLLanguageCodeToExistingIsoCode3Letter(string langCode)
        {
            langCode = mapWPMLLanguageCodeToExistingIsoCode2Letter(langCode);
            return MapLanguageCodeToExistingIsoCode3Letter(langCode);
        }

        private static string mapWPMLLanguageCodeToExistingIsoCode2Letter(string langCode)
        {
            switch (langCode)
            {
                // Bare "bs" becomes the Latin Bosnian form, matching the Latin target used by the
                // Serbian table.
                case "bs":
                    langCode = "bs-Latn";
                    break;
                // Simplified and Traditional Chinese script tags are turned into region locales
                // "zh-CN" and "zh-TW".
                case "zh-hans":
                    langCode = "zh-CN";
                    break;
                case "zh-hant":
                    langCode = "zh-TW";
                    break;
                case "ku":
                    langCode = "ku-Latn";
                    break;
                case "qu":      // Acc. to https://www.microsoft.com/resources/msdn/goglobal/default.mspx, this is Quechua,
                    langCode = "quz";
                    break;
                default:
                    break;
            }
            return langCode;
        }

    }
}
