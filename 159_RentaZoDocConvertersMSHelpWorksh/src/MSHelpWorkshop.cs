/*
 * Plugs MS Help Workshop contents and index files into the XML flood converter base, supplying a
 * display description, a filter name and a matching configuration type. The converter builds its
 * default configuration by pairing its own filter name with the base class's XML configuration.
 */
using System;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.MSHelpWorkshop
{
    [Serializable]
    internal class MSHelpWorkshopConfig : XmlFloodConfigBase
    {
        public MSHelpWorkshopConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig) { }

     
        public MSHelpWorkshopConfig() { }


    }



    public class MSHelpWorkshopConverter : XmlFloodConverterBase
    {


        public const string ExtensionDescriptionConst = "MS Help Workshop files (*.hhc, *.hhk)";

        public override string ExtensionDescriptionRaw
        {
            get
            {
                return ExtensionDescriptionConst;
            }
        }

        public override string FloodFilterName
        {
            // This name is passed into every default configuration this converter creates.
            get { return "HHC_HHK"; }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {

            // A new configuration is built on each call, and both file name arguments are ignored.
            return new MSHelpWorkshopConfig(this.FloodFilterName, base.xmlconfiguration);
        }

        public override string ToString()
        {
            return "MSHelpWorkshop Filter";
        }


    }
    
  


}
