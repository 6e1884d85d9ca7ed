using System.Collections.Generic;
using Bridarix.Utils;
using System.Text;

namespace RentaZo.Termbase.CSV
{
    /// <summary>
    /// Helper class for converting language codes (en-US, en-GB, azt-Latn-MX, etc.) 
    /// to language names (English, English(UK), Azteco,...) and the other way round.
    /// </summary>
    public static class LanguageMappingHelper
    {
               
        /// <summary>
        /// Converts <paramref name="langCode"/> to its header text.
        /// </summary>
        /// <param name="langCode">The Language codes(en-US, en-GB, azt-Latn-MX,...) which is translated to Language header in CSV file(English, English(UK), Azteco,...)</param>
        /// <returns>A string with the converted language code</returns>
        public static string GetHeaderTextForLangCode(string langCode)
        {
            string header = Language.GetLongName(langCode, "en");
            StringBuilder newHeader = new StringBuilder(header);
            // Parentheses are removed and spaces become underscores, so a name like "English (UK)"
            // becomes "English_UK".
            newHeader.Replace("(", "");
            newHeader.Replace(")", "");
            newHeader.Replace(" ", "_");

            return newHeader.ToString();
        }

        /// <summary>
        /// Creates a dictionary with the header names where "(" and ")" are removed and spaces are replaced by "_", like "English_UK",
        /// and with the language codes themselves. This helps to avoid errors when a Language is mapped manually: it allows both to be mapped. 
        /// </summary>
        /// <param name="langCodes">List of the Language codes(en-US, en-GB, azt-Latn-MX,...) which is translated to Language header in CSV file(English, English(UK), Azteco,...)</param>
        /// <returns>A dictionary where the keys are th header, and the values are the language codes</returns>
        public static Dictionary<string, string> CreateLangMappingDict(IEnumerable<string> langCodes)
        {
            //In case of using StringComparer.OrdinalIgnoreCase, the language codes are the dictionary keys are not case sensitive, but we don't use them as Keys.
            //In case of manual maping, sometimes a language code is added to the dict. And if in the invariant culture gets the same text for a header as an other header or a language code, there is not a problem
            //So, e.g. header "SR" will be handled the same way as the language code "sr", as Serbian language 
            var dic = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

            foreach (var langCode in langCodes)
            {
                //Headers where "(" and ")" are removed and " " is replaced by "_"
                dic.Add(GetHeaderTextForLangCode(langCode), langCode);

                //And the language code 
                if (!dic.ContainsKey(langCode))
                    dic.Add(langCode, langCode);
            }

            return dic;
        }
    }
}
