using System;
using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// One entry of the server's event log.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public class CPLogEntry
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime TimeStamp { get; set; }
        [DataMember]
        public string Connection { get; set; }
        [DataMember]
        public string Project { get; set; }
        [DataMember]
        public CPLogSeverity Severity { get; set; }
        [DataMember]
        public string Event { get; set; }
        [DataMember]
        public string Info { get; set; }
    }
}
