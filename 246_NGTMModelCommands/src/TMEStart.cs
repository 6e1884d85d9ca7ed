using Newtonsoft.Json;
using NGTM.Model;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Opens an editing scope over a translation memory.
    /// </summary>
    public class TMEStart
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("scopeHandle")]
        public string ScopeHandle { get; private set; }
        [JsonProperty("scope")]
        public TMEScope Scope { get; private set; }

        public TMEStart(string tmName, string scopeHandle, TMEScope scope)
        {
            CommandName = "TMEStart";
            TranslationMemoryName = tmName;
            ScopeHandle = scopeHandle;
            Scope = scope;
        }
    }
}
