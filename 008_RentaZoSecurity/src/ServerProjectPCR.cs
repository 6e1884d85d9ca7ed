using RentaZo.Common;

namespace RentaZo.Security
{
	public class ServerProjectPCR : PCRBase
	{
		/// <summary>
		/// Only two levels: Connect at 1 and Admin at 1000, which uses the shared admin text.
		/// </summary>
		public enum Permissions
		{
			Connect = 1,
			Admin = 1000,
			// 120's ServerProjectDocument: the right to manage the project is the admin right.
			ManageProject = Admin,
			// 120's RentaZoApp names the admin right by its number.
			Permission1000 = Admin
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Connect,
				RentaZoResourceManager.Instance.GetString("Perm.SP.Connect")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));

			return permissionList;
		}
	}
	
}
