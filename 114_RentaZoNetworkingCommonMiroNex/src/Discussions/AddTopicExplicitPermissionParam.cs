/*
 * Carries the arguments for granting one explicit permission on a discussion topic to a user or
 * group, as a serializable data contract. All four values are set only by the constructor. The
 * private setters still let the data contract serializer fill them when a message is read.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class AddTopicExplicitPermissionParam
    {
        [DataMember]
        public Guid Sid { get; private set; }

        [DataMember]
        public UserOrGroup UserOrGroup { get; private set; }

        [DataMember]
        public DiscussionTopicPermission Permission { get; private set; }

        /// <summary>
        /// Nullable, so a grant can be sent without an expiration date.
        /// </summary>
        [DataMember]
        public DateTime? ExpirationDate { get; private set; }

        public AddTopicExplicitPermissionParam(Guid sid, UserOrGroup userOrGroup, DiscussionTopicPermission permission, DateTime? expirationDate)
        {
            this.Sid = sid;
            this.UserOrGroup = userOrGroup;
            this.Permission = permission;
            this.ExpirationDate = expirationDate;
        }
    }
}
