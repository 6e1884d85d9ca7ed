using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A topic related to another topic.</summary>
    [Serializable]
    public class RelationEntry
    {
        public Guid RelatedTopicGuid { get; set; }
        public string RelatedTopicUniqueID { get; set; }
        public string RelatedTopicName { get; set; }
        public string RelatedForumName { get; set; }
    }
}
