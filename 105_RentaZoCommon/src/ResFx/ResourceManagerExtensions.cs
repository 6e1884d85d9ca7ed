using System.Collections.Generic;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// The short listing form 120's callers use (every resource of a type, no filter).
	/// </summary>
	public static class ResourceManagerExtensions
	{
		public static List<ResourceInfo> ListResources(this IResourceManager manager, string resourceTypeName) => manager.ListResources(resourceTypeName, (ResourceFilterInfo)null);
	}
}
