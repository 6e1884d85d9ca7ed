/*
 * Bundles the discussion topics of one document with that document's Guid and name. All three
 * members are serialized and are set only through the constructor.
 */
using RentaZo.Networking.Common.MiroNex.Discussions;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.DocumentDiscussions
{
    /// <summary>
    /// Discussions found in a document. Includes document guid and name.
    /// </summary>
    [DataContract]
    public class DocumentDiscussionsData
    {
        [DataMember]
        public TopicEntry[] Topics { get; private set; }
        [DataMember]
        public Guid DocumentGuid { get; private set; }
        [DataMember]
        public string DocumentName { get; private set; }

        /// <summary>
        /// Topics keeps the passed array reference, so later changes to that array show through
        /// here.
        /// </summary>
        public DocumentDiscussionsData(TopicEntry[] topics, Guid documentGuid, string documentName)
        {
            Topics = topics;
            DocumentGuid = documentGuid;
            DocumentName = documentName;
        }
    }
}
