using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Registers an existing translation memory folder under a name.
    /// </summary>
    public class Register
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("path")]
        public string Path { get; private set; }

        public Register(string tmName, string tmPath)
        {
            CommandName = "Register";
            TranslationMemoryName = tmName;
            Path = tmPath;
        }
    }
}
