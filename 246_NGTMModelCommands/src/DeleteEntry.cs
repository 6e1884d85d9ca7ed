using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Deletes the entry with the given legacy ID from a translation memory.
    /// </summary>
    public class DeleteEntry
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("legacyID")]
        public ulong LegacyID { get; private set; }
        [JsonProperty("byLegacyID")]
        public bool ByLegacyID { get; private set; }

        public DeleteEntry(string tmName, ulong legacyID, bool byLegacyID)
        {
            CommandName = "DeleteEntry";
            TranslationMemoryName = tmName;
            LegacyID = legacyID;
            ByLegacyID = byLegacyID;
        }
    }
}
