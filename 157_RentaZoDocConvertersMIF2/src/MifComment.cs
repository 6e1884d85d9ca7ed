/*
 * Wraps an XML comment as a node of the MIF tree, keeping its text so it can be rebuilt as a DOM
 * comment, streamed to an XmlTextWriter, or cloned.
 */
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// MIF commentnode
    /// </summary>
    public class MifComment : IMifNode
	{
        /// <summary>
        /// Equals the Name assigned in the constructor, so comment nodes can be recognised by
        /// comparing Name against this constant.
        /// </summary>
        public const string MifCommentInternalElementName = "RentaZoMifComment";
        public string Value
        { get; private set; }
        public string Name
        { get; set; }

        /// <summary>
        /// Set commentnode value
        /// </summary>
        /// <param name="value"></param>
        public MifComment(string value)
        {
            Name = "RentaZoMifComment";
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }

        public XmlNode GetXmlNode(XmlDocument doc)
        {
            // CreateComment receives the placeholder name as its text. Overwriting Value
            // afterwards leaves only the stored comment text in the node.
            XmlNode x = doc.CreateComment(Name);
            x.Value = Value;
            return x;
        }

        public void WriteToXml(XmlTextWriter dest)
        {
            dest.WriteComment(Value);
        }

        public IMifNode Clone()
        {
            MifComment com = new MifComment(Value);
            return com;
        }
    }
}
