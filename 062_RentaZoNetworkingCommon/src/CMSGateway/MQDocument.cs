using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// The project document a content-gateway job is attached to.
    /// </summary>
    [Serializable]
    public class MQDocument
    {
        public Guid DocumentGuid;
        public string Name;
        public MQProject ParentProject;
    }
}
