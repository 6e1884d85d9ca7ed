using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Discussions;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentDiscussions
{
    /// <summary>
    /// The discussion topics of one document, with the document's name for display.
    /// </summary>
    [DataContract]
    public class DocumentDiscussionsData
    {
        /// <summary>
        /// May be empty when the document has no topics.
        /// </summary>
        [DataMember]
        public readonly TopicEntry[] Topics;
        [DataMember]
        public readonly Guid DocumentGuid;
        [DataMember]
        public readonly String DocumentName;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topics">Topics of the document.</param>
        /// <param name="documentGuid">GUID of the document.</param>
        /// <param name="documentName">Name of the document.</param>
        public DocumentDiscussionsData(TopicEntry[] topics, Guid documentGuid, String documentName)
        {
            // The array is stored by reference.
            Topics = topics;
            DocumentGuid = documentGuid;
            DocumentName = documentName;
        }
    }
}
