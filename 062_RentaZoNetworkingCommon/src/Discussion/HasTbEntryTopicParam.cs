using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of HasTbEntryTopic.</summary>
    [Serializable]
    public class HasTbEntryTopicParam
    {
        // Registered with the protobuf model under these names (167).
        public string EntryID { get; set; }
        public Guid TermbaseGuid { get; set; }

    }
}
