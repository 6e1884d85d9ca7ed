using RentaZo.Common;

namespace RentaZo.Security
{
	public class ResourcePCR : PCRBase
	{
		/// <summary>
		/// Same numbers as ServerToServerConnectionPCR: 1 use, 2 change, 1000 admin. Only the
		/// Perm.Resource text keys differ.
		/// </summary>
		public enum Permissions
		{
			Use = 1,
			Change = 2,
			// 147's BasicResourceControl checks it (as a global right) before changing sharing settings.
			ChangeSharingSettings = 3,
			Admin = 1000,
			// Other versions' names of Admin: 147's RemoveLightResourceFromServerController (removing the server copy) and PermissionForm.
			ShareAsOwner = Admin,
			ADMIN_ACCESS = Admin
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Use,
				RentaZoResourceManager.Instance.GetString("Perm.Resource.Use")));
			permissionList.Add(new PermissionWithString((int)Permissions.Change,
				RentaZoResourceManager.Instance.GetString("Perm.Resource.Change")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));

			return permissionList;
		}
	}
	
}
