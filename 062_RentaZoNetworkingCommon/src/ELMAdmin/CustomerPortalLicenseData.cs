/*
 * A serializable pair of peak daily usage counts, over seven and thirty days.
 */
using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
    [Serializable]
    public class CustomerPortalLicenseData
    {
        public int MaxDailyUsageInLast7Days;
        public int MaxDailyUsageInLast30Days;
    }
}
