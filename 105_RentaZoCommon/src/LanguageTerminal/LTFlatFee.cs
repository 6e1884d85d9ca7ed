/*
 * A fixed price attached to a named task, serialized as XML.
 */
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTFlatFee
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public LTPrice Price;
        public string TaskName;
    }
}
