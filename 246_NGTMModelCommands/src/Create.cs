using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Creates a translation memory of the given database type ("rocksdb" or "temp") with its
    /// properties, in the engine's folder or at the given path.
    /// </summary>
    public class Create
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("dbType")]
        public string DBType { get; private set; }
        [JsonProperty("properties")]
        public CoreTMProperties Properties { get; private set; }
        [JsonProperty("path")]
        public string Path { get; private set; }

        public Create(string tmName, string dbType, CoreTMProperties properties, string path = null)
        {
            CommandName = "Create";
            TranslationMemoryName = tmName;
            DBType = dbType;
            Properties = properties;
            Path = path;
        }
    }
}
