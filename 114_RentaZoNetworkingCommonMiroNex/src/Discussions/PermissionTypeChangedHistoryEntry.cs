/*
 * Records a change of a topic's permission type as an old and a new TopicPermissionType value. The
 * entry can be built directly or from a stored byte blob.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class PermissionTypeChangedHistoryEntry : HistoryEntry
    {
        [DataMember]
        public TopicPermissionType FromValue { get; private set; }

        [DataMember]
        public TopicPermissionType ToValue { get; private set; }

        public PermissionTypeChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, TopicPermissionType fromValue, TopicPermissionType toValue)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            FromValue = fromValue;
            ToValue = toValue;
        }

        /// <summary>
        /// The blob holds two length-prefixed strings, with the old value first. Enum.Parse reads
        /// each one as a member name or a numeric string. The match is case-sensitive, and a string
        /// that matches no member throws ArgumentException. For example, a blob holding the same
        /// name twice gives equal FromValue and ToValue.
        /// </summary>
        public PermissionTypeChangedHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            using (MemoryStream ms = new MemoryStream(historyData))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    FromValue = (TopicPermissionType)Enum.Parse(typeof(TopicPermissionType), br.ReadString());
                    ToValue = (TopicPermissionType)Enum.Parse(typeof(TopicPermissionType), br.ReadString());
                }
            }
        }
    }
}
