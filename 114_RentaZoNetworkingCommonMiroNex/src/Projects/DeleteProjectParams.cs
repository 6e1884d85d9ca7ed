/*
 * Serializable request that identifies one project by GUID. The constructor copies the value into
 * a publicly settable property.
 */
using System;

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DeleteProjectParams
    {
        [DataMember]
        public Guid ProjectGuid { get; set; }

        public DeleteProjectParams(Guid projectGuid)
        {
            ProjectGuid = projectGuid;
        }
    }
}
