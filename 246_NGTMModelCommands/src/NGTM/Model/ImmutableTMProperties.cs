using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// The properties a memory gets at creation and keeps: languages, context kind, identity.
    /// </summary>
    public class ImmutableTMProperties
    {
        [JsonProperty("contextType")]
        public ContextType ContextType { get; private set; }
        [JsonProperty("sourceLanguage")]
        public string SourceLanguage { get; private set; }
        [JsonProperty("targetLanguage")]
        public string TargetLanguage { get; private set; }
        [JsonProperty("reverse")]
        public bool Reverse { get; private set; }
        [JsonProperty("guid")]
        public string Guid { get; private set; }
        [JsonProperty("version")]
        public int? Version { get; private set; }
        [JsonProperty("author")]
        public string Author { get; private set; }
        [JsonProperty("allowMultipleTranslations")]
        public bool? AllowMultipleTranslations { get; private set; }

        public ImmutableTMProperties(ContextType contextType, string sourceLanguage, string targetLanguage, bool reverse, string guid, int? version, string author, bool? allowMultipleTranslations)
        {
            ContextType = contextType;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            Reverse = reverse;
            Guid = guid;
            Version = version;
            Author = author;
            AllowMultipleTranslations = allowMultipleTranslations;
        }
    }
}
