/*
 * Serializable request that names one project to recycle by GUID. Only the constructor or
 * deserialization sets the value.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class RecycleProjectParams
    {
        [DataMember]
        public Guid ProjectGuid { get; private set; }

        public RecycleProjectParams(Guid projectGuid)
        {
            ProjectGuid = projectGuid;
        }
    }
}
