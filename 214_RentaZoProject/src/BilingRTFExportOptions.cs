using System.Xml;
using System;

namespace RentaZo.Project
{
    [Serializable]
    public class BilingRTFExportOptions
    {
        /// <summary>
        /// Collects unknown XML elements on deserialization so newer settings survive a load and
        /// save round trip.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// The segment context should not be exported
        /// </summary>
        public bool SuppressContext;

        public bool SegmentedContextEmptyTranslation;

        public bool SimpleFormatting;
    }
}
