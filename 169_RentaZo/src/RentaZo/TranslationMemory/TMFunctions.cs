using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx.Heavy.Manager;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The client's local translation memories: their registry, registration and unloading.
	/// </summary>
	public static class TMFunctions
	{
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
		/// The meta scheme (custom fields) of a local TM, read from its engine.
		/// </summary>
		public static TMMetaScheme GetMetaScheme(TMGlobalInfo info) => TMOperationsHelper.GetMetaScheme(info.Directory);

		public static bool AreFiltersApplicable(TMGlobalInfo info, List<TMFilter> filters) => TranslationMemoryMgr.AreFiltersApplicable(info, filters);

		/// <summary>
		/// Local TMs are opened on first use (ProjectTMManager), not loaded in the background: no load is ever pending.
		/// </summary>
		public static bool IsAsynchronousTMLoadingInProgress() => false;
	}
}
