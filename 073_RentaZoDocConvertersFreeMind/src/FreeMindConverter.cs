/*
 * Describes FreeMind mindmaps as an XML flood filter with a fixed description and the filter name
 * "FreeMind", and builds its default configuration from that name and the inherited
 * xmlconfiguration.
 */
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.FreeMind
{
	internal class FreeMindConverter : XmlFloodConverterBase
	{
		public override string ExtensionDescriptionRaw
		{
			get { return ExtensionDescriptionConst; }
		}

		public const string ExtensionDescriptionConst = "FreeMind mindmaps (*.mm)";
		
		public override string FloodFilterName
		{
			get { return "FreeMind"; }
		}

		public override RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			// Both file-name arguments are ignored, and each call returns a new config object.
			return new FreeMindConfig(FloodFilterName, xmlconfiguration);
		}

		public override string ToString()
		{
			return "FreeMind Filter";
		}
	}
}
