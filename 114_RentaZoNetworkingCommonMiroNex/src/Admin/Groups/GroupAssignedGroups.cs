/*
 * Carries an array of group ids as a serializable payload with a public setter.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupAssignedGroups
    {
        [DataMember]
        public Guid[] AssignedGroupIds { get; set; }
    }
}
