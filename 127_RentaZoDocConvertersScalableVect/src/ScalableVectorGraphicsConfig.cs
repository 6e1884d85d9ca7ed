/*
 * Configuration type the SVG converter returns as its default; it adds no members and passes
 * construction straight to XmlFloodConfigBase.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;
using System;

namespace RentaZo.DocConverters.ScalableVectorGraphics
{
    [Serializable]
    class ScalableVectorGraphicsConfig : XmlFloodConfigBase
    {
        /// <summary>
        /// The converter calls this with its flood filter name "SVG".
        /// </summary>
        public ScalableVectorGraphicsConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig)
        {

        }

        public ScalableVectorGraphicsConfig()
        {

        }
    }
}
