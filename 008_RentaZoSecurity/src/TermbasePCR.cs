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
			Admin = 1000,
			// Other names callers use: 209's TBResourceControl (Read), 147's HeavyResourceControl (view_tb),
			// 209/239's direct edit (CanEdit), 147's PermissionForm (ADMIN_ACCESS).
			Read = Lookup,
			view_tb = Lookup,
			CanEdit = Modify,
			ADMIN_ACCESS = Admin,
			// 237's ServerTermbaseManager (the older server's names): adding and changing entries, and registering,
			// changing and deleting a termbase.
			Contribute = Modify,
			Register = Admin,
			// 209's TBResourceControl and 239's TBDirectEditControl; no text for them in the list below.
			Offline = 4,
			ExportImport = 5,
			SaveAndLoadFiles = 6,
			EditOtherEntry = 7
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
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
