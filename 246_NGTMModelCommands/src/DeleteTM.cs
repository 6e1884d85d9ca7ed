using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Deletes the named translation memory with its files.
    /// </summary>
    public class DeleteTM
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }

        public DeleteTM(string tmName)
        {
            CommandName = "DeleteTM";
            TranslationMemoryName = tmName;
        }
    }
}
