/*
 * Analysis options for a pricing strategy; every value is nullable, so a setting can be absent,
 * which is distinct from false or zero.
 */
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTAnalysisSettings
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public bool? Homogeneity { get; set; }
        public bool? IncludeLockedRows { get; set; }
        public bool? IncludeSpacesInCharacterCounts { get; set; }
        public double? TagCharWeight { get; set; }
        public double? TagWordWeight { get; set; }
    }
}
