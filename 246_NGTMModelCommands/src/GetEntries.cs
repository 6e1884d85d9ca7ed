using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Asks for up to Count entries of a translation memory, starting at legacy ID IDFrom.
    /// </summary>
    public class GetEntries
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("idFrom")]
        public ulong IDFrom { get; private set; }
        [JsonProperty("count")]
        public uint Count { get; private set; }

        public GetEntries(string tmName, ulong idFrom, uint count)
        {
            CommandName = "GetEntries";
            TranslationMemoryName = tmName;
            IDFrom = idFrom;
            Count = count;
        }
    }
}
