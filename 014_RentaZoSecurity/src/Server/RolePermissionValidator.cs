using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Security.Permissions;
using RentaZo.Common;

namespace RentaZo.Security.Server {
	public class RolePermissionValidator {
		public static void AssertRole(Role role) {
			// A null name matches any user, so only the role is checked; Demand throws
			// SecurityException when the current principal lacks it.
			PrincipalPermission permission = new PrincipalPermission(null, RoleHelper.RoleToString(role));
			permission.Demand();
		}

		/// <summary>
		/// Same role test as AssertRole, but it returns false instead of throwing.
		/// </summary>
		public static bool IsInRole(Role role) {
			return Thread.CurrentPrincipal.IsInRole(RoleHelper.RoleToString(role));
		}

		public static bool IsInAnyRole(IPrincipal principal, params Role[] roles) {
			return roles.Any(role => principal.IsInRole(RoleHelper.RoleToString(role)));
		}
	}
}
