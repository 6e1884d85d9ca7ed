using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: a user's or group's permission on the topic changed.</summary>
    [Serializable]
    public class PermissionChangedHistoryEntry : HistoryEntry
    {
        public string UserOrGroupName { get; set; }
        public UserOrGroup UserOrGroup { get; set; }
    }
}
