using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Replaces the entry with the same RootID in a translation memory.
    /// </summary>
    public class UpdateEntry
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("entry")]
        public Entry Entry { get; private set; }

        public UpdateEntry(string tmName, Entry entry)
        {
            CommandName = "UpdateEntry";
            TranslationMemoryName = tmName;
            Entry = entry;
        }
    }
}
