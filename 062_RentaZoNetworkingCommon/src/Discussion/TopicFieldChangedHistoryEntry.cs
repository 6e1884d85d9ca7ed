using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: a field of the topic changed from one value to another.</summary>
    [Serializable]
    public class TopicFieldChangedHistoryEntry : HistoryEntry
    {
        public string FromValue { get; set; }
        public string ToValue { get; set; }
    }
}
