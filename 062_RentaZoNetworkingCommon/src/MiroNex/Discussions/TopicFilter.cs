/*
 * Saved topic filter that extends the name, guid and built-in flag of TopicFilterNameAndID with
 * search criteria: a keyword, creator and assignee sids held as strings, statuses to show and
 * hide, and two starred options.
 */
using RentaZo.Networking.Common.MiroNex.Configuration;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicFilter : TopicFilterNameAndID
    {
        [DataMember]
        public readonly string Keyword;

        [DataMember]
        public readonly string CreatedByUserSID;

        [DataMember]
        public readonly string AssignedToUserSID;

        /// <summary>
        /// Both status fields are nullable, letting a filter leave either status unset.
        /// </summary>
        [DataMember]
        public readonly TopicStatus? StatusShow;

        [DataMember]
        public readonly TopicStatus? StatusHide;

        [DataMember]
        public readonly bool PriorityForStarred;

        [DataMember]
        public readonly bool ShowOnlyStarredByMe;

        /// <summary>
        /// The first three arguments go to the base constructor, which runs before the remaining
        /// seven are stored.
        /// </summary>
        public TopicFilter(string name, Guid guid, bool isBuiltIn,  string keyword, string createdByUserSID, string assignedToUserSID, TopicStatus? statusShow, TopicStatus? statusHide, bool priorityForStarred, bool showOnlyStarredByMe) : base(name, guid, isBuiltIn)
        {
            Keyword = keyword;
            CreatedByUserSID = createdByUserSID;
            AssignedToUserSID = assignedToUserSID;
            StatusShow = statusShow;
            StatusHide = statusHide;
            PriorityForStarred = priorityForStarred;
            ShowOnlyStarredByMe = showOnlyStarredByMe;
        }
    }
}
