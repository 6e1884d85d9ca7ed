using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Backs up a translation memory into a directory.
    /// </summary>
    public class BackupTM
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("destinationDirectory")]
        public string DestinationDirectory { get; private set; }

        public BackupTM(string tmName, string destinationDirectory)
        {
            CommandName = "BackupTM";
            TranslationMemoryName = tmName;
            DestinationDirectory = destinationDirectory;
        }
    }
}
