/*
 * Muse permission ids with their aliases, and the localized display list for them.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
	public class MusePCR : PCRBase
	{
		/// <summary>
		/// Edit is an alias of Update (2) and ADMIN_ACCESS of Admin (1000), so code that uses
		/// either name checks the same id.
		/// </summary>
		public enum Permissions
		{
			Lookup = 1,
			Update = 2,
			Admin = 1000,
			// 147's PermissionForm names Admin so.
			ADMIN_ACCESS = Admin,
			// 134's MuseResourceControl asks for it before it registers a server Muse here.
			Edit = Update,
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList list = new PermissionWithStringList();
			list.Add(new PermissionWithString((int)Permissions.Lookup,
				RentaZoResourceManager.Instance.GetString("Perm.Muse.Lookup")));
			list.Add(new PermissionWithString((int)Permissions.Update,
				RentaZoResourceManager.Instance.GetString("Perm.Muse.Update")));
			list.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
			
			// Also stores the list in the base permissionList field, the one PermissionList caches
			// in fixed-language mode, before returning it.
			permissionList = list;
			return permissionList;
		}
	}
	
}
