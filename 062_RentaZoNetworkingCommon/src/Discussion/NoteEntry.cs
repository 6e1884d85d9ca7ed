using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A note of a topic.</summary>
    [Serializable]
    public class NoteEntry
    {
        // Registered with the protobuf model under these names (167).
        public Guid TopicGuid { get; set; }

        // Registered with the protobuf model under these names (167).
        public Guid CreatedByUserSID { get; set; }

        public Guid Guid { get; set; }
        public string CreatedByUserName { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public string Content { get; set; }
        public bool IsBroadcast { get; set; }
    }
}
