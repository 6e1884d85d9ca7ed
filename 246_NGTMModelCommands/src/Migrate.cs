using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Migrates a translation memory to the current database schema.
    /// </summary>
    public class Migrate
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("progressID")]
        public string ProgressID { get; private set; }

        public Migrate(string tmName, string progressID)
        {
            CommandName = "Migrate";
            TranslationMemoryName = tmName;
            ProgressID = progressID;
        }
    }
}
