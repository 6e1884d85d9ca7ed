using System;

namespace RentaZo.Security
{
	/// <summary>
	/// Represents a permission structure that points to a specific
	/// resource.
	/// </summary>
	public struct PermissionDescriptor
	{
		/// <summary>
		/// Mutable struct with public fields: a copy is independent, so change the stored instance,
		/// not a copy.
		/// </summary>
		public int resourceType;
		public Guid permissionObject;
		public int permissionCategory;
		public int permissionId;
	}
}
