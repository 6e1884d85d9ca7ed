/*
 * Pairs a document converter configuration with the resource record that stores it. The
 * configuration is loaded lazily from the client resource manager under the FilterConfigs category
 * when it is first needed. An instance can be built from a config already in memory, from a stored
 * resource record, or from a config plus reimport metadata. Its flags drive the suffix shown by
 * ToString and the kind of metadata returned by GetConfigAndMetaData. Update writes changes back
 * to an existing resource, while Save creates the resource on a given server and stores the config
 * with that server's timestamp, with each access bracketed by OpenResource and CloseResource.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterConfiguration
{
	public class ImportConfigWithResourceInfo
	{
		private DocumentConverterConfigurationBase config_;

		protected FilterConfigResourceInfo resourceinfo_;

		public DocumentConverterConfigurationBase Config
		{
			get
			{
				// A missing remote resource leaves the config null and is retried on the next
				// read; any other exception propagates.
				if (config_ == null)
				{
					try
					{
						config_ = getConfigFromResouceInfo();
					}
					catch (RemoteResourceMissingException)
					{
					}
				}
				return config_;
			}
			set
			{
				config_ = value;
			}
		}

		public string Name
		{
			get;
			set;
		}

		public string FilterName
		{
			get;
			set;
		}

		public string ConverterName
		{
			get;
			set;
		}

		public bool IsCustom
		{
			get;
			set;
		}

		public bool IsRemote
		{
			get;
			set;
		}

		public bool IsPinned
		{
			get;
			set;
		}

		public bool IsDefault
		{
			get;
			set;
		}

		public bool IsBinary
		{
			get;
			set;
		}

		public bool IsBilingual
		{
			get;
			set;
		}

		public bool IsMultilingual
		{
			get
			{
				// False when no config can be loaded.
				if (Config != null)
				{
					return Config.IsMultilingual;
				}
				return false;
			}
		}

		public ImportMetaData ReimportMetaData
		{
			get;
			set;
		}

		public ConfigInfoCollection.ReimportSuffix ReimportSuffix
		{
			get;
			set;
		}

		public bool IsReimport
		{
			get;
			set;
		}

		public ImportConfigWithResourceInfo()
		{
			// Starts with an empty record; only SetResourceInfo can later make it null, which
			// IsResourceInfoGuidMatch allows for.
			resourceinfo_ = new FilterConfigResourceInfo();
			IsCustom = false;
			IsRemote = false;
			IsPinned = false;
			IsDefault = false;
			IsBinary = false;
			IsBilingual = false;
		}

		public ImportConfigWithResourceInfo(DocumentConverterConfigurationBase config, string name, string filterName)
			: this()
		{
			config_ = config;
			Name = name;
			// ConverterName keeps the raw converter identifier, while FilterName is the name
			// looked up for it in the wrapper's cached list.
			ConverterName = filterName;
			FilterName = ConfigWrapper.GetFilterNameFromCachedList(filterName);
		}

		public ImportConfigWithResourceInfo(FilterConfigResourceInfo resourceInfo)
			: this()
		{
			resourceinfo_ = resourceInfo;
			// A record with remote info marks the entry remote, which GetSuffix uses to pick the
			// pinned label or the URL.
			IsRemote = resourceInfo.RemoteInfo != null;
			Name = resourceInfo.Name;
			ConverterName = resourceInfo.FilterName;
			FilterName = ConfigWrapper.GetFilterNameFromCachedList(resourceInfo.FilterName);
		}

		public ImportConfigWithResourceInfo(DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
			: this()
		{
			config_ = config;
			// Default-type metadata gets the localized default name instead of the metadata's own
			// name.
			if (importMetaData.Type == MetaDataType.Default)
			{
				Name = RentaZoResourceManager.Instance.GetString("ImportConfigRepository.Default");
			}
			else
			{
				Name = importMetaData.Name;
			}
			ConverterName = config_.ConverterName;
			FilterName = ConfigWrapper.GetFilterNameFromCachedList(config_.ConverterName);
			ReimportMetaData = importMetaData;
			IsReimport = true;
		}

		public void SetResourceInfo(FilterConfigResourceInfo resInfo)
		{
			resourceinfo_ = resInfo;
		}

		public FilterConfigResourceInfo GetResourceInfo()
		{
			return resourceinfo_;
		}

		private DocumentConverterConfigurationBase getConfigFromResouceInfo()
		{
			DocumentConverterConfigurationBase result = null;
			// Opened before the try, so if opening throws there is nothing to close.
			ClientResourceManager.Instance.OpenResource(resourceinfo_.Url, "FilterConfigs", resourceinfo_.Guid);
			try
			{
				if (resourceinfo_.RemoteInfo != null)
				{
					// Remote records are first brought up to date through a synchronous update
					// call before the data is read.
					RemoteResourceUpdater.UpdateResourcesSync(new ResourceRef[1]
					{
						new ResourceRef(resourceinfo_)
					}, "FilterConfigs", true, true);
				}
				// The stored data is cast to the config base type; data of another type throws
				// InvalidCastException.
				result = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resourceinfo_.Url, "FilterConfigs", resourceinfo_.Guid).Data;
				return result;
			}
			finally
			{
				ClientResourceManager.Instance.CloseResource(resourceinfo_.Url, resourceinfo_.Guid);
			}
		}

		public bool IsResourceInfoGuidMatch(Guid match)
		{
			if (resourceinfo_ == null)
			{
				return false;
			}
			return resourceinfo_.Guid == match;
		}

		public override string ToString()
		{
			string text = Name;
			// E.g. a pinned remote entry named Word reads as Word followed by the pinned label in
			// parentheses; a local custom entry has no suffix and shows just its name.
			if (GetSuffix() != null)
			{
				text = text + " (" + GetSuffix() + ")";
			}
			return text;
		}

		public string GetSuffix()
		{
			// Order matters: reimport wins, then entries neither default nor remote get no suffix,
			// then the default read-only label, then pinned, and last the remote URL.
			if (IsReimport)
			{
				return ConfigInfoCollection.ReimportSuffixToString(ReimportSuffix);
			}
			if (!IsDefault && !IsRemote)
			{
				return null;
			}
			if (IsDefault)
			{
				return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ImportConfigWithResourceInfo.ReadOnly");
			}
			if (IsPinned)
			{
				return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ImportConfigWithResourceInfo.Pinned");
			}
			return resourceinfo_.Url;
		}

		public KeyValuePair<DocumentConverterConfigurationBase, ImportMetaData> GetConfigAndMetaData()
		{
			// Unlike the Config getter, this load has no catch, so a missing remote resource
			// throws here.
			if (Config == null)
			{
				config_ = getConfigFromResouceInfo();
			}
			// Each branch returns a clone, so the caller can change the config without altering
			// the one held here.
			if (IsCustom || IsDefault)
			{
				return new KeyValuePair<DocumentConverterConfigurationBase, ImportMetaData>(Config.Clone(), new ImportMetaData(IsDefault ? MetaDataType.Default : MetaDataType.Custom, (string)null));
			}
			if (ReimportMetaData != null && IsReimport)
			{
				return new KeyValuePair<DocumentConverterConfigurationBase, ImportMetaData>(Config.Clone(), ReimportMetaData);
			}
			// Stored configs carry metadata built from their resource GUID, name, description and
			// URL.
			return new KeyValuePair<DocumentConverterConfigurationBase, ImportMetaData>(Config.Clone(), new ImportMetaData(resourceinfo_.Guid, Name, resourceinfo_.Description, resourceinfo_.Url));
		}

		public virtual ImportConfigWithResourceInfo Clone()
		{
			// Only a default entry gets its own config copy and a new empty record; other clones
			// share both with the source. IsBinary, IsBilingual and the reimport fields keep
			// constructor values in the clone.
			ImportConfigWithResourceInfo obj = new ImportConfigWithResourceInfo
			{
				config_ = (IsDefault ? config_.Clone() : config_),
				Name = Name,
				ConverterName = ConverterName,
				FilterName = FilterName,
				IsCustom = IsCustom,
				IsRemote = IsRemote,
				IsPinned = IsPinned,
				IsDefault = IsDefault,
				resourceinfo_ = (IsDefault ? new FilterConfigResourceInfo() : resourceinfo_)
			};
			return obj;
		}

		public bool Update()
		{
			bool flag = false;
			try
			{
				ClientResourceManager.Instance.OpenResource(resourceinfo_.Url, "FilterConfigs", resourceinfo_.Guid);
				// The flag records a successful open, so the finally block closes only a resource
				// that was actually opened.
				flag = true;
				ClientResourceManager.Instance.UpdateResourceProperties("FilterConfigs", resourceinfo_);
				ClientResourceManager.Instance.SaveData(resourceinfo_.Url, "FilterConfigs", resourceinfo_.Guid, Config);
				ResourceInfo resourceInfo = ClientResourceManager.Instance.GetResourceInfo(resourceinfo_.Url, "FilterConfigs", resourceinfo_.Guid, true);
				// Copies the stored timestamp back so the in-memory record matches what was just
				// saved.
				resourceinfo_.TimeStamp = resourceInfo.TimeStamp;
				return true;
			}
			finally
			{
				if (flag)
				{
					ClientResourceManager.Instance.CloseResource(resourceinfo_.Url, resourceinfo_.Guid);
				}
			}
		}

		public bool Save(string serverUrl)
		{
			// Chained and regex converter configs need a server of at least version 5.0.0; an
			// older non-null server aborts with FilterConfigSavingException before anything is
			// created.
			if (resourceinfo_.FilterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" || resourceinfo_.FilterName == "RentaZo.DocConverters.RegexTagger.RegexConverter")
			{
				if (serverUrl != null && !RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(5, 0, 0, serverUrl))
				{
					string caption = RentaZoResourceManager.Instance.GetString("RegexTaggerChainedConverter.LegacyServer.Caption");
					string text = RentaZoResourceManager.Instance.GetString("RegexTaggerChainedConverter.LegacyServer.Text");
					throw new FilterConfigSavingException(text, caption);
				}
			}
			ClientResourceManager.Instance.CreateResource(serverUrl, "FilterConfigs", resourceinfo_);
			bool flag = false;
			try
			{
				// For any server other than the local computer, the new resource's properties and
				// data are fetched first and the entry becomes remote; the local computer URL
				// makes it local.
				if (!Defines.IsMyComputerUrl(serverUrl))
				{
					ClientResourceManager.Instance.GetLatestProps(serverUrl, "FilterConfigs", new List<Guid>
					{
						resourceinfo_.Guid
					});
					ClientResourceManager.Instance.GetLatestSync(serverUrl, "FilterConfigs", resourceinfo_.Guid, false, true);
					IsRemote = true;
				}
				else
				{
					IsRemote = false;
				}
				ClientResourceManager.Instance.OpenResource(serverUrl, "FilterConfigs", resourceinfo_.Guid);
				flag = true;
				IDataWithTimestamp data = ClientResourceManager.Instance.GetData(serverUrl, "FilterConfigs", resourceinfo_.Guid);
				DocumentConverterConfigurationBase documentConverterConfigurationBase = Config;
				// The timestamp comes from the stored data and is set on the config object held
				// here, which is changed in place before saving.
				documentConverterConfigurationBase.Timestamp = data.Timestamp;
				ClientResourceManager.Instance.SaveData(serverUrl, "FilterConfigs", resourceinfo_.Guid, documentConverterConfigurationBase);
			}
			finally
			{
				if (flag)
				{
					ClientResourceManager.Instance.CloseResource(serverUrl, resourceinfo_.Guid);
				}
			}
			// After a successful save the entry is no longer custom or pinned.
			IsCustom = false;
			IsPinned = false;
			return true;
		}
	}
}
