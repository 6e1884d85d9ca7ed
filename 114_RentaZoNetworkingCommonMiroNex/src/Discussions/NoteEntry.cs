/*
 * Describes one note already attached to a topic: the note's own Guid, the topic's Guid, its
 * author, its creation time and its text content.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class NoteEntry
    {
        [DataMember]
        public Guid NoteGuid { get; private set; }

        [DataMember]
        public Guid TopicGuid { get; private set; }

        [DataMember]
        public UserInfo CreatedByUserInfo { get; private set; }

        /// <summary>
        /// Stored as passed, with no conversion to UTC done here.
        /// </summary>
        [DataMember]
        public DateTime CreatedDateUtc { get; private set; }

        [DataMember]
        public string Content { get; private set; }

        public NoteEntry(Guid noteGuid, Guid topicGuid, UserInfo createdByUserInfo, DateTime createdDateUtc, string content)
        {
            NoteGuid = noteGuid;
            TopicGuid = topicGuid;
            CreatedByUserInfo = createdByUserInfo;
            CreatedDateUtc = createdDateUtc;
            Content = content;
        }
    }
}
