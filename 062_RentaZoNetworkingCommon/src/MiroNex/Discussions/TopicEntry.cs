/*
 * Flat, immutable summary of one discussion topic as listed to a client: identity, forum, primary
 * relation, text fields, status, star and pin flags, comment count, assignee, dates, language
 * codes and creator. TopicRelationsClientData carries arrays of it. The constructor stores its
 * twenty arguments in field order without checks.
 */
using RentaZo.Networking.Common.MiroNex.Users;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicEntry
    {
        [DataMember]
        public readonly Guid Guid;

        [DataMember]
        public readonly string UniqueId;

        [DataMember]
        public readonly ForumType ForumType;

        [DataMember]
        public readonly string ForumName;       
        
        [DataMember]
        public readonly Guid ForumGuid;

        /// <summary>
        /// PrimaryRelationType is nullable and PrimaryRelation is a reference, so either can be
        /// null; nothing here ties the two together.
        /// </summary>
        [DataMember]
        public readonly RelationType? PrimaryRelationType;

        [DataMember]
        public readonly PrimaryRelationReference PrimaryRelation;

        [DataMember]
        public readonly string Summary;

        [DataMember]
        public readonly string Problem;

        [DataMember]
        public readonly string Answer;

        [DataMember]
        public readonly TopicStatus Status;

        [DataMember]
        public readonly bool IsStarred;

        [DataMember]
        public readonly bool IsPinned;

        /// <summary>
        /// A count passed in by the caller, not derived from any comment list held here.
        /// </summary>
        [DataMember]
        public readonly int NumberOfComments;

        /// <summary>
        /// A reference, so a topic passed null here has no assignee object.
        /// </summary>
        [DataMember]
        public readonly UserInfo AssignedUser;

        /// <summary>
        /// LastActivity is nullable, so a topic with no recorded activity can carry null, while
        /// CreationDate is a plain DateTime and always has a value.
        /// </summary>
        [DataMember]
        public readonly DateTime? LastActivity;

        /// <summary>
        /// Source and target codes are separate strings here, not a LanguagePair, so they do not
        /// pass through Language.Validate in this class.
        /// </summary>
        [DataMember]
        public readonly string SourceLangCode;

        [DataMember]
        public readonly string TargetLangCode;

        [DataMember]
        public readonly string CreatedByUsername;

        [DataMember]
        public readonly DateTime CreationDate;    

        /// <summary>
        /// Twenty positional arguments with runs of the same type, such as the summary, problem and
        /// answer strings, the starred and pinned bools, and the language code and creator strings,
        /// so swapping neighbours compiles silently; named arguments at call sites avoid that.
        /// </summary>
        public TopicEntry(Guid guid, string uniqueId, ForumType forumType, string forumName, Guid forumGuid, RelationType? primaryRelationType, PrimaryRelationReference primaryRelation, string summary, string problem, string answer, TopicStatus status, bool isStarred, bool isPinned, int numberOfComments, UserInfo assignedUser, DateTime? lastActivity, string sourceLangCode, string targetLangCode, string createdByUsername, DateTime creationDate)
        {
            this.Guid = guid;
            this.UniqueId = uniqueId;
            this.ForumType = forumType;
            this.ForumName = forumName;
            this.ForumGuid = forumGuid;
            this.PrimaryRelationType = primaryRelationType;
            this.PrimaryRelation = primaryRelation;
            this.Summary = summary;
            this.Problem = problem;
            this.Answer = answer;
            this.Status = status;
            this.IsStarred = isStarred;
            this.IsPinned = isPinned;
            this.NumberOfComments = numberOfComments;
            this.AssignedUser = assignedUser;
            this.LastActivity = lastActivity;
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCode = targetLangCode;
            this.CreatedByUsername = createdByUsername;
            this.CreationDate = creationDate;
        }
    }
}
