/*
 * Holds the cached Language Terminal clients and subjects as XML; unknown elements are kept in the
 * XmlAnyElement array so a load followed by a save preserves them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Common.LanguageTerminal.Client
{
    [XmlRoot("LanguageTerminalProjectMetaData")]
    public class LanguageTerminalProjectMetaData
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public List<LTClient> Clients { get; set; }

        public List<LTSubject> Subjects { get; set; }
    }
}
