using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>The renewed dynamic licenses.</summary>
    [Serializable]
    public class RenewDynamicLicensesResponse
    {
        public List<DynamicLicenseInfo> Licenses;
    }
}
