/*
 * Packages an array of topic entries with an array of generic forums or primary relations into one
 * serializable reply. Both arrays are stored as given, so null or empty arrays pass through.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class ManageTopicsClientData
    {
        [DataMember]
        public TopicEntry[] Topics { get; private set; }

        [DataMember]
        public GenericForumOrPrimaryRelation[] GenericForumOrPrimaryRelations { get; private set; }

        public ManageTopicsClientData(TopicEntry[] topics, GenericForumOrPrimaryRelation[] genericForumOrPrimaryRelations)
        {
            Topics = topics;
            GenericForumOrPrimaryRelations = genericForumOrPrimaryRelations;
        }
    }
}
