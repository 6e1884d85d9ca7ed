/*
 * Maps language codes between DeepL's two-letter form and the host's three-letter form in both
 * directions. Chinese, Bosnian and "prs" are handled by hand first; every other code falls back to
 * LanguageHelper's ISO lookups.
 */
using RentaZo.Addins.Common.Utils;
using System;

namespace RentaZo.DeepLV2MT
{
    public static class DeepLLanguageCodeHelper
    {
        public static string ConvertDeepLLangCodeToRentaZo3LetterLangCode(string langCode)
        {
            if (langCode.Equals("zh"))
                return "zho";
            else if (langCode.Equals("bs", StringComparison.OrdinalIgnoreCase))
                return "bos";
            else if (langCode.Equals("prs", StringComparison.OrdinalIgnoreCase))
                return "prs";
            return LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(langCode);
        }

        public static string ConvertRentaZo3LetterLangCodeToDeepLLangCode(string langCode)
        {
            // Any code starting with "zh", such as a regional Chinese variant, becomes DeepL's
            // single "zh". Bosnian and "prs" are matched on their main language part.
            if (langCode.StartsWith("zh"))
                return "zh";
            if (LanguageHelper.GetMainLangCode(langCode).Equals("bos", StringComparison.OrdinalIgnoreCase))
                return "bs";
            if (LanguageHelper.GetMainLangCode(langCode).Equals("prs", StringComparison.OrdinalIgnoreCase))
                return "prs";
            return LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(langCode);
        }
    }
}
