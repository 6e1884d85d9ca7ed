/*
 * Sets the AGT formality, serialized in XML as "0", "1" or "2".
 */
using System.Xml.Serialization;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public enum AGTFormalityParameter
    {
        [XmlEnum("0")] Default,

        [XmlEnum("1")] Formal,

        [XmlEnum("2")] Informal
    }
}
