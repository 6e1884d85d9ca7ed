/*
 * Caches, per server URL, the list of ResourceInfo records of one resource type. Each list is
 * filled on first request through the loader delegate given to the constructor. Entry lookup, add,
 * remove and filter calls all go through GetResourceListOfServer, so they load the server's list
 * if needed and then work on the cached list itself. A separate list of pinned ResourceRef values
 * is resolved only against lists already cached. The set of known servers can be widened from the
 * subfolders of the remote resource storage folder on disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Security.Client;
using System.IO;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using Bridarix.Utils;

namespace RentaZo.Controls.ResFx
{
	public class RemoteResourceRegistry
	{
		/// <summary>
		/// Called with a server URL and the resource type name; its result is kept as the cached
		/// list for that server.
		/// </summary>
		public delegate List<ResourceInfo> RemoteResourceRegistryLoaderDelegate(string urlOfServer, string resourceTypeName);

		/// <summary>
		/// Lock object for callers; SafeGetEntry is the only member here that takes it.
		/// </summary>
		public readonly object SyncRoot = new object();
		readonly string resourceTypeName;
		readonly RemoteResourceRegistryLoaderDelegate remoteResourceRegistryLoader;

		/// <summary>
		/// Keyed by server URL; each value is the same list instance the getters hand out, so a
		/// caller that changes a returned list changes the cache.
		/// </summary>
		readonly SortedList<string, List<ResourceInfo>> resourceInfos = new SortedList<string, List<ResourceInfo>>();

		List<ResourceRef> pinnedResourceRefs = new List<ResourceRef>();

		public bool PinnedItemsLoaded = false;

		public RemoteResourceRegistry(string resourceTypeName, RemoteResourceRegistryLoaderDelegate remoteResourceRegistryLoader)
		{
			this.resourceTypeName = resourceTypeName;
			this.remoteResourceRegistryLoader = remoteResourceRegistryLoader;
		}

		/// <summary>
		/// Calls the loader only when the server has no cached list; later calls return the cached
		/// list without loading again.
		/// </summary>
		public List<ResourceInfo> GetResourceListOfServer(string urlOfServer)
		{
			List<ResourceInfo> result;
			if (!resourceInfos.TryGetValue(urlOfServer, out result))
			{
				result = remoteResourceRegistryLoader(urlOfServer, resourceTypeName);
				resourceInfos.Add(urlOfServer, result);
			}			
			return result;
		}

		public SortedList<string, List<ResourceInfo>> GetResourceInfosByServersRaw()
		{
			EnsureAllRemoteResourceInfosAreLoaded();
			return resourceInfos;
		}

		/// <summary>
		/// Removes every entry of the server's list whose Guid is in resourceGuidsToForget, loading
		/// the list first if it isn't cached.
		/// </summary>
		public void ForgetResourcesOfServer(string urlOfServer, IEnumerable<Guid> resourceGuidsToForget)
		{
			var lst = GetResourceListOfServer(urlOfServer);
			lst.RemoveAll(item => resourceGuidsToForget.Contains(item.Guid));
		}

		/// <summary>
		/// Returns a new list, so changes to it leave the cache alone; a null predicate throws
		/// before anything is loaded.
		/// </summary>
		public List<ResourceInfo> GetFilteredResourceListOfServer(string urlOfServer, Predicate<ResourceInfo> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException(nameof(predicate));

			var result = new List<ResourceInfo>();
			var list = GetResourceListOfServer(urlOfServer);
			foreach (var item in list)
			{
				if (predicate(item))
				{
					result.Add(item);
				}
			}			
			return result;
		}

		/// <summary>
		/// Never calls the loader. The stored pinned list is sorted in place by URL so that refs of
		/// one server are adjacent and each server is looked up once; a null predicate keeps every
		/// match.
		/// </summary>
		public List<ResourceInfo> GetListOfPinnedResources(Predicate<ResourceInfo> predicate)
		{
			var result = new List<ResourceInfo>();
			List<ResourceRef> pinned = pinnedResourceRefs;
			pinned.Sort((a, b) => a.Url.CompareTo(b.Url));
			string serverUrl = null;
			List<ResourceInfo> listOfResourcesOnServer = null;
			foreach (var resourceRef in pinned)
			{
				if ((serverUrl == null) || (serverUrl != resourceRef.Url))
				{
					serverUrl = resourceRef.Url;
					// On a miss TryGetValue sets listOfResourcesOnServer to null, so this ref and
					// the following refs with the same URL are skipped by the null check below.
					if (!resourceInfos.TryGetValue(resourceRef.Url, out listOfResourcesOnServer))
					{
						continue;
					}
				}
				if (listOfResourcesOnServer == null)
				{
					continue;
				}
				var resInfo = listOfResourcesOnServer.Find(o => o.Guid == resourceRef.Guid);
				if (resInfo != null)
				{
					if ((predicate == null) || (predicate(resInfo)))
					{
						result.Add(resInfo);
					}
				}
			}
			return result;
		}

		public List<ResourceRef> GetListOfPinnedResourceRefsRaw()
		{
			return pinnedResourceRefs;
		}

		/// <summary>
		/// The in-place sort by URL makes each URL one contiguous run, so each key is added to the
		/// dictionary once; refs on A, B, A yield A with two refs and B with one.
		/// </summary>
		public Dictionary<string, List<ResourceRef>> GetListOfPinnedResourceRefsGrouped()
		{
			var result = new Dictionary<string, List<ResourceRef>>();
			var pinned = pinnedResourceRefs;
			pinned.Sort((a, b) => a.Url.CompareTo(b.Url));
			string serverUrl = null;
			List<ResourceRef> listOfResourcesOnServer = null;
			foreach (var resourceRef in pinned)
			{
				if ((serverUrl == null) || (serverUrl != resourceRef.Url))
				{
					serverUrl = resourceRef.Url;
					listOfResourcesOnServer = new List<ResourceRef>();
					result.Add(serverUrl, listOfResourcesOnServer);					
				}
				listOfResourcesOnServer.Add(resourceRef);
			}
			return result;
		}

		/// <summary>
		/// Replaces or adds the server's list without calling the loader.
		/// </summary>
		public void SetResourceListOfServerRaw(string urlOfServer, List<ResourceInfo> resourceInfosOfServer)
		{
			resourceInfos[urlOfServer] = resourceInfosOfServer;
		}

		public void AddEntry(string urlOfServer, ResourceInfo resourceInfo)
		{
			var resourceInfosOfServer = GetResourceListOfServer(urlOfServer);
			resourceInfosOfServer.Add(resourceInfo);
		}
		
		/// <summary>
		/// Removes only the first entry with the given Guid; nothing happens when none matches.
		/// </summary>
		public void RemoveEntry(string urlOfServer, Guid guid)
		{
			var resourceInfosOfServer = GetResourceListOfServer(urlOfServer);
			for (int i = 0; i < resourceInfosOfServer.Count; i++)
			{
				if (resourceInfosOfServer[i].Guid == guid)
				{
					resourceInfosOfServer.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Returns the first entry with the Guid; when none exists it throws
		/// RemoteResourceNotFoundException if throwIfNotFound is set, else returns null.
		/// </summary>
		public ResourceInfo GetEntryDirect(string urlOfServer, Guid guid, bool throwIfNotFound)
		{
			var resourceInfosOfServer = GetResourceListOfServer(urlOfServer);
			foreach (var ri in resourceInfosOfServer)
			{
				if (ri.Guid == guid)
				{
					return ri;
				}
			}
			if (throwIfNotFound)
			{
				ThrowRemoteResourceNotFoundException(resourceTypeName, guid);
			}
			return null;
		}		

		public ResourceInfo SafeGetEntry(string urlOfServer, Guid guid, bool throwIfNotFound)
		{
			lock (SyncRoot)
			{
				return GetEntryDirect(urlOfServer, guid, throwIfNotFound);
			}
		}

		public static void ThrowRemoteResourceNotFoundException(string resourceTypeName, Guid guid)
		{
			throw new RemoteResourceNotFoundException(guid, ExceptionMessageSources.Client, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.JobMessage_Error_RemoteResourceNotFound, resourceTypeName));
		}

		public void EnsureResourceInfosOfServerAreLoaded(string urlOfServer)
		{
			GetResourceListOfServer(urlOfServer);		// element must be always exist
		}

		/// <summary>
		/// Turns each subfolder of the remote resources root into a server URL: for a root C:\R and
		/// a folder C:\R\x, the root prefix and the leading backslash are cut, leaving x, which
		/// IOHelper.FileNameDecode then decodes.
		/// </summary>
		public List<string> GetListOfServersWithResources()
		{
			var subfolders = Directory.GetDirectories(ResourceStorage.RemoteResourcesRootFolder);
			var result = new List<string>();
			foreach (var folder in subfolders)
			{
				string encodedUrl = folder.Substring(ResourceStorage.RemoteResourcesRootFolder.Length);
				if (encodedUrl.StartsWith("\\"))
				{
					encodedUrl = encodedUrl.Substring(1);
				}
				result.Add(IOHelper.FileNameDecode(encodedUrl));
			}
			return result;
		}

		/// <summary>
		/// Loads the list of each server that has a folder on disk and isn't cached yet; cached
		/// servers without a folder stay as they are.
		/// </summary>
		public void EnsureAllRemoteResourceInfosAreLoaded()
		{
			var listOfServersWithCachedResources = GetListOfServersWithResources();
			foreach (var urlOfServer in listOfServersWithCachedResources)
			{
				List<ResourceInfo> tmp;
				if (!resourceInfos.TryGetValue(urlOfServer, out tmp))
				{			
					tmp = remoteResourceRegistryLoader(urlOfServer, resourceTypeName);
					resourceInfos.Add(urlOfServer, tmp);
				}
			}
		}
	}
}
