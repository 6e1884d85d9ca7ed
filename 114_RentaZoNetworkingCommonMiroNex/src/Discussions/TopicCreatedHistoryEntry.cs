/*
 * Marks the creation of a topic in its history. It adds no fields, so it carries only the topic,
 * event, UTC time and author held by HistoryEntry.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicCreatedHistoryEntry : HistoryEntry
    {
        public TopicCreatedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
        }
    }
}
