using System;
using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// A connection as the management service stores it: which connector it uses and with which
    /// parameters.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public class ConnectionInfo
    {
        [DataMember]
        public Guid ConnectionGuid { get; set; }
        [DataMember]
        public string ConnectorId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public UpdateMethod UpdateMethod { get; set; }
        [DataMember]
        public ConnectionParam[] ConnectionParams { get; set; }
        [DataMember]
        public ContentRules ContentRules { get; set; }
    }
}
