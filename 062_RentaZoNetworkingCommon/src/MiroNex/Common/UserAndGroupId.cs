/*
 * Tags a Guid with whether it names a user or a group, so one list can hold both kinds.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class UserAndGroupId
    {
        [DataMember]
        public UserOrGroup UserOrGroup;

        [DataMember]
        public Guid Id;

        /// <summary>
        /// Leaves UserOrGroup at its zero value and Id at Guid.Empty.
        /// </summary>
        public UserAndGroupId()
        {
        }

        public UserAndGroupId(UserOrGroup userOrGroup, Guid id)
        {
            UserOrGroup = userOrGroup;
            Id = id;
        }
    }

}
