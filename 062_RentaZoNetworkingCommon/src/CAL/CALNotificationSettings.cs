using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>Licence notification settings of the server, read and written whole (the members the protobuf registration sends).</summary>
    [Serializable]
    public class CALNotificationSettings
    {
        public bool SendIfLicenseUsageIsHigh;
        public int HighLicenseUsageThreshold;
        public bool SendIfOneLicenseRemains;
        public bool SendIfLicenseRefused;
        public bool SendIfUpcomingExpiry;
        public string EMailAddress;
    }
}
