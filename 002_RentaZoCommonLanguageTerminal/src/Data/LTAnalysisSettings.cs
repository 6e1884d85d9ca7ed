/*
 * Analysis options carried with a pricing strategy. Every value is nullable, so any of them can be
 * left without a value, and unknown XML elements are kept in __forwardCompatibleElements.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTAnalysisSettings
    {
        public LTAnalysisSettings()
        {
        }

        public bool? Homogeneity { get; set; }
        public bool? IncludeLockedRows { get; set; }
        public bool? IncludeSpacesInCharacterCounts { get; set; }
        public double? TagCharWeight { get; set; }
        public double? TagWordWeight { get; set; }

        /// <summary>
        /// XmlAnyElement collects elements this class does not map when deserializing and writes
        /// them back when serializing.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
