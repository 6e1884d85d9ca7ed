using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace RentaZo.Security
{
	/// <summary>
	/// This small class pairs a permission id with its display string.
	/// </summary>
	public class PermissionWithString
	{
		private int permissionId;
		private string permissionString;

		public PermissionWithString(int permissionId,
			string permissionString)
		{
			this.permissionId = permissionId;
			this.permissionString = permissionString;
		}

		public int PermissionId
		{
			get
			{
				return permissionId;
			}
			// Settable, so changing the id after Add changes which entry the list indexer finds.
			set
			{
				permissionId = value;
			}
		}

		public string PermissionString
		{
			get
			{
				return permissionString;
			}
		}
	}
	
	/// <summary>
	/// This class models a list of PermissionWithString instances that can be used as a list source.
	/// </summary>
	public class PermissionWithStringList : IListSource
	{
		private List<PermissionWithString> items = new List<PermissionWithString>();

		public void Add(
			PermissionWithString item)
		{
			items.Add(item);
		}

		/// <summary>
		/// Indexed by permission id, not position. With ids 1, 2 and 1000, this[1000] returns the
		/// third item and this[3] throws ApplicationException. On duplicate ids the first match
		/// wins.
		/// </summary>
		public PermissionWithString this[int permissionId]
		{
			get
			{
				foreach (PermissionWithString p in items)
					if (p.PermissionId == permissionId)
						return p;

				throw new System.ApplicationException("Permission not found: " + permissionId.ToString());
			}
		}

		/// <summary>
		/// False because GetList returns the items themselves, not a list of lists.
		/// </summary>
		public bool ContainsListCollection
		{
			get	{ return false;	}
		}

		/// <summary>
		/// Returns the live list, so a bound view sees later Add calls.
		/// </summary>
		public IList GetList()
		{
			return items;
		}
	}
	
}
