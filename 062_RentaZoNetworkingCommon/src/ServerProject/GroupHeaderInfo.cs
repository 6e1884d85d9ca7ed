using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A group (subvendor) as it heads an assignment: its id and name, and when it delivered.
    /// </summary>
    [Serializable]
    public class GroupHeaderInfo
    {
        private Guid groupGuid;
        private string groupName;
        public DateTime? Delivered;

        public Guid GroupGuid => groupGuid;

        public string GroupName => groupName;

        public GroupHeaderInfo(Guid groupGuid, string groupName, DateTime? delivered)
        {
            this.groupGuid = groupGuid;
            this.groupName = groupName;
            Delivered = delivered;
        }
    }
}
