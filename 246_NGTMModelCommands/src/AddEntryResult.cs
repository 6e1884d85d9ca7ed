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

        /// <summary>Whether the outcome is one of the Error values.</summary>
        public bool IsError => Result != null && Result.ResultType >= AddEntryResultType.ErrorUnknown;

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
