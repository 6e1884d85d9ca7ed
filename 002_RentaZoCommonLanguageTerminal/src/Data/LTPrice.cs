/*
 * An amount of money in the named currency, held as decimal.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTPrice
    {
        public decimal Amount;
        public string Currency;

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
