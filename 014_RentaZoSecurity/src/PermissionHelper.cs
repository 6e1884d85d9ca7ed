using System.Threading;
using System.Security;
using System.Security.Principal;
using RentaZo.Security;

namespace RentaZo.Security
{
	/// <summary>
	/// Contains methods for role based security management.
	/// Permission levels are numeric values; a higher value grants more access.
	/// The assert methods throw a SecurityException if the caller is not authenticated
	/// or doesn't match the required permission level.
	/// </summary>
	public static class PermissionHelper
	{
		public const string DefaultIdentityName = "DefaultIdentityName";

		/// <summary>
		/// Main security check method.
		/// </summary>
		/// <returns>Returns true if the requested permission can be fulfilled with the level of the currentPermission</returns>
		public static bool IsAuthorized(int ownedPermission, int requestedPermission)
		{
			return ownedPermission >= requestedPermission;
		}

		public static void AssertIsAuthorized(int ownedPermission, int requestedPermission)
		{
			if (!IsAuthorized(ownedPermission, requestedPermission))
			{
				throw new SecurityException("The caller is not authorized to perform the operation.");
			}
		}
		public static bool IsAuthenticated()
		{
			return
				Thread.CurrentPrincipal != null && Thread.CurrentPrincipal.Identity.IsAuthenticated 
				&& !string.IsNullOrEmpty(Thread.CurrentPrincipal.Identity.Name) && Thread.CurrentPrincipal.Identity.Name != DefaultIdentityName;
		}

		public static void AssertIsAuthenticated()
		{
			if (!IsAuthenticated())
			{
				throw new SecurityException("The current user is not authenticated");
			}
		}
	}
}
