using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx.Heavy.Manager;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The client's local translation memories: their registry, registration and unloading.
	/// </summary>
	public static class TMFunctions
	{
		private static RemoteCachedObject<IServerTranslationMemoryManager> serverTMManager = new RemoteCachedObject<IServerTranslationMemoryManager>("ServerTranslationMemoryManager");

		public static ClientHrRegistry<TMGlobalInfo, TMGlobalInfoCollection> Registry = new ClientHrRegistry<TMGlobalInfo, TMGlobalInfoCollection>(
			"\\TranslationMemories.xml", TMOperationsHelper.ThrowTMAlreadyExists, TMOperationsHelper.ThrowResourceNotFound, TMOperationsHelper.ThrowResourceCorruptException, refreshInfoFromLoadedTM);

		/// <summary>
		/// Adds a TM to the registry; a TM of the new engine is registered with that engine first, in ngtmDirectory.
		/// </summary>
		public static void RegisterLocal(TMGlobalInfo info, string ngtmDirectory = null)
		{
			// A deleted entry with the same Guid is cleared first, so re-registering it doesn't clash.
			HrLifecycleManager.Instance.UnregisterResourceIfInDeletedState(info.Guid);
			if (info.TMEngineType == TMEngineType.NGTM)
				TMOperationsHelper.Register(TMEngineType.NGTM, info.Name, ngtmDirectory);
			Registry.AddNew(info);
			Registry.SaveRegistry();
		}

		/// <returns>True if the TM was unloaded. False if unloading the TM is impossible now.</returns>
		public static bool TryToUnloadTM(Guid tmGuid)
		{
			bool wasTmLoaded;
			GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(tmGuid, HeavyResourceTypes.TM, out wasTmLoaded);
			return wasTmLoaded;
		}

		/// <summary>
		/// After a local TM is unloaded, stores the entry count and modification time its engine reports.
		/// </summary>
		public static void RefreshInfoFromEngineOnTMUnload(Guid tmGuid)
		{
			// The registry's typed lookup refreshes, updates and saves; the TM's own type is passed (local or offline).
			TMGlobalInfo info = Registry.GetInfo(tmGuid);
			if (info != null)
				Registry.GetInfo(tmGuid, info.Type);
		}

		/// <summary>
		/// Copies the entry count and modification time of a local TM from its engine; true when they changed.
		/// </summary>
		private static bool refreshInfoFromLoadedTM(TMGlobalInfo globalInfo)
		{
			if (!globalInfo.IsLocal())
				return false;
			TMInfo info = TMOperationsHelper.GetInfoFromEngine(globalInfo.Guid, globalInfo.Directory, false);
			if (info == null || (globalInfo.EntryNumber == info.EntryNumber && globalInfo.LastModified == info.LastModified))
				return false;
			globalInfo.EntryNumber = info.EntryNumber;
			globalInfo.LastModified = info.LastModified;
			return true;
		}

		/// <summary>
		/// The loaded engine TM of a registered local TM (opened and put under the lifecycle manager on first use).
		/// </summary>
		public static RentaZo.TMEngineWrapper.TranslationMemory GetTM(Guid tmGuid) => ProjectTMManager.getTM(Registry.GetInfo(tmGuid));

		/// <summary>
		/// A registered local TM's info and its engine TM, as 134's Muse retrain reads a TM from start to end.
		/// </summary>
		public static Tuple<TMGlobalInfo, RentaZo.TMEngineWrapper.TranslationMemory> GetTMParams(Guid tmGuid)
		{
			TMGlobalInfo info = Registry.GetInfo(tmGuid);
			return Tuple.Create(info, ProjectTMManager.getTM(info));
		}

		/// <summary>
		/// What the engine stores about a local TM in its folder (entry count, last change), without opening it for work.
		/// </summary>
		public static TMInfo GetTMInfo(Guid tmGuid, string directory) => TMOperationsHelper.GetInfoFromEngine(tmGuid, directory, false);

		/// <summary>
		/// The meta scheme (custom fields) of a TM: a local one's read from its engine, a server one's from its server
		/// (120's project settings and 136's removal from the server ask for a server TM's).
		/// </summary>
		public static TMMetaScheme GetMetaScheme(TMGlobalInfo info) => info.IsLocal() || string.IsNullOrEmpty(info.Url)
			? TMOperationsHelper.GetMetaScheme(info.Directory)
			: GetMetaSchemeOfRemote(info.Url, info.Guid);

		/// <summary>
		/// A server TM's meta scheme; null when the server has none for it.
		/// </summary>
		public static TMMetaScheme GetMetaSchemeOfRemote(string serverUrl, Guid tmGuid)
		{
			byte[] bytes = serverTMManager.GetObject(serverUrl).GetMetaScheme(tmGuid);
			if (bytes == null || bytes.Length == 0)
				return null;
			return ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TMMetaScheme(b); });
		}

		public static bool AreFiltersApplicable(TMGlobalInfo info, List<TMFilter> filters) => TranslationMemoryMgr.AreFiltersApplicable(info, filters);

		/// <summary>
		/// Local TMs are opened on first use (ProjectTMManager), not loaded in the background: no load is ever pending.
		/// </summary>
		public static bool IsAsynchronousTMLoadingInProgress() => false;

		/// <summary>
		/// Records the format version of a registered TM (136's LocalTMMigration sets 5 once a TM is converted).
		/// </summary>
		public static void UpdateTMVersion(Guid tmGuid, int version)
		{
			Registry.Update(tmGuid, info =>
			{
				info.Version = version;
				return info;
			});
			Registry.SaveRegistry();
		}

		/// <summary>
		/// Creates a local TM in info.Directory and registers it. The engine gives the new TM its Guid, which is
		/// written back into info (callers go on with the same info) and returned.
		/// </summary>
		public static Guid CreateLocal(TMGlobalInfo info)
		{
			// An existing directory is refused before any name check, so files of another TM are never overwritten.
			if (!string.IsNullOrEmpty(info.Directory) && Directory.Exists(info.Directory))
			{
				string message = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.DirectoryAlreadyExists, "TM");
				throw new ResouceAlreadyExistsException(ExceptionMessageSources.Client, message);
			}
			if (Registry.ResourceWithNameExists(info.Name))
				Registry.ThrowResourceAllreadyExistsException();

			info.Guid = TMOperationsHelper.Create(new TMCreateInfo(info));
			TMInfo engineInfo = TMOperationsHelper.GetInfoFromEngineBasedOnDir(info.Directory, false);
			if (engineInfo != null)
			{
				info.Version = engineInfo.Version;
				info.EntryNumber = engineInfo.EntryNumber;
				info.IsIntact = engineInfo.IsIntact;
			}
			// A deleted entry with the same Guid is cleared first, so registering it doesn't clash.
			HrLifecycleManager.Instance.UnregisterResourceIfInDeletedState(info.Guid);
			Registry.AddNew(info);
			Registry.SaveRegistry();
			return info.Guid;
		}

		/// <summary>
		/// Creates a TM on the server from info and publishes it; returns the server TM's Guid.
		/// </summary>
		public static Guid CreateRemoteAndPublish(string serverUrl, TMGlobalInfo info)
		{
			return CreateRemoteAndPublish(serverUrl, info, null);
		}

		/// <summary>
		/// As above; permissions (kept from an earlier removal from this server) are applied to the new TM.
		/// </summary>
		public static Guid CreateRemoteAndPublish(string serverUrl, TMGlobalInfo info, RentaZo.Common.Security.IObjectPermissionDetailsCollection permissions)
		{
			ServerTMCreateInfo createInfo = new ServerTMCreateInfo(new TMCreateInfo(info)) { Permissions = permissions };
			return serverTMManager.GetObject(serverUrl).CreateAndPublishTM(ByteBuffer.CompactSaveAndGetBytes(createInfo));
		}

		/// <summary>
		/// As above, on the server of a job's connection (136's ShareTMOnServerController).
		/// </summary>
		public static Guid CreateRemoteAndPublish(JobConnectionData conn, TMGlobalInfo info, RentaZo.Common.Security.IObjectPermissionDetailsCollection permissions)
		{
			return CreateRemoteAndPublish(conn.ServerUrl, info, permissions);
		}

		/// <summary>
		/// Sets the meta scheme (custom fields) of a TM: a local one through its engine, a server one on its server.
		/// </summary>
		public static void SetMetaScheme(TMGlobalInfo info, TMMetaScheme scheme)
		{
			if (info.IsLocal())
				TMOperationsHelper.SetMetaScheme(info.TMEngineType, info.Name, info.Directory, scheme);
			else
				serverTMManager.GetObject(info.Url).SetMetaScheme(info.Guid, ByteBuffer.CompactSaveAndGetBytes(scheme));
		}

		/// <summary>
		/// Unregisters a local (or offline) TM; deleteFiles removes its files too, otherwise the engine only lets it go.
		/// checkIfInUse refuses a TM that cannot be unloaded now (it is in use). stopIfLocked: when the files are
		/// locked, the TM stays registered and the exclusion is thrown; otherwise it is unregistered all the same.
		/// </summary>
		public static void UnregisterAndDeleteLocal(Guid guid, bool deleteFiles = true, bool checkIfInUse = true, bool stopIfLocked = true)
		{
			TMGlobalInfo info = Registry.GetInfo(guid, true);
			if (info == null || !info.IsLocal())
				return;

			if (!TryToUnloadTM(guid) && checkIfInUse)
				TMOperationsHelper.ThrowTMOpenExclusionException(guid, info.Directory);

			bool keepRegistered = false;
			try
			{
				if (!string.IsNullOrEmpty(info.Directory) && Directory.Exists(info.Directory))
					TMOperationsHelper.Delete(guid, info.Directory, deleteFiles);
			}
			catch (TMExclusionException)
			{
				keepRegistered = stopIfLocked;
				if (stopIfLocked)
					throw;
			}
			catch (Bridarix.Utils.Threading.ExclusionException)
			{
				keepRegistered = stopIfLocked;
				if (stopIfLocked)
					throw;
			}
			finally
			{
				if (!keepRegistered)
					Registry.UnregisterResource(guid);
			}
		}

		public static BatchOperationResultResources UnregisterAndDeleteLocalMultiple(List<TMGlobalInfo> tmList, bool deleteFiles)
		{
			BatchOperationResultResources resources = new BatchOperationResultResources();
			foreach (TMGlobalInfo info in tmList)
			{
				try
				{
					UnregisterAndDeleteLocal(info.Guid, deleteFiles);
				}
				catch
				{
					resources.ResourceList.Add(info.Guid, info.Name);
				}
			}
			return resources;
		}

		/// <summary>
		/// Deletes a TM: a local one is unregistered (reallyDelete removes its files too); a server one is deleted
		/// on its server when reallyDelete is set, and unpinned from this client's list either way.
		/// </summary>
		public static void DeleteTM(TMGlobalInfo info, bool reallyDelete)
		{
			if (info.IsLocal())
			{
				UnregisterAndDeleteLocal(info.Guid, reallyDelete);
			}
			else if (info.IsRemote())
			{
				if (reallyDelete)
					DeleteTM(info.Url, info);
				if (Registry.GetInfo(info.Guid, true) != null)
					Registry.UnregisterResource(info.Guid);
			}
		}

		public static void DeleteTM(string serverUrl, TMGlobalInfo info)
		{
			serverTMManager.GetObject(serverUrl).DeleteTM(info.Guid);
		}

		public static void UpdateRemoteProperties(string serverUrl, Guid tmGuid, TMGlobalInfo info)
		{
			serverTMManager.GetObject(serverUrl).UpdateProperties(tmGuid, ByteBuffer.CompactSaveAndGetBytes(info));
		}

		/// <summary>
		/// Stores the properties of a registered local TM (its current values as in the registry, the new ones in info).
		/// </summary>
		public static void UpdateLocal(TMGlobalInfo info)
		{
			TMGlobalInfo registered = Registry.GetInfo(info.Guid, true);
			UpdateLocal(info.TMEngineType, registered != null ? registered.Name : info.Name, info.Guid,
				registered != null ? registered.Directory : info.Directory, new TMUpdateInfo(info));
		}

		/// <summary>
		/// Updates a local TM found by its current name and directory; a new name in updateInfo renames it (and its
		/// folder) first. The registry entry is rebuilt afterwards from what the engine reports.
		/// </summary>
		public static void UpdateLocal(TMEngineType engineType, string currentName, Guid tmGuid, string directory, TMUpdateInfo updateInfo)
		{
			try
			{
				TryToUnloadTM(tmGuid);
				if (!string.IsNullOrEmpty(updateInfo.Name) && updateInfo.Name != currentName)
				{
					// The rename moves the folder; the directory it reports is the one updated below.
					TMInfo renamed = TMOperationsHelper.Rename(engineType, currentName, tmGuid, directory, updateInfo.Name);
					if (renamed != null && !string.IsNullOrEmpty(renamed.Directory))
						directory = renamed.Directory;
				}
				TMOperationsHelper.UpdateInfo(directory, updateInfo);
			}
			finally
			{
				// Runs even when the rename or the update throws, so the registry keeps in step with the files.
				TMGlobalInfo registered = Registry.GetInfo(tmGuid, true);
				TMInfo engineInfo = TMOperationsHelper.GetInfoFromEngineBasedOnDir(directory, false);
				if (registered != null && engineInfo != null)
				{
					TMGlobalInfo newInfo = fromEngineInfo(engineInfo, registered);
					Registry.Update(newInfo);
					Registry.SaveRegistry();
				}
			}
		}

		/// <summary>
		/// A server TM's current info, or null when the server no longer has it.
		/// </summary>
		public static TMGlobalInfo GetInfo(string serverUrl, Guid tmGuid)
		{
			byte[] bytes;
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl))
				bytes = serverTMManager.GetObject(serverUrl).GetTMInfo(tmGuid);
			else
#pragma warning disable 612, 618
				bytes = serverTMManager.GetObject(serverUrl).GetTMInfo(tmGuid, true);
#pragma warning restore 612, 618
			if (bytes == null || bytes.Length == 0)
				return null;
			TMGlobalInfo info = ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TMGlobalInfo(b); });
			if (info == null)
				return null;
			info.TMType = TMType.Remote;
			info.Url = serverUrl;
			return info;
		}

		/// <summary>
		/// The server's TMs that pass the filter (120's project templates).
		/// </summary>
		public static TMServerInfos ListRemoteTMs(string serverUrl, HeavyResourceFilterInfo filter)
		{
			byte[] bytes = serverTMManager.GetObject(serverUrl).ListTMs(filter);
			return ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TMServerInfos(b); });
		}

		/// <summary>
		/// The server's infos of the given TMs, published or not (120's server project views and pre-translation).
		/// </summary>
		public static TMServerInfos ListRemoteTMs(string serverUrl, Guid[] tmGuids)
		{
#pragma warning disable 612, 618
			byte[] bytes = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl)
				? serverTMManager.GetObject(serverUrl).GetTMInfos(tmGuids, false)
				: serverTMManager.GetObject(serverUrl).GetTMInfos(tmGuids, false, true);
#pragma warning restore 612, 618
			return ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TMServerInfos(b); });
		}

		/// <summary>
		/// The server's infos of the given TMs; null when none of them exists on the server.
		/// </summary>
		public static TMGlobalInfoCollection GetInfos(string serverUrl, IList<Guid> guids)
		{
			TMGlobalInfoCollection infos;
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl))
			{
				byte[] bytes = serverTMManager.GetObject(serverUrl).GetTMInfos(guids.ToArray(), false);
				infos = ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TMServerInfos(b); }).GlobalInfos;
			}
			else
			{
				// Older servers are asked one TM at a time.
				infos = new TMGlobalInfoCollection();
				foreach (Guid guid in guids)
				{
					TMGlobalInfo info = GetInfo(serverUrl, guid);
					if (info != null)
						infos.Add(info);
				}
			}
			if (infos == null || infos.Count == 0)
				return null;
			foreach (TMGlobalInfo info in infos)
			{
				info.Url = serverUrl;
				info.Type = ResourceType.Remote;
			}
			return infos;
		}

		/// <summary>
		/// A registered local TM opened for repair (isRepairNeeded) outside the lifecycle manager: the caller disposes
		/// it. Without repair it is the shared loaded TM, as GetTM(Guid).
		/// </summary>
		public static RentaZo.TMEngineWrapper.TranslationMemory GetTM(Guid tmGuid, bool isRepairNeeded)
		{
			if (!isRepairNeeded)
				return GetTM(tmGuid);
			TMGlobalInfo info = Registry.GetInfo(tmGuid);
			TryToUnloadTM(tmGuid);
			return TMOperationsHelper.Open(info.TMEngineType, info.Directory, true);
		}

		public static TMGlobalInfo RefreshInfo(TMGlobalInfo info, out bool alreadyOpen, out bool usedByAnotherProcess, out bool removed, out bool isPublished)
		{
			alreadyOpen = false;
			usedByAnotherProcess = false;
			removed = false;
			isPublished = false;

			TMGlobalInfo newInfo = null;
			if (info.IsLocal())
			{
				newInfo = refreshLocalInfo(info, out isPublished);
				// Removed depends only on whether the folder is still there.
				removed |= !Directory.Exists(info.Directory);
			}
			else
			{
				if (info.TMType == TMType.LanguageTerminal)
					throw new NotSupportedException("Language Terminal is not supported anymore");
				try
				{
					newInfo = GetInfo(info.Url, info.Guid);
					isPublished = newInfo != null;
				}
				catch
				{
				}
				if (newInfo == null)
				{
					removed = true;
					Registry.UnregisterResource(info.Guid);
				}
			}
			return newInfo;
		}

		public static TMGlobalInfoCollection RefreshInfos(IEnumerable<GlobalInfo> infos)
		{
			TMGlobalInfoCollection resultInfos = new TMGlobalInfoCollection();
			Dictionary<string, List<GlobalInfo>> serverTMDict = new Dictionary<string, List<GlobalInfo>>();

			foreach (GlobalInfo info in infos)
			{
				if (info.IsLocal())
				{
					bool isPublished;
					TMGlobalInfo newInfo = refreshLocalInfo(info as TMGlobalInfo, out isPublished);
					if (newInfo != null)
						resultInfos.Add(newInfo);
				}
				else if (info.IsRemote())
				{
					// Server TMs are grouped by server, so each server is asked once for all of its TMs.
					List<GlobalInfo> serverInfos;
					if (serverTMDict.TryGetValue(info.Url, out serverInfos))
						serverInfos.Add(info);
					else
						serverTMDict[info.Url] = new List<GlobalInfo>() { info };
				}
			}

			foreach (var kvp in serverTMDict)
			{
				foreach (TMGlobalInfo newInfo in refreshInfosFromServer(kvp.Key, kvp.Value))
					resultInfos.Add(newInfo);
			}
			return resultInfos;
		}

		private static TMGlobalInfoCollection refreshInfosFromServer(string serverUrl, IList<GlobalInfo> tms)
		{
			try
			{
				TMGlobalInfoCollection tmServerInfos = GetInfos(serverUrl, tms.Select(tm => tm.Guid).ToArray());
				if (tmServerInfos == null)
					return new TMGlobalInfoCollection();

				foreach (GlobalInfo info in tms)
				{
					// A TM the server no longer returns is unregistered; when the server returns nothing at all,
					// none is.
					if (tmServerInfos[info.Guid, ResourceType.Remote] == null)
						Registry.UnregisterResource(info.Guid);
				}
				return tmServerInfos;
			}
			catch (Exception ex)
			{
				// A failing server only costs its own TMs; the others are still refreshed.
				Log.WriteWarning("Failed to refresh TMs from server \"" + serverUrl + "\"", ex);
			}
			return new TMGlobalInfoCollection();
		}

		/// <summary>
		/// A local TM's info as its engine reports it now (saved in the registry); the given info when the engine
		/// has nothing to say, null when reading fails.
		/// </summary>
		private static TMGlobalInfo refreshLocalInfo(TMGlobalInfo info, out bool isPublished)
		{
			isPublished = false;
			try
			{
				TMInfo tmInfo = TMOperationsHelper.GetInfoFromEngine(info.Guid, info.Directory, false);
				if (tmInfo == null)
					return info;
				TMGlobalInfo resultInfo = fromEngineInfo(tmInfo, info);
				Registry.Update(resultInfo);
				Registry.SaveRegistry();
				isPublished = true;
				return resultInfo;
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// A registry info built from what the engine reports, keeping the client-side values the engine doesn't hold.
		/// </summary>
		private static TMGlobalInfo fromEngineInfo(TMInfo engineInfo, TMGlobalInfo old)
		{
			TMGlobalInfo info = TMGlobalInfo.CreateFromTMInfo(engineInfo, old.TMType, old.Url);
			info.Guid = old.Guid;
			info.OriginalGuid = old.OriginalGuid;
			info.RestrictedProjectId = old.RestrictedProjectId;
			info.MasterResourceGuid = old.MasterResourceGuid;
			if (string.IsNullOrEmpty(info.Directory))
				info.Directory = old.Directory;
			return info;
		}
	}
}
