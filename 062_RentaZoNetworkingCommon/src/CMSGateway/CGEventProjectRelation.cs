using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// The project a content-gateway event relates to.
    /// </summary>
    [Serializable]
    public class CGEventProjectRelation
    {
        public Guid ProjectGuid;
        public string ProjectName;
    }
}
