using System;

namespace RentaZo.Networking.Common.HandoffHub
{
    /// <summary>
    /// One handoff package of a user in a project: one per role the user holds there. In no part of
    /// the first commit: written from its callers (238's HandoffHubDAL.ListBasePackages, the
    /// handoff hub contract).
    /// </summary>
    [Serializable]
    public class BaseHandoffPackageInfo
    {
        public Guid MasterProjectGuid { get; set; }

        public string PackageName { get; set; }

        public string ProjectName { get; set; }

        public byte ParticipantRole { get; set; }

        public DateTime Deadline { get; set; }
    }
}
