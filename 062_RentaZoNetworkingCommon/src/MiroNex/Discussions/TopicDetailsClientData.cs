/*
 * Gathers what a client needs to show one discussion topic: the TopicDetails, its generic forum or
 * primary relations, the source and target language code lists, and facts about the viewer, namely
 * user name, full name and whether they may update the topic.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicDetailsClientData
    {
        [DataMember]
        public readonly TopicDetails TopicDetails;

        [DataMember]
        public readonly GenericForumOrPrimaryRelation[] GenericForumOrPrimaryRelations;

        [DataMember]
        public readonly string[] SourceLanguages;

        [DataMember]
        public readonly string[] TargetLanguages;

        [DataMember]
        public readonly string ViewerUserName;

        [DataMember]
        public readonly string ViewerFullName;

        [DataMember]
        public readonly bool ViewerCanUpdateTopic;

        /// <summary>
        /// All seven arguments are stored unchanged; the arrays are kept by reference, and readonly
        /// fixes only the reference, so changing a passed array later shows through these fields.
        /// </summary>
        public TopicDetailsClientData(TopicDetails topicDetails, GenericForumOrPrimaryRelation[] genericForumOrPrimaryRelations, string[] sourceLanguages, string[] targetLanguages, string viewerUserName, string viewerFullName, bool viewerCanUpdateTopic)
        {
            this.TopicDetails = topicDetails;
            GenericForumOrPrimaryRelations = genericForumOrPrimaryRelations;
            SourceLanguages = sourceLanguages;
            TargetLanguages = targetLanguages;
            ViewerUserName = viewerUserName;
            ViewerFullName = viewerFullName;
            ViewerCanUpdateTopic = viewerCanUpdateTopic;
        }
    }
}
