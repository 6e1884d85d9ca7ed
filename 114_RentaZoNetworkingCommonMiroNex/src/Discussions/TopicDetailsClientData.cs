/*
 * Gathers into one reply a topic's TopicDetails, the forums or primary relations it may belong to,
 * and the source and target language codes. It also carries the viewer's user name and full name
 * and whether the viewer can update the topic. Every value is set once by the constructor, and the
 * arrays are kept by reference.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TopicDetailsClientData
    {
        [DataMember]
        public TopicDetails TopicDetails { get; private set; }

        [DataMember]
        public GenericForumOrPrimaryRelation[] GenericForumOrPrimaryRelations { get; private set; }

        [DataMember]
        public string[] SourceLanguages { get; private set; }

        [DataMember]
        public string[] TargetLanguages { get; private set; }

        [DataMember]
        public string ViewerUserName { get; private set; }

        [DataMember]
        public string ViewerFullName { get; private set; }

        /// <summary>
        /// Sent as a plain flag. Nothing here derives it from or checks it against the Permission
        /// in TopicDetails.
        /// </summary>
        [DataMember]
        public bool ViewerCanUpdateTopic { get; private set; }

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
