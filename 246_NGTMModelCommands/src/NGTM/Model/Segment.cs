using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model
{
    /// <summary>
    /// A segment as the engine stores it: plain text in which each tag stands as one Tag.Placeholder
    /// character (the N-th placeholder is Tags[N]), with its formatting as UTF-8 ranges.
    /// </summary>
    public class Segment
    {
        [JsonProperty("tags")]
        public List<Tag> Tags { get; private set; }
        [JsonProperty("formatRanges")]
        public List<FormatRange> FormatRanges { get; private set; }
        [JsonProperty("text")]
        public string Text { get; private set; }

        public Segment(List<Tag> tags, List<FormatRange> formatRanges, string text)
        {
            Tags = tags;
            FormatRanges = formatRanges;
            Text = text;
        }
    }
}
