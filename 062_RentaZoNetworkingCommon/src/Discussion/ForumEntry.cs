using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A forum as listed.</summary>
    [Serializable]
    public class ForumEntry
    {
        // Registered with the protobuf model under these names (167).
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public int TopicCount { get; set; }
        public ForumType Type { get; set; }
    }
}
