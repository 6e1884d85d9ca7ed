using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: a field of a user's or group's permission on the topic changed.</summary>
    [Serializable]
    public class PermissionFieldChangedHistoryEntry : HistoryEntry
    {
        public string UserName { get; set; }
        public UserOrGroup UserOrGroup { get; set; }
        public string PermissionField { get; set; }
        public string FromValue { get; set; }
        public string ToValue { get; set; }
    }
}
