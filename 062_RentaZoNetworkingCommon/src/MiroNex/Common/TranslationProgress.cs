using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    /// <summary>
    /// Represents the progress of an entity
    /// </summary>
    [DataContract]
    public class TranslationProgress
    {
        /// <summary>
        /// The id of the entity
        /// </summary>
        [DataMember]
        public Guid Id;

        /// <summary>
        /// The unit of the progress
        /// </summary>
        [DataMember]
        public TranslationProgressUnit Unit;

        /// <summary>
        /// The unconfirmed progress
        /// </summary>
        [DataMember]
        public long Unconfirmed;

        /// <summary>
        /// The number of words in the 'draft' state
        /// </summary>
        [DataMember]
        public long DraftWordCount;

        /// <summary>
        /// The number of words in the 'translated' state
        /// </summary>
        [DataMember]
        public long TranslatedWordCount;

        /// <summary>
        /// The number of words in the 'rejected' state
        /// </summary>
        [DataMember]
        public long RejectedWordCount;

        /// <summary>
        /// The number of words in the 'approved' state
        /// </summary>
        [DataMember]
        public long ApprovedWordCount;
    }
}
