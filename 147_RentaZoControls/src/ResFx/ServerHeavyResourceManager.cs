using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Remoting;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// One face for the heavy-resource lists over a server's TM or TB manager (held by no part; written from its
	/// callers, 147's HeavyResourceControl and 136's/209's lists): lists, publishes, deletes and takes offline the
	/// server's resources, and asks the server's project manager whether a project uses one. Over a global
	/// manager (the lists of other resources) it only answers the project questions.
	/// </summary>
	public class ServerHeavyResourceManager
	{
		private readonly IServerTranslationMemoryManager tmManager;
		private readonly IServerTermbaseManager tbManager;
		private readonly IHeavyResourceGlobalManager globalManager;
		private readonly HeavyResourceTypes resourceType;
		private readonly string serverUrl;

		public ServerHeavyResourceManager(IServerTranslationMemoryManager manager, HeavyResourceTypes resourceType, string serverUrl)
			: this(resourceType, serverUrl) { tmManager = manager; }

		public ServerHeavyResourceManager(IServerTermbaseManager manager, HeavyResourceTypes resourceType, string serverUrl)
			: this(resourceType, serverUrl) { tbManager = manager; }

		public ServerHeavyResourceManager(IHeavyResourceGlobalManager manager, HeavyResourceTypes resourceType, string serverUrl)
			: this(resourceType, serverUrl) { globalManager = manager; }

		private ServerHeavyResourceManager(HeavyResourceTypes resourceType, string serverUrl)
		{
			this.resourceType = resourceType;
			this.serverUrl = serverUrl;
		}

		/// <summary>The server's resources that match the filter; with a project Guid, those of that server project.</summary>
		public HeavyResourceServerInfos GetServerInfos(HeavyResourceFilterInfo filter, Guid? serverProjectGuid)
		{
			if (tmManager != null)
			{
				byte[] bytes = serverProjectGuid.HasValue ? tmManager.ListTMsForProject(serverProjectGuid.Value, filter) : tmManager.ListTMs(filter);
				return ByteBuffer.CreateAndCompactLoad(bytes, b => new TMServerInfos(b));
			}
			if (tbManager != null)
			{
				byte[] bytes = serverProjectGuid.HasValue ? tbManager.ListTBsForProject(serverProjectGuid.Value, filter) : tbManager.ListTBs(filter);
				return ByteBuffer.CreateAndCompactLoad(bytes, b => new TBServerInfos(b));
			}
			throw new NotSupportedException("No server resource manager for " + resourceType);
		}

		/// <summary>A project info for each resource published on the server (the server's registrations).</summary>
		public ProjectInfoCollection GetProjectInfos()
		{
			return getProjectInfos(null);
		}

		public ProjectInfoCollection GetProjectInfosForServerConnectedProject(Guid serverProjectGuid)
		{
			return getProjectInfos(serverProjectGuid);
		}

		private ProjectInfoCollection getProjectInfos(Guid? serverProjectGuid)
		{
			HeavyResourceServerInfos infos = GetServerInfos(new HeavyResourceFilterInfo { SourceLangCode = "", TargetLangCode = "", LazyLanguageCheck = true, OnlyPublished = false }, serverProjectGuid);
			HashSet<Guid> published = new HashSet<Guid>(infos.Published);
			if (tmManager != null)
			{
				TMProjectInfoCollection result = new TMProjectInfoCollection();
				foreach (TMGlobalInfo gi in infos.GlobalInfos)
				{
					if (published.Contains(gi.Guid))
						result.Add(new TMProjectInfo { GlobalInfo = gi });
				}
				return result;
			}
			TBProjectInfoCollection tbResult = new TBProjectInfoCollection();
			foreach (TBGlobalInfo gi in infos.GlobalInfos)
			{
				if (published.Contains(gi.Guid))
					tbResult.Add(new TBProjectInfo { GlobalInfo = gi });
			}
			return tbResult;
		}

		public bool IsUsedInServerProject(Guid guid)
		{
			var projectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			if (tmManager != null)
				return projectManager.IsTMUsedInServerProject(guid);
			if (tbManager != null)
				return projectManager.IsTBUsedInServerProject(guid);
			return projectManager.IsMuseUsedInServerProject(guid);
		}

		public bool IsUsedInArchiveServerProject(Guid guid)
		{
			var projectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			if (tmManager != null)
				return projectManager.IsTMUsedInArchiveServerProject(guid);
			if (tbManager != null)
				return projectManager.IsTBUsedInArchiveServerProject(guid);
			return projectManager.IsMuseUsedInArchiveServerProject(guid);
		}

		public void Publish(Guid guid)
		{
			if (tmManager != null)
				tmManager.SetPublished(guid, true);
			else
				requireTB().PublishTBs(new[] { guid });
		}

		public void Unpublish(Guid guid)
		{
			if (tmManager != null)
				tmManager.SetPublished(guid, false);
			else
				requireTB().UnpublishTBs(new[] { guid });
		}

		public void DeleteResource(Guid guid)
		{
			if (tmManager != null)
				tmManager.DeleteTM(guid);
			else
				requireTB().DeleteTB(guid);
		}

		public BatchOperationResultResources DeleteMultipleResources(Dictionary<Guid, HeavyResourceRecordInfo> resources)
		{
			BatchOperationInputResources input = new BatchOperationInputResources { ResourcesGuids = resources.Keys.ToList() };
			return tmManager != null ? tmManager.DeleteMultipleTMs(input) : requireTB().DeleteMultipleTBs(input);
		}

		public bool TryToUnloadResource(Guid guid)
		{
			return tmManager != null ? tmManager.TryToUnloadTM(guid) : requireTB().TryToUnloadTB(guid);
		}

		public void EnableOfflineMode(GlobalInfo info, bool enable)
		{
			if (tmManager != null)
				tmManager.EnableOfflineMode(info.Guid, enable);
			else
				requireTB().EnableOfflineMode(info.Guid, enable);
		}

		public void EnableOfflineModeEx(GlobalInfo[] infos, bool enable)
		{
			Guid[] guids = infos.Select(i => i.Guid).ToArray();
			if (tmManager != null)
				tmManager.EnableOfflineModeEx(guids, enable);
			else
				requireTB().EnableOfflineModeEx(guids, enable);
		}

		private IServerTermbaseManager requireTB()
		{
			if (tbManager == null)
				throw new NotSupportedException("No server resource manager for " + resourceType);
			return tbManager;
		}
	}
}
