/*
 * An amount of money as a decimal, with its currency as a string.
 */
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTPrice
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        public decimal Amount;
        public string Currency;
    }
}
