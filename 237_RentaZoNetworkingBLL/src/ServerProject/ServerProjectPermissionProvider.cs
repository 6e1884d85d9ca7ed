/*
 * Maps a user's project roles to integer permission values, one method per area; every method
 * returns 1000 when ServerProjectRoleHelper reports a project manager and a fixed lower value
 * otherwise.
 */
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.BLL.ServerProject {
	public static class ServerProjectPermissionProvider {

		public static int GetServerProjectGlobalPerm(ServerProjectRoles roles) {
			return ServerProjectRoleHelper.IsProjectManager(roles) ? 1000 : 1;
		}

		public static int GetTMPerm(ServerProjectRoles roles) {
			return ServerProjectRoleHelper.IsProjectManager(roles) ? 1000 : 2;
		}

		public static int GetTBPerm(ServerProjectRoles roles) {
			// The manager test runs first, so roles that are both manager and terminologist yield
			// 1000; terminologists alone get 3 and everyone else 2.
			return ServerProjectRoleHelper.IsProjectManager(roles) ? 1000 : ServerProjectRoleHelper.IsTerminologist(roles) ? 3 : 2;
		}

		public static int GetCorpusPerm(ServerProjectRoles roles) {
			return ServerProjectRoleHelper.IsProjectManager(roles) ? 1000 : 4;
		}

		public static int GetForumPerm(ServerProjectRoles roles) {
			return ServerProjectRoleHelper.IsProjectManager(roles) ? 1000 : 2;
		}

		public static int GetResourcePerm(ServerProjectRoles roles) {
			return ServerProjectRoleHelper.IsProjectManager(roles) ? 1000 : 1;
		}
	}
}
