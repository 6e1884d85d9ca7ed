/*
 * Abstract base for every entry in a topic's history. It holds the four values that all entries
 * share: the topic Guid, the event kind, the UTC creation time and the author. Each concrete entry
 * adds its own fields and passes these four to the protected constructor.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    /// <summary>
    /// The KnownType list lets the data contract serializer carry any of these subclasses where a
    /// HistoryEntry is declared. A new subclass left off this list cannot be serialized through the
    /// base type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(TopicCreatedHistoryEntry))]
    [KnownType(typeof(TopicStatusChangedHistoryEntry))]
    [KnownType(typeof(TopicFieldChangedHistoryEntry))]
    [KnownType(typeof(TopicNoteHistoryEntry))]
    [KnownType(typeof(SecondaryRelationHistoryEntry))]
    [KnownType(typeof(PermissionTypeChangedHistoryEntry))]
    [KnownType(typeof(PermissionChangedHistoryEntry))]
    [KnownType(typeof(PermissionExpiryChangedHistoryEntry))]
    [KnownType(typeof(UserPermissionChangedHistoryEntry))]
    public abstract class HistoryEntry
    {
        [DataMember]
        public Guid TopicGuid { get; private set; }

        [DataMember]
        public HistoryEvent Event { get; private set; }

        [DataMember]
        public DateTime CreatedDateUtc { get; private set; }

        [DataMember]
        public UserInfo CreatedByUserInfo { get; private set; }

        protected HistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo)
        {
            TopicGuid = topicGuid;
            Event = @event;
            CreatedDateUtc = createdDateUtc;
            CreatedByUserInfo = createdByUserInfo;
        }
    }
}
