using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Sets the folder where the engine keeps its translation memories.
    /// </summary>
    public class SetConfig
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("tmsLocation")]
        public string TMsLocation { get; private set; }

        public SetConfig(string tmsLocation)
        {
            CommandName = "SetConfig";
            TMsLocation = tmsLocation;
        }
    }
}
