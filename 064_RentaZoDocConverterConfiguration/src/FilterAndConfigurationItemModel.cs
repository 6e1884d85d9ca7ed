using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// One filter of the filter and configuration popup with its configurations. FilteredConfigList
	/// holds the configurations that match the popup's search text (all of them while the filter's
	/// own name matches or there is no search). (In no part of the first commit; written from
	/// FilterAndConfigurationItemViewModel.)
	/// </summary>
	public class FilterAndConfigurationItemModel
	{
		private readonly List<ConfigurationItemModel> configList = new List<ConfigurationItemModel>();
		private string searchText = string.Empty;

		public string FilterName { get; set; }

		/// <summary>The configuration the user picked last in this filter (Guid.Empty: none).</summary>
		public Guid SelectedByUSer { get; set; }

		public List<ConfigurationItemModel> FilteredConfigList
		{
			get
			{
				if (string.IsNullOrEmpty(searchText) || (FilterName != null && FilterName.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0))
					return configList.ToList();
				return configList.Where(c => c.MatchesSearch(searchText)).ToList();
			}
		}

		public int FilteredConfigCounter
		{
			get { return FilteredConfigList.Count; }
		}

		public FilterAndConfigurationItemModel(string filterName)
		{
			FilterName = filterName;
		}

		public void AddConfig(ConfigurationItemModel configModel)
		{
			configList.Add(configModel);
		}

		/// <summary>Inserts at the index, or at the end when the index is past it.</summary>
		public void InsertConfig(int idx, ConfigurationItemModel configModel)
		{
			configList.Insert(Math.Max(0, Math.Min(idx, configList.Count)), configModel);
		}

		public void DropCommonConfigsFromList(List<Guid> guidList)
		{
			configList.RemoveAll(c => guidList.Contains(c.ConfigGuid));
		}

		public bool ContainsConfig(Guid configGuid)
		{
			return configList.Any(c => c.ConfigGuid == configGuid);
		}

		public ConfigurationItemModel GetConfig(Guid configGuid)
		{
			return configList.First(c => c.ConfigGuid == configGuid);
		}

		/// <summary>
		/// Sets the search text; true when the filter still shows something (its name or one of its
		/// configurations matches).
		/// </summary>
		public bool MatchesSearch(string sText)
		{
			searchText = sText ?? string.Empty;
			return FilteredConfigList.Count > 0;
		}

		/// <summary>Marks the configuration with this key as the chosen one, and no other.</summary>
		public void InitSelectedConfig(Guid selectedConfigGuid)
		{
			foreach (var config in configList)
				config.IsSelectedConfig = config.ConfigGuid == selectedConfigGuid;
		}

		public List<Guid> GetGuidListOfFilteredConfigs()
		{
			return FilteredConfigList.Select(c => c.ConfigGuid).ToList();
		}
	}
}
