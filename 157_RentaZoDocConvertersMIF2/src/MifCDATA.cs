/*
 * Wraps a CDATA section as a node of the MIF tree so it can be turned into a DOM node, streamed
 * through an XmlTextWriter, or cloned. Its fixed Name sets it apart from element nodes, whose Name
 * is the tag.
 */
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// MIF CDATA-node
    /// </summary>
    public class MifCDATA : IMifNode
	{
        public string Value
        { get; private set; }
        public string Name
        { get; set; }

        /// <summary>
        /// Set CDATA-node value
        /// </summary>
        /// <param name="value"></param>
        public MifCDATA(string value)
        {
            Name = "RentaZoMifCDATA";
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }

        public XmlNode GetXmlNode(XmlDocument doc)
        {
            // The Name given to CreateCDataSection only becomes the initial content. The next line
            // replaces it with Value, so the node carries the real text.
            XmlNode x = doc.CreateCDataSection(Name);
            x.Value = Value;
            return x;
        }

        public void WriteToXml(XmlTextWriter dest)
        {
            dest.WriteCData(Value);
        }

        public IMifNode Clone()
        {
            MifCDATA cdata = new MifCDATA(Value);
            return cdata;
        }
    }
}
