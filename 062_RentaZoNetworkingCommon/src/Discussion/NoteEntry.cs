using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A note of a topic.</summary>
    [Serializable]
    public class NoteEntry
    {
        public Guid Guid { get; set; }
        public string CreatedByUserName { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public string Content { get; set; }
        public bool IsBroadcast { get; set; }
    }
}
