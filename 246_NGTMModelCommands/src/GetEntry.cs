using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Asks for one entry of a translation memory by its legacy ID.
    /// </summary>
    public class GetEntry
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("legacyID")]
        public ulong LegacyID { get; private set; }

        public GetEntry(string tmName, ulong legacyID)
        {
            CommandName = "GetEntry";
            TranslationMemoryName = tmName;
            LegacyID = legacyID;
        }
    }
}
