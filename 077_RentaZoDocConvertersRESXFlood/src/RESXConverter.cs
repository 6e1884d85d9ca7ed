/*
 * Presents RESX files as a flood converter: it supplies a display description and the filter name,
 * and builds default settings from them.
 */
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.RESXFlood
{
	public class RESXConverter : XmlFloodConverterBase
	{
		public const string ExtensionDescriptionConst = "ResX Files (*.resx)";

		public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }
		public override string FloodFilterName { get { return "RESX"; } }
		public override DocumentConverterConfigurationBase GetDefaultConfiguration( string primaryFileName = null, string[] additionalFileNames = null )
		{
			// Ignores both file-name arguments; the result pairs the "RESX" filter name with the
			// inherited xmlconfiguration field.
			return new RESXConfig( FloodFilterName, xmlconfiguration );
		}
		public override string ToString() { return "RESXFlood Filter"; }
	}
}
