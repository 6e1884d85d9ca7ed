using Newtonsoft.Json;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to Migrate.
    /// </summary>
    public class MigrateResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("dbMigrationResult")]
            public DBMigrationResult DBMigrationResult { get; private set; }
        }
    }
}
