using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// One concordance hit: the entry, the matched ranges of its searched side and of its translation.
    /// </summary>
    public class ConcordanceItem
    {
        [JsonProperty("entry")]
        public Entry EntryHit { get; private set; }
        [JsonProperty("textRanges")]
        public List<RangeInfo> TextRanges { get; private set; }
        [JsonProperty("transRanges")]
        public List<TransRangeInfo> TransRanges { get; private set; }
    }
}
