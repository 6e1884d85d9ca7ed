/*
 * Configuration for the RESX flood filter, adding nothing to XmlFloodConfigBase beyond
 * constructors that either forward a filter name and XML settings or take base defaults.
 */
using System;
using RentaZo.DocConverters.XmlFloodBase;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.RESXFlood {
    [Serializable()]
    public class RESXConfig : XmlFloodConfigBase {
        public RESXConfig(string filterName, XmlFilterConfiguration_v2 xmlconfig)
            : base(filterName, xmlconfig) { }
        public RESXConfig() { }

    }
}
