/*
 * Source and target codes of a one-way glossary, mapped from camel-case JSON names.
 */
using Newtonsoft.Json;


namespace RentaZo.GoogleAdvancedMT.Models
{
    public class LanguagePair
    {
        [JsonProperty("sourceLanguageCode")]
        public string SourceLanguageCode;
        [JsonProperty("targetLanguageCode")]
        public string TargetLanguageCode;
    }
}
