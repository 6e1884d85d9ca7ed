/*
 * Protobuf-net enum marking an account as a user (0) or a group (1).
 */
using RentaZo.Security;
using ProtoBuf;

namespace RentaZo.Networking.Common.Security.Models
{
    [ProtoContract]
    public enum UserOrGroupDto
    {
        [ProtoEnum]User,
        [ProtoEnum]Group
    }
}
