/*
 * One glossary entry from the listing JSON. GlossaryLoader reads languagePair when present,
 * otherwise languageCodesSet, and never reads displayName.
 */
using Newtonsoft.Json;

namespace RentaZo.GoogleAdvancedMT.Models
{
    public class GlossaryResponse
    {
        [JsonProperty("name")]
        public string Name;
        [JsonProperty("languagePair")]
        public LanguagePair LanguagePair;
        [JsonProperty("languageCodesSet")]
        public LanguageCodes LanguageCodesSet;
        [JsonProperty("displayName")]
        public string DisplayName;
    }
}
