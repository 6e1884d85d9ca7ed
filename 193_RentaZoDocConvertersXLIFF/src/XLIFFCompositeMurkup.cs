using RentaZo.DocConverterFramework;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF
{
    class XLIFFCompositeMurkup : XLIFFTag
    {
        /// <summary>
        /// The pool of the parts inside the composite murkup tag.
        /// </summary>
        List<XLIFFElement> parts;

        /// <summary>
        /// Creates a new composite murkup from the tags and texts inside a [bx|bpt|it]/[ex|ept|it] tag.
        /// </summary>
        /// <remarks>A composite murkup can contain only XLIFFText and XLIFFSub elements</remarks>
        /// <param name="spaceStack">It's pointing to the beginning of the composite murkup element (to the <bx>/<bpt>/<it>/<ex>/<ept>/<it> tag) when called.</param>
        public XLIFFCompositeMurkup(XmlSpaceStack spaceStack)
            : base(spaceStack)
        {
            parts = new List<XLIFFElement>();
            spaceStack.Read();
            // An isolated tag is self-contained, so it has no content or end tag to consume and
            // parts stays empty.
            if (Type != ExITagType.Isolated)
            {
                // The loop stops only at a node with this tag's own name, which is expected to be
                // its end tag. Nested sub elements are consumed whole by XLIFFSub, so their
                // content cannot end the loop early.
                while (spaceStack.XmlReader.Name != this.Name)
                {
                    switch (spaceStack.XmlReader.NodeType)
                    {
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            // Whitespace nodes are kept as text so the original formatting
                            // survives the write back.
                            parts.Add(new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize, false,false));
                            // Only the text branch advances the reader. XLIFFSub moves the reader
                            // past its own element.
                            spaceStack.Read();
                            break;
                        case XmlNodeType.Element:
                            // Anything other than text or sub inside the tag is rejected. A
                            // composite murkup can hold only XLIFFText and XLIFFSub parts.
                            if (spaceStack.XmlReader.Name != "sub") 
                                throw new Exception("Unexpected element!");
                            parts.Add(new XLIFFSub(spaceStack));
                            break;
                        default:
                            throw new Exception("Unexpected element!");
                    }
                }
                // also read the end bx/ex tag itself to prepare to the return to base
                spaceStack.Read();
            }
        }

        /// <summary>
        /// Writes the xml representation of the murkup tag to the given XMLTextWriter.
        /// </summary>
        /// <param name="dest">The XmlTextWriter which the elements will be written to.</param>
        public override void WriteToXmlStream(XmlTextWriter dest)
        {
            dest.WriteStartElement(this.Name);
            foreach (XLIFFAtt att in this.Attributes)
                dest.WriteAttributeString(att.Name, att.Value);
            foreach (XLIFFElement elem in parts)
                elem.WriteToXmlStream(dest);
            // A full end element is written even when parts is empty, so the tag is never
            // shortened to the self-closing form.
            dest.WriteFullEndElement();
        }
        /// <summary>
        /// Converts the murkup tag (now composite) into a list of ExITags.
        /// <bpt>/<ept> become <pt> tags, other tags (<it> among them) keep their names.
        /// Plain <sub> elements are added as isolated mmq-sub tags.
        /// </summary>
        public List<ExITag> GetITagListForm(String currentTransUnitID, List<string> progressbarMessages)
        {
            List<ExITag> ret = new List<ExITag>();
            ExITag newTag;
            // load the common tag parts from the mother class
            newTag = new ExITag();
            newTag.Name = this.Name;
            newTag.PlaceHolder = false;
            // tag specific settings
            switch (LocalName)
            {
                case "bpt":
                    newTag.Name = "pt";
                    newTag.Type = ExITagType.OpeningTag;
                    break;
                case "ept":
                    newTag.Name = "pt";
                    newTag.Type = ExITagType.ClosingTag;
                    break;
                case "ph":
                    newTag.Type = ExITagType.Isolated;
                    break;
                case "it":
                    // An it tag without pos cannot be classed as opening or closing, so it is
                    // rejected. Any pos value other than "open" is read as closing.
                    String posAttr = null;
                    foreach (XLIFFAtt att in this.Attributes)
                        if (att.Name == "pos")
                        {
                            posAttr = att.Value;
                            break;
                        }
                    if (posAttr == null) 
                        throw new Exception("Pos attribute missing!");
                    else
                        newTag.Type = posAttr == "open" ? ExITagType.OpeningTag : ExITagType.ClosingTag;
                    break;
            }
            // write the attributes of the whole tag
            ExAttr[] attlist = new ExAttr[atts.Count + 1];
            attlist[0] = new ExAttr();
            attlist[0].Filtered = false;
            attlist[0].Name = "val";
            attlist[0].TextHolderSegment = -1;
            attlist[0].Value = GetAttributeForm();
            bool idMissing = false;
            for (int i = 1; i < atts.Count + 1; i++)
            {
                attlist[i] = new ExAttr();
                attlist[i].Filtered = true;
                attlist[i].Name = atts[i - 1].Name;
                attlist[i].TextHolderSegment = -1;
                attlist[i].Value = atts[i - 1].Value;
                
                if (attlist[i].Name == "id")
                {
                    idMissing = true;
                }
            }
            //collect warning to the Export dialog
            if (!idMissing && this.type != ExITagType.ClosingTag)
            {
                progressbarMessages.Add(HandleMissingIdAttributeWarning(currentTransUnitID));
            }
            
            newTag.Attributes = attlist;
            ret.Add(newTag);
            // go through the tag parts
            foreach (XLIFFElement elem in parts)
                if (elem is XLIFFSub)
                {
                    XLIFFSub sub = elem as XLIFFSub;
                    // Only non-isolated subs with plain text become mmq-sub tags, matching the
                    // subs that GetAttributeForm turns into sub@n. Their order in ret follows that
                    // numbering.
                    if (sub.Type != ExITagType.Isolated && !sub.ContainsOtherThanText)
                    {
                        newTag = new ExITag();
                        newTag.Name = "mmq-sub";
                        newTag.PlaceHolder = false;
                        newTag.Type = ExITagType.Isolated;
                        newTag.Attributes = new ExAttr[1];
                        newTag.Attributes[0] = new ExAttr();
                        newTag.Attributes[0].Name = "val";
                        // TextHolderSegment 0 marks the sub value as translatable text, unlike the
                        // -1 used on the tag attributes.
                        newTag.Attributes[0].TextHolderSegment = 0;
                        newTag.Attributes[0].Value = sub.Value;
                        ret.Add(newTag);
                    }
                }
            return ret;
        }

        /// <summary>
        /// Converts the murkup tag (now composite) into a string in which each plain <sub> element keeps its attributes
        /// and its content is replaced by sub@n; subs containing other than text keep their value.
        /// External: <sub id="1">some text</sub> => internal: <sub id="1">sub@0</sub>
        /// </summary>
        public string GetAttributeForm()
        {
            int currentSubNr = 0;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
                if (parts[i] is XLIFFText)
                    sb.Append((parts[i] as XLIFFText).Value);
                else if (parts[i] is XLIFFSub)
                {
                    sb.Append("<sub");
                    XLIFFSub sub = parts[i] as XLIFFSub;
                    for (int j = 0; j < sub.Attributes.Count; j++)
                    {
                        sb.Append(" " + sub.Attributes[j].Name + "=\"");
                        sb.Append(sub.Attributes[j].Value);
                        sb.Append("\"");
                    }
                    
                    if (sub.Type != ExITagType.Isolated)
                    {
                        // Text of subs that hold more than text is copied unchanged, and such subs
                        // take no sub@ number.
                        sb.Append(">"); //saving xml formatting: the formatting has to be preserved
                        if(sub.ContainsOtherThanText)// this is not really a sub!!
                        {
                            sb.Append(sub.Value);
                        }
                        else
                        {
                            sb.Append("sub@" + currentSubNr.ToString());
                            currentSubNr++;
                        }
                        sb.Append("</sub>");
                    }
                    else
                        sb.Append(" />");
                }
                else
                    throw new Exception("Unexpected type!");
            return sb.ToString();
        }


        /// <summary>
        /// Converts the murkup tag (now composite) into a string in which each <sub> element is replaced by sub@n.
        /// Throws an exception if a <sub> element has attributes.
        /// </summary>
        /// <param name="currentTransUnitID">The id of the current trans-unit, used in the error message.</param>
        public string GetInterpretableForm(String currentTransUnitID)
        {
            StringBuilder sb = new StringBuilder();
            int currentSubNr = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i] is XLIFFText)
                {
                    sb.Append((parts[i] as XLIFFText).Value);
                }
                else if (parts[i] is XLIFFSub)
                {
                    if ((parts[i] as XLIFFSub).Attributes.Count > 0)
                    {
                        String text = String.Empty;
                        // An id holding the marker is split at its first two '|' characters into
                        // two format arguments; "MMQErrorIDLocation|3|12" gives "3" and "12". The
                        // text after the second '|' is taken whole, so a third '|' stays inside
                        // the second argument.
                        if (currentTransUnitID.Contains("MMQErrorIDLocation|"))
                        {
                            text = RentaZoResourceManager.Instance.GetString("XLIFFConverter.SubTagWithAttributesAtPosition");
                            int index = currentTransUnitID.IndexOf('|');
                            int index2 = currentTransUnitID.IndexOf('|', index + 1);
                            text = String.Format(text, new String[2] {  currentTransUnitID.Substring(index + 1, index2 - index-1),
                                                                        currentTransUnitID.Substring(index2 + 1)});
                        }
                        else 
                        {
                            text = RentaZoResourceManager.Instance.GetString("XLIFFConverter.SubTagWithAttributes");
                            text = String.Format(text, currentTransUnitID);
                        }
                        
                        // Any sub with attributes aborts the whole conversion, so callers get no
                        // partial interpretable text.
                        throw new Exception(text);
                     }
                    // Here every sub is numbered, so the n in sub@n counts all subs in document
                    // order. This differs from GetAttributeForm, which numbers only non-isolated
                    // subs holding plain text.
                    sb.Append("sub@" + currentSubNr.ToString());
                    currentSubNr++;
                }
                else
                    throw new Exception("Unexpected type!");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Get the value of ith <sub> subelement if exists. This i is corresponding to the sub@i index. <br/>
        /// </summary>
        /// <param name="i">The index of the <sub> tag.</param>
        /// <returns>Null if there is no such <sub> element.</returns>
        public string GetSubValue(int i)
        {
            // The count covers every XLIFFSub in parts, whatever its type or content. So i matches
            // sub@i from GetInterpretableForm, where all subs are numbered.
            int subtagnr = 0;
            foreach (XLIFFElement elem in parts)
                if (elem is XLIFFSub)
                {
                    if (subtagnr == i)
                        return (elem as XLIFFSub).Value;
                    subtagnr++;
                }
            return null;
        }

        /// <summary>
        /// Collects the segment mrk ids of this tag and of its parts.
        /// </summary>
        public override List<string> GetSegMrkIds()
        {
            // The base ids come first, followed by those of the parts in document order.
            List<string> ids = base.GetSegMrkIds();
            foreach (XLIFFElement elem in parts)
                ids.AddRange(elem.GetSegMrkIds());
            return ids;
        }
    }
}
