using System;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// A help topic: a problem and its answer.
    /// </summary>
    [Serializable]
    public class TBTopic
    {
        /// <summary>
        /// unique identity GUID of the Topic! 
        /// </summary>
        public Guid TopicGuid { get; set; }
        // *******************************************************************
        // ************************** METAPROPERTIES *************************
        // *******************************************************************

        /// <summary>
        /// Summary of the topic.
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// The problem in words.
        /// </summary>
        public string Problem { get; set; }

        /// <summary>
        /// How to solve the problem, in words.
        /// </summary>
        public string Answer { get; set; }

        /// <summary>
        /// Status of the topic.
        /// </summary>
        public int StatusInt { get; set; }

        /// <summary>
        /// Date the topic was last modified, in UTC.
        /// </summary>
        public DateTime LastModifiedDateUtc { get; set; }
    }
}
