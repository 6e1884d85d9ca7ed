using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Termbase.GUI.LookupParams;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using System.Threading;

using RentaZo.Termbase.Common;
using RentaZo.Networking.Common;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.Security;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Security.Client;
using RentaZo.Security;
using RentaZo.Security.Model;
using System.IO;
using RentaZo.Common.Application;
using RentaZo.Common.Resources;
using Segment = RentaZo.CoreStructures.Segment;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Termbase
{
	public class ProjectTBManager : System.IDisposable, RentaZo.Termbase.Common.IProjectTermbaseManager
	{
		/// <summary>
		/// ExecutionAndPublication guarantees a single instance, so the constructor, with its
		/// registry subscription and service registration, runs once.
		/// </summary>
		private static RentaZo.Common.Async.LazyEx<RentaZo.Termbase.ProjectTBManager> _lazyInstance = new RentaZo.Common.Async.LazyEx<RentaZo.Termbase.ProjectTBManager>(() => new RentaZo.Termbase.ProjectTBManager(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
		public static RentaZo.Termbase.ProjectTBManager Instance
		{
			get {
				return _lazyInstance.Value;
			}
		}

		public static System.Threading.Tasks.Task EnsureCreatedAsync()
		{
			return _lazyInstance.EnsureCreatedSafeAsync();
		}

		private RentaZo.Termbase.Common.TBProjectInfoCollection infoCollection = new RentaZo.Termbase.Common.TBProjectInfoCollection();
		private RentaZo.Termbase.Common.TBSettings settings;
		private RentaZo.Termbase.Common.TBEntryInfo entryInfo = new RentaZo.Termbase.Common.TBEntryInfo();
		private bool strictSubLanguageMatching;
		private bool omitHitsWithNoTargetTerm;

		private bool disposed;

		private System.Collections.Generic.List<string> targetLanguages;

		public event RentaZo.Termbase.Common.TBHitDelegate HitReady;
		public event EventHandler LookupStarted;
		public event RentaZo.Termbase.Common.TBLookupEndedDelegate LookupEnded;
		public event RentaZo.Termbase.Common.TBLookupErrorDelegate LookupError;
		public event EventHandler<ProjectInfoListChangedArgs> ProjectInfoListChanged;
		public event EventHandler ProjectParamsChanged;

		private RentaZo.Termbase.LocalHandler localHandler;
		private RentaZo.Termbase.RemoteHandlerCollection remoteHandlers = new RentaZo.Termbase.RemoteHandlerCollection();

		private bool isAsyncLookupInProgress;

		private System.Collections.Generic.Dictionary<System.Guid, RentaZo.Termbase.Common.TBGlobalInfo> _texTBsInUse = new System.Collections.Generic.Dictionary<System.Guid, RentaZo.Termbase.Common.TBGlobalInfo>();

		private RentaZo.Termbase.GUI.BatchLookup.BatchTBLookupParams batchTBLookupParams;

		private ProjectTBManager()
		{
			TBFunctions.Registry.GlobalInfoListChanged += this.Manager_GlobalInfoListChanged;
			ProjectTermbaseServiceManager.SetTermbaseManager(this);

			// The termbase folder from the preferences is created on first use so later local
			// loads find it.
			if (!System.IO.Directory.Exists(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath))
			{
				System.IO.Directory.CreateDirectory(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath);
			}
		}

		~ProjectTBManager()
		{
			// The finalizer only detaches from the registry event; the handlers are not touched
			// here.
			TBFunctions.Registry.GlobalInfoListChanged -= this.Manager_GlobalInfoListChanged;
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// The disposed flag is set even on the finalizer path. Handlers are stopped only on
			// explicit Dispose, and a second Dispose does nothing.
			if (!this.disposed)
			{
				if (disposing)
					this.stopHandlers();
			}
			this.disposed = true;
		}

		// Termbases opened outside the project (120's BackupProjectController checks that a local termbase can be opened
		// before it is backed up): opened by AddAsNotProject, closed by RemoveAsNotProject; a termbase that cannot be
		// opened throws an ApplicationException.
		private readonly Dictionary<Guid, LocalTB> openedAsNotProject = new Dictionary<Guid, LocalTB>();

		public void AddAsNotProject(RentaZo.Termbase.Common.TBGlobalInfo info)
		{
			lock (openedAsNotProject)
			{
				if (openedAsNotProject.ContainsKey(info.Guid))
					return;
				try
				{
					openedAsNotProject[info.Guid] = LocalTB.Open(info.Guid, info.Directory, info.Name, true);
				}
				catch (Exception e) when (!(e is ApplicationException))
				{
					throw new ApplicationException(e.Message, e);
				}
			}
		}

		public void RemoveAsNotProject(RentaZo.Termbase.Common.TBGlobalInfo info)
		{
			lock (openedAsNotProject)
			{
				if (openedAsNotProject.TryGetValue(info.Guid, out var tb))
				{
					openedAsNotProject.Remove(info.Guid);
					tb.Dispose();
				}
			}
		}

		#region Remote TB Info Handling

		public void UpdateRemoteRegistrations(IEnumerable<Guid> guidsToUpdate, bool isAsync, bool noErrorMsg)
		{
			if (isAsync)
				System.Threading.ThreadPool.QueueUserWorkItem(o => this.updateRemoteRegistrations((IEnumerable<Guid>)o, true), guidsToUpdate);
			else
				this.updateRemoteRegistrations(guidsToUpdate, noErrorMsg);
		}

		void updateRemoteRegistrations(System.Collections.Generic.IEnumerable<Guid> guidsToUpdate, bool noError)
		{
			try
			{
				// Guids with no registry info or an empty URL are dropped here, so they are never
				// updated.
				var groupedGuids = groupGuidsByServer(guidsToUpdate);
				bool anyhaschanges = false;
				foreach (var pair in groupedGuids)
				{
					var server = pair.Key;
					var guids = pair.Value.ToArray();
					anyhaschanges |= updateGlobalInfosFromOneServer(server, guids, noError);
				}
				// Project infos are refreshed only when at least one server returned infos.
				if (anyhaschanges)
				{
					TBFunctions.UpdateGlobalInfoMemberInProjectInfos(this.infoCollection);
				}
			}
			catch
			{
				// When noError is set every exception is swallowed, and registry updates made
				// before the failure are kept.
				if (!noError) throw;
			}
		}

		public void UpdateProjectTBInfo(RentaZo.Termbase.Common.TBGlobalInfo tbInfo)
		{
			var tbProjectInfos = infoCollection.Find(tbInfo.Guid, RentaZo.Common.ResFx.ResourceType.QTerm);
			if (tbProjectInfos != null)
			{
				foreach (RentaZo.Termbase.Common.TBProjectInfo info in tbProjectInfos)
				{
					info.GlobalInfo = tbInfo;
				}
			}
		}

		public void UpdateProjectTBInfosFromRemote(RentaZo.Termbase.Common.TBProjectInfoCollection tbinfos)
		{
			try
			{
				var groupedGuids = groupGuidsByServer(tbinfos);
				foreach (var pair in groupedGuids)
				{
					var server = pair.Key;
					var guids = pair.Value.ToArray();
					var gi = getGlobalInfosFromOneServer(server, guids, true);

					if (gi != null)
					{
						foreach (RentaZo.Termbase.Common.TBGlobalInfo global in gi)
						{
							foreach (RentaZo.Termbase.Common.TBProjectInfo prj in tbinfos)
							{
								// Values are copied into the existing GlobalInfo objects, so every
								// holder of those references sees the update. Infos not returned
								// by the server keep their old values.
								if (global.Guid == prj.GlobalInfo.Guid)
									global.CopyTo(prj.GlobalInfo, true);
							}
						}
					}
				}
			}
			catch { }
		}

		private static Dictionary<string, List<Guid>> groupGuidsByServer(RentaZo.Termbase.Common.TBProjectInfoCollection infos)
		{
			var infosByServer = new Dictionary<string, List<Guid>>();

			foreach (RentaZo.Termbase.Common.TBProjectInfo info in infos)
			{
				// Only Remote and Centralized termbases are grouped; local ones have no server to
				// ask.
				if (info.GlobalInfo.TBType == RentaZo.Termbase.Common.TBType.Remote || info.GlobalInfo.TBType == RentaZo.Termbase.Common.TBType.Centralized)
				{
					List<Guid> guids;
					if (infosByServer.TryGetValue(info.GlobalInfo.Url, out guids))
						guids.Add(info.GlobalInfo.Guid);
					else
					{
						guids = new List<Guid>();
						guids.Add(info.GlobalInfo.Guid);
						infosByServer.Add(info.GlobalInfo.Url, guids);
					}
				}
			}
			return infosByServer;
		}

		/// <summary>
		/// Get global Infos of the given TBs from server
		/// 尝试从TB对应的server端获取最新的TB
		/// </summary>
		/// <returns>return the latest global infos of tb on server</returns> 
		private static RentaZo.Termbase.Common.TBGlobalInfoCollection getGlobalInfosFromOneServer(string serverUrl, System.Guid[] guidsOfServer, bool noError)
		{
			// With noError, connection problems give null silently instead of asking the user.
			var serverTBManager = RentaZo.Controls.RemotingObjectFactory.GetServerTermbaseManager(serverUrl
				, noError ? RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui : RentaZo.Common.Remoting.RemotingGuiBehavior.AskIfAccessError);
			if (serverTBManager == null)
				return null;

			// Servers below the AutoUpdateTMTBFromEngine minimum get the two-argument overload.
			var infoBytes = ((ClientSessionManagerLogic)RentaZo.Security.ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl) ?
					serverTBManager.GetTBInfos(guidsOfServer)
				  : serverTBManager.GetTBInfos(guidsOfServer, true);

			var tbInfo = Bridarix.Utils.Serialization.ByteBuffer.CreateAndCompactLoad<RentaZo.Termbase.Common.TBServerInfos>(infoBytes, b => new RentaZo.Termbase.Common.TBServerInfos(b));
			var globalInfos = tbInfo.GlobalInfos;
			// Both a missing and an empty info list count as "nothing from this server" and give
			// null.
			if (globalInfos == null || globalInfos.Count == 0)
				return null;
			foreach (RentaZo.Termbase.Common.TBGlobalInfo global in globalInfos)
			{
				// Infos from the server are stamped with the URL they were fetched from and the
				// QTerm type before being handed back.
				global.Url = serverUrl;
				global.Type = RentaZo.Common.ResFx.ResourceType.QTerm;
			}
			return globalInfos;
		}
		/// <summary>
		///  get the latest infos of given TBs from server and update in the local registry
		/// </summary>
		private bool updateGlobalInfosFromOneServer(string serverUrl, System.Guid[] guidsOfServer, bool supressErrorMsg)
		{
			var serverTBManager = RentaZo.Controls.RemotingObjectFactory.GetServerTermbaseManager(
				serverUrl, supressErrorMsg ? RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui : RentaZo.Common.Remoting.RemotingGuiBehavior.AskIfAccessError);
			if (serverTBManager == null)
				return false;

			var infoBytes = ((ClientSessionManagerLogic)RentaZo.Security.ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, serverUrl) ?
					serverTBManager.GetTBInfos(guidsOfServer)
				  : serverTBManager.GetTBInfos(guidsOfServer, true);

			var tbInfo = Bridarix.Utils.Serialization.ByteBuffer.CreateAndCompactLoad<RentaZo.Termbase.Common.TBServerInfos>(infoBytes, b => new RentaZo.Termbase.Common.TBServerInfos(b));
			var globalInfos = tbInfo.GlobalInfos;
			if (globalInfos == null || globalInfos.Count == 0)
				return false;

			foreach (RentaZo.Termbase.Common.TBGlobalInfo gi in globalInfos)
			{
				// The registry entry is fetched, changed in place and saved back. The server copy
				// in gi is used only for its guid and its IsQTerm flag.
				var global = TBFunctions.Registry.GetInfo(gi.Guid, true);
				global.Url = serverUrl;
				global.Type = RentaZo.Common.ResFx.ResourceType.QTerm;
				TBFunctions.UpdateProperties(global);

				// update filter for each tb project info:
				if (gi.IsQTerm)
				{
					// Only project infos without a filter get the server's default filter; filters
					// that are already set are kept.
					var tbprojectinfos = infoCollection.FindTBProjectInfos(gi.Guid).Where(p => p.FilterGuid == Guid.Empty).ToList();

					if (tbprojectinfos.Any())
					{
						var filterGuid = serverTBManager.GetDefaultTBFilterGuid(gi.Guid);

						tbprojectinfos.ForEach(p => p.FilterGuid = filterGuid);
					}
				}
			}
			return true;
		}
		#endregion




		private static Dictionary<string, List<Guid>> groupGuidsByServer(IEnumerable<Guid> guidsToUpdate)
		{
			var infosByServer = new Dictionary<string, List<Guid>>();

			foreach (var guid in guidsToUpdate)
			{
				var info = TBFunctions.Registry.GetInfo(guid, RentaZo.Common.ResFx.ResourceType.QTerm);
				if (info != null && !string.IsNullOrEmpty(info.Url))
				{
					List<Guid> guids;
					if (infosByServer.TryGetValue(info.Url, out guids))
						guids.Add(info.TBType == TBType.Remote ? info.Guid : info.OriginalGuid);
					else
					{
						guids = new List<Guid>();
						// for Qterm, we have to give the original guid which is stored in the server, not the local one:
						guids.Add(info.TBType == TBType.Remote ? info.Guid : info.OriginalGuid);
						infosByServer.Add(info.Url, guids);
					}
				}
			}
			return infosByServer;
		}

		public bool IsAsyncLookupInProgress
		{
			get { return this.isAsyncLookupInProgress; }
		}

		/// <summary>
		/// The default settings for searching TBs.
		/// </summary>
		public RentaZo.Termbase.Common.TBSettings ProjectDefaultSettings
		{
			get { return this.settings; }
			set
			{
				// Running lookups are waited for before settings change, so no handler works with
				// a mix of old and new settings.
				this.WaitForAsyncProcessingToEnd(true);
				this.settings = value;
				this.onProjectInfoListChanged();

				if (this.ProjectParamsChanged != null)
					this.ProjectParamsChanged(this, null);
			}
		}

		/// <summary>
		/// Settings to create new entries for TBs. See TBEntryInfo.
		/// </summary>
		public RentaZo.Termbase.Common.TBEntryInfo EntryInfo
		{
			get { return this.entryInfo; }
			set { this.entryInfo = value; }
		}

		/// <summary>
		/// Set the project termbase parameters. This is a generic function that sets the default lookup and
		/// TB entry parameters for non-native TB types. For native types SetProjectInfos is the recommended
		/// function to use, which sets all settings based on the TBProjectInfo given. SetProjectParams always
		/// reapplies lookup settings on all TB handlers, but never causes the managed TB hierarchy to change
		/// (termbases added/removed or their order changed).
		/// 
		/// Cancels async lookup operations, thus ProjectTBManager.HitReady and ProjectTBManager.LookupEnded
		/// events don't fire for operations that were going on at the time of this call.
		/// </summary>
		public void SetProjectParams(RentaZo.Termbase.Common.TBSettings settings, RentaZo.Termbase.Common.TBEntryInfo einfo, bool strictSubLanguageMatching, bool omitHitsWithNoTargetTerm, List<string> targetLanguages)
		{
			// Waits for running lookups before changing parameters, as the summary above requires.
			this.WaitForAsyncProcessingToEnd(true);

			this.settings = settings;
			this.entryInfo = einfo;
			this.strictSubLanguageMatching = strictSubLanguageMatching;
			this.omitHitsWithNoTargetTerm = omitHitsWithNoTargetTerm;
			this.targetLanguages = targetLanguages;
			this.onProjectInfoListChanged();

			if (this.ProjectParamsChanged != null)
				this.ProjectParamsChanged(this, null);
		}

		/// <summary>
		/// Get a copy of the termbase list in this process.
		/// </summary>
		/// <returns>Return the complete termbase list and their settings in the current process.</returns>
		public RentaZo.Termbase.Common.TBProjectInfoCollection GetProjectInfos()
		{
			// Items are cloned so callers cannot change the manager's own project infos.
			RentaZo.Termbase.Common.TBProjectInfoCollection clone = new RentaZo.Termbase.Common.TBProjectInfoCollection();
			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
				clone.Add((RentaZo.Common.ResFx.ResourceProjectInfo)item.Clone());

			return clone;
		}

		public RentaZo.Termbase.Common.TBGlobalInfoCollection GetAllGlobalInfos()
		{
			var guids = new System.Collections.Generic.HashSet<System.Guid>();
			var gicoll = new RentaZo.Termbase.Common.TBGlobalInfoCollection();

			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
			{
				// Each termbase guid is reported once, even when attached for several languages.
				if (!guids.Contains(item.Guid))
				{
					gicoll.Add(item.GlobalInfo.Clone());
					guids.Add(item.Guid);
				}
			}
			return gicoll;
		}

		/// <summary>
		/// Get a copy of termbase information related to a specific language pair.
		/// </summary>
		/// <returns>Return the termbases sorted by rank and their settings.</returns>
		public RentaZo.Termbase.Common.TBProjectInfoCollection GetProjectInfos(string targetLang)
		{
			if (string.IsNullOrEmpty(targetLang))
				throw new ArgumentNullException("languageCode");

			RentaZo.Termbase.Common.TBProjectInfoCollection clone = new RentaZo.Termbase.Common.TBProjectInfoCollection();

			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
			{
				if (item.TargetLanguage == targetLang)
					clone.Add((RentaZo.Common.ResFx.ResourceProjectInfo)item.Clone());
			}

			return clone;
		}

		/// <summary>
		/// Get info about a primary TB in the project, i.e. the one where new terms of langcode will be stored.
		/// </summary>
		public RentaZo.Termbase.Common.TBProjectInfo GetPrimaryInfo(string langCode)
		{
			var tbInfo = this.infoCollection.GetPrimaryTBForLanguage(langCode);
			if (tbInfo != null) return tbInfo.Clone();
			return null;
		}

		/// <summary>
		/// Return global infos of TB which has the highest ranking. Return more than 1 if there are multiple TMs with the same ranking
		/// </summary>
		public List<RentaZo.Termbase.Common.TBGlobalInfo> GetHighestRankedGlobalInfos()
		{
			var result = new List<RentaZo.Termbase.Common.TBGlobalInfo>();
			var alreadyAddedGuids = new HashSet<Guid>();
			// The lowest Rank value is the highest ranking. The loop collects each distinct guid
			// at that rank and stops at the first entry with a different rank. For example,
			// ranks 1, 1, 2 for different guids return two infos.
			var tbInfos = (from RentaZo.Termbase.Common.TBProjectInfo t in this.infoCollection orderby t.Rank select t).ToList();
			if (tbInfos.Any())
			{
				int rank = tbInfos.First().Rank;
				for (int i = 0; i < tbInfos.Count; i++)
				{
					if (tbInfos[i].Rank == rank && !alreadyAddedGuids.Contains(tbInfos[i].Guid))
					{
						result.Add(tbInfos[i].GlobalInfo.Clone());
						alreadyAddedGuids.Add(tbInfos[i].Guid);
					}
					else if (tbInfos[i].Rank != rank) break;
				}
			}
			return result;
		}

		/// <summary>
		/// Return a Dictionary with all language codes in this Project and the Guids of the Termbase they are linked to as destination ("primary").
		/// </summary>
		public Dictionary<string, Guid> GetPrimaryInfoForAllLanguage()
		{
			var allInfo = new Dictionary<string, Guid>();
			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
			{
				// Only the first primary found for a language is kept.
				if (item.IsPrimary && !allInfo.ContainsKey(item.TargetLanguage))
				{
					allInfo.Add(item.TargetLanguage, item.Guid);
				}
			}
			return allInfo;
		}

		public System.Collections.Generic.HashSet<System.Guid> GetAllAddedTBGuids()
		{
			return this.infoCollection.GetAllGuids();
		}

		/// <summary>
		/// Get the ProjectTBInfo of the Termbase specified via the ranking number
		/// </summary>
		public RentaZo.Termbase.Common.TBProjectInfo GetProjectInfoByRank(int rank)
		{
			foreach (RentaZo.Termbase.Common.TBProjectInfo item in infoCollection)
			{
				if (item.Rank == rank)
					return item.Clone();
			}
			return null;
		}

		public bool IsTBListEmpty()
		{
			return !this.infoCollection.Cast<RentaZo.Termbase.Common.TBProjectInfo>().Any();
		}

		/// <summary>
		/// Set a list of termbase parameters to be used in this process.
		/// 
		/// Cancels async lookup operations, thus ProjectTBManager.HitReady and ProjectTBManager.LookupEnded
		/// events don't fire for operations that were going on at the time of this call.
		/// </summary>
		public void SetProjectInfos(RentaZo.Termbase.Common.TBProjectInfoCollection newInfos, bool targetTBChanged, string targetLanguage = null)
		{
			this.WaitForAsyncProcessingToEnd(true);

			// The incoming collection is cloned, so the caller's collection is never held. Later
			// edits by the caller do not reach this manager.
			RentaZo.Termbase.Common.TBProjectInfoCollection clone = newInfos.Clone();
			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
			{
				// Termbases that no longer appear in the new list are unloaded before the swap,
				// while the old entries can still be enumerated.
				if (!clone.FindTBProjectInfos(item.GlobalInfo.Guid, item.GlobalInfo.Type, null).Any())
					TBFunctions.TryToUnloadTB(item.Guid);
			}
			this.infoCollection = clone;

			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
			{
				// Only local termbases whose global info is valid are loaded; remote ones are
				// served by remote handlers.
				if (item.GlobalInfo.IsLocal() && item.GlobalInfo.Valid)
					TBFunctions.LoadTB(item, "SetProjectInfos");
			}
			TBFunctions.UpdateGlobalInfoMemberInProjectInfos(this.infoCollection);

			this.onProjectInfoListChanged();

			if (this.ProjectInfoListChanged != null)
				this.ProjectInfoListChanged(this, new ProjectInfoListChangedArgs(targetTBChanged, targetLanguage));
		}

		/// <summary>
		/// 将TB添加到Project，默认添加到targetLanguage为null的地方，也就是“Add to all target languages”的选项
		/// </summary>
		public void AddToProject(RentaZo.Common.ResFx.GlobalInfo globalInfo, string targetLanguage)
		{
			AddToProject(globalInfo, targetLanguage, System.Guid.Empty);
		}

		public void AddToProject(IEnumerable<RentaZo.Common.ResFx.GlobalInfo> globalInfos, string targetLanguage)
		{
			List<AddTBToProjectParams> tbs = new List<AddTBToProjectParams>();
			foreach (RentaZo.Common.ResFx.GlobalInfo info in globalInfos)
			{
				var param = CreateAddTBToProjectParams(info, targetLanguage, Guid.Empty);
				tbs.Add(param);
			}
			AddToProject(tbs);
		}

		/// <summary>
		/// 将TB添加到Project，默认添加到targetLanguage为null的地方，也就是“Add to all target languages”的选项
		/// 还可以指定添加到indexLanguage的哪一个专业分类内
		/// </summary>
		public void AddToProject(RentaZo.Common.ResFx.GlobalInfo globalInfo, string targetLanguage, Guid filterGuid)
		{
			var param = CreateAddTBToProjectParams(globalInfo, targetLanguage, filterGuid);
			AddToProject(param);
		}

		public void AddToProject(IEnumerable<AddTBToProjectParams> tbs)
		{
			this.WaitForAsyncProcessingToEnd(true);

			var addedProjectTBs = new System.Collections.Generic.List<RentaZo.Termbase.Common.TBProjectInfo>();
			var url2NewTBs = new Dictionary<string, List<RentaZo.Termbase.Common.TBProjectInfo>>();
			foreach (var param in tbs)
			{
				var tbGlobal = param.TBGlobalInfo;

				//根据feature的数量，添加相应数量的ProjectTB
				if (param.AddToAllTargetLanguages && param.ProjectTBs == null)//添加到所有的语言
				{
					param.ProjectTBs = new List<ProjectTB>();
					// targetLanguages comes from SetProjectParams. It must have been set before
					// adding to all languages, or the loop has nothing valid to enumerate.
					foreach (var tgtLang in this.targetLanguages)
					{
						// add only those tbs that belong to the language
						if (param.TBGlobalInfo.ContainsLanguage(tgtLang) || param.TBGlobalInfo.ContainsLazyLanguage(RentaZo.Languages.Language.GetMajorLang(tgtLang)))
							param.ProjectTBs.Add(new ProjectTB(tgtLang, false, param.FilterGuid, param.ExcludeTBFromQA));
					}
				}

				foreach (var projTB in param.ProjectTBs)
				{
					// A termbase already attached for the same guid, type and language is skipped,
					// so repeated adds create no duplicates.
					if (!infoCollection.FindTBProjectInfos(tbGlobal.Guid, tbGlobal.Type, projTB.TargetLang).Any())
					{
						var projectTB = RentaZo.Termbase.Common.TBProjectInfo.CreateNewBasedOnGlobalInfo(
							string.Empty, string.Empty, tbGlobal, projTB.TargetLang, 0, false, projTB.ExcludeFromQA);
						projectTB.FilterGuid = projTB.FilterGuid;

						// Local termbases are loaded straight away. QTerm server termbases are
						// grouped by URL for one permission update per server.
						if (projectTB.GlobalInfo.IsLocal())
						{
							TBFunctions.LoadTB(projectTB, "AddToProject");
						}
						// 如果termbase是remote的话，我们需要记下来，在后面改permission
						else if (tbGlobal.Type == RentaZo.Common.ResFx.ResourceType.QTerm)
						{
							List<RentaZo.Termbase.Common.TBProjectInfo> tbs4Url;
							if (url2NewTBs.TryGetValue(tbGlobal.Url, out tbs4Url))
								tbs4Url.Add(projectTB);
							else
								url2NewTBs[tbGlobal.Url] = new List<RentaZo.Termbase.Common.TBProjectInfo> { projectTB };
						}
						addedProjectTBs.Add(projectTB);
					}
				}
			}


			//check whether all remote TBs have rweader permission at least,
			//otherwise create new permission
			foreach (var url2grouped in url2NewTBs)
			{
				try
				{
					ClientPermissionHelper.UpdatePermissionsOfPermissionSources(url2grouped.Value,
						url2grouped.Key, null, PCREnum.R);
				}
				catch (System.Exception ex)
				{
					if (!RentaZo.Common.Application.ExceptionHandlerHelper.IsServerCommunicationError(ex, true, true))
						throw;
				}
			}

			foreach (var projectTB in addedProjectTBs)
			{
				this.infoCollection.Add(projectTB);
			}

			this.onProjectInfoListChanged();

			if (this.ProjectInfoListChanged != null)
				this.ProjectInfoListChanged(this, new ProjectInfoListChangedArgs(false, null));
		}

		public void AddToProject(AddTBToProjectParams addTbToProjectParams)
		{
			AddToProject(new AddTBToProjectParams[] { addTbToProjectParams });
		}

		public static AddTBToProjectParams CreateAddTBToProjectParams(RentaZo.Common.ResFx.GlobalInfo globalInfo, string targetLanguage, Guid filterGuid)
		{
			var tbGlobal = globalInfo as RentaZo.Termbase.Common.TBGlobalInfo;
			var param = new AddTBToProjectParams(tbGlobal, false, filterGuid, false);

			// A null language means all target languages; the concrete per-language list is then
			// built later from targetLanguages in AddToProject.
			if (targetLanguage == null)
				param.AddToAllTargetLanguages = true;
			else
			{
				param.ProjectTBs = new List<ProjectTB>();
				param.ProjectTBs.Add(new ProjectTB(targetLanguage, false, filterGuid, false)); //一种语言种只能有一个TB
			}
			return param;
		}

		public void RemoveFromProject(RentaZo.Common.ResFx.GlobalInfo globalInfo, string langcode)
		{
			RemoveFromProject(new[] { globalInfo }, langcode);
		}

		public void RemoveFromProject(IEnumerable<RentaZo.Common.ResFx.GlobalInfo> globalInfos, string langcode)
		{
			this.WaitForAsyncProcessingToEnd(true);

			var removedProjectTBs = new System.Collections.Generic.List<RentaZo.Termbase.Common.TBProjectInfo>();
			foreach (var globalInfo in globalInfos)
			{
				var relevantProjectInfos = infoCollection.FindTBProjectInfos(globalInfo.Guid, globalInfo.Type, null);
				removedProjectTBs.AddRange(relevantProjectInfos);

				if (globalInfo.IsLocal())
				{
					//If no longer referenced, this handler be unloaded as well.
					if (!relevantProjectInfos.Any(tb => !(string.IsNullOrEmpty(langcode) || tb.TargetLanguage == langcode)))
						TBFunctions.TryToUnloadTB(globalInfo.Guid);
				}
			}

			// A null or empty langcode removes the termbase from every language; otherwise only
			// that language's entry goes.
			foreach (var projectTB in removedProjectTBs.Where(tb => string.IsNullOrEmpty(langcode) || tb.TargetLanguage == langcode))
			{
				infoCollection.Remove(projectTB);
			}

			this.onProjectInfoListChanged();
			if (this.ProjectInfoListChanged != null)
				this.ProjectInfoListChanged(this, new ProjectInfoListChangedArgs(false, null));
		}

		public RentaZo.Termbase.Common.TBProjectInfo GetTBProjectInfo(Guid tbGuid, RentaZo.Common.ResFx.ResourceType resType, string targetLanguage)
		{
			// Single throws both when no entry matches and when several do.
			return infoCollection.FindTBProjectInfos(tbGuid, resType, targetLanguage).Single();
		}

		/// <summary>
		/// Update the isIntact and entryNum property of the local TermBases and 
		/// corresponding TBProjectInfos in this ProjectTBManager
		/// </summary>
		public void UpdateIsIntactPropertiesOfLocalResources()
		{
			TBFunctions.Registry.UpdateLocalGlobalInfos(updateLocalIntactndEntryNum);
		}

		private void updateLocalIntactndEntryNum(RentaZo.Termbase.Common.TBGlobalInfo gi)
		{
			if (gi.Type != RentaZo.Common.ResFx.ResourceType.QTerm)
			{
				try
				{
					var info = RentaZo.Termbase.Common.TermBaseFactoryProvider.Factory.GetInfo(gi.Directory);
					gi.IsIntact = info.IsIntact;
				}
				catch
				{
					gi.IsIntact = false;
				}
				var projectInfos = this.infoCollection.FindTBProjectInfos(gi.Guid, RentaZo.Common.ResFx.ResourceType.TermBase, null);
				projectInfos.ForEach(tb => tb.GlobalInfo = gi);
			}
		}

		/// <summary>
		/// Set QA usage flag for all project info related to this tb guid
		/// </summary>
		public void SetQAUsageForTB(bool usedForQA, Guid tbGuid, string targetLanguage = null)
		{
			var tbs = this.infoCollection.FindTBProjectInfos(tbGuid, targetLanguage);
			foreach (var tb in tbs)
			{
				tb.ExcludeFromQA = !usedForQA;
			}

			// fire event even directly if  there were no infos with this info.
			if (ProjectInfoListChanged != null)
				ProjectInfoListChanged(this, null);
		}

		public IEnumerable<string> GetLangsOfTBWithQA(Guid tbGuid)
		{
			var infos = infoCollection.FindTBProjectInfos(tbGuid);
			var langs = from tb in infos
						where !tb.ExcludeFromQA
						select tb.TargetLanguage;
			return langs;
		}

		/// <summary>
		/// 调整TB的Rank
		/// </summary>
		public void MoveRankingUpDown(Guid guid, bool direction, string targetLanguage)
		{
			RentaZo.Termbase.GUI.TBRankHelper.MoveUpOrDownRanking(infoCollection, guid, direction, targetLanguage);

			// infoCollection itself is passed in and replaced by its clone, so references to
			// project infos taken before this call are detached afterwards.
			this.SetProjectInfos(infoCollection, false);
		}

		/// <summary>
		/// Sets termbase (guid) as the one where new terms are stored.
		/// </summary>
		/// <param name="guid">Guid of target termbase. This should be the Guid of the current Termbase, so that this Termbase is used
		/// for "Add to Termbase" and "check for existing term" for the given language.</param>
		/// <param name="langCode">A targetlanguage whose settings are affected or null to affect all. If something was changed, the ProjectInfoListChanged event is triggered with TargetTBChanged and the given language (or "all" if null).</param>
		public void SetAsDestinationForNewTerms(Guid guid, string langCode)
		{
			foreach (RentaZo.Termbase.Common.TBProjectInfo item in this.infoCollection)
			{
				// A null langCode applies the change across every language. Only the matching guid
				// becomes primary; all others in scope are cleared.
				if (item.TargetLanguage == langCode || langCode == null)
				{
					if (item.Guid == guid)
					{
						item.IsPrimary = true;
					}
					else
					{
						item.IsPrimary = false;
					}
				}
			}
			// This passes targetTBChanged = true and langCode, which may be null to mean all
			// languages, so listeners know the destination changed.
			SetProjectInfos(infoCollection, true, langCode);
		}

		/// <summary>
		/// Retrieve a complete entry with all (satellite) resources. See CommonEntryType.Loaded.
		/// </summary>
		/// <param name="id">TB entry ID.</param>
		/// <param name="info">Project info that says which TB resource to get the entry from.</param>
		/// <returns></returns>
		public RentaZo.Termbase.Common.TBEntry GetEntry(int id, RentaZo.Termbase.Common.TBProjectInfo info)
		{
			// When the moderated-termbase licence is missing, the user has been told and null is
			// returned; no exception is raised.
			if (!checkLicenseIfModerate(info.GlobalInfo))
				return null;
			TBHandler handler = getHandler(info, "GetEntry");
			return handler.GetEntry(id, info, RentaZo.Termbase.Common.SatelliteResourceTypes.None);
		}

		/// <summary>
		/// Stores a new entry for the relevant TB. Set entryref(source2target?) for entryLang(?) in the md to the relevant language 
		/// name. The entry ID is returned and it is also set for the new entry in its md. Function doesn't modify other md fields.
		/// 
		/// Important throw policy: this must throw an exception if certain md fields are invalid, but it must not throw an exception for a secondary
		/// reason. That is, if a transaction fails in an add-on, unrelated to the success of storing the entry, the addon must handle it and
		/// this function must return normally. For example: the adding of a picture file should throw a special exception if the file is inaccessible,
		/// but a TM listener addon should not cause a failure in this AddEntry() function.
		/// </summary>
		/// <param name="entry">Entry to add. The md member should contain a single sentence pair to add.</param>
		/// <param name="info">Project TB info that says which TB to store the entry to.</param>
		/// <exception cref="T:System.ArgumentNullException">Thrown when $entry or $info is null.</exception>
		/// <exception cref="RentaZo.Termbase.Common.TBInvalidLanguagePairException">Thrown when the entry
		/// doesn't contain a valid language pair for the TB.</exception>
		/// <exception cref="RentaZo.Termbase.Common.TBDuplicateExcpetion">Thrown when the entry would
		/// be a duplicate (per TB settings).</exception>
		/// <exception cref="RentaZo.Termbase.Common.TBException">Thrown when some other error occurred while saving
		///  -- this meansthat the entry is definitely not stored.</exception>
		public void AddEntry(RentaZo.Termbase.Common.TBEntry entry, RentaZo.Termbase.Common.TBProjectInfo info)
		{
			if (info == null) throw new ArgumentNullException("info", "AddEntry");
			if (entry == null) throw new ArgumentNullException("entry", "AddEntry");
			// Without the licence the entry is silently not stored.
			if (!checkLicenseIfModerate(info.GlobalInfo))
				return;

			// An empty configured user name falls back to the Windows logon name.
			string userName = this.EntryInfo.UserName != "" ? this.EntryInfo.UserName : SystemInformation.UserName;
			entry.Creator = entry.Modifier = userName;

			TBHandler handler = getHandler(info, "AddEntry");
			handler.AddEntry(entry, info);

		}

		/// <summary>
		/// Update an existing entry in the relevant TB. entry.ID is used to decide the target row in TB's DB.
		/// At least one of the languages is required to be contained in the TB linked to the project. 
		/// </summary>
		/// <param name="entry">The entry to be updated.</param>
		/// <param name="info">Project TB info that says which TB to get the entry from.</param>
		/// <exception cref="T:System.ArgumentNullException">Thrown when $entry or $info is null.</exception>
		/// <exception cref="RentaZo.Termbase.Common.TBInvalidLanguagePairException">Thrown when the entry
		/// doesn't contain a valid language pair.</exception>
		/// <exception cref="RentaZo.Termbase.Common.TBDuplicateExcpetion">Thrown when the entry
		/// would be a duplicate after the update (per TB settings).</exception>
		/// <exception cref="RentaZo.Termbase.Common.TBException">Thrown when some other error occurred while updating.</exception>
		public void UpdateEntry(RentaZo.Termbase.Common.TBEntry entry, RentaZo.Termbase.Common.TBProjectInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info", "UpdateEntry");
			if (entry == null)
				throw new ArgumentNullException("entry", "UpdateEntry");

			string userName = this.EntryInfo.UserName != "" ? this.EntryInfo.UserName : SystemInformation.UserName;
			entry.Modifier = userName;

			TBHandler handler = getHandler(info, "UpdateEntry");
			handler.UpdateEntry(entry, info);
		}

		/// <summary>
		/// Delete the given entry in the relevant TB.
		/// </summary>
		/// <param name="entry">The entry to be deleted.</param>
		/// <param name="info">Project TB info that says which TB to get the entry from.</param>
		/// <exception cref="RentaZo.Termbase.Common.TBException">Thrown when some other error occurred while deleting.</exception>
		public void DeleteEntry(RentaZo.Termbase.Common.TBEntry entry, RentaZo.Termbase.Common.TBProjectInfo info)
		{
			var handler = getHandler(info, "DeleteEntry");
			handler.DeleteEntry(entry, info);
		}

		public ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, RentaZo.Termbase.Common.TBProjectInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info", "GetSatelliteResource");
			if (satelliteGuid == Guid.Empty)
				throw new ArgumentNullException("satelliteGuid", "GetSatelliteResource");

			return getHandler(info, "GetSatelliteResource").GetSatelliteResource(satelliteGuid, info);
		}

		public IBuildSession GetBuildSession(Guid tbGuid, RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag)
		{
			return TBFunctions.GetTB(tbGuid).GetBuildSession(tag);
		}

		public RentaZo.Termbase.Common.TBHit[] Lookup(RentaZo.CoreStructures.Segment segment, RentaZo.Common.LanguagePair languagePair, Guid tbid)
		{
			// Restricts the lookup to the single termbase tbid.
			var settings = new TBLookupSettings(languagePair == null ? null : languagePair.ToLangCodePair(), true, tbid, true);
			return this.Lookup(segment, settings);
		}

		public RentaZo.Termbase.Common.TBHit[] Lookup(RentaZo.CoreStructures.Segment segment, RentaZo.Common.LanguagePair languagePair)
		{
			var settings = new TBLookupSettings(languagePair == null ? null : languagePair.ToLangCodePair(), true, (Guid[])null, true);
			return this.Lookup(segment, settings);
		}

		public RentaZo.Termbase.Common.TBHit[] Lookup(RentaZo.CoreStructures.Segment segment, TBLookupSettings settings)
		{
			var param = new RentaZo.Termbase.GUI.LookupParams.SyncTBLookupParams(segment, settings, false);

			var resultList = new List<RentaZo.Termbase.Common.TBHit>();

			if (this.localHandler != null)
			{
				RentaZo.Termbase.Common.TBHit[] localHits = this.localHandler.Lookup(param);
				if (localHits != null)
					resultList.AddRange(localHits);
			}

			// Remote handlers are used only when auth code 103 returns 1; otherwise lookups,
			// cancels and waits cover the local handler alone.
			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
				{
					RentaZo.Termbase.Common.TBHit[] remoteHits = remoteHandler.Lookup(param);
					if (remoteHits != null)
						resultList.AddRange(remoteHits);
				}
			}

			// Local and remote hits are merged and sorted by project rank.
			return resultList.OrderBy(h => h.Rank).ToArray();
		}

		public bool AsyncLookup(RentaZo.CoreStructures.Segment segment, int lookupSessionId, RentaZo.Common.LanguagePair languagePair)
		{
			// spec: source term lookup is on by default
			return this.AsyncLookup(segment, true, lookupSessionId, languagePair);
		}

		public bool AsyncLookup(Segment segment, bool sourceTermLookup, int lookupSessionId, RentaZo.Common.LanguagePair languagePair)
		{
			// Any previous asynchronous lookup is cancelled first, so results for an older session
			// stop arriving.
			this.CancelOperation(false);

			if (this.localHandler == null)
			{
				// False means no handler exists, so no lookup was started and no events will
				// follow.
				if (this.remoteHandlers == null || this.remoteHandlers.Count == 0)
					return false;
			}

			if (this.localHandler != null)
				this.localHandler.AsyncLookup(segment, sourceTermLookup, lookupSessionId, languagePair);
			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
					remoteHandler.AsyncLookup(segment, sourceTermLookup, lookupSessionId, languagePair);
			}
			return true;
		}

		public void CancelOperation(bool longOperation)
		{
			if (this.localHandler != null)
				this.localHandler.Cancel(longOperation);

			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
					remoteHandler.Cancel(longOperation);
			}
		}

		public void WaitForAsyncProcessingToEnd(bool processWindowsMessages)
		{
			try
			{
				// The wait cursor is always reset, even if a handler throws while waiting.
				Cursor.Current = Cursors.WaitCursor;

				if (this.localHandler != null)
					this.localHandler.WaitForProcessingEnd(true);
				if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1 && this.remoteHandlers != null)
				{
					foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
						remoteHandler.WaitForProcessingEnd(true);
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public RentaZo.Termbase.Common.TBHit[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid[] tbIDs, ref RentaZo.Termbase.Common.ManualTermbaseLookupStatus status)
		{
			var resultList = new List<RentaZo.Termbase.Common.TBHit>();

			if (this.localHandler != null)
			{
				RentaZo.Termbase.Common.TBHit[] localHits = this.localHandler.ManualLookup(term, querySettings, tbIDs, ref status);
				if (localHits != null)
					resultList.AddRange(localHits);
			}

			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
				{
					RentaZo.Termbase.Common.TBHit[] remoteHits = remoteHandler.ManualLookup(term, querySettings, tbIDs, ref status);
					if (remoteHits != null)
						resultList.AddRange(remoteHits);
				}
			}
			return resultList.ToArray();
		}

		/// <summary>
		/// Starts batch lookup for hits.
		/// </summary>
		/// <param name="settings">Lookup settings.</param>
		/// <param name="reason">Which batch lookup mode to use; see BatchLookupReason.</param>
		public void BeginBatchLookup(TBLookupSettings settings, byte reason, bool lookupForQA)
		{
			this.batchTBLookupParams = new RentaZo.Termbase.GUI.BatchLookup.BatchTBLookupParams(settings, reason, lookupForQA);

			if (this.localHandler != null)
				this.localHandler.BeginBatchLookup(batchTBLookupParams);

			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1 && this.remoteHandlers != null)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
					remoteHandler.BeginBatchLookup(batchTBLookupParams);
			}
		}

		/// <summary>
		/// Get termbase hits for all sentences.
		/// </summary>
		/// <param name="lookupItems"></param>
		/// <param name="sourceTermLookup"></param>
		/// <returns>A two-dimensional array of termbase hit arrays;
		/// the first grouping parameter is the termbase,
		/// the second grouping parameter is the lookup item (i.e. source sentence).</returns>
		/// <remarks>The return value contains hits of several TBs.</remarks>
		public RentaZo.Termbase.Common.TBHit[,][] BatchLookup(RentaZo.Termbase.Common.TBBatchLookupItem[] lookupItems, bool sourceTermLookup)
		{
			// The first dimension is sized up front from two counts. Remote project termbases that
			// match the batch settings are counted here (Local and Centralized ones are left out),
			// and the local handler's own count is added. For example, 2 local, 1 remote and 3
			// lookup items give a result of [3, 3].
			int tbCount = this.countNonLocalProjectTBsForBatchLookup(this.batchTBLookupParams);
			tbCount += this.localHandler != null ? localHandler.CountTBsForBatchLookup(this.batchTBLookupParams) : 0;


			var result = new RentaZo.Termbase.Common.TBHit[tbCount, lookupItems.Length][];

			// With no termbases there are no rows to fill; the empty array is still returned, not
			// null.
			if (tbCount == 0) return result;

			// tbNr is the next free row in the result; local rows come first, then each remote
			// handler in collection order.
			int tbNr = 0;

			// With no lookup items every row is empty, and the divisions below would otherwise
			// divide by zero.
			if (lookupItems.Length == 0) return result;

			if (this.localHandler != null)
			{
				var localTbResult = localHandler.BatchLookup(lookupItems, sourceTermLookup);
				// The number of local termbases is recovered from the flat length of the
				// rectangular result. For example, a 2×3 array has Length 6, and 6 / 3 items gives
				// 2 rows.
				int localTbCount = lookupItems.Length == 0 ? 0 : localTbResult.Length / lookupItems.Length;
				for (int i = 0; i < localTbCount; i++)
				{
					for (int j = 0; j < lookupItems.Length; j++)
						result[tbNr + i, j] = localTbResult[i, j];
				}
				tbNr += localTbCount;
			}

			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
				{
					int remoteTbCount = remoteHandler.CountTBsForBatchLookup(this.batchTBLookupParams);
					// Handlers with no matching termbases are neither queried nor counted.
					if (remoteTbCount == 0) continue;

					var remoteTbResult = remoteHandler.BatchLookup(lookupItems, sourceTermLookup);
					int remoteCountedTbCount = lookupItems.Length == 0 ? 0 : remoteTbResult.Length / lookupItems.Length;
					for (int i = 0; i < remoteCountedTbCount; i++)
					{
						for (int j = 0; j < lookupItems.Length; j++)
							result[tbNr + i, j] = remoteTbResult[i, j];
					}

					// Servers below the BatchTBLookup minimum version advance the column index by
					// the count the handler reported, even if fewer result rows came back. Newer
					// servers advance by the rows actually returned. The check below relies on
					// this.
					if (!((ClientSessionManagerLogic)RentaZo.Security.ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.BatchTBLookup, remoteHandler.Url))
						tbNr += remoteTbCount;
					else
						tbNr += remoteCountedTbCount;
				}
			}

			// By now every termbase counted into tbCount must have taken exactly one row. If the
			// counts disagree, the array layout is wrong, so this throws instead of returning
			// misplaced hits.
			if (tbNr != tbCount) throw new System.ApplicationException("BatchLookupBest array dimension miscmatch.");
			return result;
		}

		/// <summary>
		/// Ends batch lookup.
		/// </summary>
		public void EndBatchLookup()
		{
			if (this.localHandler != null)
				this.localHandler.EndBatchLookup();

			if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1 && this.remoteHandlers != null)
			{
				foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
					remoteHandler.EndBatchLookup();
			}
		}

		private int countNonLocalProjectTBsForBatchLookup(RentaZo.Termbase.GUI.BatchLookup.BatchTBLookupParams settings)
		{
			int tbCount = 0;
			foreach (RentaZo.Termbase.Common.TBProjectInfo tbProjectInfo in this.infoCollection)
			{
				if (tbProjectInfo.GlobalInfo.TBType != RentaZo.Termbase.Common.TBType.Local && tbProjectInfo.GlobalInfo.TBType != RentaZo.Termbase.Common.TBType.Centralized
					&& this.doesTBBelongToTheProject(settings, tbProjectInfo))
					tbCount++;
			}
			return tbCount;
		}

		private bool doesTBBelongToTheProject(RentaZo.Termbase.GUI.BatchLookup.BatchTBLookupParams batchLookupSettings, RentaZo.Termbase.Common.TBProjectInfo tbProjectInfo)
		{
			var lookupSettings = batchLookupSettings.LookupSettings;
			// A null TBIDs means every termbase qualifies.
			if (lookupSettings.TBIDs != null && Array.IndexOf(lookupSettings.TBIDs, tbProjectInfo.GlobalInfo.Guid) == -1)
				return false;
			// A null target language means every target language qualifies.
			if (lookupSettings.LangCodePair.TargetLangCode != null && tbProjectInfo.TargetLanguage != lookupSettings.LangCodePair.TargetLangCode)
				return false;
			if (batchLookupSettings.IsLookupForQA && tbProjectInfo.ExcludeFromQA)
				return false;
			// The source language must be in the termbase by major language. The target language
			// is checked the same way only when one is given.
			if (!tbProjectInfo.GlobalInfo.ContainsLazyLanguage(RentaZo.Languages.Language.GetMajorLang(lookupSettings.LangCodePair.SourceLangCode))
				|| lookupSettings.LangCodePair.TargetLangCode != null && !tbProjectInfo.GlobalInfo.ContainsLazyLanguage(RentaZo.Languages.Language.GetMajorLang(lookupSettings.LangCodePair.TargetLangCode)))
				return false;
			return true;
		}

		public void UpdateRemoteInfosPermission(bool dontThrow)
		{
			foreach (RentaZo.Termbase.RemoteHandler h in this.remoteHandlers)
			{
				try
				{
					// updatePermission is the callback that writes the resulting permission back
					// into the matching project infos.
					ClientPermissionHelper.UpdatePermissionsOfPermissionSources(h.InfoCollection, h.Url, updatePermission
					   , RentaZo.Security.PCREnum.R);
				}
				catch
				{
					// With dontThrow, a failing server is skipped and the remaining handlers are
					// still updated.
					if (!dontThrow) throw;
				}
			}
		}

		private void updatePermission(Guid objectGuid, int permission)
		{
			var tbs = infoCollection.FindTBProjectInfos(objectGuid, RentaZo.Common.ResFx.ResourceType.QTerm, null);
			// Every QTerm project info with this guid gets the permission, across all target
			// languages.
			tbs.ForEach(tb => ((RentaZo.Common.ResFx.ResourceProjectInfo)tb).Permission = permission);
		}

		//--------------- Static functions -------------------//

		/// <summary>
		/// Helper that creates a TBQueryInfo based on the settings and entry info (see ProjectTBManager.SetProjectParams).
		/// </summary>
		public static RentaZo.Termbase.Common.TBQueryInfo CreateQueryInfo(
			RentaZo.Termbase.Common.TBProjectInfo info, RentaZo.Termbase.Common.TBSettings defaultTBSetting, RentaZo.Termbase.Common.TBEntryInfo tbEntryInfo, Bridarix.Utils.LangCodePair languagePair)
		{
			RentaZo.Termbase.Common.TBQueryInfo queryInfo = new RentaZo.Termbase.Common.TBQueryInfo();
			// Per-termbase settings take precedence; the project defaults are used only when a
			// termbase has none.
			queryInfo.SetFromSettings(info.TBSettings != null ? info.TBSettings : defaultTBSetting);
			queryInfo.SetEntryInfo(tbEntryInfo);
			queryInfo.SourceLangName = languagePair.SourceLangCode;
			queryInfo.TargetLangName = languagePair.TargetLangCode;
			queryInfo.FilterGuid = info.FilterGuid;

			return queryInfo;
		}

		/// <summary>
		/// Hits returned from old servers and remote TBs might be missing some data. This function sets the data on the client.
		/// </summary>
		public static void UpdateHitsOnClient(RentaZo.Termbase.Common.TBHit[] hits, RentaZo.Termbase.Common.TBProjectInfo info)
		{
			if (hits == null) return;

			foreach (RentaZo.Termbase.Common.TBHit hit in hits)
			{
				hit.ProjectInfo = info;
				// Rank and project info are always overwritten with the client's values, whatever
				// the server sent.
				hit.Rank = info.Rank;
			}
		}

		public static RentaZo.CoreStructures.RowDecorations.Highlight CreateHighlightsInSegment(
			TranslationRow row, RentaZo.CoreStructures.RowDecorations.IHighlightSourceWithPosition hit, bool source)
		{
			if (row == null) return null;
			RentaZo.CoreStructures.Segment sentence = source ? row.Source : row.Target;

			//we exit if the hit is out of the segment range
			if (hit.StartPosInSegment.Value >= sentence.Length
				|| hit.StartPosInSegment.Value + hit.LengthInSegment > sentence.Length)
				return null;

			RentaZo.CoreStructures.RowDecorations.Highlight highlight = new RentaZo.CoreStructures.RowDecorations.Highlight(
				hit, hit.StartPosInSegment, hit.LengthInSegment);
			return highlight;
		}

		/// <summary>
		/// Verifies the license of the given TB, and alerts the user if it's not valid.
		/// </summary>
		private static bool checkLicenseIfModerate(RentaZo.Termbase.Common.TBGlobalInfo info)
		{
			// Only moderated QTerm termbases need server auth code 4200 to be 1; all others pass.
			if (info.IsModerated && info.Type == RentaZo.Common.ResFx.ResourceType.QTerm &&
				AuthCodeHandler.GetServerAuthCode(4200, info.Url) != 1)
			{
				string msgCaption = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Termbase.NoModeratedTBLicence.Caption");
				string msgText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Termbase.NoModeratedTBLicence.Text");

				MessageBoxEx.ShowFromUIThread(msgText, msgCaption, MessageBoxButtons.OK);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Finds the local/remote handler that matches the given info.
		/// </summary>
		/// <param name="info">Info specifying the handler to get.</param>
		/// <param name="actionName">Unique name of main function actionName like "get entry", whatever.</param>
		/// <returns>The local or remote handler that matches the info.</returns>
		private TBHandler getHandler(RentaZo.Termbase.Common.TBProjectInfo info, string actionName)
		{
			if (info == null)
				throw new ArgumentNullException("info", actionName);
			if (info.GlobalInfo.IsLocal())
			{
				// A local termbase without a local handler means the project lists were not
				// applied; this is reported with the action name.
				if (this.localHandler == null)
					throw new ApplicationException(actionName + " is called for a local TB and localHandler is null.");
				return this.localHandler;
			}
			else
			{
				if (info.GlobalInfo.TBType == RentaZo.Termbase.Common.TBType.LanguageTerminal)
				{
					throw new NotSupportedException("Language Terminal is not supported anymore");
				}

				// Remote handlers are matched by URL only, so every termbase on one server shares
				// one handler.
				RemoteHandler result = this.remoteHandlers.FindByUrl(info.GlobalInfo.Url);
				if (result == null)
					throw new ApplicationException(actionName + ": Handler for remote server not found.");
				return result;
			}
		}

		private void onLookupStarted()
		{
			this.isAsyncLookupInProgress = true;

			EventHandler localEvent = this.LookupStarted;
			if (localEvent != null)
				localEvent(this, null);
		}

		private void onLookupEnded(int lookupSessionId)
		{
			this.isAsyncLookupInProgress = false;

			if (this.LookupEnded != null)
				this.LookupEnded(lookupSessionId);
		}

		private void onLookupError(System.Exception e)
		{
			if (this.LookupError != null)
				this.LookupError(e);
		}

		/// <summary>
		/// Fires an event -never use windows messages, because internal worker threads (maybe server) can be holding sync
		/// locks that we wait for while processing windows messages. Besides, the forms containing the results may receive the 
		/// calls before synchronization is ready, if we are inside this function. this.HitReady(hits,...) must therefore not be inside lock!
		/// </summary>
		private void onHitReady(RentaZo.Termbase.Common.TBHitWithTopics[] hits, int lookupSessionId)
		{
			if (this.HitReady != null)
				this.HitReady(hits, lookupSessionId);
		}

		/// <summary>
		/// Rebuilds local handler if required.
		/// This function must be called also when the default termbase settings (ProjectDefaultSettings), EntryInfo,
		/// strictSubLanguageMatching or targetLanguages change -this is the only way to change the classes' setting (it doesn't make much sense to change
		/// current setting of already existing classes, because we are typically in the middle of something continuous,
		/// so changing settings on the fly is not great).
		/// </summary>
		private void updateLocalHandler()
		{
			var localtbs = new List<RentaZo.Termbase.Common.TBProjectInfo>();
			foreach (RentaZo.Termbase.Common.TBProjectInfo tbinfo in this.infoCollection)
			{
				if (tbinfo.GlobalInfo.IsLocal()) localtbs.Add(tbinfo);
			}
			// add the texs
			foreach (var texTBInfo in _texTBsInUse.Values)
			{
				foreach (var tlang in this.targetLanguages)
				{
					if (texTBInfo.Languages.Contains(tlang))
						localtbs.Add(RentaZo.Termbase.Common.TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", texTBInfo, tlang, 1000, false, false));
				}
			}

			// The local handler exists only while at least one local or opened termbase is
			// present. It is created and started on demand, and stopped, unsubscribed and disposed
			// when none is left.
			if (this.localHandler == null && localtbs.Count != 0)
			{
				this.localHandler = new RentaZo.Termbase.LocalHandler(this.strictSubLanguageMatching, this.omitHitsWithNoTargetTerm);
				this.localHandler.ResultReady += asyncLookupHandler_ResultReady;
				this.localHandler.ProcessingStarted += asyncLookupHandler_ProcessingStarted;
				this.localHandler.ProcessingEnded += asyncLookupHandler_ProcessingEnded;
				this.localHandler.ProcessingError += asyncLookupHandler_LookupError;
				this.localHandler.Start();
			}
			else if (this.localHandler != null && localtbs.Count == 0)
			{
				this.localHandler.Stop();
				this.localHandler.ResultReady -= asyncLookupHandler_ResultReady;
				this.localHandler.ProcessingStarted -= asyncLookupHandler_ProcessingStarted;
				this.localHandler.ProcessingEnded -= asyncLookupHandler_ProcessingEnded;
				this.localHandler.ProcessingError -= asyncLookupHandler_LookupError;
				this.localHandler.Dispose();
				this.localHandler = null;
			}

			if (this.localHandler != null)
			{
				// Settings are pushed on every rebuild; this is the only way the handler picks up
				// changed parameters.
				this.localHandler.ProjectDefaultSettings = ProjectDefaultSettings;
				this.localHandler.EntryInfo = EntryInfo;
				this.localHandler.StrictSubLanguageMatching = this.strictSubLanguageMatching;
				this.localHandler.OmitHitsWithNoTargetTerm = this.omitHitsWithNoTargetTerm;
				this.localHandler.SetProjectInfos(localtbs.ToArray());
			}
		}

		/// <summary>
		/// Also detects remote servers which are to be added or deleted.
		/// Same note as for updateLocalHandler() goes for this function.
		/// </summary>
		private void updateRemoteHandlers()
		{
			RemoteHandlerCollection newList = new RemoteHandlerCollection();

			// stop all those handlers which are no longer needed from the previous list: 
			foreach (RentaZo.Termbase.RemoteHandler h in remoteHandlers)
			{
				// A remote handler is kept while any project info still uses its URL; otherwise it
				// is unsubscribed, stopped and disposed.
				if (this.infoCollection.FindByUrl(h.Url) == null)
				{
					h.ResultReady -= asyncLookupHandler_ResultReady;
					h.ProcessingStarted -= asyncLookupHandler_ProcessingStarted;
					h.ProcessingEnded -= asyncLookupHandler_ProcessingEnded;
					h.ProcessingError -= asyncLookupHandler_LookupError;
					h.Stop();
					h.Dispose();
				}
				else
				{
					newList.Add(h);
				}
			}
			// now add new handlers:
			foreach (RentaZo.Termbase.Common.TBProjectInfo i in this.infoCollection)
			{
				if (i.GlobalInfo.IsRemote())
				{
					var url = i.GlobalInfo.Url;

					// Remote infos with an empty URL never get a handler, and only one handler is
					// created per URL.
					if (url != "" && newList.FindByUrl(url) == null)
					{
						RentaZo.Termbase.RemoteHandler h = new RentaZo.Termbase.RemoteHandler(url, this.strictSubLanguageMatching, omitHitsWithNoTargetTerm);
						h.ResultReady += asyncLookupHandler_ResultReady;
						h.ProcessingStarted += asyncLookupHandler_ProcessingStarted;
						h.ProcessingEnded += asyncLookupHandler_ProcessingEnded;
						h.ProcessingError += asyncLookupHandler_LookupError;
						newList.Add(h);
						h.Start();
					}
				}
			}
			// update info in all handlers:
			foreach (RemoteHandler h in newList)
			{
				h.ProjectDefaultSettings = this.ProjectDefaultSettings;
				h.EntryInfo = this.EntryInfo;
				h.SetProjectInfos(this.getRemoteProjectInfos(h.Url));
				h.StrictSubLanguageMatching = this.strictSubLanguageMatching;
				h.OmitHitsWithNoTargetTerm = omitHitsWithNoTargetTerm;
			}
			// The collection is swapped only after all handlers are configured.
			this.remoteHandlers = newList;
		}

		public void RefreshThisGlobalInfoInAllProjectInfos(RentaZo.Common.ResFx.GlobalInfo ginfo)
		{
			foreach (RentaZo.Termbase.Common.TBProjectInfo projectInfo in (IEnumerable)this.infoCollection)
			{
				if (projectInfo.GenericGlobalInfo.Guid == ginfo.Guid)
					projectInfo.GlobalInfo = ginfo as RentaZo.Termbase.Common.TBGlobalInfo;
			}
		}

		public void AddProjectTBsForNewLanguages(List<string> newLanguages)
		{
			WaitForAsyncProcessingToEnd(true);
			var added = new List<RentaZo.Termbase.Common.TBProjectInfo>();
			// One project info per termbase guid, taken from its lowest-ranked entry. This query
			// is lazy and runs again for every language. That is safe only because new infos go
			// into 'added' and are added to the collection after the loop.
			var firstInfos = from t in
								 (from RentaZo.Termbase.Common.TBProjectInfo t in this.infoCollection
								  orderby t.Rank
								  select t)
							 group t by t.Guid into gt
							 select gt.First();

			// get all 1st pri guids: because a guid can have several 1st pri targetlangs, we cannot search in the firstInfos, because then they
			// will have different Rank.
			var firstPriGuids = (from t in this.infoCollection.Cast<RentaZo.Termbase.Common.TBProjectInfo>()
								 where t.IsPrimary
								 select t.Guid).Distinct().ToList();

			foreach (var lang in newLanguages)
			{
				// Ranks for each new language restart at 1 and follow the order of firstInfos. For
				// example, three matching termbases get ranks 1, 2, 3.
				int rank = 1;
				var tolang = RentaZo.Languages.Language.GetMajorLang(lang);
				RentaZo.Termbase.Common.TBProjectInfo firstpriInfo = null;

				foreach (var projectinfo in firstInfos)
				{
					if (projectinfo.GlobalInfo.ContainsLazyLanguage(tolang))
					{
						// A termbase becomes primary for the new language only if it is primary
						// for some existing language, and only while no primary has been chosen
						// yet for this language. So at most one primary is set per language.
						bool makepri = (firstpriInfo == null || !firstpriInfo.IsPrimary) && firstPriGuids.Contains(projectinfo.Guid);
						var newInfo = projectinfo.Clone() as RentaZo.Termbase.Common.TBProjectInfo;
						newInfo.TargetLanguage = lang;
						// The clone keeps the source entry's filter and QA flag; only language,
						// rank and primary flag are replaced.
						newInfo.Rank = rank;
						newInfo.IsPrimary = makepri;
						added.Add(newInfo);
						rank++;
						if (makepri || firstpriInfo == null)
							firstpriInfo = newInfo;
					}
				}

				// If no matching termbase was primary anywhere, the first matching one (the lowest
				// rank) becomes primary. Every new language that has any matching termbase
				// therefore gets exactly one destination.
				if (firstpriInfo != null && !firstpriInfo.IsPrimary)
					firstpriInfo.IsPrimary = true;
			}

			foreach (var info in added)
				infoCollection.Add(info);
			onProjectInfoListChanged();

			if (this.ProjectInfoListChanged != null)
				this.ProjectInfoListChanged(this, new ProjectInfoListChangedArgs(false, null));
		}

		private RentaZo.Termbase.Common.TBProjectInfo[] getRemoteProjectInfos(string url)
		{
			// Two passes: the first counts the matching remote infos to size the array exactly,
			// and the second fills it in collection order.
			int i = 0;
			foreach (RentaZo.Termbase.Common.TBProjectInfo info in (IEnumerable)this.infoCollection)
			{
				if (info.GlobalInfo.IsRemote() && info.GlobalInfo.Url == url)
					++i;
			}
			RentaZo.Termbase.Common.TBProjectInfo[] projectInfoArray = new RentaZo.Termbase.Common.TBProjectInfo[i];
			int index = 0;
			foreach (RentaZo.Termbase.Common.TBProjectInfo info in (IEnumerable)this.infoCollection)
			{
				if (info.GlobalInfo.IsRemote() && info.GlobalInfo.Url == url)
					projectInfoArray[index++] = info;
			}
			return projectInfoArray;
		}

		private void asyncLookupHandler_ResultReady(RentaZo.CoreStructures.Segment text, object[] result, int lookupSessionId)
		{
			this.onHitReady((RentaZo.Termbase.Common.TBHitWithTopics[])result, lookupSessionId);
		}

		private void asyncLookupHandler_ProcessingStarted(object sender, System.EventArgs e)
		{
			int counter = 0;
			lock (RentaZo.TranslationEnvironment.AsyncLookupHandlerBase.SyncRootForProcessingFlag)
			{
				if (this.localHandler != null && this.localHandler.IsProcessing())
					counter++;

				if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
				{
					foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
						if (remoteHandler.IsProcessing())
							counter++;
				}
			}
			// The lock keeps the processing flags stable while counting. LookupStarted fires only
			// when exactly one handler is busy, which means the first thread to start.
			if (counter == 1)//We should fire the event only if it's really the first handler thread
				this.onLookupStarted();
		}

		private void asyncLookupHandler_ProcessingEnded(int lookupSessionId)
		{
			lock (RentaZo.TranslationEnvironment.AsyncLookupHandlerBase.SyncRootForProcessingFlag)
			{
				if (this.localHandler != null && this.localHandler.IsProcessing())
					return;

				if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(103) == 1)
				{
					foreach (RentaZo.Termbase.RemoteHandler remoteHandler in this.remoteHandlers)
						if (remoteHandler.IsProcessing())
							return;
				}
			}
			// LookupEnded fires only once no handler is still processing, so parallel lookups
			// report a single end.
			this.onLookupEnded(lookupSessionId);
		}

		private void asyncLookupHandler_LookupError(System.Exception e)
		{
			this.onLookupError(e);
		}

		private void stopHandlers()
		{
			this.CancelOperation(false);
			// Setting an empty collection unloads every termbase still referenced. The handler
			// updates below then see no termbases and tear themselves down.
			this.SetProjectInfos(new RentaZo.Termbase.Common.TBProjectInfoCollection(), false);
			this.infoCollection.Clear();
			this.updateLocalHandler();
			this.updateRemoteHandlers();
		}

		/// <summary>
		/// This function is called when one of the currently loaded termbases had a change in its global info. We therefore rebuild the infos.
		/// </summary>
		private void Manager_GlobalInfoListChanged()
		{
			// With no termbases attached there is nothing to refresh, and no event fires.
			if (this.infoCollection.Count == 0)
				return;
			TBFunctions.UpdateGlobalInfoMemberInProjectInfos(this.infoCollection);
			if (this.ProjectInfoListChanged != null)
				this.ProjectInfoListChanged(this, new ProjectInfoListChangedArgs(false, null));
		}

		private void onProjectInfoListChanged()
		{
			// Ranks are recalculated before the handlers are rebuilt, so the handlers receive
			// final ranks.
			RentaZo.Termbase.GUI.TBRankHelper.RecalculateRanks(this.infoCollection); this.updateLocalHandler();
			this.updateRemoteHandlers();
			this.logHandlers();
			this.logTBs();
		}

		private void logHandlers()
		{
			Bridarix.Utils.Log.WriteVerbose(string.Format("The new async TB lookup handlers are the following:\n Local: {0}\n Remote: {1}"
				, this.localHandler == null ? "null" : this.localHandler.ToString(), this.remoteHandlers.ToString()));
		}

		private void logInfos()
		{
			Bridarix.Utils.Log.WriteVerbose("The TMs are the following:\n" + this.infoCollection.GetShortDescriptionOfItems());
		}

		private void logTBs()
		{
			Bridarix.Utils.Log.WriteVerbose("Client registered TBs:" + this.infoCollection.GetShortDescriptionOfItems());
		}

		#region TEX open termbase
		public RentaZo.Termbase.Common.TBGlobalInfo GetTexTBInfo(Guid tbGuid)
		{
			foreach (RentaZo.Termbase.Common.TBGlobalInfo ginfo in _texTBsInUse.Values)
			{
				if (ginfo.Guid == tbGuid)
					return ginfo;
			}
			return null;
		}

		public void OpenTEXTB(Guid texSessionId, string pathToTBDir)
		{
			TBInfo info = TBOperationsHelper.GetInfoFromEngineBasedOnDir(pathToTBDir, true);
			var ginfo = RentaZo.Termbase.Common.TBGlobalInfo.CreateFromTBInfo(info, null, RentaZo.Common.ResFx.ResourceType.TermBase, Guid.Empty);
			// Dictionary.Add throws when the session id is already open, so a session cannot open
			// two termbases.
			_texTBsInUse.Add(texSessionId, ginfo);
			onProjectInfoListChanged();
		}

		public void CloseTEXTTB(Guid texSessionId)
		{
			RentaZo.Termbase.Common.TBGlobalInfo ginfo;
			if (_texTBsInUse.TryGetValue(texSessionId, out ginfo))
			{
				// If the termbase cannot be unloaded, the session stays registered and an
				// exclusion exception is thrown.
				if (!TBFunctions.TryToUnloadTB(ginfo.Guid))
					throw new RentaZo.Termbase.Common.TBExclusionException("");
				_texTBsInUse.Remove(texSessionId);
				onProjectInfoListChanged();
			}
		}

		public void CloseAllTEXTTB()
		{
			// Unload results are ignored here, and the handlers are not rebuilt after clearing.
			foreach (var ginfo in _texTBsInUse)
			{
				TBFunctions.TryToUnloadTB(ginfo.Value.Guid);
			}
			_texTBsInUse.Clear();
		}
		#endregion

		/// <summary>
		/// A disposable termbase wrapper (hack) that only unloads the TB on termination
		/// </summary>
		private class TermbaseWrapperForTEX : ISimpleTermbase, System.IDisposable
		{
			private readonly Guid tbGuid;

			public TermbaseWrapperForTEX(Guid tbGuid)
			{
				this.tbGuid = tbGuid;
			}

			/// <summary>
			/// The termbase is fetched again for every call instead of being held, so only Dispose
			/// unloads it.
			/// </summary>
			private RentaZo.Termbase.Common.ITermBase getTB()
			{
				return TBFunctions.GetTB(this.tbGuid);
			}

			public RentaZo.Termbase.Common.TBGlobalInfo Info
			{
				get { return getTB().Info; }
			}

			public int AddEntry(RentaZo.Termbase.Common.TBEntry entry, bool ismoderator)
			{
				return TBOperationsHelper.AddEntry(getTB(), entry, ismoderator);
			}

			public RentaZo.Termbase.Common.TBEntry GetEntry(int entryId, RentaZo.Termbase.Common.SatelliteResourceTypes satelliteResourceTypes, string username)
			{
				return TBOperationsHelper.GetEntry(getTB(), entryId, satelliteResourceTypes, username);
			}

			public void UpdateEntry(RentaZo.Termbase.Common.TBEntry tbEntry, bool ismoderator)
			{
				TBOperationsHelper.UpdateEntry(getTB(), tbEntry, ismoderator);
			}

			public void UpdateInfoEx(TBUpdateInfo tbUpdateInfo)
			{
				TBOperationsHelper.UpdateInfoEx(getTB(), tbUpdateInfo);
			}

			public void DeleteEntry(int tbEntryID, string user, bool ismoderator, DateTime? timeStamp)
			{
				TBOperationsHelper.DeleteEntry(getTB(), tbEntryID, user, ismoderator, timeStamp);
			}

			public bool IsCustomPrefixAvailable(string langCode)
			{
				return TBOperationsHelper.IsCustomPrefixAvailable(langCode);
			}

			public bool TryParseCPMWildCards(string wildText, string langCode, ref string cleanText, ref int[] prefixBoundaries)
			{
				return TBOperationsHelper.TryParseCPMWildCards(wildText, langCode, ref cleanText, ref prefixBoundaries);
			}

			public void Dispose()
			{
				TBFunctions.TryToUnloadTB(tbGuid);
			}
		}

		RentaZo.Termbase.Common.ISimpleTermbase IProjectTermbaseManager.OpenGetTermbaseForTEX(string pathToTBDir)
		{
			TBInfo info = RentaZo.Termbase.TBOperationsHelper.GetInfoFromEngineBasedOnDir(pathToTBDir, true);
			// The caller owns the wrapper, and disposing it unloads the termbase.
			return new TermbaseWrapperForTEX(info.Guid);
		}
	}
}
