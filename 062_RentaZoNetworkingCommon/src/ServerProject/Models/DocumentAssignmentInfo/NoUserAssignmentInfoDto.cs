/*
 * An assignment variant with no fields beyond the base ones.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo
{
    [ProtoContract]
    public class NoUserAssignmentInfoDto : DocumentAssignmentInfoDto
    {
    }
}
