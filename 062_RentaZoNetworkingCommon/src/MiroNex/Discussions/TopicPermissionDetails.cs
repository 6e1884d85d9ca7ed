/*
 * One explicit permission entry on a discussion topic: an integer id, the sid, names, domain and
 * description of the user or group it applies to, a UserOrGroup value telling which kind that is,
 * the granted permission and an optional expiry date.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicPermissionDetails
    {
        [DataMember]
        public readonly int Id;

        [DataMember]
        public readonly Guid Sid;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string FullName;

        [DataMember]
        public readonly string Domain;

        [DataMember]
        public readonly string Description;

        [DataMember]
        public readonly UserOrGroup UserOrGroup;

        [DataMember]
        public readonly DiscussionTopicPermission Permission;

        /// <summary>
        /// Nullable, so an entry may carry no expiry; the date is stored as passed, with no check
        /// here.
        /// </summary>
        [DataMember]
        public readonly DateTime? ExpirationDate;

        /// <summary>
        /// All nine values are stored as given; TopicPermissionSettings carries an array of these.
        /// </summary>
        public TopicPermissionDetails(int id, Guid sid, string name, string fullName, string domain, string description, UserOrGroup userOrGroup, DiscussionTopicPermission permission, DateTime? expirationDate)
        {
            Id = id;
            Sid = sid;
            Name = name;
            FullName = fullName;
            Domain = domain;
            Description = description;
            UserOrGroup = userOrGroup;
            Permission = permission;
            ExpirationDate = expirationDate;
        }
    }
}
