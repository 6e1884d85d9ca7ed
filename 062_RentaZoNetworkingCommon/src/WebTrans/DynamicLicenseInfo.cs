using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A dynamic license the server granted, or why it granted none.</summary>
    [Serializable]
    public class DynamicLicenseInfo
    {
        public int LicenseId;
        public Guid LicenseGuid;
        public string NoLicenseReason;
    }
}
