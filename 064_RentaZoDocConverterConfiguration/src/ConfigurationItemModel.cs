using System;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// One configuration in a filter's list of the filter and configuration popup: its key in the
	/// ConfigInfoCollection, the config itself, whether it is the chosen one and whether the
	/// keyboard highlight is on it. (In no part of the first commit; written from
	/// FilterAndConfigurationItemViewModel.)
	/// </summary>
	public class ConfigurationItemModel
	{
		public Guid ConfigGuid { get; private set; }

		public ImportConfigWithResourceInfo Config { get; private set; }

		public bool IsSelectedConfig { get; set; }

		public bool IsKeyPadSelected { get; private set; }

		public string Name
		{
			get { return Config == null ? string.Empty : Config.ToString(); }
		}

		public ConfigurationItemModel(Guid configGuid, ImportConfigWithResourceInfo config)
		{
			ConfigGuid = configGuid;
			Config = config;
		}

		public void KeyPadSelect()
		{
			IsKeyPadSelected = true;
		}

		public void KeyPadDeselect()
		{
			IsKeyPadSelected = false;
		}

		/// <summary>Case-insensitive match of the text in the config's shown name.</summary>
		public bool MatchesSearch(string sText)
		{
			return string.IsNullOrEmpty(sText) || Name.IndexOf(sText, StringComparison.CurrentCultureIgnoreCase) >= 0;
		}
	}
}
