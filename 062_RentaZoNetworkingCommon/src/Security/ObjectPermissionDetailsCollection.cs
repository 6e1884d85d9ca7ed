using System.Collections.Generic;
using RentaZo.Common.Security;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// The permission entries (ObjectPermissionDetails) of an object.
	/// </summary>
	public class ObjectPermissionDetailsCollection : IObjectPermissionDetailsCollection
	{
		public ObjectPermissionDetailsCollection()
		{
		}

		/// <summary>The binding-list version's "show the merged result once" (a list reset); this collection raises
		/// no change events, and its callers rebuild their rows from it afterwards.</summary>
		public void Refresh() { }

		public ObjectPermissionDetailsCollection(IEnumerable<ObjectPermissionDetails> permissions)
		{
			foreach (ObjectPermissionDetails permission in permissions)
				Add(permission);
		}
	}
}
