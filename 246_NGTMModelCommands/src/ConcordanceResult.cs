using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to Concordance: the hits, the proposed translations of the expression and the query's errors.
    /// </summary>
    public class ConcordanceResult
    {
        [JsonProperty("totalResultsNum")]
        public uint TotalResultsNum { get; private set; }
        [JsonProperty("result")]
        public List<ConcordanceItem> Result { get; private set; }
        [JsonProperty("transResult")]
        public List<TransItem> TransResult { get; private set; }
        [JsonProperty("errors")]
        public List<Error> Errors { get; private set; }

        public class TransItem
        {
            [JsonProperty("score")]
            public double Score { get; private set; }
            [JsonProperty("expression")]
            public string Expression { get; private set; }
        }

        public class Error
        {
            [JsonProperty("type")]
            public ErrorTypes Type { get; private set; }
            [JsonProperty("queryPart")]
            public string QueryPart { get; private set; }
        }
    }
}
