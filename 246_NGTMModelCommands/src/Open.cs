using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Opens the named translation memory.
    /// </summary>
    public class Open
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }

        public Open(string tmName)
        {
            CommandName = "Open";
            TranslationMemoryName = tmName;
        }
    }
}
