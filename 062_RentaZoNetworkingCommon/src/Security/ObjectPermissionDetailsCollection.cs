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

		public ObjectPermissionDetailsCollection(IEnumerable<ObjectPermissionDetails> permissions)
		{
			foreach (ObjectPermissionDetails permission in permissions)
				Add(permission);
		}
	}
}
