/*
 * Plugs DITA into the XML flood converter base by supplying its filter name, file-type description
 * and display name, and by building a DITAConfiguration as the default settings.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.DITA
{
    public class DITAConverter : XmlFloodConverterBase
    {
        public DITAConverter()
            : base()
        {
        }
        public override string FloodFilterName
        {
            get
            {
                return "DITA";
            }
        }

        /// <summary>
        /// Description shown for the file types this converter accepts; ExtensionDescriptionRaw
        /// returns it unchanged.
        /// </summary>
        public const string ExtensionDescriptionConst = "DITA documents (*.dita, *.xml, *.ditamap, *.bookmap)";

        public override string ExtensionDescriptionRaw
        {
            get
            {
                return ExtensionDescriptionConst;
            }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // Both file name arguments are ignored, so every call gets the filter name "DITA" and
            // the inherited xmlconfiguration.
            return new DITAConfiguration(this.FloodFilterName, this.xmlconfiguration);
        }

        public override String ToString()
        {
            return "DITA Filter";
        }
    }
}
