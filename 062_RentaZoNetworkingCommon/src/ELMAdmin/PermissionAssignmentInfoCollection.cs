/*
 * Sortable binding list of permission assignments whose string indexer returns the first item with
 * a Name equal to the argument, or null.
 */
using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class PermissionAssignmentInfoCollection : SortableBindingList<PermissionAssignmentInfo>
	{
		public PermissionAssignmentInfo this[string username]
		{
			get
			{
				foreach ( PermissionAssignmentInfo item in this )
				{
					if ( item.Name == username ) 
					{
						return item;
					}
				}
				return null;
			}
		}
	}
}
