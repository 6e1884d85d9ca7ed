using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A topic with the data of the item it is about (GetTopicDetailed).</summary>
    [Serializable]
    public class TopicEntryDetailed : TopicEntry
    {
        public PrimaryRelationData PrimaryRelationData { get; set; }
    }
}
