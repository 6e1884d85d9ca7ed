/*
 * Wraps one project GUID as a data contract. The constructor stores it as given, and the field can
 * still be reassigned afterwards.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class DeleteProjectParams
    {
        [DataMember]
        public System.Guid ProjectGuid;

        public DeleteProjectParams(System.Guid projectGuid)
        {
            this.ProjectGuid = projectGuid;
        }
    }
}
