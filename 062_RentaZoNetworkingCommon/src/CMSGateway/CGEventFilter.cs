using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Filter of the content-gateway event list; a null member does not filter. TimestampRange reaches back from now;
    /// the byte codes are those of CGEventSeverities, CGEventTypes and CGRelatedItemTypes.
    /// </summary>
    [Serializable]
    public class CGEventFilter
    {
        public TimeSpan? TimestampRange;
        public byte? Severity;
        public string ProjectName;
        public byte? EventType;
        public byte? ItemType;
        public string ItemName;
        public string ConnectionName;

        public CGEventFilter(TimeSpan? timestampRange, byte? severity, string projectName, byte? eventType, byte? itemType, string itemName, string connectionName)
        {
            TimestampRange = timestampRange;
            Severity = severity;
            ProjectName = projectName;
            EventType = eventType;
            ItemType = itemType;
            ItemName = itemName;
            ConnectionName = connectionName;
        }
    }
}
