using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The configurations the import configuration dialog offers: those of the ConfigWrapper
	/// (default, local, pinned, server and custom ones) and, on top of them, the dialog's own
	/// entries that no repository holds (the bilingual and other extra options of the documents and
	/// the configurations that reimported documents were imported with), each under its own key.
	/// (In no part of the first commit; written from its callers.)
	/// </summary>
	public class ConfigInfoCollection
	{
		/// <summary>Marks a reimported document's configuration in its shown name.</summary>
		public enum ReimportSuffix
		{
			Stored,
			Changed,
			Old
		}

		private ConfigWrapper configWrapper;

		// ordering is important, so no sorted dictionary here either
		private readonly Dictionary<Guid, ImportConfigWithResourceInfo> extraConfigList = new Dictionary<Guid, ImportConfigWithResourceInfo>();

		public ConfigInfoCollection(ConfigWrapper configWrapper)
		{
			this.configWrapper = configWrapper;
		}

		public ConfigWrapper GetConfigWrapper()
		{
			return configWrapper;
		}

		public void SetConfigWrapper(ConfigWrapper configWrapper)
		{
			this.configWrapper = configWrapper;
		}

		public static string ReimportSuffixToString(ReimportSuffix reimportSuffix)
		{
			return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigInfoCollection.ReimportSuffix." + reimportSuffix.ToString());
		}

		/// <summary>
		/// Adds the dialog's own entries (extra options, reimport configurations); a key that is
		/// listed already keeps its entry, so the common options of several documents are listed once.
		/// </summary>
		public void AddExtraConfigs(Dictionary<Guid, ImportConfigWithResourceInfo> extraConfigs)
		{
			lock (extraConfigList)
			{
				foreach (var extraConfig in extraConfigs)
				{
					if (!extraConfigList.ContainsKey(extraConfig.Key))
						extraConfigList.Add(extraConfig.Key, extraConfig.Value);
				}
			}
		}

		public bool IsExtraConfig(Guid guid)
		{
			lock (extraConfigList)
			{
				return extraConfigList.ContainsKey(guid);
			}
		}

		/// <summary>The dialog's own entries first, then the wrapper's (which throws for an unknown key).</summary>
		public ImportConfigWithResourceInfo GetConfigByGuid(Guid guid)
		{
			lock (extraConfigList)
			{
				if (extraConfigList.TryGetValue(guid, out var extraConfig))
					return extraConfig;
			}
			return configWrapper.GetConfigByGuid(guid);
		}

		/// <summary>The configurations of a converter (by the converter's FilterName), sorted as the wrapper sorts them.</summary>
		public List<ImportConfigWithResourceInfo> GetConfigListForFilter(string filterName)
		{
			return configWrapper.GetSortedConfigListForFilter(filterName);
		}

		/// <summary>
		/// The wrapper's keys by filter display name, with the given entries of the dialog's own
		/// (only those, since each document has its own extra options) after them under their filter names.
		/// </summary>
		public Dictionary<string, List<Guid>> GetSortedConfigGuidsGroupedByFilterNames(IEnumerable<Guid> ownExtraConfigs)
		{
			var groupedList = configWrapper.GetSortedConfigGuidsGroupedByFilterNames();
			foreach (Guid guid in ownExtraConfigs)
			{
				var config = GetConfigByGuid(guid);
				if (!groupedList.TryGetValue(config.FilterName, out var guidList))
				{
					guidList = new List<Guid>();
					groupedList.Add(config.FilterName, guidList);
				}
				if (!guidList.Contains(guid))
					guidList.Add(guid);
			}
			return groupedList;
		}

		public ConfigurationItemModel GetConfigurationItemModelForCollection(Guid guid, ImportConfigWithResourceInfo importConfig)
		{
			return new ConfigurationItemModel(guid, importConfig);
		}

		/// <summary>
		/// The key under which the task's current configuration is listed: the stored resource it
		/// came from, the filter's default, or else (a configuration made by the examination or
		/// kept from an earlier run) a custom entry registered for it. Guid.Empty when the task has
		/// no configuration.
		/// </summary>
		public Guid FindOrRegisterConfig(DocConverterFramework.Sdk.DocumentConverterConfigurationBase config, DocConverterFramework.Sdk.ImportMetaData metaData, string documentName)
		{
			if (config == null)
				return Guid.Empty;
			if (metaData != null && metaData.Type == DocConverterFramework.Sdk.MetaDataType.Default)
			{
				Guid defaultGuid = configWrapper.GetDefaultConfigGuidForFilter(config.ConverterName);
				if (defaultGuid != Guid.Empty)
					return defaultGuid;
			}
			if (metaData != null && metaData.Guid != Guid.Empty)
			{
				var stored = configWrapper.GetConfigByResourceGuid(metaData.Guid);
				if (stored.Value != null)
					return stored.Key;
			}
			string customName = metaData != null && !string.IsNullOrEmpty(metaData.Name) ? metaData.Name : documentName;
			Guid customGuid = configWrapper.GetCustomConfigByName(customName);
			if (customGuid == Guid.Empty)
			{
				configWrapper.RegisterConfig(new ImportConfigWithResourceInfo(config, customName, config.ConverterName) { IsCustom = true }, false);
				customGuid = configWrapper.GetCustomConfigByName(customName);
			}
			return customGuid;
		}
	}
}
