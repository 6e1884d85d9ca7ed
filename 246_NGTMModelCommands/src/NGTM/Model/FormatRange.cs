using Newtonsoft.Json;
using System;

namespace NGTM.Model
{
    /// <summary>
    /// A run of formatted text of a segment, in UTF-8 byte offsets [UTF8Start, UTF8End).
    /// </summary>
    public class FormatRange
    {
        [JsonProperty("start")]
        public int UTF8Start { get; private set; }
        [JsonProperty("end")]
        public int UTF8End { get; private set; }
        [JsonProperty("type")]
        public FormatRangeType Type { get; private set; }

        public FormatRange(int start, int end, FormatRangeType type)
        {
            UTF8Start = start;
            UTF8End = end;
            Type = type;
        }

        [Flags]
        public enum FormatRangeType : byte
        {
            None = 0,
            Bold = 1,
            Italic = 2,
            Underline = 4,
            Superscript = 8,
            Subscript = 16
        }
    }
}
