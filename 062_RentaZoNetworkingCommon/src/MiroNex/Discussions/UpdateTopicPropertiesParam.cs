/*
 * Request carrying the editable properties of a discussion topic: summary, problem and answer
 * text, source and target language codes, the assigned user's sid and the status.
 */
using RentaZo.Networking.Common.MiroNex.Users;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class UpdateTopicPropertiesParam
    {
        [DataMember]
        public readonly string Summary;

        [DataMember]
        public readonly string Problem;

        [DataMember]
        public readonly string Answer;

        [DataMember]
        public readonly string SourceLangCode;

        [DataMember]
        public readonly string TargetLangCode;

        /// <summary>
        /// A plain Guid, not nullable, so this field always carries a value, unlike
        /// TopicEntry.AssignedUser, which is a reference that can be null.
        /// </summary>
        [DataMember]
        public readonly Guid AssignedUserSid;

        [DataMember]
        public readonly TopicStatus Status;

        /// <summary>
        /// Five string arguments sit in a row, so a call that swaps two of them still compiles.
        /// </summary>
        public UpdateTopicPropertiesParam(string summary, string problem, string answer, string sourceLangCode,  string targetLangCode, Guid assignedUserSid, TopicStatus status)
        {
            Summary = summary;
            Problem = problem;
            Answer = answer;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            AssignedUserSid = assignedUserSid;
            Status = status;
        }
    }
}
