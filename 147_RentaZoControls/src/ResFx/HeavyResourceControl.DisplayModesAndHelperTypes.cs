/*
 * Declares the display modes of the heavy-resource control and the helper types it works with: an
 * immutable date range, an immutable filter record, a sponsor that keeps remote resources alive,
 * and a per-language ranked resource list. HrManagedResourceSponsor keeps its registered resources
 * in a dictionary guarded by one lock. It arms a two-minute timer when it has none and disposes it
 * once the dictionary empties. On a tick it snapshots the entries and makes one lifetime-extension
 * call per server URL. ProjectHeavyResourceList groups ResourceEntry values by language code,
 * assigns ranks as they are added, and answers lookups for one language or across all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using Bridarix.Utils.Application;
using System.Threading;
using ExceptionHandler = Bridarix.Utils.Application.ExceptionHandler;

namespace RentaZo.Controls.ResFx
{
	public partial class HeavyResourceControl : RentaZo.Common.ResFx.ResourceCenterPageBase
	{
		public enum DisplayModes
		{
			ResourceConsole,
			LocalProject,
			OnlineProject,
			NewProjectWizard,
			// 120's NewProjectForm (the project's main TMs) and CategoryPageHandler (assignment update of several documents).
			MainProjectTMs,
			MultiAssignmentUpdateView
		}
	}

	/// <summary>
	/// Private setters fix both dates at construction; the constructor accepts them in any order.
	/// </summary>
	public class DateFromTo
	{
		public DateTime From { get; private set; }
		public DateTime To { get; private set; }

		public DateFromTo(DateTime from, DateTime to)
		{
			From = from;
			To = to;
		}
	}

	/// <summary>
	/// All fields are readonly and set once, so a changed filter means a new instance; the
	/// constructor passes values through unchecked, including null strings or EntriesMin above
	/// EntriesMax.
	/// </summary>
	public class HeavyResourceGUIFilter
	{
		public readonly string Project;
		public readonly string Client;
		public readonly string Domain;
		public readonly string Subject;
		public readonly string SourceLanguage;
		public readonly string TargetLanguage;
		public readonly string NameOrDescription;
		public readonly int EntriesMin;
		public readonly int EntriesMax;
		public readonly DateFromTo LastModified;
		public readonly DateFromTo LastUsed;
		public readonly UsedInProjects UsedInProjects;

		public HeavyResourceGUIFilter(string project, string client, string domain, string subject, string sourceLanguage, string targetLanguage, string nameOrDescription,
			int entriesMin, int entriesMax, DateFromTo lastModified, DateFromTo lastUsed, UsedInProjects usedInProjects)
		{
			Project = project;
			Client = client;
			Domain = domain;
			Subject = subject;
			SourceLanguage = sourceLanguage;
			TargetLanguage = targetLanguage;
			NameOrDescription = nameOrDescription;
			EntriesMin = entriesMin;
			EntriesMax = entriesMax;
			LastModified = lastModified;
			LastUsed = lastUsed;
			UsedInProjects = usedInProjects;
		}
	}

	public class HrManagedResourceSponsor
	{
		/// <summary>
		/// The SponsoredResourceInfo argument is built before Add, so a null URL or empty guid
		/// throws before anything is stored; a duplicate guid makes Dictionary.Add throw, leaving
		/// the timer untouched.
		/// </summary>
		public void BeginSponsorResource(string serverUrl, Guid resourceGuid)
		{
			lock (syncRoot)
			{
				soponsoredResources.Add(resourceGuid, new SponsoredResourceInfo(serverUrl, resourceGuid));
				if (timer == null)
				{
					// First tick after 120000 ms, then every 120000 ms.
					timer = new Timer(timerCallback, null, timerInterval, timerInterval);
				}
			}
		}

		/// <summary>
		/// Removing an unknown guid does nothing; a later BeginSponsorResource creates a fresh
		/// timer after this disposal.
		/// </summary>
		public void EndSponsorResource(Guid resourceGuid)
		{
			lock (syncRoot)
			{
				soponsoredResources.Remove(resourceGuid);
				if (soponsoredResources.Count == 0 && timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
		}

		private void timerCallback(object state)
		{
			try
			{
				SponsoredResourceInfo[] sponsoredResourceInfos;

				// The copy is taken under the lock so the remote calls below run without holding
				// it and do not block Begin or End.
				lock (syncRoot)
				{
					sponsoredResourceInfos = soponsoredResources.Values.ToArray();
				}

				extendLifetime(sponsoredResourceInfos);
			}
			catch (Exception ex)
			{
				// Communication failures are dropped, and the next tick retries; an exception in
				// one server group stops the loop, so later groups are skipped for that tick.
				if (!ExceptionHandlerHelper.IsServerCommunicationError(ex, false, false))
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
			}
		}

		private void extendLifetime(SponsoredResourceInfo[] sponsoredResourceInfos)
		{
			// Example: three resources on server A and one on B give two ExtendLifetimeOfResources
			// calls, with three guids and one guid.
			IEnumerable<IGrouping<string, SponsoredResourceInfo>> byServerGroups = sponsoredResourceInfos.GroupBy(ri => ri.ServerUrl);

			foreach (var byServerGroup in byServerGroups)
			{
				IServerJobManager sjm = ServerJobManagerFactory.GetServerJobManager(byServerGroup.Key, default(RemotingGuiBehavior));

				sjm.ExtendLifetimeOfResources(byServerGroup.Select(r => r.ResourceGuid).ToArray());
			}
		}

		private readonly Dictionary<Guid, SponsoredResourceInfo> soponsoredResources = new Dictionary<Guid, SponsoredResourceInfo>();
		private readonly object syncRoot = new object();
		private Timer timer;

		private const int timerInterval = 2 * 60000;

		public static readonly HrManagedResourceSponsor Instance = new HrManagedResourceSponsor();
		public HrManagedResourceSponsor() { }

		private class SponsoredResourceInfo
		{
			public readonly string ServerUrl;
			public readonly Guid ResourceGuid;

			public SponsoredResourceInfo(string serverUrl, Guid resourceGuid)
			{
				if (serverUrl == null) { throw new ArgumentNullException("serverUrl"); }
				if (resourceGuid == Guid.Empty) { throw new ArgumentNullException("resourceGuid"); }

				ServerUrl = serverUrl;
				ResourceGuid = resourceGuid;
			}
		}
	}

	//helper structures
	public struct ResourceEntry
	{
		public Guid Id;
		public ResourceType Type;
		public int Rank;

		public ResourceEntry(Guid g, ResourceType t, int rank)
		{
			Id = g;
			Type = t;
			Rank = rank;
		}
	}
	/// <summary>
	/// The struct holds a reference to its list, so copies of it share the same Resources.
	/// </summary>
	public struct ProjectLangResourceEntryList
	{
		public string LanguageCode;
		public List<ResourceEntry> Resources;

		public bool ContainsResource(GlobalInfo g)
		{
			for (int i = 0; i < Resources.Count; i++)
			{
				ResourceEntry r = Resources[i];
				if (r.Id == g.Guid && r.Type == g.Type)
					return true;
			}
			return false;
		}
	}
	public class ProjectHeavyResourceList
	{
		protected List<ProjectLangResourceEntryList> LangResourceList;

		public ProjectHeavyResourceList()
		{
			LangResourceList = new List<ProjectLangResourceEntryList>();
		}

		public void Clear()
		{
			LangResourceList.Clear();
		}

		public void AddResource(string lang, GlobalInfo g, int rank)
		{
			AddResource(lang, g.Guid, g.Type, rank);
		}
		/// <summary>
		/// A null language is stored as "". Duplicates are not checked. With rank -1, a language
		/// that already has two entries gets rank 3, and a new language gets 1.
		/// </summary>
		public void AddResource(string lang, Guid g, ResourceType t, int rank = -1)
		{
			if (lang == null)
				lang = "";

			//look if listnew has the same lang already
			for (int i = 0; i < LangResourceList.Count; i++)
			{
				ProjectLangResourceEntryList pl = LangResourceList[i];
				if (pl.LanguageCode == lang)
				{
					//yes it has
					if (rank == -1)
						rank = pl.Resources.Count + 1;

					// pl is a copy of the struct, but its Resources list is shared, so this add
					// shows up in LangResourceList.
					pl.Resources.Add(new ResourceEntry(g, t, rank));
					return;
				}
			}

			//if we got to this line, we should add a new element;
			ProjectLangResourceEntryList p = new ProjectLangResourceEntryList();
			p.LanguageCode = lang;
			p.Resources = new List<ResourceEntry>();
			p.Resources.Add(new ResourceEntry(g, t, rank == -1 ? 1 : rank));
			LangResourceList.Add(p);
		}
		public bool ContainsResource(string lang, GlobalInfo g)
		{
			for (int i = 0; i < LangResourceList.Count; i++)
			{
				ProjectLangResourceEntryList pl = LangResourceList[i];
				// A null language matches every group, while "" matches only entries that were
				// added with a null or empty language.
				if (lang != null && pl.LanguageCode != lang)
					continue;

				if (pl.ContainsResource(g))
					return true;
			}
			return false;
		}
		public int GetResourceRank(string lang, GlobalInfo g)
		{
			for (int i = 0; i < LangResourceList.Count; i++)
			{
				ProjectLangResourceEntryList pl = LangResourceList[i];
				if (lang != null && pl.LanguageCode != lang)
					continue;

				foreach (ResourceEntry r in pl.Resources)
				{
					if (r.Id == g.Guid && r.Type == g.Type)
						return r.Rank;
				}
			}

			// 1000 is returned when no group holds the resource.
			return 1000;
		}
		public List<ResourceEntry> GetResourceList(string lang)
		{
			// A null language returns a new merged list in group order. A known language returns
			// the stored list itself, so callers who change it change this object, and an unknown
			// language returns null.
			if (lang == null)
			{
				//union all:
				List<ResourceEntry> l = new List<ResourceEntry>();
				for (int i = 0; i < LangResourceList.Count; i++)
				{
					ProjectLangResourceEntryList pl = LangResourceList[i];
					foreach (ResourceEntry r in pl.Resources)
					{
						l.Add(r);
					}
				}
				return l;
			}

			for (int i = 0; i < LangResourceList.Count; i++)
			{
				ProjectLangResourceEntryList pl = LangResourceList[i];
				if (pl.LanguageCode == lang)
				{
					return pl.Resources;
				}
			}
			return null;
		}

	}
}
