/*
 * Plugs a filter into the XML flood converter base: the converter supplies a fixed filter name and
 * wraps it, with the inherited XML configuration, in its own serializable config type.
 */
using System;

using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework;

namespace RentaZo.DocConverters.Excel2003Xml
{
    [Serializable]
    class Excel2003XmlConfig : XmlFloodConfigBase
    {
        public Excel2003XmlConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig): base (filterName, xmlconfig)
        {
        }
        public Excel2003XmlConfig()
        {
        }
    }

    public class Excel2003XmlConverter : XmlFloodConverterBase
    {

        public override string FloodFilterName
        {
            get { return "Excel2003"; }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // Both file-name arguments are ignored, so each call returns a fresh config built only
            // from the filter name and the inherited XML configuration.
            return new Excel2003XmlConfig(this.FloodFilterName, this.xmlconfiguration);
        }

        public override String ToString()
        {
            return "Excel2003Xml Filter";
        }
    }
}
