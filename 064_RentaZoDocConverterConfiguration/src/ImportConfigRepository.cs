using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The filters and filter configurations a configuration dialog offers, per filter (the converter's FilterName):
	/// each filter's default, the local and server configurations (loaded by ConfigWrapper; server configurations that
	/// arrive later raise ConfigListChangedForFilter) and the configurations registered by the dialog. Written from its
	/// callers (DocConverterConfigForm, IFilterConfigForm, 120's package import pages); no part holds it.
	/// </summary>
	public class ImportConfigRepository
	{
		private readonly object listLock = new object();
		private readonly ConfigWrapper configWrapper;
		private readonly HashSet<Guid> listedEntries = new HashSet<Guid>();

		/// <summary>Raised (possibly on another thread) with the filter whose list got new configurations.</summary>
		public event Action<string> ConfigListChangedForFilter;

		/// <summary>The filters offered, by display name (only those of the restriction list when one is given).</summary>
		public SortedDictionary<string, IDocumentConverter> DocConverters { get; private set; }

		/// <summary>The configurations of each filter, by the converter's FilterName.</summary>
		public Dictionary<string, List<ImportConfigContainer>> ConfigList { get; private set; }

		/// <summary>The configuration the caller has in use (the (serverUrl, config) form), preselected by the dialog.</summary>
		public ImportConfigContainer InitialConfig { get; private set; }

		public ImportConfigRepository(string serverUrl, IList<string> restrictionList)
		{
			configWrapper = new ConfigWrapper(serverUrl);
			DocConverters = new SortedDictionary<string, IDocumentConverter>();
			foreach (var pair in configWrapper.DocConverters)
			{
				if (restrictionList == null || restrictionList.Count == 0 || restrictionList.Contains(pair.Value.FilterName))
					DocConverters.Add(pair.Key, pair.Value);
			}
			ConfigList = new Dictionary<string, List<ImportConfigContainer>>();
			configWrapper.ConfigRegistered += configWrapper_ConfigRegistered;
			lock (listLock)
			{
				foreach (var guids in configWrapper.GetSortedConfigGuidsGroupedByFilterNames().Values)
					addEntries(guids);
			}
		}

		public ImportConfigRepository(string serverUrl, DocumentConverterConfigurationBase config)
			: this(serverUrl, (IList<string>)null)
		{
			if (config != null)
			{
				InitialConfig = new ImportConfigContainer()
				{
					Config = config,
					IsCustom = true,
					IsDefault = false,
					IsRemote = false,
					Name = RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration")
				};
			}
		}

		public void Lock()
		{
			Monitor.Enter(listLock);
		}

		public void UnLock()
		{
			Monitor.Exit(listLock);
		}

		/// <summary>Lists config under filterName; returns the container's ID (120's import options grid keeps it).</summary>
		public int RegisterConfig(string filterName, ImportConfigContainer config)
		{
			lock (listLock)
			{
				List<ImportConfigContainer> list;
				if (!ConfigList.TryGetValue(filterName, out list))
					ConfigList.Add(filterName, list = new List<ImportConfigContainer>());
				if (!list.Contains(config))
					list.Add(config);
			}
			return config.ID;
		}

		/// <summary>The listed configuration of filterName stored under guid, or null.</summary>
		public ImportConfigContainer GetConfigContainer(string filterName, Guid guid)
		{
			lock (listLock)
			{
				List<ImportConfigContainer> list;
				if (!ConfigList.TryGetValue(filterName, out list))
					return null;
				return list.FirstOrDefault(c => c.ResourceInfo != null && c.ResourceInfo.Guid == guid);
			}
		}

		/// <summary>The ID of the listed configuration of filterName stored under guid (on url for a server's one), or -1.</summary>
		public int GetConfigContainerId(string filterName, Guid guid, string url)
		{
			lock (listLock)
			{
				List<ImportConfigContainer> list;
				if (!ConfigList.TryGetValue(filterName, out list))
					return -1;
				var found = list.FirstOrDefault(c => c.ResourceInfo != null && c.ResourceInfo.Guid == guid
					&& (string.IsNullOrEmpty(url) || !c.IsRemote || string.Equals(c.ResourceInfo.Url, url, StringComparison.OrdinalIgnoreCase)));
				return found != null ? found.ID : -1;
			}
		}

		/// <summary>Puts the saved configuration in place of the listed one with the same resource and returns the listed instance.</summary>
		public ImportConfigContainer ReplaceConfig(ImportConfigContainer config)
		{
			lock (listLock)
			{
				string filterName = config.Config.ConverterName;
				List<ImportConfigContainer> list;
				if (!ConfigList.TryGetValue(filterName, out list))
					ConfigList.Add(filterName, list = new List<ImportConfigContainer>());
				Guid guid = config.ResourceInfo == null ? Guid.Empty : config.ResourceInfo.Guid;
				int index = guid == Guid.Empty ? -1 : list.FindIndex(c => c.ResourceInfo != null && c.ResourceInfo.Guid == guid);
				if (index >= 0)
					list[index] = config;
				else
					list.Add(config);
				return config;
			}
		}

		private void configWrapper_ConfigRegistered(object sender, ConfigRegisteredEventArgs e)
		{
			List<string> changed;
			lock (listLock)
			{
				changed = addEntries(e.GuidList);
			}
			foreach (string filterName in changed)
				ConfigListChangedForFilter?.Invoke(filterName);
		}

		private List<string> addEntries(IEnumerable<Guid> guids)
		{
			var changed = new List<string>();
			foreach (Guid guid in guids)
			{
				if (!listedEntries.Add(guid))
					continue;
				var entry = configWrapper.GetConfigByGuid(guid);
				if (entry == null || entry.ConverterName == null)
					continue;
				RegisterConfig(entry.ConverterName, new ImportConfigContainer(entry));
				if (!changed.Contains(entry.ConverterName))
					changed.Add(entry.ConverterName);
			}
			return changed;
		}
	}
}
