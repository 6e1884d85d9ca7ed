/*
 * Extension methods on ClaimsPrincipal that read identity values and answer access questions by
 * looking up claim types from ClaimTypesEx. The value readers return the first matching claim's
 * value, or null when there is none. Most license checks test for a single claim type. The
 * discussion and resource checks also reject principals carrying either subvendor claim or the
 * in-country reviewer claim. Role checks turn the Role enum into its group name through RoleHelper
 * before calling IsInRole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace RentaZo.Security
{
    public static class ClaimsPrincipalExtensions
    {
        /// <summary>
        /// Finds and returns the SID claim of the user.
        /// </summary>
        public static Guid? GetUserSid(this ClaimsPrincipal principal)
        {
            // If several Sid claims exist, only the first is used; the null-conditional yields
            // null when none exists, while a present but non-GUID value makes the Guid constructor
            // throw.
            string sid = principal.Claims.FirstOrDefault(a => a.Type == ClaimTypes.Sid)?.Value;
            if (sid != null)
            {
                return new Guid(sid);
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than throwing when the principal has no session claim.
        /// </summary>
        public static string GetRentaZoSessionId(this ClaimsPrincipal principal)
        {
            return principal.Claims.FirstOrDefault(a => a.Type == ClaimTypesEx.RentaZoSession)?.Value;
        }
        public static Guid GetRentaZoSessionGuid(this ClaimsPrincipal principal)
        {
            // Throws when the session claim is missing (null argument) or is not in a GUID format.
            // Use GetRentaZoSessionId when the claim may be absent.
            return new Guid(GetRentaZoSessionId(principal));
        }

        public static IEnumerable<string> GetRoles(this ClaimsPrincipal principal)
        {
            // ToArray takes a snapshot at call time; duplicate role values stay in the result.
            return principal.Claims.Where(a => a.Type == ClaimTypes.Role).Select(a => a.Value).ToArray();
        }

        public static bool CanAccessQterm(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.QTerm);
        }

        public static bool CanAccessWebTrans(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.WebTrans);
        }

        public static bool CanAccessWebPM(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.WebPM);
        }

        public static bool CanAccessCustomerPortal(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.CustomerPortal);
        }

        /// <summary>
        /// All four conditions must hold: for example, a principal with the Discussion license and
        /// a SubvendorUser claim gets false.
        /// </summary>
        public static bool CanAccessDiscussion(this ClaimsPrincipal principal)
        {
            return
                principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.Discussion)
                && !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorManager)
                && !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorUser)
                && !principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.IncountryReviewer);
        }

        /// <summary>
        /// Needs no license claim; access is denied only by the presence of either subvendor claim
        /// or the in-country reviewer claim, so a principal with no claims gets true.
        /// </summary>
        public static bool CanAccessResources(this ClaimsPrincipal principal)
        {
            return
                !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorManager)
                && !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorUser)
                && !principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.IncountryReviewer);
        }

        public static bool CanAccessOnlineTasks(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.OnlineTasks);
        }

        public static bool CanAccessPackageTasks(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.PackageTasks);
        }

        public static bool CanAccessBusinessReports(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.BusinessReports);
        }

        public static bool CanAccessInCountryReview(this ClaimsPrincipal principal)
        {
            return principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.IncountryReviewer);
        }

        public static bool HasRole (this ClaimsPrincipal principal, Role role)
        {
            return principal.IsInRole(RoleHelper.RoleToString(role));
        }
        /// <summary>
        /// Any stops at the first role the principal is in and returns false for an empty roles
        /// array.
        /// </summary>
        public static bool HasAnyRoles (this ClaimsPrincipal principal, params Role[] roles)
        {
            return roles.Any(role => principal.IsInRole(RoleHelper.RoleToString(role)));
        }

        /// <summary>
        /// The same string is passed as both type and value, so only a claim whose Type and Value
        /// both equal it matches.
        /// </summary>
        public static bool HasClaim(this ClaimsPrincipal principal, string typeAndValue)
        {
            return principal.HasClaim(typeAndValue, typeAndValue);
        }

        public static string GetOriginType(this ClaimsPrincipal principal)
        {
            return principal.Claims.FirstOrDefault(a => a.Type == ClaimTypesEx.Origin)?.Value;
        }
    }
}
