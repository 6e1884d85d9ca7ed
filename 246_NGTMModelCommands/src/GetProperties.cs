using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Asks for the properties of the named translation memory.
    /// </summary>
    public class GetProperties
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }

        public GetProperties(string tmName)
        {
            CommandName = "GetProperties";
            TranslationMemoryName = tmName;
        }
    }
}
