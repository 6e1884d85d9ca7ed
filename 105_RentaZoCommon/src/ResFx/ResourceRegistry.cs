/*
 * ResourceRegistry holds the resource items of one type, keyed by Guid, in a visible list and a
 * hidden list. It exposes a ReaderWriterLockSlim that callers manage themselves. Only
 * SafeGetEntry, and GetEntryDirect with useLock set, wrap their work in ReadLockScope; adding,
 * removing, clearing and counting do not lock. Lookups, existence checks, counts and removal see
 * only the visible list, while GetResourceInfos can include the hidden one. A failed lookup
 * returns null or throws ResourceNotFoundException with the type name in its message id.
 */
using Bridarix.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RentaZo.Common.ResFx
{
	public class ResourceRegistry : IComparer<ResourceItem>
	{
		public string ResourceTypeName { get; private set; }

		/// <summary>
		/// Public so callers can hold it across several calls; members that take no lock rely on
		/// the caller holding the right mode.
		/// </summary>
		public readonly ReaderWriterLockSlim Lock = new ReaderWriterLockSlim();

		/// <summary>
		/// SortedList keeps entries in Guid order, so enumeration and GetResourceInfos yield items
		/// ordered by Guid.
		/// </summary>
		private readonly SortedList<Guid, ResourceItem> resourceItems = new SortedList<Guid, ResourceItem>();

		/// <summary>
		/// Hidden entries are not seen by EntryExist, GetEntryDirect, Count or RemoveEntry; only
		/// Clear and GetResourceInfos reach them.
		/// </summary>
		private readonly SortedList<Guid, ResourceItem> hiddenResourceItems = new SortedList<Guid, ResourceItem>();

		public ResourceRegistry(string resourceTypeName)
		{
			ResourceTypeName = resourceTypeName;
		}

		public int Compare(ResourceItem x, ResourceItem y)
		{
			return x.Guid.CompareTo(y.Guid);
		}

		public void AddEntry(ResourceItem entry)
		{
			if (entry == null)
			{
				throw new ArgumentNullException("entry");
			}
			// Duplicates are checked only within the visible list, so one Guid can be both visible
			// and hidden.
			if (EntryExist(entry.Guid))
			{
				string messageIdRT = ResourceUI.GetMessageIdRT(ResourceUI.Msgs._2120_Could_not_create_resource_r0_already_exists, "AllResources");
				throw new ResouceAlreadyExistsException(ExceptionMessageSources.Server, messageIdRT, new string[1]
				{
					entry.Guid.ToString()
				});
			}
			resourceItems.Add(entry.Guid, entry);
		}

		public void AddHiddenEntry(ResourceItem entry)
		{
			if (entry == null)
			{
				throw new ArgumentNullException("entry");
			}
			// The duplicate check here looks only at the hidden list.
			if (hiddenResourceItems.ContainsKey(entry.Guid))
			{
				string messageIdRT = ResourceUI.GetMessageIdRT(ResourceUI.Msgs._2120_Could_not_create_resource_r0_already_exists, "AllResources");
				throw new ResouceAlreadyExistsException(ExceptionMessageSources.Server, messageIdRT, new string[1]
				{
					entry.Guid.ToString()
				});
			}
			hiddenResourceItems.Add(entry.Guid, entry);
		}

		public void RemoveEntry(Guid guid)
		{
			// Removing a Guid that is not present does nothing, and a hidden entry with the same
			// Guid stays.
			resourceItems.Remove(guid);
		}

		public void Clear()
		{
			resourceItems.Clear();
			hiddenResourceItems.Clear();
		}

		public bool EntryExist(Guid guid)
		{
			return resourceItems.ContainsKey(guid);
		}

		public ResourceItem GetEntryDirect(Guid guid, bool throwIfNotFound)
		{
			if (!resourceItems.TryGetValue(guid, out var value))
			{
				if (throwIfNotFound)
				{
					// The helper always throws, so the null return is reached only when
					// throwIfNotFound is false.
					throwResourceNotFoundException(guid);
				}
				return null;
			}
			return value;
		}

		public ResourceItem GetEntryDirect(Guid guid, bool throwIfNotFound, bool useLock)
		{
			// A using statement on null is allowed in C#, so useLock set to false runs the lookup
			// with no scope.
			using (useLock ? new ReadLockScope(Lock) : null)
			{
				if (!resourceItems.TryGetValue(guid, out var value))
				{
					if (throwIfNotFound)
					{
						throwResourceNotFoundException(guid);
					}
					return null;
				}
				return value;
			}
		}

		public ResourceItem SafeGetEntry(Guid guid, bool throwIfNotFound)
		{
			using (new ReadLockScope(Lock))
			{
				return GetEntryDirect(guid, throwIfNotFound);
			}
		}

		public int Count()
		{
			return resourceItems.Count;
		}

		/// <summary>
		/// An iterator: nothing runs until the result is enumerated, and no lock is taken then. A
		/// SortedList changed during enumeration throws InvalidOperationException, so callers
		/// should hold the read lock for the whole loop. Union uses ResourceItem's default
		/// equality, so an item found in both lists is yielded once.
		/// </summary>
		public IEnumerable<ResourceInfo> GetResourceInfos(bool returnHiddenItems = false)
		{
			IEnumerable<ResourceItem> enumerable = (returnHiddenItems ? Enumerable.Union(resourceItems.Values, hiddenResourceItems.Values) : resourceItems.Values);
			foreach (ResourceItem item in enumerable)
			{
				yield return item.ResourceInfo;
			}
		}

		/// <summary>
		/// Always throws; it takes the Guid both as the exception's argument and as the message
		/// parameter.
		/// </summary>
		private void throwResourceNotFoundException(Guid guid)
		{
			throw new ResourceNotFoundException(guid, ExceptionMessageSources.Server, ResourceUI.GetMessageIdRT(ResourceUI.Msgs._2113_Could_not_find_the_resource_r0_more_information_is_available_in_the_event_log, ResourceTypeName), new string[1]
			{
				guid.ToString()
			});
		}
	}
}
