/*
 * Orders the supported GUI language codes: "en" comes first when present, then the other codes
 * sorted by display name rather than by code. RentaZoResourceManager's static constructor passes
 * in its code-to-name dictionary and appends the result to its language list.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;

namespace RentaZo.Common.Resources
{
    internal interface ISupportedGuiLanguagesManager
    {
        IEnumerable<string> LanguageCodesByGuiOrder(Dictionary<string, string> data);
    }

    internal class SupportedGuiLanguagesManager : ISupportedGuiLanguagesManager
    {
        public IEnumerable<string> LanguageCodesByGuiOrder(Dictionary<string, string> data)
        {
            var result = new List<string>();

            if (data.ContainsKey("en"))
            {
                result.Add("en");
            }

            // Example: with en=English, hu=Magyar and de=Deutsch, the result is en, de, hu.
            var customOrderLanguages = data
                .Where(kvp => kvp.Key != "en")
                .OrderBy(kvp => kvp.Value)
                .Select(kvp => kvp.Key).ToArray();

            result.AddRange(customOrderLanguages);

            return result;
        }
    }
}
