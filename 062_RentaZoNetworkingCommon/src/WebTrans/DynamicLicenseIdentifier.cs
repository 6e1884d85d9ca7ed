using System;
using RentaZo.Activator.Common;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A dynamic license held by a session, by its edition.</summary>
    [Serializable]
    public class DynamicLicenseIdentifier
    {
        public Guid SessionId;
        public Edition.EditionTypes Edition;
    }
}
