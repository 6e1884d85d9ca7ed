/*
 * Defines the corpus permission ids and builds their localized display list. PCRBase calls
 * getPermissionWithStringList whenever it needs a list for the current language.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
	public class CorpusPCR : PCRBase
	{
		/// <summary>
		/// The ids are 1 to 5 and 1000. ADMIN_ACCESS is an alias with the same value, so casting
		/// either name gives 1000.
		/// </summary>
		public enum Permissions
		{
			Lookup = 1,
			MassLookup = 2,
			View = 3,
			Edit = 4,
			Approve = 5,
			Admin = 1000,
			// 147's PermissionForm names Admin so.
			ADMIN_ACCESS = Admin,
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			
			// Adds one entry for each distinct id, six in all. The list's indexer finds entries by
			// id, so list[1000] returns the Admin text and an id that was never added, such as 6,
			// throws ApplicationException.
			permissionList.Add(new PermissionWithString((int) Permissions.Lookup, RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Lookup")));
			permissionList.Add(new PermissionWithString((int) Permissions.MassLookup, RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.MassLookup")));
			permissionList.Add(new PermissionWithString((int) Permissions.View, RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.View")));
			permissionList.Add(new PermissionWithString((int) Permissions.Edit, RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Edit")));
			permissionList.Add(new PermissionWithString((int) Permissions.Approve, RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Approve")));
			permissionList.Add(new PermissionWithString((int) Permissions.Admin, RentaZoResourceManager.Instance.GetTrickyString("Perm.RD.Admin")));

			return permissionList;
		}
	}
}
