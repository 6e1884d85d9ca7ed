using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to GetEntry.
    /// </summary>
    public class GetEntryResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("getResult")]
            public GetEntryResultType GetResult { get; private set; }
            [JsonProperty("entry")]
            public Entry Entry { get; private set; }
        }
    }
}
