/*
 * License permission ids and their display texts. Unlike the other categories, this one has no
 * Admin entry.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
	public class LicensePCR : PCRBase
	{
		public enum Permissions
		{
			AllowMultiple = 1,
			AllowSingle = 2
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			// Builds into the base class's permissionList field, the same field PermissionList
			// caches in fixed-language mode.
			permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.AllowMultiple,
				RentaZoResourceManager.Instance.GetString("Perm.License.Require")));
			permissionList.Add(new PermissionWithString((int)Permissions.AllowSingle,
				RentaZoResourceManager.Instance.GetString("Perm.License.RequireSingle")));

			return permissionList;
		}
	}
	
}
