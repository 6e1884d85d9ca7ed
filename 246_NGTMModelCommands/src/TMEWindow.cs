using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Asks for the entries at the given indexes of an open editing scope.
    /// </summary>
    public class TMEWindow
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("scopeHandle")]
        public string ScopeHandle { get; private set; }
        [JsonProperty("scopeIndexList")]
        public List<int> ScopeIndexList { get; private set; }

        public TMEWindow(string tmName, string scopeHandle, List<int> scopeIndexList)
        {
            CommandName = "TMEWindow";
            TranslationMemoryName = tmName;
            ScopeHandle = scopeHandle;
            ScopeIndexList = scopeIndexList;
        }
    }
}
