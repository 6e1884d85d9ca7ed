/*
 * Converts language codes between three-letter and two-letter ISO forms through LanguageData; null
 * or empty input comes back as an empty string, and a three-letter code with no two-letter match
 * is returned unchanged.
 */
using RentaZo.Languages;

namespace RentaZo.NGTB.Tbx.Internal
{
    internal static class LanguageCodes
    {
        public static string ToTwoLetter(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return lang ?? string.Empty;
            }

            return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(lang) ?? lang;
        }

        public static string ToThreeLetter(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return lang ?? string.Empty;
            }

            return LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(lang);
        }
    }
}
