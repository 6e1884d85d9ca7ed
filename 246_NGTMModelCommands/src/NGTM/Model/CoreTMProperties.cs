using Newtonsoft.Json;

namespace NGTM.Model
{
    /// <summary>
    /// A memory's properties, as sent with Create and SetProperties and read back with GetProperties.
    /// </summary>
    public class CoreTMProperties
    {
        [JsonProperty("immutableProperties")]
        public ImmutableTMProperties ImmutableProperties { get; private set; }
        [JsonProperty("mutableProperties")]
        public MutableTMProperties MutableProperties { get; private set; }

        public CoreTMProperties(ImmutableTMProperties immutableProperties, MutableTMProperties mutableProperties)
        {
            ImmutableProperties = immutableProperties;
            MutableProperties = mutableProperties;
        }
    }
}
