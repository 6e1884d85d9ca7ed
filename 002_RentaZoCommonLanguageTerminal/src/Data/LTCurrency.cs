/*
 * A currency name with the time it was last used. Elements this class does not know are preserved
 * through XmlAnyElement.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTCurrency
    {
        public LTCurrency()
        {
        }

        public LTCurrency(string name, DateTime lastUsedTime)
        {
            Name = name;
            LastUsedTime = lastUsedTime;
        }

        public string Name { get; set; }
        public DateTime LastUsedTime { get; set; }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
