using System;

namespace RentaZo.Networking.Common.HandoffHub
{
    /// <summary>
    /// A handback registered on the server (the counterpart of HandoffOnServerInfo). In no part of
    /// the first commit: written from its caller, 238's HandoffHubDAL.NewHandback.
    /// </summary>
    [Serializable]
    public class HandbackOnServerInfo
    {
        public Guid Guid { get; set; }

        public Guid MasterProjectGuid { get; set; }

        public Guid UserID { get; set; }

        public byte UserRole { get; set; }

        public bool Approved { get; set; }

        public bool Rejected { get; set; }

        public string FileName { get; set; }
    }
}
