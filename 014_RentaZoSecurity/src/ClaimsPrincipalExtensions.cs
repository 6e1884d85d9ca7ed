/*
 * Answers access and identity questions about a ClaimsPrincipal by scanning its claims for the
 * types in ClaimTypesEx and the standard role type. License checks test only that a claim of the
 * given type exists, so its value plays no part. Two checks also deny access when either subvendor
 * claim is present. The role helpers turn a Role into its string form through RoleHelper before
 * calling IsInRole.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace RentaZo.Security
{
    public static class ClaimsPrincipalExtensions
    {
        /// <summary>
        /// Returns the value of the first session claim, or null when there is none; any later
        /// claims of the same type are ignored.
        /// </summary>
        public static string GetRentaZoSessionId(this ClaimsPrincipal principal)
        {
            return principal.Claims.FirstOrDefault(a => a.Type == ClaimTypesEx.RentaZoSession)?.Value;
        }

        /// <summary>
        /// ToArray builds the result at once, so it does not follow later changes to the claims;
        /// with no role claims it is an empty array.
        /// </summary>
        public static IEnumerable<string> GetRoles(this ClaimsPrincipal principal)
        {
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
        /// Needs the discussion license and neither subvendor claim; for example, a principal with
        /// the license plus SubvendorUser gets false.
        /// </summary>
        public static bool CanAccessDiscussion(this ClaimsPrincipal principal)
        {
            return
                principal.HasClaim(claim => claim.Type == ClaimTypesEx.License.Discussion) &&
                !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorManager) &&
                !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorUser);
        }

        /// <summary>
        /// Needs no license: any principal without subvendor claims passes, including one with no
        /// claims at all.
        /// </summary>
        public static bool CanAccessResources(this ClaimsPrincipal principal)
        {
            return
                !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorManager) &&
                !principal.HasClaim(claim => claim.Type == ClaimTypesEx.SubvendorUser);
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

        /// <summary>
        /// IsInRole checks each identity's RoleClaimType, which by default is ClaimTypes.Role, the
        /// type GetRoles reads.
        /// </summary>
        public static bool HasRole(this ClaimsPrincipal principal, Role role)
        {
            return principal.IsInRole(RoleHelper.RoleToString(role));
        }

        /// <summary>
        /// True as soon as one role matches; an empty roles array gives false.
        /// </summary>
        public static bool HasAnyRoles(this ClaimsPrincipal principal, params Role[] roles)
        {
            return roles.Any(role => principal.IsInRole(RoleHelper.RoleToString(role)));
        }

        /// <summary>
        /// Passes the same string as both claim type and value, so only a claim whose type and
        /// value both equal typeAndValue matches.
        /// </summary>
        public static bool HasClaim(this ClaimsPrincipal principal, string typeAndValue)
        {
            return principal.HasClaim(typeAndValue, typeAndValue);
        }

        /// <summary>
        /// Returns null when the principal has no origin claim.
        /// </summary>
        public static string GetOriginType(this ClaimsPrincipal principal)
        {
            return principal.Claims.FirstOrDefault(a => a.Type == ClaimTypesEx.Origin)?.Value;
        }
    }
}
