using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Imports a translation memory of the legacy format from its directory.
    /// </summary>
    public class LegacyTMImport
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("progressID")]
        public string ProgressID { get; private set; }
        [JsonProperty("directory")]
        public string Directory { get; private set; }

        public LegacyTMImport(string tmName, string progressID, string tmDirectory)
        {
            CommandName = "LegacyTMImport";
            TranslationMemoryName = tmName;
            ProgressID = progressID;
            Directory = tmDirectory;
        }
    }
}
