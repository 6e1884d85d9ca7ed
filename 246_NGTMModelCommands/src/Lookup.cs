using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Looks up segments in a translation memory: one result for each query, in query order.
    /// </summary>
    public class Lookup
    {
        [JsonProperty("name")]
        public string CommandName { get; private set; }
        [JsonProperty("TM")]
        public string TranslationMemoryName { get; private set; }
        [JsonProperty("queries")]
        public List<Query> Queries { get; private set; }
        [JsonProperty("settings")]
        public TMSettings Settings { get; private set; }

        public Lookup(string tmName, List<Query> queries, TMSettings settings)
        {
            CommandName = "Lookup";
            TranslationMemoryName = tmName;
            Queries = queries;
            Settings = settings;
        }

        public class Query
        {
            [JsonProperty("segment")]
            public Segment Segment { get; private set; }
            [JsonProperty("previousSegmentContext")]
            public string PreviousSegmentContext { get; private set; }
            [JsonProperty("followingSegmentContext")]
            public string FollowingSegmentContext { get; private set; }
            [JsonProperty("doubleContext")]
            public string DoubleContext { get; private set; }

            public Query(Segment segment, string previousSegmentContext, string followingSegmentContext, string doubleContext)
            {
                Segment = segment;
                PreviousSegmentContext = previousSegmentContext;
                FollowingSegmentContext = followingSegmentContext;
                DoubleContext = doubleContext;
            }
        }
    }
}
