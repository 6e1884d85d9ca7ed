using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to TMEStart: Size is the number of entries in the scope.
    /// </summary>
    public class TMEStartResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("size")]
            public uint Size { get; private set; }
        }
    }
}
