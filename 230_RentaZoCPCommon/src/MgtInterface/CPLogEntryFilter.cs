using System;
using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// Which log entries to return: null limits are not applied, Severity is the minimum.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public class CPLogEntryFilter
    {
        [DataMember]
        public int? MaxRows { get; set; }
        [DataMember]
        public DateTime? StartTime { get; set; }
        [DataMember]
        public DateTime? EndTime { get; set; }
        [DataMember]
        public CPLogSeverity Severity { get; set; }
        [DataMember]
        public string Connection { get; set; }
        [DataMember]
        public string Project { get; set; }
        [DataMember]
        public string Event { get; set; }
        [DataMember]
        public string Info { get; set; }
    }
}
