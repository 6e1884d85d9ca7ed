/*
 * Defines what every node supports: its full XML value, writing to an XmlTextWriter, cloning, and
 * ReorderUFandInterpretedFormatingTags.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace RentaZo.DocConverters.IDML
{
    interface IIdmlNode
    {
        string GetFullXmlValue { get; }

        void WriteToXml(XmlTextWriter dest);

        IIdmlNode Clone();

        IEnumerable<IIdmlNode> ReorderUFandInterpretedFormatingTags();
    }
}
