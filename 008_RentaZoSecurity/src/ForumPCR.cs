/*
 * Forum permissions, their localized display list and a fixed GUID kept as a global permission
 * object for creating forums.
 */
using System;

using RentaZo.Common;

namespace RentaZo.Security
{
	public class ForumPCR : PCRBase
	{
		public enum Permissions
		{
			Read = 1,
			Post = 2,
			Admin = 1000
		}

		public static class GlobalPermissionObjects
		{
			/// <summary>
			/// Parsed once, when the nested class initializes. The string must stay exact, because
			/// any change yields a different GUID.
			/// </summary>
			public static readonly Guid CreateForum = new Guid("00000000-0000-0000-ffff-000000000001");
		}

		/// <summary>
		/// Builds three entries, with ids 1, 2 and 1000. The admin text comes from the common key,
		/// so it matches the other categories.
		/// </summary>
		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Read,
				RentaZoResourceManager.Instance.GetString("Perm.Forum.Read")));
			permissionList.Add(new PermissionWithString((int)Permissions.Post,
				RentaZoResourceManager.Instance.GetString("Perm.Forum.Post")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
			
			return permissionList;
		}
	}
	
}
