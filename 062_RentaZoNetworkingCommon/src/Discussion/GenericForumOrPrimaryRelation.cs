using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A forum or related item that a search found.</summary>
    [Serializable]
    public class GenericForumOrPrimaryRelation
    {
        // Registered with the protobuf model under these names (167).
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public RelationType Type { get; set; }

        // Registered with the protobuf model under these names (167).
        public DateTime DateTime { get; set; }

    }
}
