using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Limits on the translations a concordance proposes for the searched expression.
    /// </summary>
    public class ConcTransSettings
    {
        [JsonProperty("absScoreLimit")]
        public byte AbsScoreLimit { get; set; }
        [JsonProperty("relScoreLimit")]
        public byte RelScoreLimit { get; set; }
        [JsonProperty("topScoreCount")]
        public ushort TopScoreCount { get; set; }
    }
}
