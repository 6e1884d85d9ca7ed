/*
 * Sortable binding list of in-use licenses whose Guid indexer scans in order and returns the first
 * match, or null.
 */
using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class LicenseInUseInfoCollection : SortableBindingList<LicenseInUseInfo>
	{
		public LicenseInUseInfo this[Guid licenseId]
		{
			get
			{
				foreach ( LicenseInUseInfo item in this )
				{
					if ( item.licenseID == licenseId ) 
					{
						return item;
					}
				}
				return null;
			}
		}
	}
}
