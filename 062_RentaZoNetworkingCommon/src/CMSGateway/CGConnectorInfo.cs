using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// A content-gateway connector (the kind of CMS a connection talks to) and its licence type.
    /// </summary>
    [Serializable]
    public class CGConnectorInfo
    {
        public int Id;
        public string Name;
        public string Description;
        public CGConnectorOriginType Origin;
        public CGConnectorLicenseType LicenseType;
    }
}
