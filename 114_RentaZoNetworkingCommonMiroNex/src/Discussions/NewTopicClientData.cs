/*
 * Carries what a client needs to start a new topic: the forums or primary relations it can be
 * placed in and an array of generic language strings. Both arrays are kept by reference.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class NewTopicClientData
    {
        [DataMember]
        public GenericForumOrPrimaryRelation[] GenericForumOrPrimaryRelations { get; private set; }

        [DataMember]
        public string[] GenericLanguages { get; private set; }

        public NewTopicClientData(GenericForumOrPrimaryRelation[] genericForumOrPrimaryRelations, string[] genericLanguages)
        {
            GenericForumOrPrimaryRelations = genericForumOrPrimaryRelations;
            GenericLanguages = genericLanguages;
        }
    }
}
