using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: the topic was related to another topic.</summary>
    [Serializable]
    public class SecondaryRelationHistoryEntry : HistoryEntry
    {
        public string ForumName { get; set; }
        public string TopicName { get; set; }
    }
}
