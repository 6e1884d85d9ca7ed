using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to GetProperties.
    /// </summary>
    public class GetTMPropertiesResult
    {
        [JsonProperty("result")]
        public TMProperties Result { get; private set; }
    }
}
