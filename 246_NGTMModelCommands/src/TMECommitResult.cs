using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to TMECommit.
    /// </summary>
    public class TMECommitResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("modified")]
            public bool Modified { get; private set; }
        }
    }
}
