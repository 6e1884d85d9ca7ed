/*
 * Holds every value needed to create a discussion topic: where it is placed, its summary, problem
 * and answer texts, its source and target language codes, and the user it is assigned to. The
 * constructor only copies its arguments. No value is checked or defaulted here, so empty strings,
 * nulls and Guid.Empty pass through unchanged.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class CreateTopicParam
    {
        [DataMember]
        public ForumType ForumType { get; private set; }

        /// <summary>
        /// One Guid field serves for either a forum or a relation, and the ForumType sent in the
        /// same message goes with it.
        /// </summary>
        [DataMember]
        public Guid ForumOrRelationGuid { get; private set; }

        [DataMember]
        public string Summary { get; private set; }

        [DataMember]
        public string Problem { get; private set; }

        [DataMember]
        public string Answer { get; private set; }

        [DataMember]
        public string SourceLangCode { get; private set; }

        [DataMember]
        public string TargetLangCode { get; private set; }

        [DataMember]
        public Guid AssignedUserSid { get; private set; }

        public CreateTopicParam(ForumType forumType, Guid forumOrRelationGuid, string summary, string problem, string answer, string sourceLangCode, string targetLangCode, Guid assignedUserSid)
        {
            this.ForumType = forumType;
            this.ForumOrRelationGuid = forumOrRelationGuid;
            this.Summary = summary;
            this.Problem = problem;
            this.Answer = answer;
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCode = targetLangCode;
            this.AssignedUserSid = assignedUserSid;
        }
    }
}
