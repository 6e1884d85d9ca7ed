/*
 * Holds claim type URIs as string constants, which ClaimsPrincipalExtensions matches against a
 * principal's claims; the nested License class groups the per-feature license claim types.
 */
namespace RentaZo.Security
{
    public class ClaimTypesEx
    {
        /// <summary>
        /// ClaimsPrincipalExtensions compares claim types with == (exact, case-sensitive), so
        /// editing any of these values stops claims already issued under the old value from
        /// matching.
        /// </summary>
        public const string Culture = "http://schemas.bridarix.com/ws/identity/claims/culture";

        /// <summary>
        /// Read by GetRentaZoSessionId, which returns the value of the first claim of this type.
        /// </summary>
        public const string RentaZoSession = "http://schemas.bridarix.com/ws/identity/claims/memoqsession";

        public const string LightweightPm = "http://schemas.bridarix.com/ws/identity/claims/lightweightpm";

        /// <summary>
        /// This claim and SubvendorUser each block CanAccessDiscussion and CanAccessResources when
        /// present, whatever their value.
        /// </summary>
        public const string SubvendorManager = "http://schemas.bridarix.com/ws/identity/claims/subvendormanager";

        public const string SubvendorUser = "http://schemas.bridarix.com/ws/identity/claims/subvendoruser";

        public const string CanBatchDeleteResources = "http://schemas.bridarix.com/ws/identity/claims/canbatchdeleteresources";

        /// <summary>
        /// Read by GetOriginType, which returns the value of the first claim of this type.
        /// </summary>
        public const string Origin = "http://schemas.bridarix.com/ws/identity/claims/origin";

        /// <summary>
        /// The CanAccess methods only test whether a claim of one of these types exists; its value
        /// is never read.
        /// </summary>
        public static class License
        {
            public const string CustomerPortal = "http://schemas.bridarix.com/ws/identity/claims/license/customerportal";

            public const string Discussion = "http://schemas.bridarix.com/ws/identity/claims/license/discussion";

            public const string QTerm = "http://schemas.bridarix.com/ws/identity/claims/license/qterm";

            public const string WebTrans = "http://schemas.bridarix.com/ws/identity/claims/license/webtrans";

            public const string WebPM = "http://schemas.bridarix.com/ws/identity/claims/license/webpm";

            public const string OnlineTasks = "http://schemas.bridarix.com/ws/identity/claims/license/onlinetasks";

            public const string PackageTasks = "http://schemas.bridarix.com/ws/identity/claims/license/packagetasks";

            public const string BusinessReports = "http://schemas.bridarix.com/ws/identity/claims/license/businessreports";
        }
    }
}
