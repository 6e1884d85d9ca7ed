using Newtonsoft.Json;
using NGTM.Model;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Commits editing operations in an editing scope.
    /// </summary>
    public class TMECommit
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("scopeHandle")]
        public string ScopeHandle { get; private set; }
        [JsonProperty("operations")]
        public List<TMEOperation> Operations { get; private set; }

        public TMECommit(string tmName, string scopeHandle, List<TMEOperation> operations)
        {
            CommandName = "TMECommit";
            TranslationMemoryName = tmName;
            ScopeHandle = scopeHandle;
            Operations = operations;
        }
    }
}
