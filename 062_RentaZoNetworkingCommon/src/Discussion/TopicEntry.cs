using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A topic with the current user's marks on it.</summary>
    [Serializable]
    public class TopicEntry : TopicEntryShort
    {
        // Registered with the protobuf model under these names (167).
        public bool CanEdit { get; set; }
        public string assignedToUserDomain;

        public bool IsStarred { get; set; }
        public bool IsMonitored { get; set; }
        public bool IsSticky { get; set; }
    }
}
