/*
 * An assignment variant that adds one user header to the base fields.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo
{
    [ProtoContract]
    public class SingleUserRoleAssignmentDetailsInfoDto : DocumentAssignmentInfoDto
    {
        [ProtoMember(1)] public UserHeaderInfoDto User;
    }
}
