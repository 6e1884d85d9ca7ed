/*
 * Discussion topic permission ids with display texts for the permission list. The admin entry
 * reuses the common admin text key that other categories share.
 */
using RentaZo.Common;

namespace RentaZo.Security
{
	public class DiscussionTopicPCR : PCRBase
	{
		/// <summary>
		/// ViewOnly and Administer are aliases, so they compare equal to Guest (1) and Admin
		/// (1000).
		/// </summary>
		public enum Permissions
		{
			Guest = 1,
			Update = 2,
			Admin = 1000,
			// The names 147's topic view uses.
			ViewOnly = Guest,
			Administer = Admin
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Guest,
				RentaZoResourceManager.Instance.GetString("Perm.DiscussionTopic.Guest")));
			permissionList.Add(new PermissionWithString((int)Permissions.Update,
				RentaZoResourceManager.Instance.GetString("Perm.DiscussionTopic.Update")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));

			return permissionList;
		}
	}
	
}
