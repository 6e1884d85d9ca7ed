/*
 * Wraps character data, including whitespace-only runs, as a MIF tree node. It can be rebuilt as a
 * DOM text node, streamed to an XmlTextWriter, or cloned.
 */
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// MIF textnode
    /// </summary>
    public class MifText :IMifNode
	{
        public string Name
        { get; set; }
        public string Value
        { get; set; }

        /// <summary>
        /// Set textnode value
        /// </summary>
        /// <param name="value"></param>
        public MifText(string value)
        {
            Name = "RentaZoMifText";
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }

        public XmlNode GetXmlNode(XmlDocument doc)
        {
            // The placeholder Name is only the initial text and is replaced by Value on the next
            // line.
            XmlNode x = doc.CreateTextNode(Name);
            x.Value = Value;
            return x;
        }

        public void WriteToXml(XmlTextWriter dest)
        {
            // WriteString escapes markup characters such as < and &, so the text is written as
            // data rather than markup.
            dest.WriteString(Value);
        }

        public IMifNode Clone()
        {
            MifText txt = new MifText(Value);
            return txt;
        }
    }
}
