using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Asks for the progress of the long operation started with the given progress ID.
    /// </summary>
    public class GetProgress
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("progressID")]
        public string ProgressID { get; private set; }

        public GetProgress(string progressID)
        {
            CommandName = "GetProgress";
            ProgressID = progressID;
        }
    }
}
