/*
 * Registers the DITA filter on the XML flood converter base, supplying its filter name, display
 * text and a default configuration.
 */
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.DITA
{
	public class DITAConverter : XmlFloodConverterBase
	{
        public override string FloodFilterName
        {
            get { return @"DITA"; }
        }

        /// <summary>
        /// Ignores both file-name arguments and pairs the filter name with the inherited
        /// xmlconfiguration.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new DITAConfiguration(this.FloodFilterName, this.xmlconfiguration);
        }

        public override string ToString()
		{
			return "DITA Filter";
		}
	}
}
