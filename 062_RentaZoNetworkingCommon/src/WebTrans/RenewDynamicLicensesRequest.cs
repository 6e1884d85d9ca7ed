using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>Asks the server to renew the dynamic licenses a client holds.</summary>
    [Serializable]
    public class RenewDynamicLicensesRequest
    {
        public List<DynamicLicenseIdentifier> LicenseIdentifiers;
        public bool SupportsWebLicenses;
    }
}
