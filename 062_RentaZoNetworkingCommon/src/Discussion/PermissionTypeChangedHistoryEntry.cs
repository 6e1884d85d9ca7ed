using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: the permission type of the topic changed.</summary>
    [Serializable]
    public class PermissionTypeChangedHistoryEntry : HistoryEntry
    {
        public TopicPermissionType FromValue { get; set; }
        public TopicPermissionType ToValue { get; set; }
    }
}
