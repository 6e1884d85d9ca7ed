/*
 * Caches, per server URL, the list of ResourceInfo descriptors for one resource type, plus a list
 * of pinned ResourceRef entries. A server's list is fetched through the loader delegate the first
 * time a lookup, add or remove names that URL. The same list object is then returned and changed
 * in place by later calls. EnsureAllRemoteResourceInfosAreLoaded finds servers from the subfolders
 * of the local remote-resources folder and loads each one not yet cached. Only SafeGetEntry takes
 * Lock; the other methods do no locking of their own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Xml.Serialization;
using RentaZo.Common.Utils;
using IOHelper = Bridarix.Utils.IOHelper; // FileNameDecode is 033's

namespace RentaZo.Common.ResFx.Legacy
{
    /// <summary>
    /// Manage information of resource items of the given resource type.
    /// 
    /// Only contains lists and methods to manage them, no additional logic.
    /// The only locks in general will be useful should a higher level be needed.
    /// Thread-safety needed only for for managing calls to the remote machine - 
    /// only one callback should be at work at a time.
    /// </summary>
    public class RemoteResourceRegistry {
        // URLs are the keys.
        private readonly SortedList<string, List<ResourceInfo>> resourceInfos = new SortedList<string, List<ResourceInfo>>();

        public bool PinnedItemsLoaded = false;
        /// <summary>
        /// Pinned refs may name servers not yet present in resourceInfos; GetListOfPinnedResources
        /// skips those rather than loading them.
        /// </summary>
        private List<ResourceRef> pinnedResourceRefs = new List<ResourceRef>();

        public readonly object Lock = new object();
        private readonly string resourceTypeName;
        private readonly RemoteResourceRegistryLoaderDelegate remoteResourceRegistryLoader;

        public RemoteResourceRegistry(string resourceTypeName, RemoteResourceRegistryLoaderDelegate remoteResourceRegistryLoader) {
            this.resourceTypeName = resourceTypeName;
            this.remoteResourceRegistryLoader = remoteResourceRegistryLoader;
        }

        public delegate List<ResourceInfo> RemoteResourceRegistryLoaderDelegate(string urlOfServer, string resourceTypeName);

        /// <summary>
        /// The loader runs only when the URL is absent, so a URL is loaded once unless
        /// SetResourceListOfServerRaw replaces its entry; if the loader throws, nothing is cached
        /// and the next call tries again. SortedList's default string comparer matches keys, so
        /// URLs that differ only in letter case are separate entries.
        /// </summary>
        public List<ResourceInfo> GetResourceListOfServer(string urlOfServer) {
            List<ResourceInfo> ret;
            if (!resourceInfos.TryGetValue(urlOfServer, out ret)) {
                ret = remoteResourceRegistryLoader(urlOfServer, this.resourceTypeName);
                resourceInfos.Add(urlOfServer, ret);
            }
            return ret;
        }

        /// <summary>
        /// Returns the internal SortedList itself, not a copy, after loading every locally known
        /// server.
        /// </summary>
        public SortedList<string, List<ResourceInfo>> GetResourceInfosByServersRaw() {
            EnsureAllRemoteResourceInfosAreLoaded();
            return resourceInfos;
        }

        /// <summary>
        /// Builds a new list, so removing items from the result leaves the cache alone; a null
        /// predicate throws before any loading happens.
        /// </summary>
        public List<ResourceInfo> GetFilteredResourceListOfServer(string urlOfServer, Predicate<ResourceInfo> predicate) {
            if (predicate == null) throw new ArgumentNullException("predicate");
            List<ResourceInfo> filtered_resource_infos = new List<ResourceInfo>();
            List<ResourceInfo> all_resource_infos_of_server = GetResourceListOfServer(urlOfServer);
            foreach (ResourceInfo resourceInfo in all_resource_infos_of_server) {
                if (predicate(resourceInfo)) filtered_resource_infos.Add(resourceInfo);
            }
            return filtered_resource_infos;
        }

        public List<ResourceInfo> GetListOfPinnedResources(Predicate<ResourceInfo> predicate) {
            List<ResourceInfo> resultList = new List<ResourceInfo>();
            // Sorting in place reorders the shared pinned list as a side effect. It makes equal
            // URLs adjacent, so each server's list is looked up once per run. For example, A:g1,
            // B:g3, A:g2 becomes the two A refs followed by B:g3, and needs two lookups.
            this.pinnedResourceRefs.Sort(delegate(ResourceRef a, ResourceRef b) { return a.Url.CompareTo(b.Url); });
            List<ResourceInfo> list_of_resource_infos_of_the_url = null; 
            string last_lcase_url = null;
            foreach (ResourceRef resourceRef in this.pinnedResourceRefs) {
                if (last_lcase_url == null || last_lcase_url != resourceRef.Url)
                {
                    last_lcase_url = resourceRef.Url;
                    // Reads the cache directly, so a server not loaded yet yields nothing.
                    // Resetting last_lcase_url to null forces the next ref to look up again;
                    // otherwise a following ref with the same URL would call Find on the null list
                    // the failed TryGetValue left.
                    if (!this.resourceInfos.TryGetValue(resourceRef.Url, out list_of_resource_infos_of_the_url)) {
                        // this can not happen!
                        last_lcase_url = null;
                        continue;
                    }
                }
                // A ref whose Guid is not in the server's list is dropped without notice; a null
                // predicate keeps every found item.
                ResourceInfo resourceInfo = list_of_resource_infos_of_the_url.Find(delegate(ResourceInfo o) { return o.Guid == resourceRef.Guid; });
                if (resourceInfo != null) {
                    if (predicate == null || predicate(resourceInfo)) resultList.Add(resourceInfo);
                }
            }
            return resultList;
        }

        public List<ResourceRef> GetListOfPinnedResourceRefsRaw() {
            return this.pinnedResourceRefs;
        }

        public Dictionary<String, List<ResourceRef>> GetListOfPinnedResourceRefsGrouped() {
            Dictionary<string, List<ResourceRef>> dict = new Dictionary<string,List<ResourceRef>>();
            // After this sort equal URLs are adjacent, so each URL starts exactly one group and
            // dict.Add never sees a key twice.
            this.pinnedResourceRefs.Sort(delegate(ResourceRef a, ResourceRef b) { return a.Url.CompareTo(b.Url); });

            string last_url = null;
            List<ResourceRef> listOfEntries = null;
            foreach (ResourceRef resourceRef in this.pinnedResourceRefs) {
                if (last_url == null || last_url != resourceRef.Url) {
                    last_url = resourceRef.Url;
                    listOfEntries = new List<ResourceRef>();
                    dict.Add(last_url, listOfEntries);
                }
                listOfEntries.Add(resourceRef);
            }
            return dict;
        }

        public void SetResourceListOfServerRaw(string urlOfServer, List<ResourceInfo> resourceInfosOfServer) {
            resourceInfos[urlOfServer] = resourceInfosOfServer;
        }

        public void AddEntry(string urlOfServer, ResourceInfo resourceInfo) {
            List<ResourceInfo> resourceInfosOfServer = GetResourceListOfServer(urlOfServer);
            resourceInfosOfServer.Add(resourceInfo);
        }

        /// <summary>
        /// Loads the server first if needed, then removes only the first entry with the Guid; it
        /// does nothing when none matches.
        /// </summary>
        public void RemoveEntry(string urlOfServer, Guid guid) {
            List<ResourceInfo> resourceInfosOfServer = GetResourceListOfServer(urlOfServer);
            for (int loop_counter = 0; loop_counter < resourceInfosOfServer.Count; loop_counter++) {
                if (resourceInfosOfServer[loop_counter].Guid == guid) {
                    resourceInfosOfServer.RemoveAt(loop_counter);
                    return;
                }
            }
        }

        /// <summary>
        /// A linear search that returns the first match; when nothing matches it throws
        /// RemoteResourceNotFoundException if asked, and otherwise returns null.
        /// </summary>
        public ResourceInfo GetEntryDirect(string urlOfServer, Guid guid, bool throwIfNotFound) {
            List<ResourceInfo> resourceInfosOfServer = GetResourceListOfServer(urlOfServer);
            foreach (ResourceInfo resourceInfo in resourceInfosOfServer) {
                if (resourceInfo.Guid == guid) return resourceInfo;
            }
            if (throwIfNotFound) ThrowRemoteResourceNotFoundException(this.resourceTypeName, guid);
            return null;
        }

        public ResourceInfo SafeGetEntry(string urlOfServer, Guid guid, bool throwIfNotFound) {
            // not optimized, but fine.
            lock (this.Lock) {
                return GetEntryDirect(urlOfServer, guid, throwIfNotFound);
            }
        }

        public static void ThrowRemoteResourceNotFoundException(string resourceTypeName, Guid guid) {
            throw new RemoteResourceNotFoundException(guid, ExceptionMessageSources.ResFx, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.RemoteResourceNotFound, resourceTypeName));
        }

        public void EnsureResourceInfosOfServerAreLoaded(string urlOfServer) {
            GetResourceListOfServer(urlOfServer); // this call will trigger the loading if needed
        }

        /// <summary>
        /// Returns a list of server root file names of servers which have local cache for resources.
        /// 
        /// Use IOHelper.FileNameDecode to get the hashes of the names to URLs.
        /// </summary>
        public List<string> GetListOfServersWithResources() {
            string[] allSubFolders = Directory.GetDirectories(ResourceStorage.RemoteResourcesRootFolder);
            List<string> resultOfServerHashes = new List<string>();
            foreach (string fullSubFolder in allSubFolders) {
                // Strips the root folder path and any leading backslash, so root R with subfolder
                // R\abc gives abc. That name is then decoded with IOHelper.FileNameDecode and
                // serves as the server URL key.
                string serverSubFolderName = fullSubFolder.Substring(ResourceStorage.RemoteResourcesRootFolder.Length);
                if (serverSubFolderName.StartsWith("\\")) serverSubFolderName = serverSubFolderName.Substring(1);
                resultOfServerHashes.Add(IOHelper.FileNameDecode(serverSubFolderName));
            }
            return resultOfServerHashes;
        }

        /// <summary>
        /// Collects all resource descriptors from all servers which have any locally cached info,
        /// should the loading not be loaded yeat.
        /// </summary>
        public void EnsureAllRemoteResourceInfosAreLoaded() {
            foreach (string urlOfServer in GetListOfServersWithResources()) {
                List<ResourceInfo> list;
                // The same lazy check as GetResourceListOfServer: servers already cached stay
                // untouched, and a loader exception stops the loop but keeps the servers loaded
                // before it.
                if (!resourceInfos.TryGetValue(urlOfServer, out list)) {
                    list = remoteResourceRegistryLoader(urlOfServer, this.resourceTypeName);
                    resourceInfos.Add(urlOfServer, list);
                }
            }
        }

    }
}
