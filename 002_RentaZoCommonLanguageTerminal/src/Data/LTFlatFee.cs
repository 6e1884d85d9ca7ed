/*
 * A flat price attached to a named task, exposed as public fields.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTFlatFee
    {
        public LTPrice Price;
        public string TaskName;

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
