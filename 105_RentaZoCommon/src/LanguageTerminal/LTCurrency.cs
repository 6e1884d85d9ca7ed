/*
 * A cached currency, keyed by its code name, with a last-used time; UpdateCurrencies gives newly
 * added currencies DateTime.MinValue.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTCurrency
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public LTCurrency() { }

        public LTCurrency(string name, DateTime lastUsedTime)
        {
            Name = name;
            LastUsedTime = lastUsedTime;
        }

        public string Name { get; set; }

        public DateTime LastUsedTime { get; set; }
    }
}
