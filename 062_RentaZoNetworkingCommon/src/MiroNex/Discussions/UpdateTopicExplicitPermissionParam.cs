/*
 * Request to change one existing explicit topic permission, picked by an integer id, to a new
 * permission value and an optional expiry date; a null date is carried as null, and nothing here
 * validates the id.
 */
using RentaZo.Networking.Common.MiroNex.Users;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class UpdateTopicExplicitPermissionParam
    {
        [DataMember]
        public readonly int PermissionId;

        [DataMember]
        public readonly DiscussionTopicPermission Permission;

        [DataMember]
        public readonly DateTime? ExpirationDate;

        public UpdateTopicExplicitPermissionParam(int permissionId, DiscussionTopicPermission permission, DateTime? expirationDate)
        {
            PermissionId = permissionId;
            Permission = permission;
            ExpirationDate = expirationDate;
        }
    }
}
