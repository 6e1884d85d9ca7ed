/*
 * Pairs an address string with a ReportingApiKey; no constructor sets them, so both are filled
 * through their setters.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    using JetBrains.Annotations;

    [DataContract]
    public class ReportingApiAccessDetails
    {
        [DataMember]
        public string Address { get; [UsedImplicitly] set; }

        [DataMember]
        public ReportingApiKey ApiKey { get; [UsedImplicitly] set; }
    }
}
