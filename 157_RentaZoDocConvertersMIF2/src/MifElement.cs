/*
 * Models one XML element of a MIF document as a mutable tree of attributes and child nodes.
 * ReadElement builds the tree recursively from an XmlReader. On the way it can inject font-style
 * attributes from a FontFormat and hand each finished child to a delegate that updates that
 * format. The tree goes back out either streamed to an XmlTextWriter or built as DOM nodes. Both
 * paths re-encode tabs and carriage returns that reading decoded, and both call virtual hooks so
 * subclasses can drop or add child elements at output time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Element-node in a MIFdocument
    /// </summary>
    public class MifElement : IMifNode, IMifSerializable
	{
        public string Name
        { get; set; }
        /// <summary>
        /// Set from the reader's IsEmptyElement. It decides whether WriteToXml closes with
        /// WriteEndElement or forces a full end tag.
        /// </summary>
        public bool IsEmpty
        { get; set; }
        /// <summary>
        /// Subclasses override this to report their kind of text source; the base element always
        /// reports Undefined.
        /// </summary>
        public virtual TextSourceType TextSourceType { get { return TextSourceType.Undefined; } }
        
        /// <summary>
        /// Kept in insertion order and duplicates are allowed; GetAttributeValue and
        /// GetOrGenerateGuidAttribute act on the first attribute with a matching name.
        /// </summary>
        public List<MifAttribute> Attributes = new List<MifAttribute>();
        /// <summary>
        /// Holds MifElement, MifText, MifComment and MifCDATA nodes in document order.
        /// </summary>
        public List<IMifNode> Children = new List<IMifNode>();

        protected MifImportHelper mifImportHelper = new MifImportHelper();

        /// <summary>
        /// Create Element-node
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="valAttribValue"></param>
        public MifElement(string elementName, string valAttribValue)
        {
            Name = elementName;
            // Gives the new element exactly one attribute, named "val", and no children.
            Attributes.Add(new MifAttribute("val", valAttribValue));
        }

        /// <summary>
        /// Create an empty Element-node
        /// </summary>
        public MifElement()
		{
		}

        /// <summary>
        /// List-elements that should receive the format
        /// </summary>
        private static List<string> elementsThatReceivesFormat = new List<string> { "Char", "Conditional", "ElementBegin", "ElementEnd", "FNote", "Font", "Marker", "PrefixEnd", "SuffixBegin", "String", "TextInset", "TextInsetEnd", "Unconditional", "Variable", "XRef" };
        /// <summary>
        /// Read the element from the source and update position
        /// </summary>
        /// <param name="orig">Source</param>
        public static MifElement ReadElement(XmlReader orig, MifElementStore mifElementStore = null, FontFormat currentFontFormat = null, FontFormat defaultFontFormat=null, UpdateFontFormatDelegate upFontDlg=null)
        {
            if (orig.NodeType != XmlNodeType.Element)
                throw new ApplicationException("Unexpected nodetype.");

            MifElement element = new MifElement();
            element.Name = orig.Name;

            // The injected font attributes come before the source attributes in the list, so a
            // first-match lookup returns the injected value if the source repeats the same name.
            if (elementsThatReceivesFormat.Contains(orig.Name) && currentFontFormat!=null)
                element.addFontStyleAttributesToElement(element, currentFontFormat);

            element.IsEmpty = orig.IsEmptyElement;

            while (orig.MoveToNextAttribute())
            {
                MifAttribute att;
                // Inside String and MathFullForm the escape sequences stay literal. Elsewhere the
                // two-character sequences \t and \r become a real tab and carriage return, so
                // val="a\tb" is stored as a, tab, b. WriteToXml reverses this.
                if (element.Name != "String" && element.Name != "MathFullForm")
                {
                    string decodedVal = orig.Value.Replace("\\t", "\t");
                    decodedVal = decodedVal.Replace("\\r", "\r");
                    att = new MifAttribute(orig.Name, decodedVal);
                }
                else
                {
                    att = new MifAttribute(orig.Name, orig.Value);
                }
                element.Attributes.Add(att);
            }

            // Returns the reader from its last attribute to the element itself, so the
            // IsEmptyElement check and the Read below act on the element.
            orig.MoveToElement();

            if (orig.IsEmptyElement)
            {
                // An empty element has no end tag to consume; one Read moves past it.
                orig.Read();
                return element;
            }

            orig.Read();

            // Every branch either consumes the current node or returns. A child element is
            // consumed by the recursive call, which leaves the reader after that child.
            do
            {
                switch (orig.NodeType)
                {
                    case XmlNodeType.Element:
                        // The child is read with the same currentFontFormat instance the delegate
                        // receives. Any change the delegate makes to that object therefore shapes
                        // the attributes injected into later siblings.
                        MifElement child = ReadElement(orig, mifElementStore, currentFontFormat, defaultFontFormat, upFontDlg);
                        element.Children.Add(child);
                        // update font
                        if (mifElementStore != null && currentFontFormat!=null && defaultFontFormat !=null && upFontDlg != null)
                            upFontDlg(child, mifElementStore, currentFontFormat, defaultFontFormat);
                        break;
                    case XmlNodeType.EndElement:
                        // An end tag whose name differs from this element's name means broken
                        // nesting and stops the read.
                        if (orig.Name != element.Name)
                            throw new ApplicationException("Unexpected nodetype.");

                        orig.Read();
                        return element;
                    case XmlNodeType.Text:
                    // Whitespace is kept as MifText so the original layout is reproduced on
                    // output.
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        MifText subtext = new MifText(orig.Value);
                        element.Children.Add(subtext);
                        orig.Read();
                        break;
                    case XmlNodeType.Comment:
                        MifComment comment = new MifComment(orig.Value);
                        element.Children.Add(comment);
                        orig.Read();
                        break;
                    case XmlNodeType.CDATA:
                        MifCDATA cdata = new MifCDATA(orig.Value);
                        element.Children.Add(cdata);
                        orig.Read();
                        break;
                    default:
                        // Any other node type, such as a processing instruction, aborts the read.
                        throw new System.Exception("Unexpected nodetype.", new System.ApplicationException("Unexpected nodetype."));
                }
            } while (true);
        }
        /// <summary>
        /// Add font style attributes to the list-element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="fontFormat"></param>
        private void addFontStyleAttributesToElement(MifElement element, FontFormat fontFormat)
        {
            // Bold and Italic keep their capitals while the other four names are lowercase.
            // Lookups by name are case-sensitive, so callers must use these exact spellings.
            MifAttribute att_Bold = new MifAttribute("Bold", fontFormat.Bold.ToString());
            MifAttribute att_Italic = new MifAttribute("Italic", fontFormat.Italic.ToString());
            MifAttribute att_Underline = new MifAttribute("underline", fontFormat.Underline.ToString());
            MifAttribute att_NotInterpretedUnderline = new MifAttribute("notinterpretedunderline", fontFormat.NotInterpretedUnderline.ToString());
            MifAttribute att_Subscript = new MifAttribute("subscript", fontFormat.Subscript.ToString());
            MifAttribute att_Superscript = new MifAttribute("superscript", fontFormat.Superscript.ToString());

            element.Attributes.Add(att_Bold);
            element.Attributes.Add(att_Italic);
            element.Attributes.Add(att_Underline);
            element.Attributes.Add(att_NotInterpretedUnderline);
            element.Attributes.Add(att_Subscript);
            element.Attributes.Add(att_Superscript);
        }

        /// <summary>
        /// Collects the named attribute from direct children only, skipping children that lack it.
        /// The result is never empty: with no hits it holds just defaultValue. For children Pgf
        /// val="a", Pgf, Pgf val="b", it returns ["a","b"]; with none it returns [""].
        /// </summary>
        public List<string> GetChildsValueWhenExists(string childName, string childsAttribName = "val", string defaultValue = "")
        {
            List<string> childsValues = new List<string>();
            List<IMifNode> foundChilds = Children.FindAll(child => child.Name == childName);

            if (foundChilds != null)
                foreach (MifElement child in foundChilds)
                {
                    if (child.Attributes.Find(attrib => attrib.Name == childsAttribName) != null)
                        childsValues.Add(child.Attributes.Find(attrib => attrib.Name == childsAttribName).Value);
                }

            if (childsValues.Count() == 0)
                childsValues.Add(defaultValue);
            return childsValues;
        }

        /// <summary>
        /// Searches depth-first in document order and leaves out this element itself. Matches
        /// nested inside other matches are included, so A containing X, which contains X, yields
        /// both X nodes, outer first.
        /// </summary>
        public List<MifElement> GetChildrenRecursively(string childName)
        {
            List<MifElement> foundChildrenReccursively = new List<MifElement>();
            foreach (IMifNode child in Children)
                if (child as MifElement != null)
                {
                    if (child.Name == childName)
                        foundChildrenReccursively.Add(child as MifElement);
                    // occurences are also searched within found children
                    foundChildrenReccursively.AddRange(
                        (child as MifElement).GetChildrenRecursively(childName));
                }
            return foundChildrenReccursively;
        }

        /// <summary>
        /// Creates the Guid attribute on first use, so repeated calls on the same element return
        /// the same value. Guid.Parse throws if an existing Guid attribute is not a valid GUID.
        /// </summary>
        public Guid GetOrGenerateGuidAttribute()
        {
            if (Attributes.Where(x=>x.Name == "Guid").Count() > 0)       
                return Guid.Parse(GetAttributeValue("Guid"));
            
            Guid newGuid = Guid.NewGuid();
            Attributes.Add(new MifAttribute("Guid", newGuid.ToString()));
            return newGuid;
            
        }

        /// <summary>
        /// Write Element to destination
        /// </summary>
        /// <param name="dest">Destination</param>
        public void WriteToXml(XmlTextWriter dest)
        {
            // XmlTextWriter needs every attribute before any content, so attributes are written
            // first.
            dest.WriteStartElement(Name);

            foreach (MifAttribute att in Attributes)
            {
                if (Name != "String" && Name != "MathFullForm")
                {
                    string encodedVal = att.Value.Replace("\t", "\\t");
                    encodedVal = encodedVal.Replace("\r", "\\r");
                    dest.WriteAttributeString(att.Name, encodedVal);
                }
                else
                    dest.WriteAttributeString(att.Name, att.Value);
            }
            // Subclass hooks run around the children: removal runs before they are written, and
            // extra elements are appended after them.
            deleteExtraChildElementsForXmlTextWriter();
            foreach (IMifNode child in Children)
                child.WriteToXml(dest);

            addExtraChildElements(dest);
            // When no content was written, WriteEndElement produces a self-closing tag.
            // WriteFullEndElement always writes a separate end tag, so an element read as <a></a>
            // comes back unchanged.
            if (IsEmpty)
                dest.WriteEndElement();
            else
                dest.WriteFullEndElement();
        }
        protected virtual void addExtraChildElements(XmlTextWriter dest)
        {
            // here can be added extra child elements to some elements
        }
        protected virtual void deleteExtraChildElementsForXmlNode()
        {
            // here can be delete extra child elements from some elements
        }
        protected virtual void deleteExtraChildElementsForXmlTextWriter()
        {
            // here can be delete extra child elements from some elements
        }

        /// <summary>
        /// Deep copy: attributes and children are new objects. The copy is always a plain
        /// MifElement, so a subclass's hook overrides and TextSourceType are not carried over.
        /// </summary>
        public IMifNode Clone()
        {
            MifElement element = new MifElement();
            element.Name = Name;
            element.IsEmpty = IsEmpty;
            foreach (MifAttribute att in Attributes)
            {
                element.Attributes.Add(new MifAttribute(att.Name, att.Value));
            }
            foreach (IMifNode child in Children)
            {
                element.Children.Add(child.Clone());
            }
            return element;
        }

        /// <summary>
        /// Find or create a XmlNode
        /// </summary>
        /// <param name="doc"></param>
        /// <returns>XmlNode</returns>
        public XmlNode GetXmlNode(XmlDocument doc)
        {
            // Mirrors WriteToXml for the DOM path, calling the XmlNode-specific removal hook. In a
            // DOM, attributes can be added after the children.
            XmlNode outNode = doc.CreateElement(Name);
            deleteExtraChildElementsForXmlNode();
            foreach (IMifNode child in Children)
            {
                outNode.AppendChild(child.GetXmlNode(doc));
            }
            foreach (XmlNode extraChild in addExtraChildElements(doc))
                outNode.AppendChild(extraChild);

            foreach (MifAttribute att in Attributes)
            {
                XmlAttribute newAtt = doc.CreateAttribute(att.Name);
                if (Name != "String" && Name != "MathFullForm")
                {
                    // Same encoding as WriteToXml, undoing the decoding done in ReadElement.
                    string encodedVal = att.Value.Replace("\t", "\\t");
                    encodedVal = encodedVal.Replace("\r", "\\r");
                    newAtt.Value = encodedVal;
                }
                else
                    newAtt.Value = att.Value;
                outNode.Attributes.Append(newAtt);
            }

            return outNode;
        }

        protected virtual IEnumerable<XmlNode> addExtraChildElements(XmlDocument doc)
        {
            return new List<XmlNode>();
        }

        /// <summary>
        /// Builds a new document whose root is this element's DOM copy; the element tree itself is
        /// left unchanged.
        /// </summary>
        public void ConvertMifElementToXmlDocument(out XmlDocument xmlDoc)
        {
            xmlDoc = new XmlDocument();
            XmlElement mifElementAsXmlDocument = (XmlElement)GetXmlNode(xmlDoc);
            xmlDoc.AppendChild(mifElementAsXmlDocument);
        }

        public string GetAttributeValue(string attribName)
        {
            // Returns an empty string both when the attribute is missing and when its value is
            // null, so callers cannot tell these cases apart from an empty value.
            string attribValue = string.Empty;
            MifAttribute foundAttrib = Attributes.Find(x => x.Name == attribName);
            if (foundAttrib != null && foundAttrib.Value != null)
                attribValue = foundAttrib.Value;
            return attribValue;
        }

    }
}
