using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Server project resources in the form the project resource registry loads them.
	/// </summary>
	public static class ServerProjectResourceInfoExtensions
	{
		/// <summary>
		/// The resources of the given type, one list per object (language or other object they are set for),
		/// each as a reference to the resource on the given server.
		/// </summary>
		public static List<ResourceListForObject> GetAsResourceForObjectList(this IEnumerable<ServerProjectResourceInfo> resources, string serverUrl, string resourceTypeName)
		{
			var result = new List<ResourceListForObject>();
			foreach (var forObject in resources.Where(r => r.ResourceTypeName == resourceTypeName).GroupBy(r => r.ObjectId))
			{
				var item = new ResourceListForObject { ObjectId = forObject.Key };
				item.Resources.AddRange(forObject.Select(r => new ResourceRef(serverUrl, r.ResourceGuid, r.Primary, null)));
				result.Add(item);
			}
			return result;
		}
	}
}
