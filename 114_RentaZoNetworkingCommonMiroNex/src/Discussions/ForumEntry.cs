/*
 * Describes one forum as sent to a client: its Guid, name, topic count, forum type and time of
 * last activity, all fixed at construction.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class ForumEntry
    {
        [DataMember]
        public Guid Guid { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public int TopicCount { get; private set; }

        [DataMember]
        public ForumType Type { get; private set; }

        /// <summary>
        /// Nullable, so a forum can be sent with no last activity time. TopicCount is stored as
        /// given, with no check against negative values.
        /// </summary>
        [DataMember]
        public DateTime? LastActivity { get; private set; }

        public ForumEntry(Guid guid, string name, int topicCount, ForumType type, DateTime? lastActivity)
        {
            this.Guid = guid;
            this.Name = name;
            this.TopicCount = topicCount;
            this.Type = type;
            this.LastActivity = lastActivity;
        }
    }
}
