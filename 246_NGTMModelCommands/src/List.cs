using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Lists the registered translation memories whose names match the pattern (all when null).
    /// </summary>
    public class List
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("pattern")]
        public string Pattern { get; private set; }

        public List(string pattern)
        {
            CommandName = "List";
            Pattern = pattern;
        }
    }
}
