using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// A translated range of a segment's text in UTF-8 byte offsets, with its score.
    /// </summary>
    public class TransRangeInfo : RangeInfo
    {
        [JsonProperty("score")]
        public double Score { get; private set; }

        public TransRangeInfo(int start, int length, double score) : base(start, length)
        {
            Score = score;
        }
    }
}
