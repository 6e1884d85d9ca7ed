/*
 * Wraps an array of member ids in a serializable contract with a public setter.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupMemberships
    {
        [DataMember]
        public Guid[] MemberIds { get; set; }
    }
}
