/*
 * Extension methods that read a ClaimsPrincipal's claims by fixed claim types. Lookups return the
 * first matching claim's value or null, and the Guid helpers parse those values. Access checks
 * test only whether a claim of a given type exists and ignore its value. CanAccessDiscussion and
 * CanAccessResources also deny access when any of three exclusion claim types is present. The
 * HasClaim overload matches claims whose type and value both equal one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace RentaZo.Security.Model
{
    public static class ClaimsPrincipalExtensions
    {
        public static Guid? GetUserSid(this ClaimsPrincipal principal)
        {
            // Null is returned only when no sid claim exists; a present value that is not in a
            // Guid format makes the Guid constructor throw a FormatException.
            string str = principal.Claims.FirstOrDefault(a => a.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/sid")?.Value;
            if (str != null)
            {
                return new Guid(str);
            }

            return null;
        }

        public static string GetRentaZoSessionId(this ClaimsPrincipal principal)
        {
            // When the principal carries several session claims, only the first in enumeration
            // order is returned.
            return principal.Claims.FirstOrDefault(a => a.Type == "http://schemas.bridarix.com/ws/identity/claims/memoqsession")?.Value;
        }

        /// <summary>
        /// Throws when the session claim is missing, since a null string cannot be parsed as a
        /// Guid; use GetRentaZoSessionId to test first.
        /// </summary>
        public static Guid GetRentaZoSessionGuid(this ClaimsPrincipal principal)
        {
            // A present but malformed value also throws, as a FormatException from the Guid
            // constructor.
            return new Guid(principal.GetRentaZoSessionId());
        }

        public static IEnumerable<string> GetRoles(this ClaimsPrincipal principal)
        {
            // ToArray takes a snapshot of the values at call time. Duplicates are kept, and the
            // result is an empty array when there are no role claims.
            return (from a in principal.Claims
                    where a.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role"
                    select a.Value).ToArray();
        }

        /// <summary>
        /// QTerm
        /// </summary>
        public static bool CanAccessQterm(this ClaimsPrincipal principal)
        {
            // The license claim type alone grants access; its value is never inspected.
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/qterm"; });
        }

        public static bool CanAccessWebTrans(this ClaimsPrincipal principal)
        {
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/webtrans"; });
        }

        public static bool CanAccessWebPM(this ClaimsPrincipal principal)
        {
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/webpm"; });
        }

        public static bool CanAccessCustomerPortal(this ClaimsPrincipal principal)
        {
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/customerportal"; });
        }

        public static bool CanAccessDiscussion(this ClaimsPrincipal principal)
        {
            // Example: a principal holding the discussion license and the in-country reviewer
            // claim gets false, because any one of the three exclusion claims overrides the
            // license.
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/discussion"; })
                && !principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/subvendormanager"; })
                && !principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/subvendoruser"; })
                && !principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/incountryreviewers"; });
        }

        public static bool CanAccessResources(this ClaimsPrincipal principal)
        {
            // No license claim is required here. A principal with no claims gets true, and any of
            // the exclusion claims used by CanAccessDiscussion gives false.
            return !principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/subvendormanager"; })
                && !principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/subvendoruser"; })
                && !principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/incountryreviewers"; });
        }

        public static bool CanAccessOnlineTasks(this ClaimsPrincipal principal)
        {
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/onlinetasks"; });
        }

        public static bool CanAccessPackageTasks(this ClaimsPrincipal principal)
        {
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/packagetasks"; });
        }

        public static bool CanAccessBusinessReports(this ClaimsPrincipal principal)
        {
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/businessreports"; });
        }

        public static bool CanAccessInCountryReview(this ClaimsPrincipal principal)
        {
            // This claim type is one of the exclusions in CanAccessDiscussion and
            // CanAccessResources, so a true result here makes both of those return false.
            return principal.HasClaim((claim) => { return claim.Type == "http://schemas.bridarix.com/ws/identity/claims/license/incountryreviewers"; });
        }

        public static bool HasClaim(this ClaimsPrincipal principal, string typeAndValue)
        {
            // The string is passed as both type and value, so only a claim whose type and value
            // are identical matches. For example, type X with value X matches, but type X with
            // value Y does not.
            return principal.HasClaim(typeAndValue, typeAndValue);
        }

        public static string GetOriginType(this ClaimsPrincipal principal)
        {
            // Returns the first origin claim's value, or null when there is none.
            return principal.Claims.FirstOrDefault(a => a.Type == "http://schemas.bridarix.com/ws/identity/claims/origin")?.Value;
        }
    }
}
