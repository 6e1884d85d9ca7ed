using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Changes a memory's properties: the members left null are kept.
    /// </summary>
    public class SetProperties
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("properties")]
        public CoreTMProperties Properties { get; private set; }

        public SetProperties(string tmName, CoreTMProperties properties)
        {
            CommandName = "SetProperties";
            TranslationMemoryName = tmName;
            Properties = properties;
        }
    }
}
