using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Resource guids by resource type, grouped by server url (the resources to get the latest version of).
	/// Written from its caller (ClientResourceManager), in the form of ResourcesByResourceTypes.
	/// </summary>
	public class ResourceTypeResourcesByUrl
	{
		readonly SortedList<string, ResourcesByResourceTypes> internalList = new SortedList<string, ResourcesByResourceTypes>();

		public void AddIfNotContained(string url, string resourceTypeName, Guid resourceGuid)
		{
			ResourcesByResourceTypes resources;
			if (!internalList.TryGetValue(url, out resources))
			{
				resources = new ResourcesByResourceTypes();
				internalList.Add(url, resources);
			}
			resources.AddIfNotContained(resourceTypeName, resourceGuid);
		}

		public void AddIfNotContained(string url, string resourceTypeName, IEnumerable<Guid> resourceGuids)
		{
			foreach (Guid resourceGuid in resourceGuids)
				AddIfNotContained(url, resourceTypeName, resourceGuid);
		}

		public bool RemoveIfContained(string url, string resourceTypeName, Guid resourceGuid)
		{
			ResourcesByResourceTypes resources;
			return internalList.TryGetValue(url, out resources) && resources.RemoveIfContained(resourceTypeName, resourceGuid);
		}

		public bool RemoveIfContained(string url, Guid resourceGuid)
		{
			ResourcesByResourceTypes resources;
			return internalList.TryGetValue(url, out resources) && resources.RemoveIfContained(resourceGuid);
		}

		public IEnumerator<KeyValuePair<string, ResourcesByResourceTypes>> GetEnumerator()
		{
			return internalList.GetEnumerator();
		}

		public ResourceTypeResourcesByUrl Clone()
		{
			var clone = new ResourceTypeResourcesByUrl();
			foreach (KeyValuePair<string, ResourcesByResourceTypes> pair in internalList)
			{
				clone.internalList.Add(pair.Key, pair.Value.Clone());
			}
			return clone;
		}
	}
}
