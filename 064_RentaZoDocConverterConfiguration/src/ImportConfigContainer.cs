using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// A filter configuration as the configuration dialogs hand it back. Written from its callers in the
	/// build (RegexConverterConfigForm); the other members that DocConverterConfigForm, 064's
	/// ImportConfigDynamicContainer and 120's import grid name come with those files.
	/// </summary>
	public class ImportConfigContainer
	{
		public virtual DocumentConverterConfigurationBase Config { get; set; }
	}
}
