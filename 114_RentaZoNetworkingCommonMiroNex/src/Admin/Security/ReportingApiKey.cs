/*
 * Pairs a client id with a key string as a serializable contract filled through its setters.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    using JetBrains.Annotations;

    [DataContract]
    public class ReportingApiKey
    {
        [DataMember]
        public string ClientId { get; [UsedImplicitly] set; }

        [DataMember]
        public string Key { get; [UsedImplicitly] set; }
    }
}
