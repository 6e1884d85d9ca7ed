/*
 * Sortable binding list of license assignments whose string indexer returns the first item with an
 * equal UserName, or null.
 */
using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class LicenseAssignmentInfoCollection : SortableBindingList<LicenseAssignmentInfo>
	{
		public LicenseAssignmentInfo this[string username]
		{
			get
			{
				foreach ( LicenseAssignmentInfo item in this )
				{
					if ( item.UserName == username ) 
					{
						return item;
					}
				}
				return null;
			}
		}
	}
}
