using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to Lookup: one result for each query, in query order. The hits of a result are the
    /// engine model's types, which come in with the part that reads them.
    /// </summary>
    public class LookupResult
    {
        [JsonProperty("results")]
        public List<Result> Results { get; private set; }

        public class Result
        {
        }
    }
}
