using System.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// A filter configuration as the configuration dialogs list and hand it back: the configuration with its resource
	/// info and where it came from (default, custom edit, reimport, stored locally or on a server). Written from its
	/// callers (DocConverterConfigForm, ImportConfigRepository, RegexConverterConfigForm, 120's package import pages);
	/// no part holds it. A stored configuration is read from its resource on first access (as ImportConfigWithResourceInfo).
	/// </summary>
	public class ImportConfigContainer
	{
		private static int counter;

		private DocumentConverterConfigurationBase config;
		private ImportConfigWithResourceInfo storedConfig;
		protected FilterConfigResourceInfo resourceinfo_ = new FilterConfigResourceInfo();

		public ImportConfigContainer()
		{
			ID = Interlocked.Increment(ref counter);
		}

		/// <summary>A container for one of ConfigWrapper's entries (the repository's lists).</summary>
		internal ImportConfigContainer(ImportConfigWithResourceInfo stored)
			: this()
		{
			storedConfig = stored;
			Name = stored.Name;
			IsCustom = stored.IsCustom;
			IsDefault = stored.IsDefault;
			IsRemote = stored.IsRemote;
			IsReimportContainer = stored.IsReimport;
			resourceinfo_ = stored.GetResourceInfo() ?? new FilterConfigResourceInfo();
		}

		/// <summary>A container for the configuration a document was imported with before (120's import options grid, reimport).</summary>
		public ImportConfigContainer(DocumentConverterConfigurationBase config, ImportMetaData metaData, ImportTask importTask)
			: this()
		{
			this.config = config;
			Name = metaData != null && metaData.Name != null ? metaData.Name : config?.Name;
			ReimportContainerMetaData = metaData;
			SetAsReimport(importTask);
		}

		/// <summary>The stored import metadata of the configuration a reimported document was imported with.</summary>
		public ImportMetaData ReimportContainerMetaData { get; private set; }

		/// <summary>Which of the reimport's configurations this is (the stored one, the current one, the one chosen).</summary>
		public ReimportContainerPrefix ReimportContainerPrefix { get; set; }

		/// <summary>Marks the container as the reimport configuration of importTask.</summary>
		public void SetAsReimport(ImportTask importTask)
		{
			IsReimportContainer = true;
			RefCount++;
		}

		/// <summary>Same for a clone of one configuration (CloneContainer); a copy (CopyContainer) gets a new one.</summary>
		public int ID { get; protected set; }

		/// <summary>How many import tasks use the configuration (ImportConfigDynamicContainer keeps it on clones).</summary>
		public int RefCount { get; set; }

		public virtual DocumentConverterConfigurationBase Config
		{
			get { return config ?? (config = storedConfig?.Config); }
			set { config = value; }
		}

		public string Name { get; set; }

		public bool IsCustom { get; set; }

		public bool IsDefault { get; set; }

		public bool IsRemote { get; set; }

		public bool IsReimportContainer { get; set; }

		public virtual ResourceInfo ResourceInfo
		{
			get { return resourceinfo_; }
		}

		public void SetResourceInfo(FilterConfigResourceInfo resInfo)
		{
			resourceinfo_ = resInfo;
		}

		/// <summary>The same configuration (same ID) with its own copy of the settings, for editing.</summary>
		public virtual ImportConfigContainer CloneContainer()
		{
			var clone = (ImportConfigContainer)MemberwiseClone();
			clone.config = Config?.Clone();
			clone.storedConfig = null;
			return clone;
		}

		/// <summary>A new configuration (new ID) from this one: its own settings and resource info.</summary>
		public ImportConfigContainer CopyContainer()
		{
			var copy = CloneContainer();
			copy.ID = Interlocked.Increment(ref counter);
			copy.resourceinfo_ = (FilterConfigResourceInfo)(resourceinfo_?.Clone() ?? new FilterConfigResourceInfo());
			return copy;
		}

		/// <summary>Saves the settings over the stored resource (ImportConfigWithResourceInfo.Update).</summary>
		public bool Update()
		{
			return toStored().Update();
		}

		/// <summary>Stores the configuration as a new resource on serverUrl (ImportConfigWithResourceInfo.Save).</summary>
		public bool Save(string serverUrl)
		{
			var stored = toStored();
			bool result = stored.Save(serverUrl);
			IsRemote = stored.IsRemote;
			IsCustom = false;
			return result;
		}

		private ImportConfigWithResourceInfo toStored()
		{
			var stored = new ImportConfigWithResourceInfo { Config = Config, Name = Name, IsRemote = IsRemote };
			stored.SetResourceInfo(resourceinfo_);
			return stored;
		}

		public override string ToString()
		{
			if (IsDefault)
				return Name + " (" + RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ImportConfigWithResourceInfo.ReadOnly") + ")";
			if (IsRemote && resourceinfo_ != null && !string.IsNullOrEmpty(resourceinfo_.Url))
				return Name + " (" + resourceinfo_.Url + ")";
			return Name;
		}
	}
}
