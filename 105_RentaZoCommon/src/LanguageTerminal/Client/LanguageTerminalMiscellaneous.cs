/*
 * Holds the cached currency entries as XML; the XmlAnyElement array keeps unknown elements so a
 * load followed by a save preserves them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Common.LanguageTerminal.Client
{
    [XmlRoot("LanguageTerminalPricingStrategies")]
    public class LanguageTerminalMiscellaneous
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public List<LTCurrency> Currencies;
    }
}
