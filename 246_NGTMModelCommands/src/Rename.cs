using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Renames a translation memory, optionally moving it to a new path.
    /// </summary>
    public class Rename
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("newName")]
        public string NewName { get; private set; }
        [JsonProperty("newPath")]
        public string NewPath { get; private set; }

        public Rename(string tmOldName, string tmNewName, string tmNewPath)
        {
            CommandName = "Rename";
            TranslationMemoryName = tmOldName;
            NewName = tmNewName;
            NewPath = tmNewPath;
        }
    }
}
