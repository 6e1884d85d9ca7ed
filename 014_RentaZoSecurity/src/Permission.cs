/*
 * Describes a permission on one object: its Guid, a numeric id and an optional expiration.
 * PermissionList finds entries by object Guid.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Policy;
using System.Security.Principal;

namespace RentaZo.Security
{
	[Serializable]
	public class Permission : IComparable<Permission>
	{
		private Guid objectGuid;
		private int permissionId;
		private DateTime? expirationDate;

		/// <summary>
		/// Leaves permissionId at 0 and expirationDate null.
		/// </summary>
		public Permission(Guid objectGuid)
		{
			this.objectGuid = objectGuid;
		}

		public Permission(Guid objectGuid, int permissionId, DateTime? expirationDate)
		{
			this.objectGuid = objectGuid;
			this.permissionId = permissionId;
			this.expirationDate = expirationDate;
		}

		public Guid ObjectGuid
		{
			get { return objectGuid; }
		}

		public int PermissionId
		{
			get { return permissionId; }
		}

		public DateTime? ExpirationDate
		{
			get { return expirationDate; }
			set { expirationDate = value; }
		}

		public int CompareTo(Permission other)
		{
			if (other == null)
			{
				return 1;
			}

			// Orders by ObjectGuid alone, so permissions on the same object compare equal whatever
			// their id; a null other sorts first.
			return objectGuid.CompareTo(other.ObjectGuid);
		}
	}

	[Serializable]
	public class PermissionList : List<Permission>
	{
		public Permission GetPermission(Guid objectGuid)
		{
			// Linear scan that returns the first match, or null when there is none.
			foreach (Permission p in this)
			if (p.ObjectGuid == objectGuid)
			{
				return p;
			}

			return null;
		}
	}
}
