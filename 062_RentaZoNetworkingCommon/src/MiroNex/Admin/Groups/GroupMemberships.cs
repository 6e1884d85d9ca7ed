/*
 * Wraps the member id array that UpdateGroupMembers sends for a group.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System.Runtime.Serialization;
    using System;

    [DataContract]
    public class GroupMemberships
    {
        [DataMember]
        public Guid[] MemberIds;
    }
}
