using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to AddEntry.
    /// </summary>
    public class AddEntryResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("resultType")]
            public AddEntryResultType ResultType { get; private set; }
            [JsonProperty("resultTypeString")]
            public string ResultTypeString { get; private set; }
            [JsonProperty("legacyCode")]
            public int LegacyCode { get; private set; }
        }
    }
}
