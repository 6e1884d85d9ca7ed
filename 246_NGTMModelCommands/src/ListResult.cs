using Newtonsoft.Json;
using System.Collections.Generic;

namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to List: the registered translation memories that matched the pattern.
    /// </summary>
    public class ListResult
    {
        [JsonProperty("result")]
        public ResultObject Result { get; private set; }

        public class ResultObject
        {
            [JsonProperty("list")]
            public List<ResultElement> List { get; private set; }

            /// <summary>
            /// The number of listed memories; no list counts as none.
            /// </summary>
            public int Count => List?.Count ?? 0;

            public class ResultElement
            {
                [JsonProperty("name")]
                public string Name { get; private set; }
                [JsonProperty("location")]
                public string Location { get; private set; }
                [JsonProperty("generatedProperties")]
                public GeneratedPropertiesObject GeneratedProperties { get; private set; }

                /// <summary>
                /// What the engine keeps of a memory by itself; no state read means a memory of the older format.
                /// </summary>
                public class GeneratedPropertiesObject
                {
                    [JsonProperty("dbSchemaState")]
                    public DBSchemaState? DBSchemaState { get; private set; }
                }
            }
        }
    }
}
