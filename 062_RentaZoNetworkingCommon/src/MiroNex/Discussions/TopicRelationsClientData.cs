/*
 * Sends relation entries and TopicEntry summaries together as one reply; the two arrays are stored
 * as given, with nothing here linking a relation to a topic.
 */
using RentaZo.Networking.Common.MiroNex.Users;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicRelationsClientData
    {
        [DataMember]
        public readonly RelationEntry[] Relations;

        [DataMember]
        public readonly TopicEntry[] Topics;

        public TopicRelationsClientData(RelationEntry[] relations, TopicEntry[] topics)
        {
            Relations = relations;
            Topics = topics;
        }
    }
}
