using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.Data;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Common.ResFx;
using Bridarix.Utils.Threading;

using RentaZo.Common.Job;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;
using RentaZo.Controls.Application;
using RentaZo.Utils.Gui;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;
using System.Threading;
using RentaZo.Common.Async;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Client-side resource manager. This class is only a sice of the local client resource manager and
	/// the remote resource managers on the servers.
	/// 
	///  - primary goal is to keep track and merge updates from and to different remote servers.
	///  - it also allows caching remote resources. caching implies possibility for offline operation.
	/// </summary>
	public partial class ClientResourceManager : IClientResourceManager
	{
        private static readonly LazyEx<ClientResourceManager> _lazyInstance =
            new LazyEx<ClientResourceManager>(() => new ClientResourceManager(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// One instance.
        /// </summary>
        public static ClientResourceManager Instance => _lazyInstance.Value;

        public static Task EnsureCreatedAsync()
        {
            return _lazyInstance.EnsureCreatedSafeAsync();
        }

        private RemoteCachedObject<IServerResourceManager> remoteObject = new RemoteCachedObject<IServerResourceManager>("ServerResourceManager");
        private RemoteCachedObject<IServerResourceManager> remoteObjectForBackgorundOps = new RemoteCachedObject<IServerResourceManager>("ServerResourceManager");

        private readonly SortedList<string, RemoteResourceRegistry> remoteResourceRegistries = new SortedList<string, RemoteResourceRegistry>();
		/// <summary>
		/// Key: url of the server.
		/// </summary>
		private readonly ResourceTypeResourcesByUrl resourcesForGetLatest = new ResourceTypeResourcesByUrl();

		/// <summary>
		/// Instance.
		/// Do not call this constructor or Instance directly. Use EnsureCreatedAsync instead!
		/// </summary>
		private ClientResourceManager()
		{
            // Default resources shipped for all users always live under the common application
            // data folder.
            string systemResourcesPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                AppDefines.ClientAppDirName + "\\Resources\\Defaults");
            // Without a saved local resource path, local storage follows the deployment mode and
            // no remote root is set. Otherwise the saved path is the default root and remote
            // copies go under Resources\Remote.
            if (LightResourcePath.Instance.LocalResourcePath == null)
            {
                string localUserStorageRootFolderPath = DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.None ?
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) :
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string localStorageRootFolderPath = System.IO.Path.Combine(localUserStorageRootFolderPath, AppDefines.ClientAppDirName + "\\Resources");
                ResourceManager.Instance.Initialize(false, localStorageRootFolderPath, systemResourcesPath, null, null);
            }
            else
            {
                string localStorageRootFolderPath =
                    System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), AppDefines.ClientAppDirName + "\\Resources");
                string remoteStorageRootFolderPath = System.IO.Path.Combine(localStorageRootFolderPath, "Remote");
                string resourceRootDefault = LightResourcePath.Instance.LocalResourcePath;
                ResourceManager.Instance.Initialize(false, localStorageRootFolderPath, systemResourcesPath, resourceRootDefault, remoteStorageRootFolderPath);
            } 
			foreach (IResourceHandler handler in ResourceManager.Instance.GetHandlers())
			{
                // One remote registry per resource handler, keyed by type name; lookups with an
                // unknown type throw.
                remoteResourceRegistries.Add(handler.ResourceType.Name, new RemoteResourceRegistry(handler.ResourceType.Name, loadRemoteRegistry));
			}
		}

		/// <summary>
		/// The fixed default (read first time) parent directory of the local resources tree.
		/// </summary>
		public static string DefaultLocalResourcesRootFolder
		{
			get
			{
                // Single-user deployments use the machine-wide folder, multi-user ones the roaming
                // user folder.
                string localUserStorageRootFolderPath = DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.None ?
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) :
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                return System.IO.Path.Combine(localUserStorageRootFolderPath, AppDefines.ClientAppDirName + "\\Resources\\Local");
			}
		}

		/// <summary>
		/// Changes the root folder where the resources are actually stored.
		/// This method works only of the local resource folder has not been read yet or if it 
		/// is empty.
		/// </summary>
		/// <param name="localResourcesFolderPath">path of the location where the local resource will be stored.</param>
		public static void SetInitialResourcesFolder(string localResourcesFolderPath)
		{
			// A non-empty folder is only accepted when it is the default one, since that one may
			// already hold the resources.
			if (Directory.Exists(localResourcesFolderPath)
				&& (Directory.GetFiles(localResourcesFolderPath).Length > 0 || Directory.GetDirectories(localResourcesFolderPath).Length > 0))
			{
				if (localResourcesFolderPath != DefaultLocalResourcesRootFolder)
				{
					throw new InvalidOperationException("ResourceManager.SetInitialResourcesFolder can be called only on first initialization of the resource system (the resources folder must not exists or must be empty).");						
				}
			}
			// The path is saved before the folder is created, so the setting exists even if
			// creation fails.
			LightResourcePath.Instance.LocalResourcePath = localResourcesFolderPath;
			LightResourcePath.Save();
			Directory.CreateDirectory(localResourcesFolderPath);
			ResourceStorage.SetLocalResourcesRootFolder(localResourcesFolderPath);
		}

		/// <summary>
		/// Gets the server's ResourceManager.
		/// </summary>
		/// <param name="urlOfServer">url of the server to connect.</param>
		/// <returns>The connected server resource manager.</returns>
		public IServerResourceManager GetServerResourceManager(string urlOfServer)
		{
			return remoteObject.GetObject(urlOfServer);
		}

		/// <summary>
		/// Uses a separate proxy cache that never shows GUI, so background work does not pop up
		/// connection dialogs.
		/// </summary>
		public IServerResourceManager GetServerResourceManagerForBacgroundOps(string urlOfServer)
		{
			return remoteObjectForBackgorundOps.GetObject(urlOfServer, RemotingGuiBehavior.NoGui);
		}

		#region IClientResourceManager Members

		/// <summary>
		/// Resets all items of the resource registries cached from the given remote server
		/// that are open for reading or writing into non-loaded state, i.e. overwrites them 
		/// with no properties loaded (otherwise the all meta info would be re-downloaded if
		/// only a new data were downloaded while the the shared data is open). Also saves 
		/// remote registries to local files. 
		/// </summary>
		/// <param name="urlOfServer">urls of the remote server.</param>
		public void CleanupCachedResourcePropsAndDataForServer(string urlOfServer)
		{
			// For each resource type, resources of this server are opened, deleted when allowed,
			// and closed again, all under the registry lock.
			foreach (KeyValuePair<string, RemoteResourceRegistry> pair in remoteResourceRegistries)
			{
				string resourceQName = pair.Key;
				IResourceHandler handler = ResourceManager.Instance.GetHandler(resourceQName);
				RemoteResourceRegistry registry = pair.Value;
				lock (registry.SyncRoot)
				{
					bool isAllDeleted = true;
					List<Guid> deletedResources = new List<Guid>();
					foreach (ResourceInfo info in registry.GetResourceListOfServer(urlOfServer))
					{
						try
						{
                            // Uses the no-lock open because the registry lock is already held
                            // here.
                            OpenResourceNoRegLock(urlOfServer, resourceQName, info.Guid);
						}
						catch (ResourceMissingException)
						{
							// if some resource info is missing due to server re-programming 
						}

						try
						{
							// Resources that still may not be deleted stay in the registry, and
							// the server's registry file is then kept and rewritten.
							if (!this.resourceDataManager.ValidateDeletion(info.Guid, urlOfServer))
							{
								isAllDeleted = false;
								continue;
							}
							deletedResources.Add(info.Guid);
							handler.DeleteResource(info, true);
						}
						finally
						{
							// Runs even after a failed validation or delete so every open is
							// paired with a close.
							CloseResource(urlOfServer, info.Guid);
						}
					}

					registry.ForgetResourcesOfServer(urlOfServer, deletedResources);

					// Only when every resource was deleted are the registration file and the data
					// folder removed. Directory.Delete without recursion fails on a non-empty
					// folder; that IOException is ignored.
					if (isAllDeleted)
					{
						try
						{
							string resourcesFilePath = ResourceStorage.GetRegistrationFilePath(urlOfServer, resourceQName);
							if (File.Exists(resourcesFilePath))
							{
								File.Delete(resourcesFilePath);
							}
							string folder = ResourceStorage.GetDataFileFolder(urlOfServer, resourceQName);
							if (Directory.Exists(folder))
							{
								Directory.Delete(folder);
							}
						}
						catch (IOException)
						{
						}
					}
					else
					{
						saveRemoteResourceRegistryToFile(urlOfServer, resourceQName);
					}
					savePinRegistryToFile(resourceQName, registry);
				}
			}
			// The server's base folder is removed only if empty; otherwise the IOException is
			// ignored and it stays.
			try
			{
				string deploymentForServerRootFolder = ResourceStorage.GetResourceBaseFolder(urlOfServer);
				Directory.Delete(deploymentForServerRootFolder);
			}
			catch (IOException)
			{
			}
		}

		/// <summary>
		/// Created a new resource and puts it into the cache. The resource is created on the server too.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type to create.</param>
		/// <param name="resourceInfo">The resrouce info of the resource to create.</param>
		public void CreateResource(string urlOfServer, string resourceTypeName, ResourceInfo resourceInfo)
		{
			// For local resources the local manager creates it; otherwise the server does, and the
			// new guid is written back to resourceInfo.
			if (Defines.IsMyComputerUrl(urlOfServer))
			{
				resourceInfo.Guid = ResourceManager.Instance.CreateResource(resourceTypeName, resourceInfo);
			}
			else
			{
				resourceInfo.Guid = GetServerResourceManager(urlOfServer).CreateResource(resourceTypeName, resourceInfo);
			} 
		}

		/// <summary>
		/// The permission list is sent with the create call, so it is only for servers and throws
		/// for the local url.
		/// </summary>
		public void CreateResourceOnServerWithReapplyingPermissions(string urlOfServer, string resourceTypeName, ResourceInfo resourceInfo, ObjectPermissionDetailsCollection permissions)
		{
			if (Defines.IsMyComputerUrl(urlOfServer))
			{
				throw new InvalidOperationException("Permissions can only be reapplied on servers.");
			}
			resourceInfo.Guid = GetServerResourceManager(urlOfServer).CreateResource(resourceTypeName, resourceInfo, permissions);
		}

		public void CreateResourceWithInitialData(string urlOfServer, string resourceTypeName, ResourceInfo resourceInfo, IDataWithTimestamp initialData)
		{
			// create new resource (name props)
			CreateResource(urlOfServer, resourceTypeName, resourceInfo);
			// A new remote resource must be pulled into the cache, properties then empty data,
			// before it can be opened and written below.
			if (!Defines.IsMyComputerUrl(urlOfServer))
			{
				// getlatest name props,
				GetLatestProps(urlOfServer, resourceTypeName, new List<Guid>() { resourceInfo.Guid });
				// getlatest default (empty) data
				GetLatestSync(urlOfServer, resourceTypeName, resourceInfo.Guid, true, true);
			}

			using (OpenResourceSafely(urlOfServer, resourceTypeName, resourceInfo.Guid))
			{
				IDataWithTimestamp defaultEmptyData = GetData(urlOfServer, resourceTypeName, resourceInfo.Guid);
				// The initial data takes the timestamp of the server's empty data, so the save
				// passes the concurrency check.
				initialData.Timestamp = defaultEmptyData.Timestamp;
				SaveData(urlOfServer, resourceTypeName, resourceInfo.Guid, initialData);
			}
		}

		/// <summary>
		/// Creates a resource by copying the data of the given resource. Puts the new resource
		/// into the cache.
		/// </summary>
		/// <param name="resourceTypeName">The id of the resource type to create.</param>
		/// <param name="resourceInfo">The resrouce info of the resource to create.</param>
		public void CloneResource(string resourceTypeName, ResourceInfo resourceInfo)
		{
			if (resourceInfo.IsLocal())
			{
				ResourceManager.Instance.CloneResource(resourceTypeName, resourceInfo);
			}
			else
			{
				// Cloning can copy a large resource on the server, so the slowest remoting timeout
				// is used.
				using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.SuperSlow))
				{
					resourceInfo.Guid = GetServerResourceManager(resourceInfo.RemoteInfo.Url).CloneResource(resourceTypeName, resourceInfo);
				}
			}
		}

		/// <summary>
		/// Updates the properties (name,desicription, etc.) of a resource that is physically on the clients. Puts the new resource
		/// into the cache.
		/// </summary>
		/// <param name="resourceTypeName">The id of the resource type to update.</param>
		/// <param name="resourceInfo">The resrouce info of the resource to update.</param>
		public void UpdateResourceProperties(string resourceTypeName, ResourceInfo resourceInfo)
		{
			bool namesChanged = false;
			if (resourceInfo.IsLocal())
			{
				// save name in a local event, so the resource manager lock can be released before the event is fired
				ResourceInfo storedInfo = this.GetResourceInfo("", resourceTypeName, resourceInfo.Guid, false);
				namesChanged = storedInfo != null && (storedInfo.Name != resourceInfo.Name || storedInfo.Description != resourceInfo.Description);
				resourceInfo.TimeStamp = ResourceManager.Instance.UpdateResourceProperties(resourceTypeName, resourceInfo, false);
			}
			else
			{
				DateTime timeStamp = GetServerResourceManager(resourceInfo.RemoteInfo.Url).UpdateResourceProperties(resourceTypeName, resourceInfo);
				RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
				lock (registry.SyncRoot)
				{
					// The cached entry is updated with the server's new timestamp so the next
					// property refresh does not see it as changed.
					var matchingInfo = registry.GetEntryDirect(resourceInfo.Url, resourceInfo.Guid, false);
					if (matchingInfo != null)
					{
                        namesChanged = matchingInfo.Name != resourceInfo.Name || matchingInfo.Description != resourceInfo.Description;
						matchingInfo.TimeStamp = timeStamp;
						resourceInfo.CopyUpdatablePropsTo(matchingInfo);
					}
				}
			}
			if (namesChanged)
			{
                fireResourceNameChanged(new ResourcePropertyChangedItem() { 
                    ServerUrl = resourceInfo.Url,
                    Guid = resourceInfo.Guid,
                    Name = resourceInfo.Name,
                    Description = resourceInfo.Description });
			}
		}

		/// <summary>
		/// Deletes a resource that is physically on the clients. Removes it from the cache.
		/// </summary>
        public void DeleteResource(string resourceTypeName, ResourceInfo resourceInfo)
		{
            // The timestamp is sent with the guid so the delete can be refused when the resource
            // changed meanwhile.
            var guidWithTimestamp = new GuidWithTimestamp(resourceInfo.Guid, resourceInfo.TimeStamp);
            if (resourceInfo.IsLocal())
			{
				ResourceManager.Instance.DeleteResource(resourceTypeName, guidWithTimestamp, false);
			}
			else
			{
				GetServerResourceManager(resourceInfo.RemoteInfo.Url).DeleteResource(resourceTypeName, guidWithTimestamp, false);
			}
            // The deleted event fires for both local and remote resources, after the delete call
            // returns.
            fireResourceDeleted(resourceInfo.Guid);
		}

		/// <summary>
		/// Gets a resource info from the cache.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The guid of the parent type of the resource.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		/// <param name="throwIfNotFound">If <c>true</c> a <see cref="ResourceNotFoundException"/> is thrown if the
		/// requested the resource info is not found in the cached registry.</param>
		/// <returns>The requested <see cref="ResourceInfo"/> instance or <c>null</c>.</returns>
		public ResourceInfo GetResourceInfo(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool throwIfNotFound = false)
		{
			if (Defines.IsMyComputerUrl(urlOfServer))
			{
				return ResourceManager.Instance.GetResourceInfo(resourceTypeName, resourceGuid, throwIfNotFound);
			}
			RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
			lock (registry.SyncRoot)
			{
				ResourceInfo info = registry.GetEntryDirect(urlOfServer, resourceGuid, throwIfNotFound);
				// A clone is returned so callers cannot change the cached entry outside the lock.
				return info == null ? null : info.Clone();
			}
		}

		/// <summary>
		/// Gets pinned remote resources. Ensures that they are cached locally.
		/// </summary>
		/// <param name="resourceTypeName">The guid of the parent type of the resource.</param>
		/// <returns>A list of pinned remote resources.</returns>
		public List<ResourceInfo> ListRemoteResources(string resourceTypeName)
		{
			RemoteResourceRegistry remoteResourceRegistry = remoteResourceRegistries[resourceTypeName];
			// Takes the same lock as the registry read above, loaded under it before the pinned
			// list is read.
			lock (remoteResourceRegistries[resourceTypeName].SyncRoot)
			{
				ensurePinnedItemsAreLoaded(resourceTypeName, remoteResourceRegistry);
				return remoteResourceRegistry.GetListOfPinnedResources(delegate(ResourceInfo o) { return true; });
			}
		}

		/// <summary>
		/// Makes a resrouce available to other workstations ("publish" it).
		/// </summary>
		/// <param name="resourceTypeName">The guid of the parent type of the resource.</param>
		/// <param name="resourceInfo">resource info about the resource to be deleted. only .Guid and .RemoteInfo.Url are taken into account.</param>
		public void PublishResource(string resourceTypeName, ResourceInfo resourceInfo)
		{
			if (resourceInfo.IsPublished)
			{
				throw new InvalidOperationException("Only unpublished resources can be published.");
			}
			GetServerResourceManager(resourceInfo.RemoteInfo.Url).PublishResource(resourceTypeName, resourceInfo.Guid);
			// The server call comes first; the cached flag and the registry file change only if it
			// succeeds.
			executeResourceInfoActionWithChangeEvent(resourceInfo.RemoteInfo.Url, resourceTypeName, resourceInfo.Guid, true, true,
				delegate(ResourceInfo info)
				{
					info.IsPublished = true;
					return true;
				});
		}

		/// <summary>
		/// Makes a resrouce available to other workstations ("publish" it).
		/// </summary>
		/// <param name="resourceTypeName">The guid of the parent type of the resource.</param>
		/// <param name="resourceInfo">resource info about the resource to be deleted. only .Guid and .RemoteInfo.Url are taken into account.</param>
		public void UnpublishResource(string resourceTypeName, ResourceInfo resourceInfo)
		{
			if (!resourceInfo.IsPublished)
			{
				throw new InvalidOperationException("Only published resources can be unpublished.");
			}
			if (resourceInfo.IsDefault)
			{
				throw new InvalidOperationException("Deployed fallback defaults can not be unpublished.");
			}
			GetServerResourceManager(resourceInfo.RemoteInfo.Url).UnpublishResource(resourceTypeName, resourceInfo.Guid);
			executeResourceInfoActionWithChangeEvent(resourceInfo.RemoteInfo.Url, resourceTypeName, resourceInfo.Guid, true, true,
				delegate(ResourceInfo info)
				{
					info.IsPublished = false;
					return true;
				});
		}

		public bool IsRemoteResourceUsedInServerProject(string resourceTypeName, ResourceInfo resourceInfo)
		{
			if (resourceInfo.IsLocal())
			{
				throw new InvalidOperationException("Thi methods is vald only for remote resources.");
			}
			if (!resourceInfo.IsPublished)
			{
				throw new InvalidOperationException("Only published resources can be used in server projects.");
			}
			return GetServerResourceManager(resourceInfo.RemoteInfo.Url).IsUsedInServerProject(resourceTypeName, resourceInfo.Guid);
		}

		/// <summary>
		/// Pin a particular remote resource.
		/// </summary>
		/// <param name="resourceTypeName"></param>
		/// <param name="resourceInfoGui"></param>
		public void RegisterRemote(string resourceTypeName, ResourceInfoGui resourceInfoGui)
		{
			RemoteResourceRegistry remoteResourceRegistry = remoteResourceRegistries[resourceTypeName];
			lock (remoteResourceRegistry.SyncRoot)
			{
				List<ResourceRef> list = remoteResourceRegistry.GetListOfPinnedResourceRefsRaw();
                string url = resourceInfoGui.ResourceInfo.RemoteInfo.Url;
                Guid guid = resourceInfoGui.Guid;

                // A resource is pinned once per url and guid; the file is saved even when nothing
                // was added.
                if (list.FindIndex(o => o.Url == url && o.Guid == guid) == -1)
				{
					list.Add(new ResourceRef(resourceInfoGui.ResourceInfo));
				}
				savePinRegistryToFile(resourceTypeName, remoteResourceRegistry);
			}
		}

		/// <summary>
		/// Pin a particular remote resource.
		/// </summary>
		/// <param name="resourceTypeName"></param>
		/// <param name="resourceInfos"></param>
		public void RegisterRemotes(string resourceTypeName, List<ResourceRef> resourceInfos)
		{
			RemoteResourceRegistry remoteResourceRegistry = remoteResourceRegistries[resourceTypeName];
			lock (remoteResourceRegistry.SyncRoot)
			{
				List<ResourceRef> list = remoteResourceRegistry.GetListOfPinnedResourceRefsRaw();
				foreach (ResourceRef o in resourceInfos)
				{
                    string url = o.Url;
                    Guid guid = o.Guid;

                    if (list.FindIndex(x => x.Url == url && x.Guid == guid) == -1)
					{
						list.Add(o);
					}
				}
				savePinRegistryToFile(resourceTypeName, remoteResourceRegistry);
			}
		}

		/// <summary>
		/// Unpin a particular remote resource.
		/// </summary>
		/// <param name="resourceTypeName"></param>
		/// <param name="resourceInfoGui"></param>
		public void UnregisterRemote(string resourceTypeName, ResourceInfoGui resourceInfoGui)
		{
			RemoteResourceRegistry remoteResourceRegistry = remoteResourceRegistries[resourceTypeName];
			lock (remoteResourceRegistry.SyncRoot)
			{
				List<ResourceRef> list = remoteResourceRegistry.GetListOfPinnedResourceRefsRaw();
                string url = resourceInfoGui.ResourceInfo.RemoteInfo.Url;
                Guid guid = resourceInfoGui.Guid;

                var index = list.FindIndex(o => o.Url == url && o.Guid == guid);
				if (index != -1)
					list.RemoveAt(index);
				savePinRegistryToFile(resourceTypeName, remoteResourceRegistry);
			}
		}

		/// <summary>
		/// Removed all pinned particular remote resources.
		/// </summary>
		/// <param name="serverUrl"></param>
		public void UnregisterAllFromServer(string serverUrl)
		{
			// ez minden, nem csak termbasok
			foreach (KeyValuePair<string, RemoteResourceRegistry> pair in remoteResourceRegistries)
			{
				string resourceTypeName = pair.Key;
				RemoteResourceRegistry remoteResourceRegistry = pair.Value;
				lock (remoteResourceRegistry.SyncRoot)
				{
					List<ResourceRef> list = remoteResourceRegistry.GetListOfPinnedResourceRefsRaw();
					// Urls are compared without case, so differently written urls of one server
					// are all unpinned.
					list.RemoveAll(delegate(ResourceRef r) { return r.Url.Equals(serverUrl, StringComparison.InvariantCultureIgnoreCase); });
					savePinRegistryToFile(resourceTypeName, remoteResourceRegistry);
				}
			}
		}
		#endregion

		#region resource interface meats

		/// <summary>
		/// Updates the cached properties of the given resources.
		/// </summary>
		/// <param name="urlOfServer">url of the server</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuids">The guids of the resources of the resourceType.</param>
		public void GetLatestProps(string urlOfServer, string resourceTypeName, List<Guid> resourceGuids)
		{
			getLatestProps(urlOfServer, resourceTypeName, resourceGuids, GetServerResourceManager(urlOfServer));
		}

		private void getLatestProps(string urlOfServer, string resourceTypeName, List<Guid> resourceGuids, IServerResourceManager serverResourceManager)
		{
			RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];			
			// Null entries from the server are dropped, so a guid the server no longer knows ends
			// up missing from the dictionary.
			Dictionary<Guid, ResourceInfo> fromServer = serverResourceManager.ListResources(resourceTypeName, resourceGuids, ListingAccessLevel.Light)
				.Where(info => info != null)
				.ToDictionary(info => info.Guid, info => info);

			var namesChanged = new List<ResourceInfo>();
			bool changed = false;

			lock (registry.SyncRoot)
			{
				IResourceHandler handler = null;

				// none of the resources exist anymore
				for (int i = 0; i < resourceGuids.Count; i++)
				{                    
					// A guid absent from the server reply is removed from the local registry.
					if (!fromServer.ContainsKey(resourceGuids[i]))
					{
						registry.RemoveEntry(urlOfServer, resourceGuids[i]);
						changed = true;
						continue;
					}
					ResourceInfo serverInfo = fromServer[resourceGuids[i]];
					ResourceInfo info = registry.GetEntryDirect(urlOfServer, resourceGuids[i], false);
					// A resource new to the cache gets no local file yet and is tied to this
					// server url.
					if (info == null)
					{
						serverInfo.FileName = string.Empty;
						serverInfo.Directory = string.Empty;
						serverInfo.RemoteInfo = new RemoteResourceInfo(urlOfServer);
						registry.AddEntry(urlOfServer, serverInfo);
						changed = true;
						continue;
					}
					// Only a changed timestamp triggers copying the properties and a possible file
					// rename.
					if (info.TimeStamp != serverInfo.TimeStamp)
					{
						if (info.Name != serverInfo.Name || info.Description != serverInfo.Description)
						{
							namesChanged.Add(info);
						}
						// The server's info gets the cached entry's remote settings and file location, so
						// the rename check sees whether local data exists and renames that file.
						serverInfo.RemoteInfo = new RemoteResourceInfo(urlOfServer);
						serverInfo.Directory = info.Directory;
						serverInfo.FileName = info.FileName;
						handleResourceRenameIfNeeded(urlOfServer, resourceTypeName, serverInfo, info, ref handler);
						serverInfo.CopyUpdatablePropsTo(info);
						info.IsPublished = serverInfo.IsPublished;
						info.TimeStamp = serverInfo.TimeStamp;
						changed = true;
					}
				}
				// The registry file is written only when something changed, keeping unchanged
				// refreshes free of disk writes.
				if (changed)
				{
					saveRemoteResourceRegistryToFile(urlOfServer, resourceTypeName);
				}
			}
			// Name-change events are fired after the registry lock is released so handlers cannot
			// deadlock on it.
			foreach (ResourceInfo info in namesChanged)
			{
				fireResourceNameChanged(new ResourcePropertyChangedItem()
                {
                    Description = info.Description,
                    Name = info.Name,
                    Guid = info.Guid,
                    ServerUrl = urlOfServer
                });
			}
		}



		private static List<ResourceInfo> loadRemoteRegistry(string urlOfServer, string resourceTypeName)
		{
			IResourceHandler handler = ResourceManager.Instance.GetHandler(resourceTypeName);
			string registrationFilePath = ResourceStorage.GetRegistrationFilePath(urlOfServer, handler.ResourceType.Name);
			if (!SafeSaveLoadFileStream.FileExists(registrationFilePath))
			{
				return new List<ResourceInfo>();
			}
			List<ResourceInfo> infos = ResourceManager.Instance.LoadResourceInfosFromFile(registrationFilePath, handler, false, true);
			foreach (ResourceInfo info in infos)
			{
				info.RemoteInfo = new RemoteResourceInfo(urlOfServer);
                info.Directory = ResourceStorage.GetDataFileFolder(urlOfServer, handler.ResourceType.Name);
			}
			return infos;
		}

		/// <summary>
		/// Tries to open a resource: it loads the data into memory, and keeps track of the usage count. 
		/// You have to pair every call with <see cref="CloseResource"/>. If the server is
		/// not available a cached version is tried. If this does not exist a 
		/// <see cref="RemoteResourceMissingException"/> is thrown.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		public void OpenResource(string urlOfServer, string resourceTypeName, Guid resourceGuid)
		{
			ResourceInfo info;
			try
			{
				// Marks remote resources for the next get-latest-all. A resource not in the cache
				// is also marked before the exception is rethrown, so a later run can fetch it.
				info = safeGetResourceInfo(urlOfServer, resourceTypeName, resourceGuid);
				if (!Defines.IsMyComputerUrl(urlOfServer))
				{
					MarkResourceForGetLatestAll(urlOfServer, resourceTypeName, resourceGuid);
				}
			}
			catch (RemoteResourceNotFoundException)
			{
				this.resourcesForGetLatest.AddIfNotContained(urlOfServer, resourceTypeName, resourceGuid);
				throw;
			}
            // Reaching this line means the info was found; the data manager keeps the open count
            // and loads the data.
            ResourceManager.Instance.ResourceDataManager.OpenResource(resourceTypeName, info);
		}

		/// <summary>
		/// Tries to open a resource: it loads the data into memory, and keeps track of the usage count. 
		/// You have to pair every call with <see cref="CloseResource"/>. If the server is
		/// not available a cached version is tried. If this does not exist an 
		/// exception is recorded in the <see cref="ResourceOpeningResult.Exception"/> property of the 
		/// returned result object.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		/// <returns>A <see cref="ResourceOpeningResult"/> object that contains the exception or the resource guid and url.</returns>
		public ResourceOpeningResult OpenResourceSafely(string urlOfServer, string resourceTypeName, Guid resourceGuid)
		{
			try
			{
				OpenResource(urlOfServer, resourceTypeName, resourceGuid);
				return new ResourceOpeningResult(urlOfServer, resourceGuid);
			}
			catch (Exception exc)
			{
				return new ResourceOpeningResult(exc);
			}
		}

        public void OpenResourceNoRegLock(string urlOfServer, string resourceTypeName, Guid resourceGuid)
        {
            ResourceInfo info;
            if (Defines.IsMyComputerUrl(urlOfServer))
            {
                info = ResourceManager.Instance.GetResourceInfoNoRegLock(resourceTypeName, resourceGuid, true);
            }
            else
            {
                info = remoteResourceRegistries[resourceTypeName].GetEntryDirect(urlOfServer, resourceGuid, true);
            }
            ResourceManager.Instance.ResourceDataManager.OpenResource(resourceTypeName, info);
        }

        /// <summary>
        /// Closes a resource that has been opened using <see cref="OpenResource"/>.
        /// Triggers GetLatestAll.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		public void CloseResource(string urlOfServer, Guid resourceGuid)
		{
            // The data manager returns true when the resource was closed; only then is it taken
            // off the get-latest list.
            if (ResourceManager.Instance.ResourceDataManager.CloseResource(resourceGuid, urlOfServer))
            {
                if (!Defines.IsMyComputerUrl(urlOfServer))
                {
                    this.resourcesForGetLatest.RemoveIfContained(urlOfServer, resourceGuid);
                }
            }
		}

		/// <summary>
		/// Gets the data of the resource.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		/// <returns>The data with timestamp of the resource.</returns>
		public IDataWithTimestamp GetData(string urlOfServer, string resourceTypeName, Guid resourceGuid)
		{
			if (Defines.IsMyComputerUrl(urlOfServer))
			{
				return ResourceManager.Instance.GetData(resourceTypeName, resourceGuid);
			}
			string nameOfResource = "?";
			try
			{
				// A missing resource or cache entry is turned into the remote exception type so
				// callers see one kind of error for remote resources.
				ResourceInfo info = this.GetResourceInfo(urlOfServer, resourceTypeName, resourceGuid, true);
				nameOfResource = info.Name;
				IResourceHandler handler = ResourceManager.Instance.GetHandler(resourceTypeName);
				return ResourceManager.Instance.GetDataHelper(resourceTypeName, info, handler, true);
			}
			catch (ResourceMissingException)
			{
				throw new RemoteResourceMissingException(resourceGuid, nameOfResource, ExceptionMessageSources.PlainText,
					ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceMissing_2S, ResourceUI.AllResources),
					ResourceUI.GetResourceItemName(resourceTypeName), nameOfResource);
			}
			catch (ResourceNotFoundException)
			{
                RemoteResourceRegistry.ThrowRemoteResourceNotFoundException(resourceTypeName, resourceGuid);
                // Never reached, because the call above always throws; it only lets the method
                // compile.
                throw new Exception("we should never get here");
			}
		}

		/// <summary>
		/// Gets the time stamp of the resource. A cached or a live instance is returned.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		/// <returns>The timestamp of the resource's data.</returns>
		public DateTime GetDataTimeStamp(string urlOfServer, string resourceTypeName, Guid resourceGuid)
		{
			ResourceInfo info = this.GetResourceInfo(urlOfServer, resourceTypeName, resourceGuid, true);
			return ResourceManager.Instance.GetDataTimeStamp(info);
		}

		/// <summary>
		/// Calls the AtomicSave method if resource sharing mode is atomic, IncrementalSave if it is incremental.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		/// <param name="dataWithTimestamp">The timestamp of the resource.</param>
		public SaveResult SaveData(string urlOfServer, string resourceTypeName, Guid resourceGuid, IDataWithTimestamp dataWithTimestamp)
		{
			bool dataChangedByOthers;
			IResourceHandler resourceHandler = ResourceManager.Instance.GetHandler(resourceTypeName);
			ResourceSharingMode sharingMode = resourceHandler.ResourceType.ResourceSharingMode;
			if (sharingMode == ResourceSharingMode.Atomic)
			{
				if (Defines.IsMyComputerUrl(urlOfServer))
				{
                    dataWithTimestamp.Timestamp = ResourceManager.Instance.SaveLocalData(resourceTypeName, resourceGuid, dataWithTimestamp);
				}
				else
				{
					DateTime originalTimeStamp = dataWithTimestamp.Timestamp;
                    RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(urlOfServer);
					// Data sent to an older server is downgraded first and stays in that
					// compatibility scope during the save.
					using (new LightResourceCompatibilityScope(serverVersion))
					{
                        ResourceManager.Instance.GetHandler(resourceTypeName).EnsureBackwardCompatiblity(dataWithTimestamp, serverVersion);
					    dataWithTimestamp.Timestamp = GetServerResourceManager(urlOfServer).AtomicSave(resourceTypeName, resourceGuid, dataWithTimestamp);
					    saveLocalCopyOfRemoteData(urlOfServer, resourceTypeName, resourceHandler, resourceGuid, dataWithTimestamp, originalTimeStamp, true, out dataChangedByOthers);
					}
				}
				return SaveResult.Nothing;
			}
			else if (sharingMode == ResourceSharingMode.Incremental)
			{
				DateTime originalTimeStamp = dataWithTimestamp.Timestamp;
				object changeSet = ((ISupportChangeSet)dataWithTimestamp).ChangeSet;
                IncrementalResourceHandlerBase handler = (IncrementalResourceHandlerBase)resourceHandler;
				if (Defines.IsMyComputerUrl(urlOfServer))
				{
					handler.ApplyChanges(changeSet, dataWithTimestamp);
					dataWithTimestamp.Timestamp = ResourceManager.Instance.SaveLocalData(resourceTypeName, resourceGuid, dataWithTimestamp);
				}
				else
				{
					// Only the change set is sent to the server; the server returns the merged
					// changes of others since the given timestamp.
					DataWithTimestamp newWithTimestamp = new DataWithTimestamp(dataWithTimestamp.Timestamp, changeSet);
					IDataWithTimestamp mergedDataWithTs = GetServerResourceManager(urlOfServer).IncrementalSave(resourceTypeName, resourceGuid, newWithTimestamp, out dataChangedByOthers);
					// Server changes are applied first and local changes after, so local edits win
					// over server edits on the same item.
					handler.ApplyChanges(mergedDataWithTs, dataWithTimestamp);
					handler.ApplyChanges(changeSet, dataWithTimestamp);
					// The merged timestamp is taken before the local save so the cache and server
					// agree on the version.
					dataWithTimestamp.Timestamp = mergedDataWithTs.Timestamp;
					bool changedByOthers;
					// The conflict flag from the local save is separate from the server flag; only
					// the server one decides the result.
					saveLocalCopyOfRemoteData(urlOfServer, resourceTypeName, resourceHandler, resourceGuid, dataWithTimestamp, originalTimeStamp, true, out changedByOthers);
					if (dataChangedByOthers)
					{
						return SaveResult.DataChangedByOthersGetLatestNeeded;
					}
				}
                return SaveResult.Nothing;
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Sets the busy status of a resource. Throws a <see cref="ResourceBusyException"/> if marking as busy
		/// and it is already marked as busy.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="resourceGuid">The guid of the resource.</param>
		/// <param name="isBusy">Opearion status. <c>true</c>=busy.</param>
		public void SetBusyStatus(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isBusy)
		{
			RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
			lock (registry.SyncRoot)
			{
				ResourceInfo info = registry.GetEntryDirect(urlOfServer, resourceGuid, true);
				// Marking as busy fails if it is already busy, so two operations cannot run on one
				// resource. Clearing always sets the stable state.
				if (isBusy)
				{
					string text = ResourceUI.GetMessageRT(ResourceUI.Msgs.ResourceAlreadyInOperation_2S, ResourceUI.AllResources);
					text = string.Format(text, ResourceUI.GetResourceItemName(resourceTypeName), info.Name);
					if (info.OperationState == OperationState.Busy)
					{
                        throw new ResourceBusyException(resourceGuid, text, ExceptionMessageSources.PlainText,
                            ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceAlreadyInOperation_2S, ResourceUI.AllResources),
                            ResourceUI.GetResourceItemName(resourceTypeName), info.Name);
					}
					info.OperationState = OperationState.Busy;
					return;
				}
				info.OperationState = OperationState.Stabile;
			}
		}

		/// <summary>
		/// Starts downloading the latest version of a resource as a background job.
		/// </summary>
		public void GetLatestAsync(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isForced)
		{
			GetLatestJob job = new GetLatestJob(urlOfServer, resourceTypeName, resourceGuid, isForced);
			ClientJobManager.Instance.RegisterLocalJob(job, true, null);
		}

		/// <summary>
		/// Downloads the latest version of a resource on the calling thread.
		/// </summary>
		public void GetLatestSync(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isForced, bool runMessageLoop)
		{
			GetLatestJob job = new GetLatestJob(urlOfServer, resourceTypeName, resourceGuid, isForced);
			job.RunMessageLoopInDoJob = runMessageLoop;
			job.ExecuteNoSession();
		}

		public void GetLatestProjectTemplateSync(string urlOfServer, Guid resourceGuid, bool isForced, bool fillBase64EncodedExecutables, bool runMessageLoop)
		{
			GetLatestProjectTemplateJob job = new GetLatestProjectTemplateJob(urlOfServer, resourceGuid, isForced, fillBase64EncodedExecutables);
			job.RunMessageLoopInDoJob = runMessageLoop;
			job.ExecuteNoSession();
		}

		public bool GetLatestWithAutoShownProgress(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isForced)
		{
			GetLatestJob job = new GetLatestJob(urlOfServer, resourceTypeName, resourceGuid, isForced);
			return job.ExecuteWithProgressForm(true, true);
		}

		public bool GetLatestProjectTemplateWithAutoShownProgress(string urlOfServer, Guid resourceGuid, bool isForced, bool fillBase64EncodedExecutables)
		{
			GetLatestProjectTemplateJob job = new GetLatestProjectTemplateJob(urlOfServer, resourceGuid, isForced, fillBase64EncodedExecutables);
			return job.ExecuteWithProgressForm(true, true);
		}

		public bool GetLatestAllAsync()
		{
			return GetLatestAllJob.Execute();
		}

		/// <summary>
		/// Tells whether the cached data of the resource is newer than the given timestamp.
		/// </summary>
		public bool IsNewVersionOfDataAvailable(string urlOfServer, Guid resourceGuid, DateTime originalTimeStamp)
		{
			ResourceDataInfo dataInfo = resourceDataManager.GetDataInfo(resourceGuid, urlOfServer);
			using (new ReadLockScope(dataInfo.DataLock))
			{
				// Read under the data read lock so it does not race with a save that writes the
				// timestamp.
				return dataInfo.TimeStamp > originalTimeStamp;
			}
		}

		public void ExportResource(string resourceTypeName, string urlOfServer, Guid resourceGuid, string exportPath)
		{
			ExportResource(resourceTypeName, urlOfServer, resourceGuid, exportPath, null, false);
		}

		public void ExportResource(string resourceTypeName, string urlOfServer, Guid resourceGuid, Stream exportStream, bool doGetlatestSync)
		{
			ExportResource(resourceTypeName, urlOfServer, resourceGuid, null, exportStream, doGetlatestSync);
		}

		private void ExportResource(string resourceTypeName, string urlOfServer, Guid resourceGuid, string exportPath, Stream exportStream, bool noAutoProgress)
		{
			// Exactly one export target is allowed: a path or a stream.
			if (!string.IsNullOrEmpty(exportPath) && exportStream != null)
			{
				throw new ArgumentException("either export to stream or file path, on of them has to be null");
			}
			ResourceInfo info;
			IDataWithTimestamp data;
			IResourceHandler handler = ResourceManager.Instance.GetHandler(resourceTypeName);
			if (Defines.IsMyComputerUrl(urlOfServer))
			{
				info = ResourceManager.Instance.GetResourceInfo(resourceTypeName, resourceGuid, true);
			}
			else
			{
				RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
				lock (registry.SyncRoot)
				{
					// Cloned under the lock so the export works on a stable copy.
					info = registry.GetEntryDirect(urlOfServer, resourceGuid, true).Clone();
				}
				if (!noAutoProgress)
				{
					// Project templates use their own job, which always forces the download and
					// includes executables.
					if (resourceTypeName != "ProjectTemplate")
					{
						if (!GetLatestWithAutoShownProgress(urlOfServer, resourceTypeName, resourceGuid, false))
						{
							// A cancelled or failed download with progress ends the export without
							// writing any file.
							return;
						}
					}
					else if (!GetLatestProjectTemplateWithAutoShownProgress(urlOfServer, resourceGuid, true, true))
					{
						return;
					}
				}
				else if (resourceTypeName != "ProjectTemplate")
				{
					GetLatestSync(urlOfServer, resourceTypeName, resourceGuid, false, false);
				}
				else
				{
					GetLatestProjectTemplateSync(urlOfServer, resourceGuid, true, true, false);
				}
			}
			// Opened only to read the data, and closed again before the file is written.
			OpenResource(urlOfServer, resourceTypeName, resourceGuid);
			try
			{
				data = GetData(urlOfServer, resourceTypeName, resourceGuid);
			}
			finally
			{
				CloseResource(urlOfServer, resourceGuid);
			}
			if (exportStream == null)
			{
				// A file export passes the data wrapper, while a stream export passes only
				// data.Data.
				using (Stream fileStream = new FileStream(exportPath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					ResourceManager.Instance.SaveOnExport(resourceTypeName, info, handler, data, fileStream);
				}
			}
			else
			{
				ResourceManager.Instance.SaveOnExport(resourceTypeName, info, handler, data.Data, exportStream);
			}
		}

		public ResourceInfo GetImportFileHeader(string resourceTypeName, string importPath)
		{
			using (Stream stream = new FileStream(importPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return GetImportFileHeader(resourceTypeName, stream);
			}
		}

		public ResourceInfo GetImportFileHeader(string resourceTypeName, Stream stream)
		{
			return GetImportFileHeader(resourceTypeName, stream, false);
		}

		public ResourceInfo GetImportFileHeader(string resourceTypeName, Stream stream, bool readOriginalGuidToo)
		{
			return ResourceManager.Instance.GetImportFileHeader(resourceTypeName, stream, readOriginalGuidToo);
		}

		/// <summary>
		/// Imports a resource file as a new resource, either locally or on the given server.
		/// </summary>
		/// <returns>The imported data or <c>null</c> if the import did not finish successfully.</returns>
		public IDataWithTimestamp ImportNewResource(Form ownerForm, string resourceTypeName, string urlOfServer, ResourceInfo resourceInfo, string importPath)
		{
			IDataWithTimestamp importedData = null;
			if (Defines.IsMyComputerUrl(urlOfServer))
			{
				using (Stream stream = new FileStream(importPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					importedData = ImportNewLocalResource(resourceTypeName, resourceInfo, stream);
				}
			}
			else
			{
				RemoteLightResourceImporter importer = new RemoteLightResourceImporter(ownerForm, resourceTypeName, urlOfServer, resourceInfo, importPath);
				ClientJobExecuter.ExecuteWithHideableProgress<IGuiContextProgressForm>(importer, ownerForm, true, true, null);
				// The new guid and data are taken only from a finished job; otherwise null is
				// returned.
				if (importer.JobInfo.IsFinishedsuccessfully)
				{
					resourceInfo.Guid = importer.ResourceGuidOnServer;
					importedData = importer.Result as IDataWithTimestamp;
				}
			}
			return importedData;
		}

		public IDataWithTimestamp ImportNewLocalResource(string resourceTypeName, ResourceInfo resourceInfo, Stream stream)
		{
			IDataWithTimestamp importedData;
			ResourceManager.Instance.ImportNew(resourceTypeName, stream, resourceInfo, false, out importedData);
			return importedData;
		}

		#endregion

		#region background operations
		/// <summary>
		/// A job that loads all the properties of remote resources are cached.
		/// </summary>
		public class GetLatestAllJob : JobWithProgressFormBaseOld
		{
			private static int jobCount = 0;
			private static readonly object syncRoot = new object();
			private static List<JobInfo> jobInfos = new List<JobInfo>();

			private readonly string urlOfServer;
			private ResourcesByResourceTypes resourcesByResourceTypes;
			private IServerResourceManager serverResourceManager;
            private IServerJobManager serverJobManager;

			/// <summary>
			/// Created on first use, without a GUI, because this runs as a background job.
			/// </summary>
			private IServerResourceManager ServerResourceManager
			{
				get
				{
					if (serverResourceManager == null)
					{
						serverResourceManager = RemotingObjectFactory.GetServerServerResourceManager(urlOfServer, RemotingGuiBehavior.NoGui);
					} 
					return serverResourceManager;
				}
			}

		    /// <summary>
		    /// Unlike the resource manager proxy, this one is created with the default GUI
		    /// behavior.
		    /// </summary>
		    private IServerJobManager ServerJobManager
			{
				get
				{
                    if (serverJobManager == null)
					{
                        serverJobManager = ServerJobManagerFactory.GetServerJobManager(urlOfServer, RemotingGuiBehavior.DefaultGui);
					}
					return serverJobManager;
				}
			}

			protected GetLatestAllJob(Form ownerForm, string urlOfServer, ResourcesByResourceTypes resourcesByResourceTypes)
				: this(ParentForm.CreateParentForm(ownerForm), urlOfServer, resourcesByResourceTypes)
			{
			}

			protected GetLatestAllJob(IParentForm ownerForm, string urlOfServer, ResourcesByResourceTypes resourcesByResourceTypes)
				: base(ownerForm, null)
			{
				this.urlOfServer = urlOfServer;
				this.resourcesByResourceTypes = resourcesByResourceTypes;
				JobInfo.HasNonGradualGlobalProgress = true;
				// set text
				string text = RentaZoResourceManager.Instance.GetResFxString("JobMessage.Description.GettingLatestAll");
				text = string.Format(text, urlOfServer);
				JobInfo.Description = text;
				JobInfo.JobTypeId = JobTypeIds.SyncLightResource;
			}

			public static void ExecuteAsync(string urlOfServer, ResourcesByResourceTypes resources)
			{
				lock (syncRoot)
				{
					GetLatestAllJob job = new GetLatestAllJob(ThreadParentFormHelper.ApplicationMainForm, urlOfServer, resources);
					job.BeginExecute();
					jobCount++;
				}
			}

			public static bool Execute()
			{
				// Collected outside the lock because it takes each registry lock in turn.
				ResourceTypeResourcesByUrl groupedByServer = getServerResourcesForGetLatest();
				lock (syncRoot)
				{
					// While any get-latest-all job is still running, no new batch starts and false
					// is returned.
					if (jobCount > 0)
					{
						return false;
					}						

					foreach (KeyValuePair<string, ResourcesByResourceTypes> pair in groupedByServer)
					{
						string urlOfServer = pair.Key;
						GetLatestAllJob job = new GetLatestAllJob(ThreadParentFormHelper.CurrentThreadsParentForm, urlOfServer, pair.Value);
						job.BeginExecute();
						jobCount++;
						TaskTrackerView.ShowTaskTrackerWindow(job.JobInfo.JobId);
					}
				}
				return true;
			}

			public override void DoJob()
			{
				try
				{
					using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.SuperSlow))
					{
						// Global progress counts resource types; local progress is reset for each
						// phase.
						JobInfo.MaxGlobalProgress = resourcesByResourceTypes.Count;
						foreach (KeyValuePair<string, List<Guid>> pair in resourcesByResourceTypes)
						{
							string resourceTypeName = pair.Key;
							List<Guid> resourceGuids = pair.Value;
							JobInfo.MaxProgress = 1;

							// log 
							string text = RentaZoResourceManager.Instance.GetResFxString("JobMessage.GettingLatestAllTypeInfo");
							text = string.Format(text, ResourceUI.GetResourceCategoryName(resourceTypeName), resourceGuids.Count);
							JobInfo.LogInfo(text);

							// update properties
							JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.PlainText, "JobMessage.Phase.GettingLatestAllUpdateCachedProperties");
							JobInfo.CurrentProgress = 0;
							if (JobInfo.IsCancelled)
							{
								return;
							}
							// Properties are refreshed first, so missing or renamed resources are
							// handled before data timestamps are compared.
							CRMInstance.getLatestProps(urlOfServer, resourceTypeName, resourceGuids, ServerResourceManager);
							if (JobInfo.IsCancelled)
							{
								return;
							}
							JobInfo.CurrentProgress = 1;

							// get list of resources whose property has changed
							List<Guid> resourcesNotFound;
							// Opens each resource only long enough to read its cached data
							// timestamp.
							List<GuidWithTimestamp> guidsWithTimestamp = GetGuidsWithTimestamp(resourceTypeName, resourceGuids, out resourcesNotFound);

							// log us not found guids
							if (resourcesNotFound.Count > 0)
							{
								JobInfo.LogInfoLocalized(ExceptionMessageSources.PlainText, "JobMessage.GettingLatestAllNotFound");
								foreach (Guid guid in resourcesNotFound)
								{
									JobInfo.LogInfo("  " + guid);
									handleResourceNotFound(urlOfServer, resourceTypeName, guid);
								}
							}

							// get a list of resources whose data has changed
							List<Guid> resourceGuidsToUpdate = ServerResourceManager.GetListOfResourcesWithNewerVersion(resourceTypeName,
								guidsWithTimestamp, out resourcesNotFound);

							// log not found removed instances
							if (resourcesNotFound.Count > 0)
							{
								JobInfo.LogInfoLocalized(ExceptionMessageSources.PlainText, "JobMessage.ResourcesNotFoundOnServer");
								foreach (Guid resourceGuid in resourcesNotFound)
								{
									string text2 = RentaZoResourceManager.Instance.GetResFxString("JobMessage.ResourceInfoCompact");
									text2 = string.Format(text2, ResourceUI.GetResourceItemName(resourceTypeName),
										CRMInstance.safeGetResourceInfo(urlOfServer, resourceTypeName, resourceGuid).Name, urlOfServer);
									JobInfo.LogInfo("  " + text2);
									handleResourceNotFound(urlOfServer, resourceTypeName, resourceGuid);
								}
							}

							// log update counts
							string text3 = RentaZoResourceManager.Instance.GetResFxString("JobMessage.ResourceUpdateCounts");
							text3 = string.Format(text3, resourceGuidsToUpdate.Count, resourceGuids.Count);
							JobInfo.LogInfo(text3);

							// update those that we can update
							if (resourceGuidsToUpdate.Count > 0)
							{
								JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.PlainText, "JobMessage.Phase.ResourceDownloadUpdate");
								foreach (Guid resourceGuid in resourceGuidsToUpdate)
								{
									JobInfo.CurrentProgress = 0;
									string text2 = RentaZoResourceManager.Instance.GetResFxString("JobMessage.ResourceInfoCompact");
									text2 = string.Format(text2, ResourceUI.GetResourceItemName(resourceTypeName),
										CRMInstance.safeGetResourceInfo(urlOfServer, resourceTypeName, resourceGuid).Name, urlOfServer);
									JobInfo.LogInfo("  " + text2);

									try
									{
                                        // Runs as a sub-job on this job's server proxies and
                                        // JobInfo, so its logging goes into this job's log.
                                        GetLatestJob job = new GetLatestJob(urlOfServer, resourceTypeName, resourceGuid, false, null, ServerResourceManager, ServerJobManager, JobInfo, true);
										job.DoJob();
									}
									catch (Exception e)
									{
										if (JobInfo.Exception == null)
										{
											JobInfo.Exception = e;
										}
										string message, detailedMessage;
										Exception originalException;
										ExceptionHandler.Instance.GetMessageAndDetailedMessage(e, null, out message, out detailedMessage, out originalException);
										JobInfo.LogWarning(message + Environment.NewLine + detailedMessage);
									}
									if (JobInfo.IsCancelled)
									{
										return;
									}
								}

								// Global progress is advanced only for types that had updates, so
								// it can stay below the maximum.
								JobInfo.CurrentGlobalProgress++;
							}
							JobInfo.LogInfo(Environment.NewLine);
						}
						JobInfo.StatusNewPhase(CommonProgressTexts.Done);
					}
				}
				finally
				{
					// Each job lowers the counter when it ends, even on cancel or error, so
					// Execute can start again. It is changed here under syncRoot.
					lock (syncRoot)
					{
						jobCount--;
					}
				}
			}

			private static ResourceTypeResourcesByUrl getServerResourcesForGetLatest()
			{
				ResourceTypeResourcesByUrl groupedByServer = CRMInstance.GetResourcesForGetLatest();
				// select names of those servers where SharedLightObject must be called and where GetResources
				List<Guid> whatever = new List<Guid>();
				// Adds every cached resource that already has local data, so data downloaded
				// earlier is also refreshed even if it was never marked.
				foreach (KeyValuePair<string, RemoteResourceRegistry> resourceTypePair in CRMInstance.remoteResourceRegistries)
				{
					RemoteResourceRegistry registry = resourceTypePair.Value;
					lock (registry.SyncRoot)
					{
						foreach (KeyValuePair<string, List<ResourceInfo>> pair in registry.GetResourceInfosByServersRaw())
						{
							// The list is reused for each server, so AddIfNotContained must not
							// keep a reference to it.
							whatever.Clear();
							foreach (ResourceInfo info in pair.Value)
							{
								if (info.IsDataAvailable())
								{
									whatever.Add(info.Guid);
								}
							}
							string serverUrl = pair.Key;
							string resourceTypeName = resourceTypePair.Key;
							if (whatever.Count > 0)
							{
								groupedByServer.AddIfNotContained(serverUrl, resourceTypeName, whatever);
							}
						}
					}
				}
				return groupedByServer;
			}

			private void handleResourceNotFound(string urlOfServer, string resourceTypeName, Guid resourceGuid)
			{
				CRMInstance.resourcesForGetLatest.RemoveIfContained(urlOfServer, resourceTypeName, resourceGuid);
			}

			private List<GuidWithTimestamp> GetGuidsWithTimestamp(string resourceTypeName, IEnumerable<Guid> resourceGuids, out List<Guid> resourcesNotFound)
			{
				List<GuidWithTimestamp> guidsWithTimestamp = new List<GuidWithTimestamp>();
				resourcesNotFound = new List<Guid>();
				foreach (Guid resourceGuid in resourceGuids)
				{
					CRMInstance.OpenResource(urlOfServer, resourceTypeName, resourceGuid);
					try
					{
						DateTime dataTimestamp;
                        ResourceManager.Instance.ResourceDataManager.GetDataInfoAndTimeStamp(resourceGuid, urlOfServer, out dataTimestamp);
						guidsWithTimestamp.Add(new GuidWithTimestamp(resourceGuid, dataTimestamp));
					}
					catch (RemoteResourceNotFoundException)
					{
						resourcesNotFound.Add(resourceGuid);
					}
					finally
					{
						CRMInstance.CloseResource(urlOfServer, resourceGuid);
					}
				}
				return guidsWithTimestamp;
			}

            private static ClientResourceManager CRMInstance
            {
                get { return ClientResourceManager.Instance; }
            }
        }

		/// <summary>
		/// A job that gets data and name properties of a resource.
		/// </summary>
		public partial class GetLatestJob : JobWithProgressFormBaseOld
		{
			protected string urlOfServer;
			protected string resourceTypeName;
			protected Guid resourceGuid;
			protected IServerResourceManager serverResourceManager;
            protected IServerJobManager serverJobManager;

			protected bool isSubJobMode;
			protected bool isForced;
			protected bool runMessageLoopInDoJob;
			public bool RunMessageLoopInDoJob
			{
				set { runMessageLoopInDoJob = value; }
			}

			private static string getTextForGetLatestJob(string resourceTypeName, string urlOfServer, string resourceName)
			{
				string text = RentaZoResourceManager.Instance.GetResFxString("JobMessage.GettingLatestOneResource");
				text = string.Format(text, urlOfServer, ResourceUI.GetResourceItemName(resourceTypeName), resourceName);
				return text;
			}

			/// <summary>
			/// The name in the job text comes from the cache, so the resource must already be
			/// registered there or construction throws.
			/// </summary>
			public GetLatestJob(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool isForced)
				: this(urlOfServer, resourceTypeName, resourceGuid, isForced,
					getTextForGetLatestJob(resourceTypeName, urlOfServer, CRMInstance.safeGetResourceInfo(urlOfServer, resourceTypeName, resourceGuid).Name),
                        RemotingObjectFactory.GetServerServerResourceManager(urlOfServer, RemotingGuiBehavior.NoGui), ServerJobManagerFactory.GetServerJobManager(urlOfServer, RemotingGuiBehavior.DefaultGui),
					null, false)
			{
			}

			public override void DoJob()
			{
				Exception error = null;
				try
				{
					if (Defines.IsMyComputerUrl(urlOfServer))
					{
						throw new ArgumentException("urlOfServer");
					}
					CRMInstance.OpenResource(urlOfServer, resourceTypeName, resourceGuid);
					try
					{
						logInfo(RentaZoResourceManager.Instance.GetResFxString("JobMessage.GettingDataFromServer"));
						// Marks the resource as updating before any server call, so the UI can
						// show it while the job runs.
						CRMInstance.SetResourceAndLastOperationStatus(urlOfServer, resourceTypeName, resourceGuid, 
							OperationState.PropertyOrDataUpdateInProgress, ResultInfo.CreateForInProgress(JobInfo.Description));
						DateTime originalTimeStamp;
                        ResourceDataInfo dataInfo = ResourceManager.Instance.ResourceDataManager.GetDataInfoAndTimeStamp(resourceGuid, urlOfServer, out originalTimeStamp);
						GuidWithTimestamp resourceGuidWithTimeStamp = new GuidWithTimestamp(resourceGuid, originalTimeStamp);
						IDataWithTimestamp latestOnServer = getLatestFromServer(resourceGuidWithTimeStamp);
						if (JobInfo.IsCancelled)
						{
							return;
						}
						// if it is atomic then its ok. 
						IDataWithTimestamp newer = latestOnServer;
						// if its null dont save (should not occur since GetListOfResourcesWithNewerVersion
						// filters it out.
						if (latestOnServer == null)
						{
							logInfo(RentaZoResourceManager.Instance.GetResFxString("JobMessage.DoneResourceUpToDate"));
							return;
						}
						IResourceHandler handler = ResourceManager.Instance.GetHandler(resourceTypeName);
						IncrementalResourceHandlerBase incrementalhandler = handler as IncrementalResourceHandlerBase;
						bool changedByOthers;
						if (incrementalhandler != null)
						{
							logInfo(RentaZoResourceManager.Instance.GetResFxString("JobMessage.MergingChanges"));
							// get local data 
							IDataWithTimestamp localData = null;
							try
							{
							    localData = CRMInstance.GetData(urlOfServer, resourceTypeName, resourceGuidWithTimeStamp.Guid);
								if (JobInfo.IsCancelled)
								{
									return;
								}
							}
							catch (RemoteResourceMissingException)
							{
							}
							if (localData != null)
							{
								// let the timestamps determine it!
								TimeStampHelper.ValidateTimeStamp(dataInfo.TimeStamp, localData.Timestamp, ConflictSubject.RemoteData, true);
							}
							else
							{
								localData = (IDataWithTimestamp) incrementalhandler.CreateEmptyResourceObject();
							}
							// The server delta is merged onto the local copy (or an empty object),
							// so the saved result keeps local content plus server changes.
							incrementalhandler.ApplyChanges(latestOnServer, localData);
							newer = localData;
						}
						// The saved copy takes the server timestamp so later comparisons see it as
						// current.
						newer.Timestamp = latestOnServer.Timestamp;
						if (JobInfo.IsCancelled)
						{
							return;
						}
						// by the way it will proritise the local if any conflict
						CRMInstance.saveLocalCopyOfRemoteData(urlOfServer, resourceTypeName, handler, resourceGuid, newer, originalTimeStamp, true, out changedByOthers);
						JobInfo.CurrentProgress = 1;
						logInfo(RentaZoResourceManager.Instance.GetResFxString("JobMessage.DoneUpdated"));
					}
					finally
					{
						CRMInstance.CloseResource(urlOfServer, resourceGuid);
					}
				}
				catch (Exception e)
				{
					error = e;
					throw;
				}
				finally
				{
					// Runs on success, failure and cancel alike, so the resource never stays in
					// the in-progress state set above.
					CRMInstance.SetResourceStatus(urlOfServer, resourceTypeName, resourceGuid, OperationState.Stabile, JobInfo.Description, error);
				}
			}

			private IDataWithTimestamp getLatestFromServer(GuidWithTimestamp resourceGuidWithTs)
			{
				if (Defines.IsMyComputerUrl(urlOfServer))
				{
					throw new ArgumentException("urlOfServer");
				}
				ResourceSharingMode sharingMode = ResourceManager.Instance.GetHandler(resourceTypeName).ResourceType.ResourceSharingMode;
				if (sharingMode == ResourceSharingMode.Atomic)
				{
					JobInfo.CurrentProgress = 0;
					JobInfo.MaxProgress = 1;
					IDataWithTimestamp data = this.GetLatestAtomictData(resourceGuidWithTs);					
					JobInfo.CurrentProgress = 1;
					return data;
				}
				else if (sharingMode == ResourceSharingMode.Incremental)
				{
					// create another job as a subjob of this one
					Guid otherJobId = serverResourceManager.BeginGetLatest(resourceTypeName, resourceGuidWithTs, isForced);

					using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.SuperSlow))
					{
						try
						{
							// register it on the client as subjob. see ClientJobManager.RegisterServerJob doc 
							ClientJobManager.Instance.RegisterServerJob(urlOfServer, otherJobId, false);
							try
							{
								// Waits for the server-side sub-job; the callback lets a cancel of
								// this job stop the wait early.
								JobInfo otherInfo = ClientJobManager.Instance.WaitForJobToFinish(otherJobId, false, runMessageLoopInDoJob, delegate { return this.JobInfo.IsCancelled; });
								if (otherInfo.HadException)
								{
									Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.PreserveStackTrace(otherInfo.Exception);
									throw otherInfo.Exception;
								}
								if (JobInfo.IsCancelled)
								{
									ClientJobManager.Instance.CancelJob(otherJobId);
								}
								if (JobInfo.IsCancelled)
								{
									return null;
								}
								// now copy and stream bulk data to local so the other job can deliver it to us
								int len = 0;
								long done = 0;
								byte[] block = null;
								long maxSize = 0;
								MemoryStream memoryStream = new MemoryStream();
								do
								{
                                    len = serverJobManager.GetJobResultBytes(otherJobId, out block, out maxSize, done);
									if (len > 0)
									{
										memoryStream.Write(block, 0, len);
										// Progress is an int, so results larger than int.MaxValue
										// bytes overflow the cast.
										JobInfo.MaxProgress = (int) maxSize;
										done += len;
										JobInfo.CurrentProgress = (int) done;
									}
									if (JobInfo.IsCancelled)
									{
										return null;
									}
								} while (len > 0);

								// No bytes means the server had nothing newer to deliver, so the
								// caller treats it as up to date.
								if (done == 0)
								{
									return null;
								}

                                // The server version decides which serialization format the bytes
                                // are in; it must match what that server wrote.
                                bool useProtobuf = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_5, urlOfServer);
                                IResourceHandler handler = ResourceManager.Instance.GetHandler(resourceTypeName);
                                return (IDataWithTimestamp)handler.Deserialize(memoryStream.ToArray(), useProtobuf);
                            }
							finally
							{
								// A cancelled sub-job was already cancelled above, so it is ended
								// only when this job was not cancelled.
								if (!JobInfo.IsCancelled)
								{
									ClientJobManager.Instance.EndJob(otherJobId);
								}
							}
						}
						catch (JobDoesNotExistException)
						{
							throw;
						}
					}
				}
				throw new NotSupportedException();
			}

			protected virtual IDataWithTimestamp GetLatestAtomictData(GuidWithTimestamp resourceGuidWithTs)
			{
				return serverResourceManager.GetLatest(resourceTypeName, resourceGuidWithTs, isForced, null);
			}

		    private static ClientResourceManager CRMInstance
		    {
		        get { return ClientResourceManager.Instance; }
		    }

		    private void logInfo(string msg)
			{
				if (isSubJobMode)
				{
					JobInfo.LogInfo("   " + msg);
				}
				else
				{
					JobInfo.StatusNewPhase(msg);
				}
			}
		}


		/// <summary>
		/// A subclass of GetLatestJob that allows passing bool parameters to the Datastore.GetProjectTemplate call (fillBase64EncodedExecutables) 
		/// </summary>
		public class GetLatestProjectTemplateJob : GetLatestJob
		{
			private readonly bool fillBase64EncodedExecutables;

			public GetLatestProjectTemplateJob(string urlOfServer, Guid resourceGuid, bool isForced, bool fillBase64EncodedExecutables)
										: base(urlOfServer, "ProjectTemplate", resourceGuid, isForced)
			{
				this.fillBase64EncodedExecutables = fillBase64EncodedExecutables;
			}

		    protected override IDataWithTimestamp GetLatestAtomictData(GuidWithTimestamp resourceGuidWithTs)
			{
				return serverResourceManager.GetLatestProjectTemplate(resourceGuidWithTs, this.isForced, this.fillBase64EncodedExecutables);
			}
		}
		#endregion

		#region util

		public SortableBindingList<ResourceInfoGui> ApplyFilterOnList(SortableBindingList<ResourceInfoGui> dataList, ResourceFilterInfo filterInfo)
		{
			if (filterInfo == null)
			{
				return new SortableBindingList<ResourceInfoGui>(dataList);
			}
			SortableBindingList<ResourceInfoGui> filterList = new SortableBindingList<ResourceInfoGui>(dataList.ActualTypeOfItems);
		    var resourceManager = ResourceManager.Instance;
			foreach (ResourceInfoGui resourceInfoGui in dataList)
			{
				if (resourceManager.MatchedFiltering(resourceInfoGui.ResourceInfo, filterInfo))
				{
					filterList.Add(resourceInfoGui);
				}
			}
			return filterList;
		}

		/// <summary>
		/// Compares two resource infos that belong to the same resource type and decides whether 
		/// they are about the same resource object by comparing their Guids and RemoteInfos.
		/// </summary>
		/// <param name="a">first resource info.</param>
		/// <param name="b">second resource info.</param>
		/// <returns>Indicates whether the two resurce infos are about the same resource instance.</returns>
		public static bool AreResourceInfosOfSameResource(ResourceInfo a, ResourceInfo b)
		{
			if (a.Guid != b.Guid)
			{
				return false;
			}
			// A missing RemoteInfo counts as an empty url, so two local infos with the same guid
			// match.
			string urlA = a.RemoteInfo == null ? String.Empty : a.RemoteInfo.Url;
			string urlB = b.RemoteInfo == null ? String.Empty : b.RemoteInfo.Url;
			return urlA == urlB;
		}

		/// <summary>
		/// Sets the operation state and the last operation result of a resource and fires the
		/// status changed event if either of them has changed.
		/// </summary>
		/// <param name="urlOfServer"></param>
		/// <param name="resourceTypeName"></param>
		/// <param name="resourceGuid"></param>
		/// <param name="opState"></param>
		/// <param name="lastOpResultInfo"></param>
		public void SetResourceAndLastOperationStatus(string urlOfServer, string resourceTypeName, Guid resourceGuid, 
            OperationState opState, ResultInfo lastOpResultInfo)
		{
            executeResourceInfoActionWithChangeEvent(urlOfServer, resourceTypeName, resourceGuid, false, false,
                delegate(ResourceInfo resourceInfo)
                {
                    // No event is fired if state and result are already the same.
                    if (resourceInfo.OperationState == opState && resourceInfo.LastOperationResult.Equals(lastOpResultInfo))
                    {
                        return false;
                    }
                    resourceInfo.OperationState = opState;
                    resourceInfo.LastOperationResult = lastOpResultInfo;
                    return true;
                });
		}

        public void SetResourceStatus(string urlOfServer, string resourceTypeName, Guid resourceGuid,
            OperationState opState, string operationDescription, Exception lastOpException)
        {
            executeResourceInfoActionWithChangeEvent(urlOfServer, resourceTypeName, resourceGuid, false, false,
                delegate(ResourceInfo resourceInfo)
                {
                    resourceInfo.OperationState = opState;
                    ResultStatus resultStatus;
                    string desc = operationDescription;
                    string det;
                    if (lastOpException != null)
                    {
                        // The job failure wrapper is removed so the stored message comes from the
                        // real cause.
                        if (lastOpException is JobFailedException)
                        {
                            lastOpException = lastOpException.InnerException;
                        }
                        string origDesc;
                        Exception originalException;
                        RentaZo.Common.Application.ExceptionHandlerHelper.GetMessageAndDetailedMessage_DetailOnlyIfSevereError(lastOpException, null, out origDesc, out det, out originalException);
                        // On error the description keeps the operation text and adds the error
                        // message on a new line.
                        desc = operationDescription + "\r\n" + origDesc;
                    }
                    else
                    {
                        desc = operationDescription;
                        det = string.Empty;
                    }
                    resultStatus = lastOpException == null ? ResultStatus.Success : ResultStatus.Error;
                    resourceInfo.LastOperationResult = new ResultInfo(resultStatus, desc, det);
                    return true;
                });
        }

        private void executeResourceInfoActionWithChangeEvent(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool throwIfNotFound, bool saveToFile,
            Func<ResourceInfo, bool> action)
        {
            ResourceInfo resourceInfoChanged = executeResourceInfoAction(urlOfServer, resourceTypeName, resourceGuid, throwIfNotFound, saveToFile, action);
            if (resourceInfoChanged != null)
            {
                fireResourceStateChanged(urlOfServer, resourceGuid, resourceInfoChanged);
            }
        }

        /// <summary>
        /// Runs the action under the registry's own lock, local or remote. It returns a clone only
        /// when the action reports a change, so the event never gets the live entry.
        /// </summary>
        private ResourceInfo executeResourceInfoAction(string urlOfServer, string resourceTypeName, Guid resourceGuid, bool throwIfNotFound, bool saveToFile,
            Func<ResourceInfo, bool> action)
        {
            ResourceInfo info = null;
            if (Defines.IsMyComputerUrl(urlOfServer))
            {
                ResourceRegistry registry = ResourceManager.Instance.GetResourceRegistry(resourceTypeName);
                using (new WriteLockScope(registry.Lock))
                {
                    // For the local registry, with throwIfNotFound false, a missing entry may fail
                    // on .ResourceInfo before the null check.
                    info = registry.GetEntryDirect(resourceGuid, throwIfNotFound).ResourceInfo;
                    if (info == null)
                    {
                        return null;
                    }
                    bool changed = action(info);
                    if (!changed)
                    {
                        return null;
                    }
                    if (saveToFile)
                    {
                        ResourceManager.Instance.SaveRegistrationFile(resourceTypeName);
                    }
                    return info.Clone();
                }
            }
            else
            {
                RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
                lock (registry.SyncRoot)
                {
                    info = registry.GetEntryDirect(urlOfServer, resourceGuid, throwIfNotFound);
                    if (info == null)
                    {
                        return null;
                    }
                    bool changed = action(info);
                    if (!changed)
                    {
                        return null;
                    }
                    if (saveToFile)
                    {
                        saveRemoteResourceRegistryToFile(urlOfServer, resourceTypeName);
                    }
                    return info.Clone();
                }
            }
        }

        public event ResourceStatusChangedDelegate ResourceStatusChanged;

        private void fireResourceStateChanged(string urlOfServer, Guid resourceGuid, ResourceInfo resourceInfoChanged)
        {
            // Copied to a local first so a handler removed between the check and the call does not
            // cause a null call.
            ResourceStatusChangedDelegate del = this.ResourceStatusChanged;
            if (del != null)
            {
                del(urlOfServer, resourceGuid, resourceInfoChanged);
            }
        }

        public delegate void ResourcePropertyChangedDelegate(ResourcePropertyChangedItem resourceItem);

        public event ResourcePropertyChangedDelegate ResourcePropertyChanged;
        private void fireResourceNameChanged(ResourcePropertyChangedItem resourceProperties)
        {
            if (ResourcePropertyChanged != null)
            {
                ResourcePropertyChanged(resourceProperties);
            }
        }

        public delegate void ResourceDeletedDelegate(Guid deletedResource);
        public event ResourceDeletedDelegate ResourceDeleted;
        private void fireResourceDeleted(Guid deletedResource)
        {
            if (ResourceDeleted != null)
            {
                ResourceDeleted(deletedResource);
            }
        }
		#endregion

		#region private utils

        private RentaZo.Common.ResFx.ResourceDataManager resourceDataManager
        {
            get
            {
                return ResourceManager.Instance.ResourceDataManager;
            }
        }

		/// <summary>
		/// Saves the data of a remote resource into the local cache and updates the cached registry.
		/// </summary>
		private void saveLocalCopyOfRemoteData(string urlOfServer, string resourceTypeName, IResourceHandler resourceHandler, Guid resourceGuid,
			IDataWithTimestamp newData, DateTime originalTimeStamp, bool throwIfDataChangedByOthers, out bool dataChangedByOthers)
		{
			dataChangedByOthers = false;
			RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
			lock (registry.SyncRoot)
			{
				ResourceInfo info = registry.GetEntryDirect(urlOfServer, resourceGuid, true);
				ResourceInfo updatedInfo = info.Clone();
				// A resource never downloaded has no file path yet, so one is assigned and its
				// folder created before the first save.
				if (!info.IsDataAvailable())
				{
					string directory, fileName;
					resourceHandler.GetPathInfo(info, out directory, out fileName);
					Directory.CreateDirectory(directory);
					updatedInfo.FileName = fileName;
					updatedInfo.Directory = directory;
				}
				ResourceDataInfo dataInfo = resourceDataManager.GetDataInfo(resourceGuid, urlOfServer);
				using (new WriteLockScope(dataInfo.DataLock))
				{
					// Compares the timestamp the caller started from with the current cached one;
					// a difference means someone else saved in between.
					dataChangedByOthers = TimeStampHelper.DataChangedByOthers(originalTimeStamp, dataInfo.TimeStamp);
					if (throwIfDataChangedByOthers && dataChangedByOthers)
					{
						TimeStampHelper.ThrowOptimisticConcurrencyException(ConflictSubject.RemoteData, true);
					}
					string path = updatedInfo.Path;
					// Data file, persisted timestamp and in-memory timestamp are updated together
					// under the data write lock so readers never see a mix.
					ResourceManager.Instance.SaveDataHelper(resourceHandler, path, newData);
					RentaZo.Common.ResFx.ResourceDataManager.SetPersistedDataTimeStampOfResource(path, newData.Timestamp);
					dataInfo.TimeStamp = newData.Timestamp;
					dataInfo.Path = updatedInfo.Path;
				}
				// Path changes are copied back to the registry entry only after the data is
				// written, then the registry file is saved.
				info.Directory = updatedInfo.Directory;
				info.FileName = updatedInfo.FileName;
				saveRemoteResourceRegistryToFile(urlOfServer, resourceTypeName);
			}
		}

		private void handleResourceRenameIfNeeded(string urlOfServer, string resourceTypeName, ResourceInfo newInfo, ResourceInfo oldInfo, ref IResourceHandler resourceHandler)
		{
			// if any info has been changed rename local file and dispatch event
			if (oldInfo.Name != newInfo.Name && newInfo.IsDataAvailable())
			{
				// The handler is looked up once and passed back by ref, so a loop calling this for
				// many resources reuses it.
				if (resourceHandler == null)
				{
					resourceHandler = ResourceManager.Instance.GetHandler(resourceTypeName);
				}
				// lock data and rename in handler
                this.OpenResourceNoRegLock(urlOfServer, resourceTypeName, newInfo.Guid);
				try
				{
                    var dataInfo = resourceDataManager.GetDataInfo(newInfo.Guid, urlOfServer);
					using (new WriteLockScope(dataInfo.DataLock))
					{
						// Renames the local data file under the data write lock; the new info then
						// keeps the old file location fields.
						resourceHandler.RenameResource(oldInfo, newInfo);
						// local file has been changed properties
						newInfo.FileName = oldInfo.FileName;
						newInfo.Directory = oldInfo.Directory;
					}
				}
				finally
				{
					this.CloseResource(urlOfServer, newInfo.Guid);
				}
			}
		}

		/// <summary>
		/// Saves registry information about the rmeote rsources in a file.
		/// </summary>
		/// <param name="urlOfServer">url of the server.</param>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		private void saveRemoteResourceRegistryToFile(string urlOfServer, string resourceTypeName)
		{
			RemoteResourceRegistry registry = remoteResourceRegistries[resourceTypeName];
			IResourceHandler resourceHandler = ResourceManager.Instance.GetHandler(resourceTypeName);
			string resourcesFilePath = ResourceStorage.GetRegistrationFilePath(urlOfServer, resourceHandler.ResourceType.Name);
			ResourceManager.Instance.SaveResourceInfosToFile(resourcesFilePath, resourceHandler, registry.GetResourceListOfServer(urlOfServer), true, true);
		}

		/// <summary>
		/// Saves registrations of the resources on the server.
		/// </summary>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="remoteResourceRegistry">The resource registry to save.</param>
		private static void savePinRegistryToFile(string resourceTypeName, RemoteResourceRegistry remoteResourceRegistry)
		{
			string pinFilePath = ResourceStorage.GetPinFilePath(resourceTypeName);
			// Written through a save stream and committed by Complete, so an interrupted write
			// does not replace the old pin file.
			using (SafeSaveLoadFileStream movableStream = SafeSaveLoadFileStream.CreateForWriting(pinFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				// Create the XmlWriterSettings for the writer
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.CloseOutput = true;
				settings.Encoding = Encoding.UTF8;
				settings.OmitXmlDeclaration = true;
				settings.NewLineOnAttributes = false;
				List<ResourceRef> list = remoteResourceRegistry.GetListOfPinnedResourceRefsRaw();

				using (XmlWriter writer = XmlWriter.Create(movableStream, settings))
				{
					writer.WriteStartElement("PinnedResources");
					foreach (ResourceRef resourceRef in list)
					{
						ResourceRef.SaveToStream(writer, resourceRef);
					}
					writer.WriteEndElement();
				}
				movableStream.Complete();
			}
		}

		/// <summary>
		/// Reads group registrations  of the resources on the server.
		/// </summary>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <param name="remoteResourceRegistry">The resource registry to fill.</param>
		internal void ensurePinnedItemsAreLoaded(string resourceTypeName, RemoteResourceRegistry remoteResourceRegistry)
		{
			// Checked again inside the lock is not done, so two threads may both load; the flag is
			// set after the lock is released.
			if (remoteResourceRegistry.PinnedItemsLoaded)
			{
				return;
			}
			
			lock (remoteResourceRegistry.SyncRoot)
			{
				List<ResourceRef> refsToReturn = loadPinRegistryFromFile(resourceTypeName, remoteResourceRegistry);
				List<string> urlsLoaded = new List<string>();
				foreach (ResourceRef resourceRef in refsToReturn)
				{
					string url = resourceRef.Url;
					if (!urlsLoaded.Contains(url))
					{
						remoteResourceRegistry.EnsureResourceInfosOfServerAreLoaded(url);
						urlsLoaded.Add(url);
					}
				}
				// Loaded refs are appended to the in-memory list, which starts empty, so pins are
				// read only once.
				remoteResourceRegistry.GetListOfPinnedResourceRefsRaw().AddRange(refsToReturn);
			}
			remoteResourceRegistry.PinnedItemsLoaded = true;
		}

		internal void updateClientResourceCache(string urlOfServer, string resourceTypeName, RemoteResourceRegistry remoteResourceRegistry, List<ResourceInfo> newResources)
		{
			lock (remoteResourceRegistry.SyncRoot)
			{
				List<ResourceInfo> namesChanged = new List<ResourceInfo>();
				IResourceHandler resourceHandler = null;
				foreach (ResourceInfo serverInfo in newResources)
				{
					serverInfo.RemoteInfo = new RemoteResourceInfo(urlOfServer);
					ResourceInfo info = remoteResourceRegistry.GetEntryDirect(urlOfServer, serverInfo.Guid, false);
					// Resources not yet cached get empty file fields, so no local data is assumed
					// for them.
					if (info == null)
					{
						serverInfo.Directory = string.Empty;
						serverInfo.FileName = string.Empty;
						continue;
					}

					if (serverInfo.Name != info.Name)
					{
						namesChanged.Add(serverInfo);
					}

					// Known resources keep their local file location so their cached data stays
					// linked.
					serverInfo.Directory = info.Directory;
					serverInfo.FileName = info.FileName;
					handleResourceRenameIfNeeded(urlOfServer, resourceTypeName, serverInfo, info, ref resourceHandler);
				}

				List<ResourceInfo> copiedResources = new List<ResourceInfo>(newResources.Count);
				foreach (ResourceInfo info in newResources)
				{
					copiedResources.Add(info.Clone());
				}
				// The server's list replaces the cached one with clones, so later changes by the
				// caller do not reach the registry.
				remoteResourceRegistry.SetResourceListOfServerRaw(urlOfServer, copiedResources);
                saveRemoteResourceRegistryToFile(urlOfServer, resourceTypeName);
				// Events fire while the registry lock is still held.
				foreach (ResourceInfo info in namesChanged)
				{
					fireResourceNameChanged(new ResourcePropertyChangedItem() { Description = info.Description, Name = info.Name, Guid = info.Guid, ServerUrl = urlOfServer });
				}
			}
		}

		#endregion

		#region serialisation logic
		/// <summary>
		/// Reads group registrations  of the resources on the server.
		/// </summary>
		/// <param name="resourceTypeName">The id of the resource type.</param>
		/// <returns>A list pinned item ids.</returns>
		private static List<ResourceRef> loadPinRegistryFromFile(string resourceTypeName, RemoteResourceRegistry remoteResourceRegistry)
		{
			List<ResourceRef> refsToReturn = new List<ResourceRef>();
			string pinFilePath = ResourceStorage.GetPinFilePath(resourceTypeName);
			if (!SafeSaveLoadFileStream.FileExists(pinFilePath))
			{
				return refsToReturn;
			}
			try
			{
				using (Stream stream = SafeSaveLoadFileStream.CreateForReading(pinFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// Create the XmlReaderSettings for the reader
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.CloseInput = false;
					settings.IgnoreComments = true;
					settings.IgnoreWhitespace = true;
	
					using (XmlReader xmlReader = XmlReader.Create(stream, settings))
					{
						// Reads ResourceRef elements until another node appears; a closing element
						// is consumed if present.
						xmlReader.ReadStartElement("PinnedResources");
						while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "ResourceRef")
						{
							ResourceRef resourceRef = ResourceRef.LoadFromStream(xmlReader);
							refsToReturn.Add(resourceRef);
						}
						if (xmlReader.NodeType == XmlNodeType.EndElement)
						{
							xmlReader.ReadEndElement();
						}
					}
				}
			}
			catch (Exception e)
			{
				Bridarix.Utils.Log.WriteError("ClientResourceManager.loadPinRegistryFromFile error.", e);
			}
			return refsToReturn;
		}

		/// <summary>
		/// Creates a list of resource refs from a list of resource infos.
		/// </summary>
		/// <param name="resourceInfos">The list of resource infos.</param>
		/// <returns>A list of resource refs.</returns>
		private static List<ResourceRef> ListResourceRefs(IEnumerable<ResourceInfo> resourceInfos)
		{
			List<ResourceRef> l = new List<ResourceRef>();
			foreach (ResourceInfo info in resourceInfos)
			{
				l.Add(info.GetResourceKey());
			}
			return l;
		}
		#endregion


		#region util2
		private ResourceInfo safeGetResourceInfo(string urlOfServer, string resourceTypeName, Guid resourceGuid)
		{
			if (!Defines.IsMyComputerUrl(urlOfServer))
			{
				// A cached remote entry is read through SafeGetEntry; local ones come from the
				// local manager and throw if missing.
				return remoteResourceRegistries[resourceTypeName].SafeGetEntry(urlOfServer, resourceGuid, true);
			}
			else
			{
				return ResourceManager.Instance.GetResourceInfo(resourceTypeName, resourceGuid, true);
			}
		}

		private static void throwResourceBusyException(string resourceTypeName, ResourceInfo resourceInfo)
		{
			string text = ResourceUI.GetMessageRT(ResourceUI.Msgs.ResourceAlreadyInOperation_2S, ResourceUI.AllResources);
			text = string.Format(text, ResourceUI.GetResourceItemName(resourceTypeName), resourceInfo.Name);
            throw new ResourceBusyException(resourceInfo.Guid, text, ExceptionMessageSources.PlainText,
                    ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceAlreadyInOperation_2S, ResourceUI.AllResources),
                    ResourceUI.GetResourceItemName(resourceTypeName), resourceInfo.Name);
		}

		private static void throwRemoteResourceMissingException(string resourceTypeName, ResourceInfo resourceInfo)
		{
            throw new RemoteResourceMissingException(resourceInfo.Guid, resourceInfo.Name, ExceptionMessageSources.PlainText,
                    ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceMissing_2S, ResourceUI.AllResources), 
                    ResourceUI.GetResourceItemName(resourceTypeName), resourceInfo.Name);
		}
		#endregion

		#region resources for get latest logic

		/// <summary>
		/// Returns a copy of the resources marked for getting the latest version.
		/// </summary>
		private ResourceTypeResourcesByUrl GetResourcesForGetLatest()
		{
			// A copy is returned so a job can walk it while resources are marked or removed
			// meanwhile.
			return resourcesForGetLatest.Clone();
		}

		public void MarkResourceForGetLatestAll(string urlOfServer, string resourceTypeName, Guid resourceGuid)
		{
			resourcesForGetLatest.AddIfNotContained(urlOfServer, resourceTypeName, resourceGuid);
		}
		#endregion

        /// <summary>
        /// Returns a regsitry for resources of the given type. The method is used by loaders and savers.
        /// </summary>
        /// <param name="resorceTypeName">The resource type name.</param>
        /// <returns>The remote resource registry matching the resource type id.</returns>
        internal RemoteResourceRegistry getRemoteResourceRegistry(string resorceTypeName)
        {
            return remoteResourceRegistries[resorceTypeName];
        }
	}

	public delegate void ResourceStatusChangedDelegate(string urlOfServer, Guid resourceGuid, ResourceInfo resourceInfo);
}
