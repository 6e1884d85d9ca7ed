/*
 * Manages termbases (TBs) for the client. Local ones are created, registered, renamed, updated,
 * deleted and loaded through a shared registry that is saved to an XML file, and remote ones are
 * listed, read or deleted through a per-URL server manager proxy. Local changes go through the
 * operations helper first and are then written to the registry and saved, so the registry follows
 * what the engine reports. GetTB hands loaded TBs to the heavy-resource lifecycle manager, and
 * rename and delete unload them first. Refresh methods copy counts, dates and integrity from the
 * engine or server, and a counter tracks background loads started by LoadTB.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx.Heavy.Manager;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Termbase
{
	public static class TBFunctions
	{
		/// <summary>
		/// Proxy cache for the server termbase manager; GetObject(serverUrl) returns the proxy for
		/// that server.
		/// </summary>
		private static RemoteCachedObject<IServerTermbaseManager> serverTBManager = new RemoteCachedObject<IServerTermbaseManager>("ServerTermbaseManager");

		/// <summary>
		/// The last argument is the registry's refresh callback, which reports true only when it
		/// changed the info it was given.
		/// </summary>
		public static ClientHrRegistry<TBGlobalInfo, TBGlobalInfoCollection> Registry = new ClientHrRegistry<TBGlobalInfo, TBGlobalInfoCollection>(
			"\\Termbases.xml", TBOperationsHelper.ThrowTBAlreadyExists, TBOperationsHelper.ThrowResourceNotFound, TBOperationsHelper.ThrowResourceCorruptException, refreshInfoFromLoadedTB);

		/// <summary>
		/// Number of LoadTB tasks not yet finished; only read or changed through Interlocked.
		/// </summary>
		private static int tbLoadingInProgress;

		static TBFunctions()
		{
			// Runs before any member of the class is first used, so the exception handler setup
			// precedes every operation here.
			TBExceptionHandlerHelper.EnsureInit();
		}

		public static TBGlobalInfo CreateLocal(TBGlobalInfo info)
		{
			// Defaults: no meta definitions, no initial custom meta values, and the new TB is
			// added to the registry.
			return CreateLocal(info, null, null, true);
		}

		/// <summary>
		/// Both checks run before anything is created, so a taken directory or a duplicate name
		/// throws without touching the disk.
		/// </summary>
		public static TBGlobalInfo CreateLocal(TBGlobalInfo info, TBMetaDefinitionData metaDefinitions, TBMetaData initialTBCustomMetaValues, bool addToGlobalList)
		{
			if (Directory.Exists(info.Directory))
			{
				string message = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.DirectoryAlreadyExists, "TB");
				throw new ResouceAlreadyExistsException(ExceptionMessageSources.Client, message);
			}
			if (Registry.ResourceWithNameExists(info.Name))
			{
				Registry.ThrowResourceAllreadyExistsException();
			}
			TBOperationsHelper.Create(new TBCreateInfo(info, metaDefinitions, initialTBCustomMetaValues));
			// The result is read back from the engine by directory, and the two fields copied
			// below are taken from the input instead.
			TBGlobalInfo tBGlobalInfo = TermBaseFactoryProvider.Factory.GetInfo(info.Directory);
			tBGlobalInfo.RestrictedProjectId = info.RestrictedProjectId;
			tBGlobalInfo.MasterResourceGuid = info.MasterResourceGuid;
			// When false, the caller gets the created TB's info but the registry is neither
			// changed nor saved.
			if (addToGlobalList)
			{
				Registry.AddNew(tBGlobalInfo);
				Registry.SaveRegistry();
			}
			return tBGlobalInfo;
		}

		public static void RegisterLocal(TBGlobalInfo info)
		{
			// Clears any lifecycle entry for this Guid left in the deleted state before the info
			// is added and saved.
			HrLifecycleManager.Instance.UnregisterResourceIfInDeletedState(info.Guid);
			Registry.AddNew(info);
			Registry.SaveRegistry();
		}

		public static void UnregisterAndDeleteLocal(Guid guid, bool deleteFiles)
		{
			// Non-local TBs fall through untouched: nothing is unloaded, deleted or unregistered.
			TBGlobalInfo info = Registry.GetInfo(guid, true);
			// Set only on exclusion exceptions, so the finally block keeps the registry entry in
			// that case; on success or any other exception the entry is removed.
			bool unregistered = false;
			if(info.IsLocal())
			{
				try
				{
					// Unloads first so the files are not held by a loaded instance when they are
					// deleted; the returned flag is not checked.
					TryToUnloadTB(guid);
					if (deleteFiles)
					{
						TBOperationsHelper.Delete(guid, info.Directory);
					}
				}
				catch (TBExclusionException)
				{
					unregistered = true;
					throw;
				}
				catch (Bridarix.Utils.Threading.ExclusionException)
				{
					unregistered = true;
					throw;
				}
				finally
				{
					if (!unregistered)
					{
						Registry.UnregisterResource(guid);
					}
				}
			}
		}

		/// <summary>
		/// Each TB is handled on its own and a failure does not stop the loop; the result lists the
		/// Guid and name of every TB that threw.
		/// </summary>
		public static BatchOperationResultResources UnregisterAndDeleteLocalMultiple(List<TBGlobalInfo> TBList, bool deleteFiles)
		{
			BatchOperationResultResources resources = new BatchOperationResultResources();

			foreach (TBGlobalInfo info in TBList)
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

		public static void DeleteTBFromServer(string serverUrl, Guid tbGuid)
		{
			serverTBManager.GetObject(serverUrl).DeleteTB(tbGuid);
		}

		public static void DeleteTB(TBGlobalInfo tbInfo)
		{
			// Local and DefaultSafeTbm TBs lose their files and registry entry, Remote ones are
			// deleted on their server, and other types are ignored.
			if (tbInfo.Type == ResourceType.Local || tbInfo.Type == ResourceType.DefaultSafeTbm)
			{
				UnregisterAndDeleteLocal(tbInfo.Guid, true);
			}
			else if (tbInfo.Type == ResourceType.Remote)
			{
				DeleteTBFromServer(tbInfo.Url, tbInfo.Guid);
			}
		}

		/// <summary>
		/// Local TBs are updated without renaming, Terminal TBs are left alone, and every other
		/// type is sent to the server manager at its URL.
		/// </summary>
		public static void  UpdateProperties(TBGlobalInfo tbGlobalInfo)
		{
			if (tbGlobalInfo.IsLocal())
			{
				UpdateLocal(tbGlobalInfo);
			}
			else if (tbGlobalInfo.TBType == TBType.Terminal)
			{
				return;
			}
			else
			{
				RemotingObjectFactory.GetServerTermbaseManager(tbGlobalInfo.Url, RemotingGuiBehavior.Ignore).UpdateProperties(tbGlobalInfo);
			}
		}

		public static void UpdateLocal(TBGlobalInfo updatedInfo, bool rename = false)
		{
			if (updatedInfo.IsLocal())
			{
				try
				{
					// A rename unloads the TB, renames it on disk and takes the new directory from
					// the result before the update below uses it.
					if (rename)
					{
						TryToUnloadTB(updatedInfo.Guid);
						TBInfo info = TBOperationsHelper.Rename(updatedInfo.Guid, updatedInfo.Directory, updatedInfo.Name);
						updatedInfo.Directory = info.Directory;
					}
					
					TBUpdateInfo updateInfo = new TBUpdateInfo(updatedInfo);
					// GetTB reopens the TB by Guid, which matters after the unload done for a
					// rename.
					TBOperationsHelper.UpdateInfoEx(GetTB(updatedInfo.Guid), updateInfo);
				}
				finally
				{
					// Runs even when the rename or update throws, so the registry is rewritten
					// from what the engine reports for the current directory; if the rename
					// failed, Directory is still the old one.
					TBGlobalInfo dbRegInfo = TBGlobalInfo.CreateFromTBInfo(TBOperationsHelper.GetInfoFromEngineBasedOnDir(updatedInfo.Directory), updatedInfo.Url, updatedInfo.Type, updatedInfo.OriginalGuid);
					Registry.Update(dbRegInfo);
					Registry.SaveRegistry();
				}
			}
		}

		public static ITermBase GetTB(Guid tbGuid)
		{
			// Returns the loaded TB, or registers the opener below, which runs only when the TB is
			// not yet loaded.
			return (ITermBase)HrLifecycleManager.Instance.GetLoadedResource_RegisterIfNotRegistered(
				tbGuid,
				delegate(Guid g)
				{
					TBGlobalInfo info = Registry.GetInfo(tbGuid, true);
					if (info == null)
					{
						// Falls back to the project-level manager for TBs not found in the
						// registry.
						info = ProjectTBManager.Instance.GetTexTBInfo(tbGuid);
					}

					if (info == null)
					{
						// An unknown Guid or a missing directory yields null instead of an
						// exception.
						return null;
					}

					if (info.TBType != TBType.Local && info.TBType != TBType.DefaultSafe)
					{
						throw new ApplicationException("Only a local TM can be opened this way.");
					}

					if (!Directory.Exists(info.Directory))
					{
						return null;
					}

					return TermBaseFactoryProvider.Factory.Open(info.Directory);
				},
				ResourceOwnershipLevel.None,
				ResourceDisposalConditions.ConditionForHeavyResources,
				HeavyResourceTypes.TB,
				LifecycleManagedResourceTag.HrTab);
		}
	
		public static void UpdateAndSaveResourceInfo(TBGlobalInfo updatedInfo)
		{
			Registry.Update(updatedInfo);
			Registry.SaveRegistry();
		}

		private static bool refreshInfoFromLoadedTB(TBGlobalInfo globalInfo)
		{
			// Remote infos are never changed here and always return false.
			if (globalInfo.IsRemote() == false)
			{
				TBInfo info = null;
				//It only takes a little overhead to update Lastmodified and NumberOfEntries for offline TB!
				if (globalInfo.LastModified == DateTime.MinValue || globalInfo.LastUsed == DateTime.MinValue)
				{
					// When either date is still DateTime.MinValue the info is read from the engine
					// by directory; otherwise it comes from the loaded TB.
					info = TBOperationsHelper.GetInfoFromEngine(globalInfo.Guid, globalInfo.Directory, false);
				}
				else
				{
					info = TBOperationsHelper.GetInfoFromLoadedTB(globalInfo.Guid);
				}
				if (info != null)
				{
					if (globalInfo.IsIntact != info.IsIntact || globalInfo.NumberOfEntries != info.NumberOfEntries || globalInfo.LastModified != info.LastModified || globalInfo.LastUsed != info.LastUsed)
					{
						//NOTE: DateModified of the TB can't be changed here as it'd confuse storage (i.e. we can't publish TB to server due to this)
						globalInfo.IsIntact = info.IsIntact;
						globalInfo.NumberOfEntries = info.NumberOfEntries;
						globalInfo.LastModified = info.LastModified;
						globalInfo.LastUsed = info.LastUsed;
						// True only when at least one of the four fields differed and was copied,
						// which tells the registry the info changed.
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike the registry callback, this saves the registry itself, and only when one of the
		/// four fields changed.
		/// </summary>
		public static void RefreshInfoFromEngineOnTBUnload(Guid tmGuid)
		{
			var info = Registry.GetInfo(tmGuid);
			if (info != null && info.IsRemote() == false)
			{
				TBInfo tbInfo = TBOperationsHelper.GetInfoFromEngine(info.Guid, info.Directory, true);
				if (tbInfo != null)
				{
					if (info.IsIntact != tbInfo.IsIntact || info.NumberOfEntries != tbInfo.NumberOfEntries || info.LastModified != tbInfo.LastModified || info.LastUsed != tbInfo.LastUsed)
					{
						//We can't change DateModified of the TB here as it'd confuse storage (i.e. we can't publish TB to server due to this)
						info.IsIntact = tbInfo.IsIntact;
						info.NumberOfEntries = tbInfo.NumberOfEntries;
						info.LastModified = tbInfo.LastModified;
						info.LastUsed = tbInfo.LastUsed;
						Registry.Update(info);
						Registry.SaveRegistry();
					}
				}
			}
		}

		public static TBGlobalInfo RefreshInfo(TBGlobalInfo info, out bool alreadyOpen, out bool usedByAnotherProcess, out bool removed, out bool isPublished)
		{
			// All outputs start false; only the code below may set removed and isPublished.
			alreadyOpen = false;
			usedByAnotherProcess = false;
			removed = false;
			isPublished = false;

			TBGlobalInfo newInfo = null;
			if (info.IsLocal())
			{
				newInfo = refreshLocalInfo(info, out isPublished);
				// A local TB counts as removed when its directory no longer exists, even if its
				// info was refreshed.
				removed |= !Directory.Exists(info.Directory);
			}
			else
			{
				if (info.TBType == TBType.Terminal)
				{
					// Remote TBs of Terminal type are rejected before any server call.
					throw new NotSupportedException("Language Terminal is not supported anymore");
				}

				try
				{
					newInfo = GetInfo(info.Url, info.Guid);
					isPublished = true;
				}
				catch
				{
					// Any exception from the server call, whatever its cause, counts as removal
					// and drops the registry entry.
					removed = true;
					Registry.UnregisterResource(info.Guid);
				}
			}

			return newInfo;
		}

		/// <summary>
		/// Local TBs are refreshed one by one, the project-level TB gets fresh languages,
		/// Structured ones are skipped, and the other remote TBs are grouped by URL so each server
		/// is asked once; for example two TBs on one server and one on another give two calls.
		/// </summary>
		public static TBGlobalInfoCollection RefreshInfos(IEnumerable<GlobalInfo> infos)
		{
			TBGlobalInfoCollection resultInfos = new TBGlobalInfoCollection();

			Dictionary<string, List<GlobalInfo>> serverTMDict = new Dictionary<string, List<GlobalInfo>>();

			foreach (GlobalInfo info in infos)
			{
				if (info.IsLocal())
				{
					bool isPublished;
					TBGlobalInfo newInfo2 = refreshLocalInfo(info as TBGlobalInfo, out isPublished);
					if (newInfo2 != null)
						resultInfos.Add(newInfo2);
				}
				else if (info.Guid == TaasProjectLevelManager.TaasTbGuid)
				{
					resultInfos.Add(TaasProjectLevelManager.Instance.GetGlobalInfoWithFreshLanguages());
				}
				else if (info.Type != ResourceType.Structured)
				{
					List<GlobalInfo> serverInfos;
					if (serverTMDict.TryGetValue(info.Url, out serverInfos))
					{
						serverInfos.Add(info);
					}
					else
					{
						serverTMDict[info.Url] = new List<GlobalInfo>() { info };
					}
				}
			}

			if (serverTMDict.Any())
			{
				foreach (var kvp in serverTMDict)
				{
					foreach (TBGlobalInfo newInfo2 in refreshInfosFromServer(kvp.Key, kvp.Value))
					{
						resultInfos.Add(newInfo2);
					}
				}
			}

			return resultInfos;
		}

		/// <summary>
		/// Errors are logged and give an empty collection without unregistering anything; a null
		/// reply also gives an empty collection.
		/// </summary>
		private static TBGlobalInfoCollection refreshInfosFromServer(string serverUrl, IList<GlobalInfo> tbs)
		{
			try
			{
				TBGlobalInfoCollection tbServerInfos = TBFunctions.GetInfos(serverUrl, tbs.Select(tb => tb.Guid).ToArray());
				if (tbServerInfos == null)
				{
					return new TBGlobalInfoCollection();
				}

				foreach (GlobalInfo info in tbs)
				{
					if (tbServerInfos.Contains(info.Guid, ResourceType.Remote) == false)
					{
						// A TB the server no longer returns as Remote is dropped from the
						// registry.
						Registry.UnregisterResource(info.Guid);
					}
				}
				
				return tbServerInfos;
			}
			catch (Exception ex)
			{
				Log.WriteWarning("Failed to refresh TBs from server \"" + serverUrl + "\"", ex);
			}

			return new TBGlobalInfoCollection();
		}

		/// <summary>
		/// If the loaded TB yields no info, the input comes back unchanged with isPublished false;
		/// on success the registry is saved and isPublished is true.
		/// </summary>
		private static TBGlobalInfo refreshLocalInfo(TBGlobalInfo info, out bool isPublished)
		{
			TBGlobalInfo resultInfo = null;
			isPublished = false;
			try
			{
				TBInfo tbInfo = TBOperationsHelper.GetInfoFromLoadedTB(info.Guid);
				if (tbInfo == null)
				{
					//Failed to refresh! We return with the info argument.
					return info;
				}

				resultInfo = TBGlobalInfo.CreateFromTBInfo(tbInfo, info.Url, info.Type, info.OriginalGuid);
				if (info.Type == ResourceType.DefaultSafeTbm)
				{
					resultInfo.Url = info.Url;
					resultInfo.OriginalGuid = info.OriginalGuid;
				}
				resultInfo.RestrictedProjectId = info.RestrictedProjectId;//note: if this is DB TM, refreshing will return a new info with RestrictedProjectId set to empty string
				// An empty option list from the engine is replaced by the previous options.
				if (resultInfo.LanguageNewDefaultOptions.Count == 0)
				{
					resultInfo.LanguageNewDefaultOptions = info.LanguageNewDefaultOptions;
				}
				// Example: with three languages, two engine options and three previous options,
				// the previous three are kept.
				List<LanguageSettings> languageNewDefaultOptions = info.LanguageNewDefaultOptions;
				// The previous options are kept when they match the language list and the
				// engine's options do not.
				if (resultInfo.Languages.Count != resultInfo.LanguageNewDefaultOptions.Count && resultInfo.Languages.Count == languageNewDefaultOptions.Count)
				{
					//Keep the Recognition and Lookup flags in case new languages are added to the TB!
					resultInfo.LanguageNewDefaultOptions = languageNewDefaultOptions;
				}
				UpdateAndSaveResourceInfo(resultInfo);
				isPublished = true;
				return resultInfo;
			}
			catch (Exception ex)
			{
				Log.WriteWarning("Failed to refresh local TB info", ex);
			}
			// Any exception ends up here and yields null, which RefreshInfo returns as is and
			// RefreshInfos leaves out of its results.
			return null;
		}

		public static TBServerInfos ListRemoteTBs(string serverUrl, HeavyResourceFilterInfo filter)
		{
			byte[] bytes = serverTBManager.GetObject(serverUrl).ListTBs(filter);
			// The server replies with bytes that are compact-loaded into a TBServerInfos.
			return ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TBServerInfos(b); });
		}

		public static TBServerInfos ListRemoteTBs(string serverUrl, Guid[] tbGuids)
		{
			// Servers at the AutoUpdateTMTBFromEngine minimum take the one-argument call; older
			// ones get the overload with the extra true flag.
			byte[] bytes = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl) 
				? serverTBManager.GetObject(serverUrl).GetTBInfos(tbGuids)
				: serverTBManager.GetObject(serverUrl).GetTBInfos(tbGuids, true);
			return ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TBServerInfos(b); });
		}

		public static TBGlobalInfo GetInfo(string serverUrl, Guid tbGuid)
		{
			byte[] bytes = serverTBManager.GetObject(serverUrl).GetTBInfo(tbGuid);
			TBGlobalInfo info = ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TBGlobalInfo(b); });
			// Type and URL are set by the client regardless of what the returned bytes held.
			info.TBType = TBType.Remote;
			info.Url = serverUrl;
			return info;
		}

		//This function returns null if the TB does not exist on the server.
		//Otherwise, a collection of GlobalInfos is returned.
		public static TBGlobalInfoCollection GetInfos(string serverUrl, IList<Guid> guids)
		{
			TBGlobalInfoCollection infos;
			// Three server tiers: below UpdateTMTBFromEngine one GetInfo call per Guid, at
			// AutoUpdateTMTBFromEngine or above one batch call, and in between the batch call with
			// the true flag.
			if (!ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.UpdateTMTBFromEngine, serverUrl))
			{
				//Keeping this for now even if SO is bumped to a version far greater than "UpdateTMTBFromEngine":
				//what if we have a job file (ex. from a filter) but wasn't used to create the project? We must NOT
				//rely on SO value here (it's not there!). Keep this-.
				infos = new TBGlobalInfoCollection();

				foreach (Guid guid in guids)
				{
					TBGlobalInfo info = TBFunctions.GetInfo(serverUrl, guid);
					infos.Add(info);
				}
			}
			else if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl))
			{
				//Note - below is the replacement for above "old" else branch: we stop asking for information from server manager DB,
				//instead, we take it from engine-level (time consuming operation on server side if TM is not loaded but needed!)
				byte[] bytes = serverTBManager.GetObject(serverUrl).GetTBInfos(guids.ToArray());
				infos = ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TBServerInfos(b); }).GlobalInfos;
			}
			else
			{
				//workaround to make it work with server versions 5.00. Dirty. No exception handling for
				//old-server-is-remote-and-connection-attempt-to-newer-server (i.e. "failSilently")
				byte[] bytes = serverTBManager.GetObject(serverUrl).GetTBInfos(guids.ToArray(), true);
				infos = ByteBuffer.CreateAndCompactLoad(bytes, delegate(ByteBuffer b) { return new TBServerInfos(b); }).GlobalInfos;
			}
			// An empty Guid list also ends here, because the per-Guid path then builds an empty
			// collection.
			if (infos == null || infos.Count == 0)
			{
				return null;
			}

			foreach (TBGlobalInfo info in infos)
			{
				// Every returned info is marked Remote with this server's URL.
				info.Url = serverUrl;
				info.Type = ResourceType.Remote;
			}

			return infos;
		}

		/// <summary>
		/// Each project entry gets the registry's current info copied in when they differ; entries
		/// missing from the registry are left as they are.
		/// </summary>
		public static void UpdateGlobalInfoMemberInProjectInfos(TBProjectInfoCollection projectInfos)
		{
			if (projectInfos.Count == 0)
			{
				return;
			}

			foreach (TBProjectInfo projInfo in projectInfos)
			{
				TBGlobalInfo freshGlobalInfo = Registry.GetInfo(projInfo.GlobalInfo.Guid);
				if (freshGlobalInfo != null && !Equals(projInfo.GlobalInfo, freshGlobalInfo))
				{
					freshGlobalInfo.CopyTo(projInfo.GlobalInfo, true);
				}
			}
		}

		public static bool IsAsynchronousTBLoadingInProgress()
		{
			// Adding zero is an atomic read of the counter.
			return Interlocked.Add(ref TBFunctions.tbLoadingInProgress, 0) != 0;
		}

		public static void LoadTB(TBProjectInfo newInfo, string functionNameForErrorMessageInLog)
		{
			// Incremented before the task is queued so the check above reports true at once; the
			// finally block decrements it however the load ends.
			Interlocked.Increment(ref TBFunctions.tbLoadingInProgress);
			Task.Factory.StartNew(() =>
			{
				try
				{
					TBFunctions.GetTB(newInfo.Guid);
					// IsIntact becomes true when the load succeeds and false on any exception,
					// whose message is logged with the caller's name.
					newInfo.GlobalInfo.IsIntact = true;
				}
				catch (Exception ex)
				{
					newInfo.GlobalInfo.IsIntact = false;
					var msg = string.Format("TM loading error occured during {0}(): {1}", functionNameForErrorMessageInLog, ex.Message);
					Log.WriteError(msg);
				}
				finally
				{
					Interlocked.Decrement(ref TBFunctions.tbLoadingInProgress);
				}
			});
		}

		/// <returns>True if the TM was unloaded. False if unloading the TM is impossible now.</returns>
		public static bool TryToUnloadTB(Guid tbGuid)
		{
			bool wasTbLoaded;
			// The result is the wasTbLoaded flag reported by the dispose call.
			GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(tbGuid, HeavyResourceTypes.TB, out wasTbLoaded);
			return wasTbLoaded;
		}
	}
}
