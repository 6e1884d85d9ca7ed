/*
 * Asks a remote authorization manager for a global permission and throws
 * UnAuthorizedAccessException on refusal; returning normally means access was granted.
 */
namespace RentaZo.Security {
	using RentaZo.Common.Remoting;
	using System;

	public static class SecurityHelper {
		public static void AssertGlobalRight(string serverUrl, Guid objectGuid, Enum requestedPermission) {
			// Each call fetches the proxy anew, by interface type, server URL and object name
			// SecurityManager.
			IAuthorizationManager authMgr = (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(typeof(IAuthorizationManager), serverUrl, "SecurityManager");
			// Enum values outside the int range make Convert.ToInt32 throw OverflowException
			// instead.
			if (!authMgr.HasGlobalPermission(objectGuid, requestedPermission))
				throw new UnAuthorizedAccessException(objectGuid, Convert.ToInt32(requestedPermission));
		}

		public static void AssertGlobalRightOrAdminRole(string serverUrl, Guid objectGuid, Enum requestedPermission) {
			IAuthorizationManager authMgr = (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(typeof(IAuthorizationManager), serverUrl, "SecurityManager");
			if (!authMgr.HasGlobalPermissionOrAdmin(objectGuid, requestedPermission))
				throw new UnAuthorizedAccessException(objectGuid, Convert.ToInt32(requestedPermission));
		}
	}
}
