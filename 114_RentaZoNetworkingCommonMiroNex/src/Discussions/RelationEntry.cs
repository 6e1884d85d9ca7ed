/*
 * Describes a link to another topic by carrying that topic's Guid, its unique id string, its name
 * and the name of its forum. The names are copied in as strings at construction, so this object
 * does not follow later renames.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class RelationEntry
    {
        [DataMember]
        public Guid RelatedTopicGuid { get; private set; }

        [DataMember]
        public string RelatedTopicUniqueId { get; private set; }

        [DataMember]
        public string RelatedTopicName { get; private set; }

        [DataMember]
        public string RelatedForumName { get; private set; }

        public RelationEntry(Guid relatedTopicGuid, string relatedTopicUniqueId, string relatedTopicName, string relatedForumName)
        {
            RelatedTopicGuid = relatedTopicGuid;
            RelatedTopicUniqueId = relatedTopicUniqueId;
            RelatedTopicName = relatedTopicName;
            RelatedForumName = relatedForumName;
        }
    }
}
