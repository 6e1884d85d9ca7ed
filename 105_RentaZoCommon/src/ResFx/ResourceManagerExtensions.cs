using System.Collections.Generic;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// The short listing form 120's and 064's callers use (every resource of a type, no filter).
	/// </summary>
	public static class ResourceManagerExtensions
	{
		public static List<ResourceInfo> ListResources(this IResourceManager manager, string resourceTypeName) => manager.ListResources(resourceTypeName, (ResourceFilterInfo)null);

		/// <summary>The same on a server's resource manager (064's ConfigWrapper lists a server's filter configurations): the plain listing.</summary>
		public static List<ResourceInfo> ListResources(this IServerResourceManager manager, string resourceTypeName) => manager.ListResources(resourceTypeName, (ResourceFilterInfo)null, ListingAccessLevel.ListOnly);
	}
}
