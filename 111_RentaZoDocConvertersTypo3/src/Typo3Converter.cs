/*
 * Plugs Typo3 pages into the shared XML flood converter, supplying a description, the "Typo3"
 * filter name and a default Type3Config built from that name.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.Typo3
{
	class Typo3Converter : XmlFloodConverterBase
	{
		public const string ExtensionDescriptionConst = "Typo3 pages (*.xml)";
		public override string ExtensionDescriptionRaw
		{
			get { return ExtensionDescriptionConst;  }
		}

		public override string FloodFilterName
		{
			get { return "Typo3"; }
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			// The file-name arguments are ignored, and each call returns a new configuration built
			// from the inherited XML configuration.
			return new Type3Config(FloodFilterName, this.xmlconfiguration);
		}

		public override string ToString()
		{
			return "Typo3 Filter";
		}
	}
}
