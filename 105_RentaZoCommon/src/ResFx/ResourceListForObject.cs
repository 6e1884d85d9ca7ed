/*
 * Pairs an object id with a list of resource references; the constructor starts the list empty, so
 * it is not null unless a caller sets it.
 */
using System.Collections.Generic;
namespace RentaZo.Common.ResFx
{
	public class ResourceListForObject
	{
		public string ObjectId { get; set; }

		public List<ResourceRef> Resources { get; set; }

		public ResourceListForObject()
		{
			Resources = new List<ResourceRef>();
		}
	}
}
