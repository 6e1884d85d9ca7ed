using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Restores a translation memory from a backup directory.
    /// </summary>
    public class RestoreTM
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("sourceDirectory")]
        public string SourceDirectory { get; private set; }
        [JsonProperty("destinationDirectory")]
        public string DestinationDirectory { get; private set; }
        [JsonProperty("temporaryDirectory")]
        public string TemporaryDirectory { get; private set; }
        [JsonProperty("db")]
        public string DB { get; private set; }

        public RestoreTM(string tmName, string sourceDirectory, string destinationDirectory, string temporaryDirectory, string db)
        {
            CommandName = "RestoreTM";
            TranslationMemoryName = tmName;
            SourceDirectory = sourceDirectory;
            DestinationDirectory = destinationDirectory;
            TemporaryDirectory = temporaryDirectory;
            DB = db;
        }
    }
}
