using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// A memory's properties with what the engine knows of it: size, place, times (UTC ticks).
    /// </summary>
    public class TMProperties
    {
        [JsonProperty("success")]
        public bool Success { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("size")]
        public ulong TranslationMemorySize { get; private set; }
        [JsonProperty("directory")]
        public string Directory { get; private set; }
        [JsonProperty("properties")]
        public CoreTMProperties Properties { get; private set; }
        [JsonProperty("dbSchemaState")]
        public DBSchemaState DBSchemaState { get; private set; }
        [JsonProperty("lastModifiedUTC")]
        public ulong LastModifiedUTC { get; private set; }
        [JsonProperty("lastUsedUTC")]
        public ulong LastUsedUTC { get; private set; }
        [JsonProperty("currentEditorCount")]
        public int CurrentEditorCount { get; private set; }
    }
}
