using RentaZo.Common;

namespace RentaZo.Security
{
	public class TermbasePCR : PCRBase
	{
		/// <summary>
		/// Modify is shown with the Perm.TB.Update text. Ids 1 to 3 are consecutive and Admin stays
		/// at 1000, as in the other categories.
		/// </summary>
		public enum Permissions
		{
			Lookup = 1,
			Modify = 2,
			Review = 3,
			Admin = 1000
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Lookup,
				RentaZoResourceManager.Instance.GetString("Perm.TB.Lookup")));
			permissionList.Add(new PermissionWithString((int)Permissions.Modify,
				RentaZoResourceManager.Instance.GetString("Perm.TB.Update")));
			permissionList.Add(new PermissionWithString((int)Permissions.Review,
				RentaZoResourceManager.Instance.GetString("Perm.TB.Review")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
			
			return permissionList;
		}
	}
	
}
