/*
 * Serializable request that names one project by GUID, plus a client date string kept as text.
 * Private setters mean only the constructor or deserialization assigns them.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ExportProjectParams
    {
        [DataMember]
        public Guid ProjectGuid { get; private set; }
        [DataMember]
        public String ClientDateString { get; private set; }
        public ExportProjectParams(Guid projectGuid, String clientDateString)
        {
            ProjectGuid = projectGuid;
            ClientDateString = clientDateString;
        }
    }
}
