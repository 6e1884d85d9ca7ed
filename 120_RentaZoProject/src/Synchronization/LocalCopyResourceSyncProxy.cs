/*
 * Hands out a server project's corpora, muses, term bases, translation memories and light
 * resources, fetching each kind from the server at most once and caching it in one shared
 * ServerProjectResourceSyncInfo. Servers at version 7.8.100 or later are asked for all resources
 * in a single batch call that serves every later Download method. Older servers get one call per
 * resource type, built from the descriptions the caller puts in the public properties. After a
 * fetch, corpora and muses are given this proxy's server address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Muse.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.Synchronization
{
	internal class LocalCopyResourceSyncProxy
	{
		/// <summary>
		/// Filled by the caller: CorpusInfo, TermBaseInfo and TranslationMemoryInfo are read only
		/// by the per-type downloads for older servers, and LightResourceInfo only by
		/// DownloadLightResources.
		/// </summary>
		public HeavyResourceInfo[] CorpusInfo { get; set; }
		public ServerProjectResourceInfo[] LightResourceInfo { get; set; }
		public HeavyResourceInfo[] MuseInfo { get; set; }
		public HeavyResourceInfo[] TermBaseInfo { get; set; }
		public HeavyResourceInfo[] TranslationMemoryInfo { get; set; }

		/// <summary>
		/// Wraps resource info that is already known, so projectId stays empty and no target
		/// language list is kept.
		/// </summary>
		public LocalCopyResourceSyncProxy(string serverAddress, ServerProjectResourceSyncInfo resources)
			: this(serverAddress)
		{
			if(resources == null)
				throw new ArgumentNullException("resources cannot be NULL.");

			this.projectResourceInfo = resources;
			updateServerAddresses();
			// With every flag set, the Download methods return the supplied lists without
			// fetching, though DownloadMuses still asks the server for its version first.
			this.areMusesDownloaded = this.areCorporaDownloaded = this.areTBsDownloaded = this.areTMsDownloaded = true;
		}

		/// <summary>
		/// Starts empty and fetches lazily; the language codes later limit which translation
		/// memories are requested from older servers.
		/// </summary>
		public LocalCopyResourceSyncProxy(string serverAddress, Guid projectId, List<string> projectTargetLangCodes)
			: this(serverAddress)
		{
			if(projectTargetLangCodes == null)
				throw new ArgumentNullException("projectTargetLangCodes cannot be NULL.");

			this.projectId = projectId;
			this.projectTargetLangCodes = projectTargetLangCodes;
			// Every list in this fresh info stays null until its Download method succeeds.
			this.projectResourceInfo = new ServerProjectResourceSyncInfo();
		}

		private LocalCopyResourceSyncProxy(string serverAddress)
		{
			if(serverAddress == null)
				throw new ArgumentNullException("serverAddress cannot be NULL.");

			this.serverAddress = serverAddress;
		}

		/// <summary>
		/// The address update runs on both paths, so corpora from the per-type call also carry this
		/// server's address.
		/// </summary>
		public List<CorpusInfo> DownloadCorpora()
		{
			if(!this.areCorporaDownloaded)
			{
				if(this.doesServerSupportBatchDownload())
				{
					this.downloadResources();
				}
				else
				{
					this.downloadCorpora();
				}

				this.updateServerAddressInCorpora();
			}

			return this.projectResourceInfo.Corpora;
		}

		public List<ServerProjectLightResourceSyncInfo> DownloadLightResources()
		{
			// The conversion runs once; after that the stored list is returned even if
			// LightResourceInfo changes. Returns null while both are unset.
			if(this.projectResourceInfo.LightResources == null)
			{
				if(this.LightResourceInfo == null)
				{
					return null;
				}

				this.projectResourceInfo.LightResources = new List<ServerProjectLightResourceSyncInfo>();

				foreach(ServerProjectResourceInfo item in this.LightResourceInfo)
				{
					this.projectResourceInfo.LightResources.Add(
						new ServerProjectLightResourceSyncInfo() { Id = item.ResourceGuid, IsPrimary = item.Primary, ObjectId = item.ObjectId, ResourceTypeName = item.ResourceTypeName });
				}
			}

			return this.projectResourceInfo.LightResources;
		}

		public List<MuseInfo> DownloadMuses()
		{
			// Below the online muse version this returns null even when muses are already held.
			if(!((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.OnlineMuse, this.serverAddress))
			{
				return null;
			}

			if(!this.areMusesDownloaded)
			{
				// Muses have no per-type fallback and are fetched only through the batch call.
				this.downloadResources();

				this.updateServerAddressInMuses();
			}

			return this.projectResourceInfo.Muses;
		}

		public List<ServerProjectTermBaseSyncInfo> DownloadTBs()
		{
			// Unlike corpora and muses, term bases and translation memories get no server address
			// update.
			if(!this.areTBsDownloaded)
			{
				if(this.doesServerSupportBatchDownload())
				{
					this.downloadResources();
				}
				else
				{
					this.downloadTBs();
				}
			}

			return this.projectResourceInfo.TermBases;
		}

		public List<ServerProjectTranslationMemorySyncInfo> DownloadTMs()
		{
			if(!this.areTMsDownloaded)
			{
				if(this.doesServerSupportBatchDownload())
				{
					this.downloadResources();
				}
				else
				{
					this.downloadTMs();
				}
			}

			return this.projectResourceInfo.TranslationMemories;
		}

		private bool doesServerSupportBatchDownload()
		{
			// The version is asked for only once per instance; the result is kept in the nullable
			// field.
			if(!this.doesServerSupportBatchDownloadCache.HasValue)
			{
				RentaZoVersion serverVersion = ((ClientSessionManagerLogic)ClientSessionManager.Instance).GetServerVersion(this.serverAddress);
				this.doesServerSupportBatchDownloadCache = serverVersion.IsVersionMinimum(new RentaZoVersion(7, 8, 100));
			}

			return this.doesServerSupportBatchDownloadCache.Value;
		}

		private void downloadCorpora()
		{
			// Returns without setting the flag, so every later DownloadCorpora call tries again.
			if(this.CorpusInfo == null)
			{
				return;
			}

			Guid[] corpusGuids = this.CorpusInfo.GetGuids();
			List<CorpusInfo> localCorpora = CorpusFunctions.GetCorpusInfos(this.serverAddress, corpusGuids);

			this.projectResourceInfo.Corpora = localCorpora;
			this.areCorporaDownloaded = true;
		}

		private void downloadResources()
		{
			IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.serverAddress, RemotingGuiBehavior.Interactive);
			// Replaces the whole info object, so lists built earlier, such as light resources from
			// DownloadLightResources, are lost unless the server result holds them.
			this.projectResourceInfo = serverProjectManager.GetProjectResources(this.projectId);

			// The batch result replaces the earlier info, so the corpora and muses must be given
			// this server's address again.
			this.updateServerAddresses();

			this.areMusesDownloaded = this.areCorporaDownloaded = this.areTBsDownloaded = this.areTMsDownloaded = true;
		}

		private void downloadTBs()
		{
			if(this.TermBaseInfo == null)
			{
				return;
			}

			Guid[] tbGuids = this.TermBaseInfo.GetGuids();

			// With no GUIDs the flag is still set and TermBases keeps its old value, which is null
			// for a fresh instance.
			if(tbGuids != null && tbGuids.Length > 0)
			{
				IServerTermbaseManager tbManager = RemotingObjectFactory.GetServerTermbaseManager(this.serverAddress, RemotingGuiBehavior.Interactive);
				// The server version picks which GetTBInfos overload is called; the returned bytes
				// are loaded into a TBServerInfos.
				TBServerInfos tbInfos = ByteBuffer.CreateAndCompactLoad(
					((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, this.serverAddress) ? tbManager.GetTBInfos(tbGuids) : tbManager.GetTBInfos(tbGuids, true),
					b => new TBServerInfos(b));
				this.projectResourceInfo.TermBases = ServerProjectResourceInfoConverters.ConvertTermBaseInfo(tbInfos, this.TermBaseInfo);
			}

			this.areTBsDownloaded = true;
		}

		private void downloadTMs()
		{
			if(this.TranslationMemoryInfo == null)
			{
				return;
			}

			// Only memories whose language code is a project target language are requested; with
			// targets ["de"], a "fr" memory is skipped.
			Guid[] tmGuids = this.TranslationMemoryInfo.Where(t => this.projectTargetLangCodes.Contains(t.LanguageCode)).GetGuids();

			if(tmGuids != null && tmGuids.Length > 0)
			{
				IServerTranslationMemoryManager tmManager = RemotingObjectFactory.GetServerTranslationMemoryManager(this.serverAddress, RemotingGuiBehavior.Interactive);
				TMServerInfos tmInfos = ByteBuffer.CreateAndCompactLoad(
					((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.AutoUpdateTMTBFromEngine, this.serverAddress) ? tmManager.GetTMInfos(tmGuids, true) : tmManager.GetTMInfos(tmGuids, true, true),
					b => new TMServerInfos(b));
				this.projectResourceInfo.TranslationMemories = ServerProjectResourceInfoConverters.ConvertTranslationMemoryInfo(tmInfos, this.TranslationMemoryInfo);
			}

			this.areTMsDownloaded = true;
		}

		private void updateServerAddresses()
		{
			this.updateServerAddressInCorpora();
			this.updateServerAddressInMuses();
		}

		private void updateServerAddressInCorpora()
		{
			if(this.projectResourceInfo.Corpora == null || this.projectResourceInfo.Corpora.Count <= 0)
			{
				return;
			}

			foreach(CorpusInfo corpus in this.projectResourceInfo.Corpora)
			{
				corpus.ServerURL = this.serverAddress;
			}
		}

		private void updateServerAddressInMuses()
		{
			if(this.projectResourceInfo.Muses == null || this.projectResourceInfo.Muses.Count <= 0)
			{
				return;
			}

			// Each entry is replaced in place by a new MuseInfo that copies every value except the
			// server address, so the list keeps its order and count.
			for(int i = 0; i < this.projectResourceInfo.Muses.Count; i++)
			{
				MuseInfo mi = this.projectResourceInfo.Muses[i];

				MuseInfo newMi = new MuseInfo(
					mi.Guid, mi.Version, mi.Directory, mi.Name, mi.Description, mi.AuthorInfo, mi.ClientID, mi.ProjectID,
					mi.DefaultDomain, mi.DefaultSubject, mi.LangCodePair, this.serverAddress,
					mi.SensitivityValue, mi.PrecisionValue, mi.TrainingSources);

				this.projectResourceInfo.Muses[i] = newMi;
			}
		}

		/// <summary>
		/// Set only after a successful fetch, or by the constructor that takes ready info; one
		/// batch download sets all four.
		/// </summary>
		private bool areCorporaDownloaded;
		private bool areMusesDownloaded;
		private bool areTBsDownloaded;
		private bool areTMsDownloaded;
		/// <summary>
		/// Null until doesServerSupportBatchDownload first asks the server.
		/// </summary>
		private bool? doesServerSupportBatchDownloadCache;
		private Guid projectId;
		private ServerProjectResourceSyncInfo projectResourceInfo;
		private List<string> projectTargetLangCodes;
		private string serverAddress;
	}
}
