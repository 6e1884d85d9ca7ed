using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    [Serializable]
    public class CGConnectionInfoWithAutoImportSettings
    {
        public CGConnectionInfo Connection;
        public AutoImportSettings AutoImportSettings;
    }
}
