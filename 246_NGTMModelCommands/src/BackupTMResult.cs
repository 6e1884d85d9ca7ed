using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to BackupTM: LastModified is the backed-up memory's last change, in UTC ticks.
    /// </summary>
    public class BackupTMResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("lastModified")]
            public ulong LastModified { get; private set; }
        }
    }
}
