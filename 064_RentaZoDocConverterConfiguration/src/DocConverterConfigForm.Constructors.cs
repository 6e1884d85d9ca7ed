using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// DocConverterConfigForm's constructors, which no file holds (written from its callers: 064's filter configuration
	/// list, 120's document details and package import pages).
	/// </summary>
	public partial class DocConverterConfigForm
	{
		/// <summary>
		/// Opens a stored (or the shown document's) filter configuration: the filter and the configuration are
		/// preselected; handleEdit saves the changes when the dialog closes with changes.
		/// </summary>
		public DocConverterConfigForm(FilterConfigResourceInfo info, DocumentConverterConfigurationBase config, ResourceEditSaveDelegate handleEdit)
		{
			controlFactory = new Lazy<IDocumentConverterControlFactory>(() => MSDependencyContainer.Instance.ServiceProvider.GetService<IDocumentConverterControlFactory>());
			InitializeAndLocalizeComponent();
			this.handleEdit = handleEdit;
			if (config != null)
			{
				configRepository = new ImportConfigRepository(SelectedServer, (IList<string>)null);
				selectedFilter = config.ConverterName;
				List<ImportConfigContainer> listed;
				// A stored configuration is taken as the repository lists it, so the list shows it selected.
				actualConfig = info != null && info.Guid != Guid.Empty && configRepository.ConfigList.TryGetValue(config.ConverterName, out listed)
					? listed.FirstOrDefault(c => c.ResourceInfo != null && c.ResourceInfo.Guid == info.Guid)
					: null;
				if (actualConfig == null)
				{
					actualConfig = new ImportConfigContainer()
					{
						Config = config,
						Name = info != null ? info.Name : config.ConverterName,
						IsDefault = info != null && info.IsDefault,
						IsCustom = info == null || (info.Guid == Guid.Empty && !info.IsDefault),
						IsRemote = info != null && info.RemoteInfo != null
					};
					if (info != null)
						actualConfig.SetResourceInfo(info);
				}
				else
				{
					actualConfig.Config = config;
				}
			}
			Init();
		}

		/// <summary>
		/// Picks a filter and configuration for import: for the given import options rows (null: none), preselecting
		/// selectedFilter (null: the configuration the repository was made with, else the first filter), from
		/// configRepository (null: the selected server's), offering only the filters of restrictionList (null: all) and
		/// the multilingual filters only with allowMultilingualFilters.
		/// </summary>
		public DocConverterConfigForm(IList<ImportOptionsDisplayRecordBase> displayRecords, string selectedFilter, ImportConfigRepository configRepository, IList<string> restrictionList, bool allowMultilingualFilters)
		{
			controlFactory = new Lazy<IDocumentConverterControlFactory>(() => MSDependencyContainer.Instance.ServiceProvider.GetService<IDocumentConverterControlFactory>());
			InitializeAndLocalizeComponent();
			this.displayRecords = displayRecords;
			this.selectedFilter = selectedFilter;
			this.configRepository = configRepository;
			this.restrictionList = restrictionList;
			this.allowMultilingualFilters = allowMultilingualFilters;
			if (selectedFilter == null && displayRecords == null && configRepository != null && configRepository.InitialConfig != null)
			{
				actualConfig = configRepository.InitialConfig;
				this.selectedFilter = actualConfig.Config.ConverterName;
			}
			Init();
		}
	}
}
