/*
 * Holds DITA filter settings, adding nothing to XmlFloodConfigBase; one constructor hands the
 * filter name and XML configuration to the base, the other takes no arguments.
 */
using System;
using System.Xml.Serialization;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.DITA
{
    [Serializable]
    class DITAConfiguration : XmlFloodConfigBase
    {
        public DITAConfiguration(string filterName, XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig)
        {
        }

        public DITAConfiguration()
        {
        }
    }
}
