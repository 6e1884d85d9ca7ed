/*
 * Extends a topic entry with three more values: whether the topic is monitored, the permission
 * held on it and how many discussions are linked to it. The constructor forwards its first twenty
 * arguments unchanged and in order to TopicEntry, and it sets only the last three itself.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicDetails : TopicEntry
    {
        [DataMember]
        public bool IsMonitored { get; private set; }

        [DataMember]
        public DiscussionTopicPermission Permission { get; private set; }

        [DataMember]
        public int NumberOfLinkedDiscussions { get; private set; }

        /// <summary>
        /// The argument list is long and positional. Swapping two arguments of the same type, such
        /// as summary, problem and answer, still compiles but stores the wrong text.
        /// primaryRelationType is nullable, and primaryRelation may be any subclass listed as a
        /// known type on PrimaryRelationReference.
        /// </summary>
        public TopicDetails(
            Guid guid,
            string uniqueId,
            ForumType forumType,
            string forumName,
            Guid forumGuid,
            RelationType? primaryRelationType,
            PrimaryRelationReference primaryRelation,
            string summary,
            string problem,
            string answer,
            TopicStatus status,
            bool isStarred,
            bool isPinned,
            int numberOfComments,
            UserInfo assignedUser,
            DateTime? lastActivity,
            string sourceLangCode,
            string targetLangCode,
            string createdByUsername,
            DateTime creationDate,
            bool isMonitored,
            DiscussionTopicPermission permission,
            int numberOfLinkedDiscussions)
            : base(guid, uniqueId, forumType, forumName, forumGuid, primaryRelationType, primaryRelation, summary, problem, answer, status, isStarred, isPinned, numberOfComments, assignedUser, lastActivity, sourceLangCode, targetLangCode, createdByUsername, creationDate)
        {
            IsMonitored = isMonitored;
            Permission = permission;
            NumberOfLinkedDiscussions = numberOfLinkedDiscussions;
        }
    }
}
