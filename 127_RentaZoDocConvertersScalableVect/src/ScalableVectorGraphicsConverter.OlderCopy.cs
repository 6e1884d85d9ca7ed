/*
 * Defines an SVG filter on the XML flood converter base, whose default configuration is built from
 * the filter name and the inherited XML configuration.
 */
using System;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverterFramework;

namespace RentaZo.DocConverters.ScalableVectorGraphics
{
    /// <summary>
    /// Marked serializable so configuration objects can be persisted with the standard serializer.
    /// </summary>
    [Serializable()]
    class ScalableVectorGraphicsConfig : XmlFloodConfigBase
    {
        public ScalableVectorGraphicsConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig)
            : base(filterName, xmlconfig)
        {
        }

        public ScalableVectorGraphicsConfig()
            : base()
        {
        }
    }

    public class ScalableVectorGraphicsConverter : XmlFloodConverterBase
    {
        public override string FloodFilterName
        {
            get
            {
                // This name is also passed into each default configuration.
                return "SVG";
            }
        }

        /// <summary>
        /// Both file-name parameters are ignored, and every call returns a new configuration
        /// object.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new ScalableVectorGraphicsConfig(this.FloodFilterName, this.xmlconfiguration);
        }

        public override string ToString()
        {
            return "ScalableVectorGraphics Filter";
        }
    }
}
