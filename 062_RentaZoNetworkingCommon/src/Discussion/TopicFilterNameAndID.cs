using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A saved topic filter as listed.</summary>
    [Serializable]
    public class TopicFilterNameAndID
    {
        // Registered with the protobuf model under these names (167).
        public Guid Guid { get; set; }
        public string Name { get; set; }

    }
}
