using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// A range of a segment's text in UTF-8 byte offsets.
    /// </summary>
    public class RangeInfo
    {
        [JsonProperty("start")]
        public int Start { get; private set; }
        [JsonProperty("length")]
        public int Length { get; private set; }

        public RangeInfo(int start, int length)
        {
            Start = start;
            Length = length;
        }
    }
}
