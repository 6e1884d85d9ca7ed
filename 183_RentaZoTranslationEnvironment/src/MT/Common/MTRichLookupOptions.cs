/*
 * Lookup options that add an optional read-only map of named string parameters to the language
 * pair and selected plugin id; omitting the map leaves Parameters null.
 */
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    public class MTRichLookupOptions : MTLookupOptionsCommon
    {
        public IReadOnlyDictionary<string, string> Parameters { get; set; }

        public MTRichLookupOptions(LanguagePair languagePair, string selectedPluginId, IReadOnlyDictionary<string, string> parameters = null)
        {
            LanguagePair = languagePair;
            SelectedPluginId = selectedPluginId;
            Parameters = parameters;
        }
    }
}
