/*
 * Maps resource type names, kept sorted, to lists of resource GUIDs without duplicates. The add
 * methods create a type's list on first use. The remove methods take GUIDs out but leave the type
 * key in place, and Clone copies every list.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx
{
	public class ResourcesByResourceTypes
	{
		readonly SortedList<string, List<Guid>> internalList = new SortedList<string, List<Guid>>();

		public ResourcesByResourceTypes()
		{
		}
		/// <summary>
		/// Each list is copied, so changes to the clone's lists do not reach the source.
		/// </summary>
		private ResourcesByResourceTypes(ResourcesByResourceTypes source)
		{
			this.internalList = new SortedList<string, List<Guid>>();
			// foreach here relies on the public GetEnumerator.
			foreach (KeyValuePair<string, List<Guid>> current in source)
			{
				List<Guid> theseIDs = new List<Guid>(current.Value);
				this.internalList.Add(current.Key, theseIDs);
			}
		}
		public void AddIfNotContained(string resourceTypeName, Guid resourceGuid)
		{
			List<Guid> idsList;
			if (!this.internalList.TryGetValue(resourceTypeName, out idsList))
			{
				// we don't have
				idsList = new List<Guid>();
				this.internalList.Add(resourceTypeName, idsList);
				idsList.Add(resourceGuid);
				return;
			}

			// we have already the resource type. Check one by one if we contain the id
			if (!idsList.Contains(resourceGuid))
				idsList.Add(resourceGuid);
		}
		/// <summary>
		/// The type entry is created even if resourceGuids is empty. Each GUID is checked with a
		/// linear Contains before it is added.
		/// </summary>
		public void AddIfNotContained(string resourceTypeName, IEnumerable<Guid> resourceGuids)
		{
			List<Guid> idsList;
			if (!this.internalList.TryGetValue(resourceTypeName, out idsList))
			{
				// we don't have
				idsList = new List<Guid>();
				this.internalList.Add(resourceTypeName, idsList);
			}
			foreach (Guid current in resourceGuids)
			{
				// we have already the resource type. Check one by one if we contain the id
				if (!idsList.Contains(current))
					idsList.Add(current);
			}
		}
		public bool RemoveIfContained(string resourceTypeName, Guid resourceGuid)
		{
			List<Guid> idsList;
			if (!this.internalList.TryGetValue(resourceTypeName, out idsList))
				return false;
			return idsList.Remove(resourceGuid);
		}
		/// <summary>
		/// Returns true if removed at least one item
		/// </summary>
		public bool RemoveIfContained(Guid resourceGuid)
		{
			// Every type's list is searched. Lists emptied here stay in place, so Count and
			// GetResourceTypes still include their types.
			bool removed = false;
			foreach (List<Guid> idsList in this.internalList.Values)
			{
				if (idsList.Remove(resourceGuid))
					removed = true;
			}
			return removed;
		}
		public IEnumerable<String> GetResourceTypes()
		{
			return this.internalList.Keys;
		}
		/// <summary>
		/// Returns the stored list itself, and throws KeyNotFoundException for an unknown type
		/// name.
		/// </summary>
		public IEnumerable<Guid> GetResourcesForResourceType(string resourceTypeName)
		{
			return internalList[resourceTypeName];
		}

		/// <summary>
		/// Counts type names, not GUIDs.
		/// </summary>
		public int Count
		{
			get
			{
				return internalList.Count;
			}
		}

		public IEnumerator<KeyValuePair<string, List<Guid>>> GetEnumerator()
		{
			return internalList.GetEnumerator();
		}

		public ResourcesByResourceTypes Clone()
		{
			return new ResourcesByResourceTypes(this);
		}
	}
}
