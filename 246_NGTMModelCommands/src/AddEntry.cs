using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Adds an entry to a translation memory; in import mode the engine does not keep undo data.
    /// </summary>
    public class AddEntry
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("entry")]
        public Entry Entry { get; private set; }
        [JsonProperty("importMode")]
        public bool IsImportMode { get; private set; }

        public AddEntry(string tmName, Entry entry, bool isImportMode)
        {
            CommandName = "AddEntry";
            TranslationMemoryName = tmName;
            Entry = entry;
            IsImportMode = isImportMode;
        }
    }
}
