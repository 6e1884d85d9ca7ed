using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Closes an editing scope.
    /// </summary>
    public class TMEEnd
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("scopeHandle")]
        public string ScopeHandle { get; private set; }

        public TMEEnd(string tmName, string scopeHandle)
        {
            CommandName = "TMEEnd";
            TranslationMemoryName = tmName;
            ScopeHandle = scopeHandle;
        }
    }
}
