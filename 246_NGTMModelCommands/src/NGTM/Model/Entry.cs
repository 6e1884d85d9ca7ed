using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// A translation unit of a memory: source and target segments, their context and metadata.
    /// RootID is the entry's key (null for a new entry).
    /// </summary>
    public class Entry
    {
        [JsonProperty("source")]
        public Segment Source { get; private set; }
        [JsonProperty("target")]
        public Segment Target { get; private set; }
        [JsonProperty("previousSegmentContext")]
        public string PreviousSegmentContext { get; private set; }
        [JsonProperty("followingSegmentContext")]
        public string FollowingSegmentContext { get; private set; }
        [JsonProperty("doubleContext")]
        public string DoubleContext { get; private set; }
        [JsonProperty("metaMap")]
        public Dictionary<string, MetaItem> MetaMap { get; private set; }
        [JsonProperty("rootID")]
        public ulong? RootID { get; private set; }

        public Entry(Segment source, Segment target, string previousSegmentContext, string followingSegmentContext, string doubleContext, Dictionary<string, MetaItem> metaMap, ulong? rootID)
        {
            Source = source;
            Target = target;
            PreviousSegmentContext = previousSegmentContext;
            FollowingSegmentContext = followingSegmentContext;
            DoubleContext = doubleContext;
            MetaMap = metaMap;
            RootID = rootID;
        }
    }
}
