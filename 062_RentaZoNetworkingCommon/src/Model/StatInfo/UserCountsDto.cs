/*
 * Wraps the list of per-user counts; an empty list reads back as null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class UserCountsDto
    {
        [ProtoMember(1)]
        public List<UserCountInfoDto> UserCounts { get; set; }
    }
}
