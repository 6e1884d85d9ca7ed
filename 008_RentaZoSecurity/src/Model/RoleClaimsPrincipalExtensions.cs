/*
 * Role checks on a ClaimsPrincipal: each Role is turned into its string name by RoleHelper and
 * passed to IsInRole.
 */
using System.Linq;
using System.Security.Claims;

namespace RentaZo.Security.Model
{
	public static class RoleClaimsPrincipalExtensions
	{
		public static bool HasRole(this ClaimsPrincipal principal, Role role)
		{
			return principal.IsInRole(RoleHelper.RoleToString(role));
		}

		public static bool HasAnyRoles(this ClaimsPrincipal principal, params Role[] roles)
		{
			// An empty roles array yields false.
			return roles.Any(role => principal.IsInRole(RoleHelper.RoleToString(role)));
		}
	}
}
