using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Unregisters the named translation memory and leaves its files on disk.
    /// </summary>
    public class Detach
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }

        public Detach(string tmName)
        {
            CommandName = "Detach";
            TranslationMemoryName = tmName;
        }
    }
}
