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

		/// <summary>
		/// Written from 237's ServerCorpusManager and ServerTermbaseManager (older callers): as AssertRole, but the
		/// current principal may be in any of the roles (the union of their demands).
		/// </summary>
		public static void AssertAnyRole(params Role[] roles) {
			System.Security.IPermission permission = null;
			foreach (Role role in roles) {
				PrincipalPermission rolePermission = new PrincipalPermission(null, RoleHelper.RoleToString(role));
				permission = permission == null ? rolePermission : permission.Union(rolePermission);
			}
			if (permission != null)
				permission.Demand();
		}
	}
}
