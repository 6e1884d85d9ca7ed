using System;
using RentaZo.Common.ResFx;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>A light resource attached to a server project (its Guid, type name and whether it is the primary one).</summary>
    [Serializable]
    public class ServerProjectResourceInfo
    {
        private Guid resourceGuid;
        private bool primary;
        private string objectId;
        private string resourceTypeName;
        private int flags;

        public ServerProjectResourceInfo() { }

        public ServerProjectResourceInfo(Guid resourceGuid, bool isMaster, string objectId, string resourceTypeName)
        {
            this.resourceGuid = resourceGuid; this.primary = isMaster; this.objectId = objectId; this.resourceTypeName = resourceTypeName;
        }

        /// <summary>
        /// A resource as the server's project resource row holds it (written from 238's ServerProjectDAL, which reads and stores its
        /// flags; the row gives its bits no meaning, so they are kept as they are).
        /// </summary>
        public ServerProjectResourceInfo(Guid resourceGuid, int flags, string objectId, string resourceTypeName)
        {
            this.resourceGuid = resourceGuid; this.flags = flags; this.objectId = objectId; this.resourceTypeName = resourceTypeName;
        }

        public ServerProjectResourceInfo(ResourceRef resource, string objectId, string resourceTypeName)
            : this(resource.Guid, resource.Primary, objectId, resourceTypeName) { }

        public Guid ResourceGuid { get => resourceGuid; set => resourceGuid = value; }
        public bool Primary { get => primary; set => primary = value; }
        public string ObjectId { get => objectId; set => objectId = value; }
        public string ResourceTypeName { get => resourceTypeName; set => resourceTypeName = value; }
        /// <summary>The flags of the server's project resource row (238's ServerProjectDAL).</summary>
        public int Flags { get => flags; set => flags = value; }
    }
}
