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
            [JsonProperty("hits")]
            public List<Hit> Hits { get; private set; }
            [JsonProperty("lscHits")]
            public List<LSCHit> LSCHits { get; private set; }

            /// <summary>
            /// A stored entry that matches a query, with its match rate (percent, 100 or more for an
            /// exact match).
            /// </summary>
            public class Hit : Entry
            {
                [JsonProperty("score")]
                public uint Score { get; private set; }
                [JsonProperty("fragmentHit")]
                public bool FragmentHit { get; private set; }
                [JsonProperty("fragmentRanges")]
                public List<RangeInfo> FragmentRanges { get; private set; }
                [JsonProperty("luToDestTags")]
                public List<int> LuToDestTags { get; private set; }
                [JsonProperty("freckles")]
                public FreckleTypes Freckles { get; private set; }
                [JsonProperty("unambiguity")]
                public UnambiguityCheckResult Unambiguity { get; private set; }

                public Hit(Segment source, Segment target, string previousSegmentContext, string followingSegmentContext, string doubleContext, Dictionary<string, MetaItem> metaMap, ulong? rootID)
                    : base(source, target, previousSegmentContext, followingSegmentContext, doubleContext, metaMap, rootID)
                {
                }

                /// <summary>
                /// Near-exact differences of a hit, one bit each (bit 0 space up to bit 5 tags).
                /// </summary>
                [System.Flags]
                public enum FreckleTypes
                {
                    None = 0,
                    Space = 1,
                    Punctuation = 2,
                    Case = 4,
                    Format = 8,
                    Entity = 16,
                    Tags = 32
                }

                public enum UnambiguityCheckResult
                {
                    Skipped,
                    Passed,
                    NotPassed
                }
            }

            /// <summary>
            /// A fragment of the query that the memory holds a translation for.
            /// </summary>
            public class LSCHit
            {
                [JsonProperty("range")]
                public RangeInfo Range { get; private set; }
                [JsonProperty("hitCount")]
                public int HitCount { get; private set; }
                [JsonProperty("target")]
                public string Target { get; private set; }
            }
        }
    }
}
