/*
 * Records in a topic's history a secondary relation event that names a forum and a topic. The
 * entry can be built from the two names or decoded from a stored byte blob.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Discussions.Enums;
using System.IO;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class SecondaryRelationHistoryEntry : HistoryEntry
    {
        [DataMember]
        public string ForumName { get; private set; }

        [DataMember]
        public string TopicName { get; private set; }

        public SecondaryRelationHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, string forumName, string topicName)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            ForumName = forumName;
            TopicName = topicName;
        }

        /// <summary>
        /// The blob must contain two length-prefixed strings, forum name first and topic name
        /// second, as BinaryReader.ReadString expects. Any bytes after them are ignored. A blob
        /// that ends early throws EndOfStreamException.
        /// </summary>
        public SecondaryRelationHistoryEntry(Guid topicGuid, HistoryEvent @event, DateTime createdDateUtc, UserInfo createdByUserInfo, byte[] historyData)
            : base(topicGuid, @event, createdDateUtc, createdByUserInfo)
        {
            using (MemoryStream ms = new MemoryStream(historyData))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    ForumName = br.ReadString();
                    TopicName = br.ReadString();
                }
            }
        }
    }
}
