/*
 * Adds a DeepL language code to a display-name map and returns the name shown for it.
 */
using System.Collections.Generic;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.DeepLV2MT
{
    internal static class GlossaryLanguages
    {
        public static string AddDeepLLangCode(
            Dictionary<string, string> deepLLangCodeByDisplayName, 
            string deepLLangCode)
        {
            string _3LetterLangCode = DeepLLanguageCodeHelper.ConvertDeepLLangCodeToRentaZo3LetterLangCode(deepLLangCode);
            var lang = new Language(_3LetterLangCode);
            string displayName = lang.DisplayName;
            // When the converted code has no display name, the raw DeepL code is shown instead. A
            // name already in the map keeps the code it was first given.
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = deepLLangCode;
            }
            if (!deepLLangCodeByDisplayName.ContainsKey(displayName))
            {
                deepLLangCodeByDisplayName.Add(displayName, deepLLangCode);
            }
            return displayName;
        }
    }
}
