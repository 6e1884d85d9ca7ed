/*
 * Permissions for server-to-server connections: use, change and admin, with ids 1, 2 and 1000 and
 * localized display texts.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
	public class ServerToServerConnectionPCR : PCRBase
	{
		public enum Permissions
		{
			Use = 1,
			Change = 2,
			Admin = 1000
		}

		/// <summary>
		/// Builds a fresh list on each call. PCRBase caches the result per UI culture, or only once
		/// in fixed-language mode.
		/// </summary>
		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Use,
				RentaZoResourceManager.Instance.GetString("Perm.ServerToServerConnection.Use")));
			permissionList.Add(new PermissionWithString((int)Permissions.Change,
				RentaZoResourceManager.Instance.GetString("Perm.ServerToServerConnection.Change")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));

			return permissionList;
		}
	}
	
}
