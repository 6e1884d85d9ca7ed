/*
 * Adds a user name, an assignment role, and confirmed and locked counts to the base counts; it is
 * sent as subtype field 101 of CountInfoBaseDto, so its tags 1 to 5 don't collide.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class UserCountInfoDto : CountInfoBaseDto
    {
        [ProtoMember(1)]
        public string UserName { get; set; }

        [ProtoMember(2)]
        public ushort DocumentAssignmentRole { get; set; }

        [ProtoMember(3)]
        public int ConfirmedSegmentCount { get; set; }

        [ProtoMember(4)]
        public CountInfoBaseDto LockedSegmentCounts { get; set; }

        [ProtoMember(5)]
        public int LockedConfirmedSegmentCount { get; set; }
    }
}
