/*
 * Captures one element boundary, which is a start, end or empty element, from an XmlTextReader as
 * a name, a kind and an attribute list. It renders that boundary back out in four forms: to an XML
 * writer, as an ExITag, as a tag string, and as the segment marker ids it carries. IsXliffElement
 * is set when the element has no namespace or one starting with the XLIFF 1.x document URN.
 * XLIFFCompositeMarkup builds on it, reusing the reader constructor and overriding writing and
 * segment id collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF
{
    class XLIFFTag : XLIFFElement
    {
        protected string name;
        protected ExITagType type;
        protected List<XLIFFAtt> atts;
        public bool IsXliffElement;

        public XLIFFTag(XmlSpaceStack spaceStack) : this(spaceStack.XmlReader)
        {
        }

        /// <summary>
        /// Builds a tag without a reader. Attributes start empty and IsXliffElement stays false.
        /// </summary>
        public XLIFFTag(string name, ExITagType type) : this()
        {
            this.name = name;
            this.type = type;
        }

        internal XLIFFTag() 
        {
            atts = new List<XLIFFAtt>();
        }

        public XLIFFTag(XmlTextReader reader)
        {
            IsXliffElement = String.IsNullOrEmpty(reader.NamespaceURI) || reader.NamespaceURI.StartsWith("urn:oasis:names:tc:xliff:document:1.");
            
            name = reader.Name;
            if (reader.NodeType == XmlNodeType.EndElement)
                type = ExITagType.Close;
            else if (reader.NodeType == XmlNodeType.Element)
            {
                //the XML reader normalizes EmptyElement tags
                if (reader.IsEmptyElement)
                    type = ExITagType.OpenClose;
                else
                    type = ExITagType.Open;
            }
            else
                throw new Exception("Unexpected tagtype.");

            atts = new List<XLIFFAtt>();
            // Attributes are read by index, which leaves the reader on the last attribute rather
            // than on the element, and a following Read still moves to the next node. An end tag
            // has no attributes, so its list stays empty.
            for (int i = reader.AttributeCount, j = 0; j < i; j++)
            {
                reader.MoveToAttribute(j);
                atts.Add(new XLIFFAtt(reader.Name, reader.Value));
            }
        }

        //Properties

        public bool HasAttribute(string attname)
        {
            foreach (XLIFFAtt att in atts)
            {
                if (att.Name == attname)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The first attribute with the name wins. A missing attribute throws, so check
        /// HasAttribute first when the attribute is optional.
        /// </summary>
        public string GetAttributeValue(string attname)
        {
            foreach (XLIFFAtt att in atts)
                if (att.Name == attname)
                    return att.Value;

            throw new ApplicationException("The requested attribute is missing.");
        }

        public string Name
        {
            get { return name; }
        }

        public String LocalName
        {
            // The part after the first colon, or the whole name when there is none: xlf:bpt gives
            // bpt, and g stays g.
            get { return name.Substring(name.IndexOf(':') + 1); }
        }

        public ExITagType Type
        {
            get { return type; }
        }

        public List<XLIFFAtt> Attributes
        {
            get { return atts; }
        }

        //Methods

        public virtual void WriteToXmlStream(CloseTagValidatingXmlTextWriter dest)
        {
            // A Close tag writes only the end tag. An Open tag leaves the element open for the
            // content and the Close tag that follow, and only OpenClose ends the element right
            // away.
            if (Type == ExITagType.Close)
            {
                //close the tags with full closing tags (instead of <g/> write <g></g>)
                dest.WriteFullEndElement(Name);
                return;
            }

            dest.SetDefaultNameSpaceListValues();
            dest.WriteStartElement(Name);
            foreach (XLIFFAtt att in Attributes)
                dest.WriteAttributeString(att.Name, att.Value);

            if (Type == ExITagType.OpenClose)
                dest.WriteEndElement(Name);
        }

        /// <summary>
        /// Copies the name, kind and attributes into an ExITag. Only ctype is marked filtered, and
        /// every TextHolderSegment is -1. A missing id adds a warning to progressbarMessages,
        /// except for closing tags and elements named exactly mrk.
        /// </summary>
        public virtual ExITag GetITagForm(string currentTransUnitID, List<string> progressbarMessages)
        {
            ExITag tag = new ExITag();
            tag.Name = Name;
            tag.PlaceHolder = false;
            tag.Type = Type;

            ExAttr[] atts = new ExAttr[this.atts.Count];
            bool hasId = false;
            for (int i = 0; i < this.atts.Count; i++)
            {
                atts[i] = new ExAttr();
                atts[i].Value = this.atts[i].Value;
                atts[i].Name = this.atts[i].Name;
                atts[i].TextHolderSegment = -1;
                atts[i].Filtered = atts[i].Name == "ctype";

                if (atts[i].Name == "id")
                    hasId = true;
            }

            if (!hasId && Type != ExITagType.Close && name != "mrk")
            {
                progressbarMessages.Add(HandleMissingIdAttributeWarning(currentTransUnitID));
            }

            tag.Attributes = atts;
            return tag;
        }

        /// <summary>
        /// Builds the localized missing-id warning. An id containing MMQErrorIDLocation| is split
        /// at its first two pipes into two tokens for the positional message, so
        /// MMQErrorIDLocation|12|34 gives 12 and 34. Any other id goes into the plain message
        /// whole. Without a second pipe, Substring throws ArgumentOutOfRangeException.
        /// </summary>
        protected static string HandleMissingIdAttributeWarning(string currentTransUnitID)
        {
            string warningText = String.Empty;

            if (currentTransUnitID.Contains("MMQErrorIDLocation|"))
            {
                warningText = RentaZoResourceManager.Instance.GetString("XLIFFConverter.IdAttributeMissingAtPosition");
                int firstPipeIx = currentTransUnitID.IndexOf('|');
                int secondPipeIx = currentTransUnitID.IndexOf('|', firstPipeIx + 1);
                string[] warningTokens = new string[] { currentTransUnitID.Substring(firstPipeIx + 1, secondPipeIx - firstPipeIx - 1), currentTransUnitID.Substring(secondPipeIx + 1) };
                warningText = String.Format(warningText, warningTokens);
            }
            else
            {
                warningText = RentaZoResourceManager.Instance.GetString("XLIFFConverter.IdAttributeMissing");
                warningText = String.Format(warningText, currentTransUnitID);
            }

            return warningText;
        }

        /// <summary>
        /// Example: an Open g with id 1 gives &lt;g id="1"&gt;, the matching Close gives
        /// &lt;/g&gt;, and an OpenClose gives &lt;g id="1"/&gt;. Attribute values are inserted as
        /// they are held.
        /// </summary>
        public override string ToString()
        {
            string tag = "<";

            if (type == ExITagType.Close)
                tag += "/";

            tag += name;
            foreach (XLIFFAtt att in atts)
                tag += " " + att.Name + "=\"" + att.Value + "\"";

            if (type == ExITagType.OpenClose)
                tag += "/";

            tag += ">";

            return tag;
        }

        /// <summary>
        /// Yields at most one id, and only for an element named exactly mrk whose mtype is seg.
        /// That id is its first mid value, or MmqNoSidConst when it has no mid. Any other element
        /// gives an empty list.
        /// </summary>
        public virtual List<string> GetSegMrkIds()
        {
            List<string> result = new List<string>();

            if (name == "mrk")
            {
                bool isSegMrk = false;
                foreach (XLIFFAtt att in Attributes)
                    if (att.Name == "mtype" && att.Value == "seg")
                        isSegMrk = true;

                if (isSegMrk)
                {
                    bool hasMID = false;
                    foreach (XLIFFAtt att in atts)
                        if (att.Name == "mid")
                        {
                            hasMID = true;
                            result.Add(att.Value);
                            break;
                        }

                    if (!hasMID)
                        result.Add(XLIFFConverter.MmqNoSidConst);
                }
            }

            return result;
        }
    }
}
