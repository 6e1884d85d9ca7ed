using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>An entry of a topic's history.</summary>
    [Serializable]
    public class HistoryEntry
    {
        public Guid TopicGuid { get; set; }
        public HistoryEvent Event { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public string CreatedByUserSID { get; set; }
        public string CreatedByUserName { get; set; }
    }
}
