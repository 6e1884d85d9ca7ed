/*
 * Adds an Excel 2003 XML converter on top of XmlFloodConverterBase, giving the "Excel2003" filter
 * name, a file-type description and a default configuration built from them.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using System.Xml.Serialization;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.Excel2003Xml
{
    public class Excel2003XmlConverter : XmlFloodConverterBase
    {
		public const string ExtensionDescriptionConst = "Excel 2003 XML files (*.xml)";
		public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

		public override string FloodFilterName => "Excel2003";

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			// Each call builds a new config that pairs FloodFilterName with the inherited
			// xmlconfiguration field.
			return new Excel2003XmlConfig(FloodFilterName, this.xmlconfiguration);
		}

		public override string ToString()
		{
			return "Excel2003Xml Filter";
		}
	}
}
