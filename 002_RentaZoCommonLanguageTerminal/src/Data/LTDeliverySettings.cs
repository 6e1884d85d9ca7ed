/*
 * Flags for which outputs are delivered. Because XmlSerializer runs the parameterless constructor,
 * exported translations stay enabled when that element is missing, while the other three default
 * to false.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTDeliverySettings
    {
        public LTDeliverySettings()
        {
            DeliverExportedTranslations = true;
        }

        public bool DeliverBilinguals { get; set; }
        public bool DeliverExportedTranslations { get; set; }
        public bool DeliverReturnPackage { get; set; }
        public bool DeliverSourceDocuments { get; set; }

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
