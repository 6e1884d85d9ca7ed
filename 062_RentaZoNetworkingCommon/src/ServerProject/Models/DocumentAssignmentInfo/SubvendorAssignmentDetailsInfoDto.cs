/*
 * An assignment variant that adds one group header to the base fields.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo
{
    [ProtoContract]
    public class SubvendorAssignmentDetailsInfoDto : DocumentAssignmentInfoDto
    {
        [ProtoMember(1)] public GroupHeaderInfoDto Group;
    }
}
